/// <summary>
/// The tutorial enemy's projectile: the tutorial knows it is in flight, so no spell hint opens
/// while it flies, and it holds still while a hint pauses the game.
/// </summary>
public class BulletTutorial : Bullet
{
    void Start()
    {
        TutorialManager.Instance.SetTutorialBullet(gameObject);
    }

    protected override void Update()
    {
        if (TutorialManager.IsGamePaused())
            return;
        base.Update();
    }
}
