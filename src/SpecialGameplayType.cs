public enum SpecialGameplayType
{
    None,
    BombeableDoor,
    ButtonsDoor,
    Bush4,
    Bush4_3,
    Bush0_3_6,
    Bush1_7,
    Bush3_5,
    Bush5,
    Bush5_0_6,
    ExclusiveEnvironment,
    Barrier_10_8_1,
    Barrier_5_3_1,
    Barrier_10_5_6 = 16,
    /// <summary>
    /// Pinned at 13; Barrier_10_5_6 takes the next unused value, 16. Inserting a member above it would silently give two members
    /// the value 13.
    /// </summary>
    Barrier_2_3_9 = 13,
    Barrier_Random,
    Bush_3
}
