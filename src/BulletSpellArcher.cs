/// <summary>
/// The archer's spell arrow: besides its damage it stuns the enemy it reaches for StunTime.
/// </summary>
public class BulletSpellArcher : BulletTarget
{
    public float StunTime;
    public bool StunProtection = true;

    protected override void OnReachTarget()
    {
        base.OnReachTarget();
        if (Target.IsAlive && StunTime > 0f)
            Target.Stun(StunTime, StunProtection);
    }
}
