/*
 * Runs an optional bomb-rain event: the player is shown the event canvas. If the first consequence
 * of the chosen answer is Continue, the event just advances. Otherwise, eight bombs fall on random
 * empty board cases 2 to 3 seconds apart. Each bomb runs as its own coroutine on MainGameplay, so
 * drops overlap. Each destroyed bomb leaves a 3-gold coin on its case.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.GameEvent;
using Random = UnityEngine.Random;

class BombRainGameEvent : BaseGameEvent
{
    private SimpleGameEventInformation m_eventInfos;
    private List<int> m_randomCase = new List<int>();

    public BombRainGameEvent(SimpleGameEventInformation infos)
    {
        m_eventInfos = infos;
    }

    public override IEnumerator Start(GameHistoryManager manager)
    {
        CanvasEvent message = DisplayEvent(m_eventInfos, null);
        while (message.State == CanvasEvent.StateClick.None)
        {
            yield return new WaitForEndOfFrame();
        }
        if (message.Choice.Consequences[0].ConsequenceType == GameEventConsequenceType.Continue)
        {
            manager.ShowNextLocation();
            yield break;
        }

        SoundsManager.PlayMusic(MusicListManager.Instance.MusicBonusStage, false, false, false);
        for (int i = 0; i < 8; i++)
        {
            // The case is free when picked, but it may be filled by the time the bomb lands.
            int rndCase = GetRandomFreeCase();
            BoardCase boardCase = MainGameplay.Instance.Board.Cases[rndCase];

            MainGameplay.Instance.StartCoroutine(BombDrop(boardCase));
            float random = Random.Range(2f, 3f);

            if (i != 9)
            {
                yield return new WaitForSeconds(random);
            }
        }

        yield return new WaitForSeconds(5);
        manager.ShowNextLocation();
    }

    private IEnumerator BombDrop(BoardCase boardCase)
    {
        GameObject target = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.TargetAnimation);
        target.transform.position = boardCase.transform.position;
        GameObject.Destroy(target, 2f);
        yield return new WaitForSeconds(1.8f);
        // Read before the bomb is placed, so this is whatever occupied the case during the target
        // warning, not the bomb itself.
        BaseBoardItem item = boardCase.CurrentItemOnTile;
        var bomb = ResourcesManager.Instance.Instantiate<MoveableBomb>(ResourcesCollection.Fight, ResourcesFight.MoveableBomb);
        bomb.transform.position = boardCase.transform.position + new Vector3(0f, 1f, 0f);
        bomb.Initialize(boardCase,false);
        bomb.OnDestroy += OnDestroy;
        bomb.Damage = MainGameplay.Instance.Datas.GetStatValue(AttackType.Normal);
        LeanTween.move(bomb.gameObject, boardCase.transform.position, 0.2f).setEaseInOutCubic();
        yield return new WaitForSeconds(0.2f);
        // Explodes when a group stands on the case or an item was there, removing that item; on an
        // empty case the bomb just stays.
        if (boardCase.CurrentGroup != null)
        {
            bomb.Explode(boardCase);
        }
        else if (item != null)
        {
            bomb.Explode(boardCase);
            GameObject.Destroy(item.gameObject);
        }
    }
    private void OnDestroy(MoveableBomb obj)
    {
        if (obj == null)
            return;

        var item = ResourcesManager.Instance.Instantiate<CoinBoardItem>(ResourcesCollection.Fight, ResourcesFight.Coin);
        item.transform.position = obj.CurrentCase.transform.position;
        item.Gold = 3;
        item.Initialize(obj.CurrentCase, false);
    }

    private int GetRandomFreeCase()
    {
        // Rebuilds the list of indices of cases without an item; the integer Range excludes its
        // maximum, so the index stays inside it.
        m_randomCase.Clear();
        for (int i = 0; i < MainGameplay.Instance.Board.Cases.Count; i++)
        {
            BoardCase boardCase = MainGameplay.Instance.Board.Cases[i];
            if (boardCase.CurrentItemOnTile == null)
            {
                m_randomCase.Add(i);
            }
        }
        int index = Random.Range(0, m_randomCase.Count);
        return m_randomCase[index];
    }
}
