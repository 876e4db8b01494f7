/*
 * Throws a bullet along a three-point path through the targeted case and, if it still exists after
 * about 1.5 seconds, pulls it back to the enemy for a catch. The warning markers and a brief slow
 * motion run as separate coroutines on MainGameplay, so they do not hold up the attack. The enemy
 * stays "Disarmed" while the bullet is out and returns to "Idle" either way.
 */
using System.Collections;
using UnityEngine;

public class AIGrasToss : BaseAI{

    public AIAttackDefinition Attack;
    public AIGrasToss(EnemyView enemy) : base(enemy)
    {
        var data = enemy.Informations.AIParams;
        Attack = data[0].AttackDefinition;
        ListActions = data[1].ListSequenceActions;
    }

    protected override IEnumerator AttackCase(int index)
    {
        m_enemy.PlayAction("Throw", false);
        m_enemy.SetState("Disarmed");
        MainGameplay.Instance.StartCoroutine(TargetLines(index, true));
        yield return new WaitForSeconds(0.56f);

        BulletFollowPath bullet = ResourcesManager.Instance.Instantiate<BulletFollowPath>(ResourcesCollection.Fight, ResourcesFight.GratossBullet);
        bullet.Speed = Attack.BulletSpeed;
        bullet.Damage = GetDamage(Attack.AttackValue);
        bullet.transform.position = m_enemy.transform.position;
        bullet.DestroyAtEnd = false;
        bullet.DestroyedOnHit = false;
        AddGameplayGameObject(bullet.gameObject);
        // The path runs from the enemy to the target case, then to case 3 lowered by 0.5. The
        // bullet is kept alive on hits and at the path end so that it can be pulled back.
        bullet.Path = new Vector3[] { m_enemy.transform.position, MainGameplay.Instance.Board.Cases[index].transform.position, MainGameplay.Instance.Board.Cases[3].transform.position + new Vector3(0, -0.5f, 0) };
    
        bool targetShown = false;
        // Polls up to 30 times at 0.05 s, about 1.5 s in all, and stops early if the bullet has
        // been destroyed elsewhere.
        for (int i = 0; i < 30; i++)
        {
            if (bullet == null)
                break;

            if (!targetShown && bullet.GetCurrentPercent() > 0.3f)
            {
                MainGameplay.Instance.StartCoroutine(TargetLines(4, false));
                targetShown = true;
            }

            yield return new WaitForSeconds(0.05f);
        }
        // add test for null if double gras
        if (bullet != null)
        {
            bullet.enabled = false;
            LeanTween.move(bullet.gameObject, m_enemy.transform.position, 0.2f);
            // SlowMotion waits in scaled time, so 0.03 s at a time scale of 0.1 lasts about 0.3
            // real seconds.
            MainGameplay.Instance.StartCoroutine(SlowMotion(0.1f, 0.03f));
            yield return new WaitForSeconds(0.2f);
            m_enemy.SetState("Idle");
            m_enemy.PlayAction("Catch", false);

            // Checked again because the bullet can be destroyed during the 0.2 s wait.
            if (bullet != null)
                GameObject.Destroy(bullet.gameObject);
        }
        else {
            m_enemy.SetState("Idle");
        }
    }
    IEnumerator TargetLines(int index, bool topToBottom)
    {
        // Lights three cases 0.2 s apart: with topToBottom the order is index+1, index, index-1,
        // and otherwise it is reversed, so index 4 gives 3, 4, 5.
        int x = (topToBottom) ? 1 : -1;
        CreateTarget(MainGameplay.Instance.Board.Cases[index + x].transform.position, ResourcesFight.TargetAnimation);
        yield return new WaitForSeconds(0.2f);
        CreateTarget(MainGameplay.Instance.Board.Cases[index].transform.position, ResourcesFight.TargetAnimation);
        yield return new WaitForSeconds(0.2f);
        x = (topToBottom) ? -1 : 1;
        CreateTarget(MainGameplay.Instance.Board.Cases[index + x].transform.position, ResourcesFight.TargetAnimation);

    }
    IEnumerator SlowMotion(float timeScale, float duration)
    {
        Time.timeScale = timeScale;
        yield return new WaitForSeconds(duration);
       // Always restores the time scale to 1, not to whatever value it had before.
       Time.timeScale = 1;

    }

}
