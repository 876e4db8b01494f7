/*
 * Handles the merchant class, which earns gold. A cast pays 2 gold plus one per unit, and
 * AddEffect can add leader bonuses to that payout, drop coins on the board, or turn on a timed
 * gold income. While that income is on, the group can neither attack nor regenerate mana, and
 * leaving a case, ending the fight or removing the fourth capacity switches it off.
 */
using System.Collections;
using UnityEngine;

internal class MerchantBehavior : AuraClassBehavior
{
    bool m_generateGold;
    float m_ticGoldGain;

    /// <summary>
    /// Gold for the current cast, rebuilt on every LaunchSpell.
    /// </summary>
    private int m_goldWon = 0;

    public override bool CanUseSpellAfterFight()
    {
        return true;
    }

    /// <summary>
    /// The total starts at 2 + UnitsCount, so a 3-unit group earns 5. Any AdditionalGold bonus that
    /// lands before AddGold runs is included in the same payout.
    /// </summary>
    public override void LaunchSpell(HeroGroupView group)
    {
        m_goldWon = 0;
        m_goldWon += 2 + group.UnitsCount;

        if (LeaderCapacity != null)
            LeaderCapacity.ApplyLeaderSpellEffect(group);

        GameplayTools.AddGold(group, m_goldWon);
    }

    internal override GameObject GetAttackPrefab()
    {
        return ResourcesManager.Instance.GetResource(ResourcesCollection.Fight, ResourcesFight.AttackMerchant);
    }

    internal override void ExitCase(HeroGroupView group, BoardCase boardCase)
    {
        base.ExitCase(group, boardCase);
        m_generateGold = false;
    }

    /// <summary>
    /// Runs only while gold generation is on and the group is fighting. Each time the countdown
    /// reaches zero it restarts at MerchantGoldGainXSecond and pays 2 + UnitsCount, plus
    /// MerchantSpellAdditionalCoinGain[0] when a leader is present.
    /// </summary>
    internal override void Update(HeroGroupView group)
    {
        if(m_generateGold && m_inFight)
        {
            m_ticGoldGain -= Time.deltaTime;
            if(m_ticGoldGain <= 0)
            {
                m_ticGoldGain = MainGameplay.Instance.Datas.MerchantGoldGainXSecond;
                int goldWon = 2 + group.UnitsCount;
                if (LeaderCapacity != null)
                    goldWon += MainGameplay.Instance.Datas.MerchantSpellAdditionalCoinGain[0];
                GameplayTools.AddGold(group, goldWon);
            }
        }
    }

    private void AdditionalGold(int dataIndex)
    {
        m_goldWon += MainGameplay.Instance.Datas.MerchantSpellAdditionalCoinGain[dataIndex];
    }

    /// <summary>
    /// Makes three attempts to find a case without an item and starts a coin drop on each case it
    /// finds. A null result just skips that attempt.
    /// </summary>
    private void GoldRain(HeroGroupView group)
    {
        for (int i = 0; i < 3; i += 1)
        {
            BoardCase itemCase = MainGameplay.Instance.Board.GetNoItemCase();
            if (itemCase != null)
                MainGameplay.Instance.StartCoroutine(CoinDrop(itemCase));
        }
    }

    internal override bool CanRegenMana()
    {
        return !m_generateGold;
    }

    internal override bool CanAttack()
    {
        return !m_generateGold;
    }

    internal override void EndFight(HeroGroupView playerGroup)
    {
        m_generateGold = false;
        base.EndFight(playerGroup);
    }

    internal override void AddEffect(CapacityType value, HeroGroupView group)
    {
        switch (value)
        {
            case CapacityType.BaseLeaderFirstCapacity:
                AdditionalGold(0);
                break;
            case CapacityType.BaseLeaderSecondCapacity:
                GoldRain(group);
                break;
            case CapacityType.BaseLeaderThirdCapacity:
                AdditionalGold(1);
                break;
            case CapacityType.BaseLeaderFourthCapacity:
                m_generateGold = true;
                // The countdown starts full, so the first tick of gold comes a whole interval
                // after the effect is applied.
                m_ticGoldGain = MainGameplay.Instance.Datas.MerchantGoldGainXSecond;
                break;
        }
    }

    internal override void RemoveEffect(int value)
    {
        switch ((CapacityType)value)
        {
            case CapacityType.BaseLeaderFourthCapacity:
                m_generateGold = false;
                break;
        }
    }

    /// <summary>
    /// The item is read before the coin is created, so it is whatever stood on the case beforehand.
    /// The coin sprite starts one unit above the case and eases down over 0.2 s, which is the same
    /// wait used before the coin is placed on the case. If a group already stands there, the coin
    /// is collected at once and destroyed; otherwise the earlier item is removed.
    /// </summary>
    IEnumerator CoinDrop(BoardCase boardCase)
    {
        BaseBoardItem item = boardCase.CurrentItemOnTile;

        CoinBoardItem coin = ResourcesManager.Instance.Instantiate<CoinBoardItem>(ResourcesCollection.Fight, ResourcesFight.Coin);
        coin.transform.localPosition = boardCase.transform.position;
        coin.Spriterenderer.transform.localPosition = new Vector3(0, 1, 0);
        LeanTween.moveLocal(coin.Spriterenderer.gameObject, Vector3.zero, 0.2f).setEaseInOutCubic();
        LeanTween.alpha(coin.Spriterenderer.gameObject, 0.6f, 0.1f).setLoopPingPong();
        coin.LifeTime = 3;
        coin.Gold = MainGameplay.Instance.Datas.MerchantCoinGoldValue;
        yield return new WaitForSeconds(0.2f);
        coin.Initialize(boardCase, false);

        if (boardCase.CurrentGroup != null)
        {
            coin.GetPiece(boardCase.CurrentGroup);
            GameObject.Destroy(coin.gameObject);
        }
        else if(item != null)
        {
            GameObject.Destroy(item.gameObject);
        }
    }
}
