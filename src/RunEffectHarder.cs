using UnityEngine;

/// <summary>
/// The HarderFight run effect: enemies that can be made harder and have no board special of their
/// own get one of the bush or barrier layouts.
/// </summary>
public static class RunEffectHarder
{
    static readonly SpecialGameplayType[] s_specials =
    {
        SpecialGameplayType.Bush4,
        SpecialGameplayType.Bush4_3,
        SpecialGameplayType.Bush0_3_6,
        SpecialGameplayType.Bush1_7,
        SpecialGameplayType.Bush3_5,
        SpecialGameplayType.Bush5,
        SpecialGameplayType.Bush5_0_6,
        SpecialGameplayType.Bush_3,
        SpecialGameplayType.Barrier_10_8_1,
        SpecialGameplayType.Barrier_5_3_1,
        SpecialGameplayType.Barrier_10_5_6,
        SpecialGameplayType.Barrier_2_3_9,
        SpecialGameplayType.Barrier_Random,
    };

    public static SpecialGameplayType GetRandomSpecial()
    {
        return s_specials[Random.Range(0, s_specials.Length)];
    }
}
