/// <summary>
/// A big fireball that bursts into small ones, which fly on with their own damage and speed.
/// </summary>
public class BulletSplitCursed : BulletSplit
{
    public int SplitDamage = 1;
    public float SplitSpeed = 1f;

    protected override void SetupHalf(Bullet half)
    {
        half.Damage = SplitDamage;
        half.Speed = SplitSpeed;
    }
}
