using UnityEngine;

/// <summary>
/// Gold lying on a case: the first group to step on it picks it up. With a LifeTime above 0 it
/// vanishes that many seconds after landing.
/// </summary>
public class CoinBoardItem : BaseBoardItem
{
    public SpriteRenderer Spriterenderer;
    public int Gold = 1;
    public float LifeTime;

    bool m_landed;
    bool m_picked;

    public override void Initialize(BoardCase boardCase, bool enterGroup = false)
    {
        base.Initialize(boardCase, enterGroup);
        m_landed = true;
    }

    void Update()
    {
        if (!m_landed || LifeTime <= 0f)
            return;
        LifeTime -= Time.deltaTime;
        if (LifeTime <= 0f)
        {
            RemoveFromCase();
            Destroy(gameObject);
        }
    }

    void Awake()
    {
        DestroyItem = true;
    }

    /// <summary>
    /// The case destroys the coin after this, as it is flagged DestroyItem.
    /// </summary>
    public override void OnEnter(HeroGroupView group)
    {
        Collect(group);
    }

    public void GetPiece(HeroGroupView group)
    {
        Collect(group);
        RemoveFromCase();
        Destroy(gameObject);
    }

    void Collect(HeroGroupView group)
    {
        if (m_picked)
            return;
        m_picked = true;
        GameplayTools.AddGold(group, Gold);
        SoundsManager.PlaySound("event:/SFX/Player/player_gen/SFX_gen_Player_Coin_pickup_01");
        MainGameplayUI.Instance.AddTextFeedback(transform.position, "+" + Gold, Color.yellow, new Vector3(1f, 1f, 1f), false, 0.2f);
    }
}
