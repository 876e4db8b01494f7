using UnityEngine;

/// <summary>
/// A poison ball thrown at a case: it bursts on landing, hurting the group there, and leaves a
/// poison puddle that hurts whoever touches it for PoisonLifeTime seconds.
/// </summary>
public class MoveableBombPoison : MoveableBomb
{
    public float PoisonLifeTime = 3f;
    public AttackType PoisonDamage = AttackType.SuperWeak;

    public BoardCase BoardCase { get; set; }

    public override void Explode()
    {
        Explode(BoardCase != null ? BoardCase : CurrentCase);
    }

    protected override void OnExploded(BoardCase boardCase)
    {
        MagicBarrier poisonCell = ResourcesManager.Instance.Instantiate<MagicBarrier>(ResourcesCollection.Fight, ResourcesFight.PoisonCell);
        if (poisonCell == null)
            return;
        poisonCell.transform.position = boardCase.transform.position;
        poisonCell.Damage = MainGameplay.Instance.Datas.GetStatValue(PoisonDamage);
        MainGameplay.Instance.CurrentEvent.AddGameplayGameObject(poisonCell.gameObject);
        Destroy(poisonCell.gameObject, PoisonLifeTime);
    }
}
