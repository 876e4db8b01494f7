/*
 * Runs an optional coin-rain event. The player is shown the event canvas. If the first consequence
 * of the chosen answer is AddLife, every hero group is healed and the event ends. Otherwise, 60
 * drop attempts follow 0.15 to 0.4 seconds apart. Each coin lands on a random case with no item,
 * through its own coroutine on MainGameplay.
 */
using Assets.Scripts.GameEvent;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

class CoinRainGameEvent : BaseGameEvent
{
    private SimpleGameEventInformation m_infos;
    private List<int> m_randomCase = new List<int>();
    public CoinRainGameEvent(SimpleGameEventInformation infos)
    {
        m_infos = infos;
    }

    public override IEnumerator Start(GameHistoryManager manager)
    {
        CanvasEvent message = DisplayEvent(m_infos, null);
        while (message.State == CanvasEvent.StateClick.None)
        {
            yield return new WaitForEndOfFrame();
        }

        if (message.Choice.Consequences[0].ConsequenceType == GameEventConsequenceType.AddLife)
        {
            foreach (HeroGroupView group in MainGameplay.Instance.PlayerGroups)
            {
                group.Heal(MainGameplay.Instance.Datas.GetStatValue(message.Choice.Consequences[0].ConsequenceGlobalValue));
            }
            manager.ShowNextLocation();
            yield break;
        }

        SoundsManager.PlayMusic(MusicListManager.Instance.MusicBonusStage, false, false, false);

        // A full board makes an attempt wait 0.3 s, and that attempt still counts toward the 60.
        for (int i = 0; i < 60; i++)
        {
            int rndCase = GetRandomFreeCase();
            if (rndCase == -1)
            {
                yield return new WaitForSeconds(0.3f);
                continue;
            }
            BoardCase boardCase = MainGameplay.Instance.Board.Cases[rndCase];

            MainGameplay.Instance.StartCoroutine(CoinDrop(boardCase));
            float random = Random.Range(0.15f, 0.4f);
            yield return new WaitForSeconds(random);
        }

        yield return new WaitForSeconds(0.5f);
        manager.ShowNextLocation();
    }

    private IEnumerator CoinDrop(BoardCase boardCase)
    {
        SoundsManager.PlaySound("event:/SFX/Player/player_gen/SFX_gen_Player_Coin_fall_01");
        // Captured before the coin lands. After 0.2 s the coin is registered on the case. A group
        // there removes the new coin, while an earlier item there is destroyed instead.
        BaseBoardItem item = boardCase.CurrentItemOnTile;
        var coin = ResourcesManager.Instance.Instantiate<CoinBoardItem>(ResourcesCollection.Fight, ResourcesFight.Coin);

        coin.transform.localPosition = boardCase.transform.position;
        coin.Spriterenderer.transform.localPosition = new Vector3(0f, 1f, 0f);
        LeanTween.moveLocal(coin.Spriterenderer.gameObject, new Vector3(), 0.2f).setEaseInOutCubic();
        // The coin blinks by ping-ponging its alpha while its sprite drops from 1 unit above.
        LeanTween.alpha(coin.Spriterenderer.gameObject, 0.4f, 0.1f).setLoopPingPong();
        coin.LifeTime = 1.5f;

        yield return new WaitForSeconds(0.2f);
        coin.Initialize(boardCase, false);
        if (boardCase.CurrentGroup != null)
        {
            GameObject.Destroy(coin.gameObject);
        }
        else if (item != null)
        {
            GameObject.Destroy(item.gameObject);
        }
    }

    private void OnDestroy(MoveableBomb obj)
    {
        if (obj == null)
            return;

        var item = ResourcesManager.Instance.Instantiate<BaseBoardItem>(ResourcesCollection.Fight, ResourcesFight.Coin);
        item.transform.position = obj.CurrentCase.transform.position;
        item.Initialize(obj.CurrentCase, false);
    }

    private int GetRandomFreeCase()
    {
        m_randomCase.Clear();
        for (int i = 0; i < MainGameplay.Instance.Board.Cases.Count; i++)
        {
            BoardCase boardCase = MainGameplay.Instance.Board.Cases[i];
            if (boardCase.CurrentItemOnTile == null)
            {
                m_randomCase.Add(i);
            }
        }
        // Returns -1 when every case holds an item, which Start treats as a skipped attempt.
        if (m_randomCase.Count == 0)
        {
            return -1;
        }
        int index = Random.Range(0, m_randomCase.Count);
        return m_randomCase[index];
    }
}
