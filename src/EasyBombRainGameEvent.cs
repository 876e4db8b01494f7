/*
 * Shows an event prompt and, unless the chosen option's first consequence is Event, runs a bonus
 * stage in which twelve bombs fall on randomly picked empty board cases. Each bomb runs as its own
 * coroutine on the main gameplay object, so drops overlap. A drop shows a target marker, fires a
 * cannon bullet at the case, then destroys the item that was there and puts down a coin worth 3
 * gold. After the twelve drops and their spacing waits, a one-second pause comes before the next
 * location.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

internal class EasyBombRainGameEvent : BaseGameEvent
{

	private SimpleGameEventInformation m_eventInfos;

	/// <summary>
	/// Scratch list reused by GetRandomFreeCase to hold the indices of cases with no item; it is
	/// cleared on every call.
	/// </summary>
	List<int> m_randomCase = new List<int>();

	public EasyBombRainGameEvent(SimpleGameEventInformation infos)
	{
		m_eventInfos = infos;
	}

	public override IEnumerator Start(GameHistoryManager manager)
	{
		CanvasEvent message = DisplayEvent(m_eventInfos);
		while (message.State == CanvasEvent.ButtonClicked.None)
			yield return new WaitForEndOfFrame();
		// Only the first consequence of the picked option is checked; the Event type skips the
		// whole bomb stage.
		if (message.Choice.Consequences[0].ConsequenceType == GameEventConsequenceType.Event)
		{
			manager.ShowNextLocation();
			yield break;
		}

		SoundsManager.PlayMusic(MusicListManager.Instance.MusicBonusStage);
		yield return new WaitForSeconds(1f);
		for (int i = 0; i < 12; i++)
		{
			int rndCase = GetRandomFreeCase();
			BoardCase bombCase = MainGameplay.Instance.Board.Cases[rndCase];
			MainGameplay.Instance.StartCoroutine(BombDrop(bombCase));
			// Float Range includes both bounds, so drops start 1.5 to 1.8 seconds apart. Each drop
			// lasts 1.1 + 0.8 = 1.9 seconds, so two drops can be running at once.
			float random = UnityEngine.Random.Range(1.5f, 1.8f);
			yield return new WaitForSeconds(random);
		}
		yield return new WaitForSeconds(1f);
		manager.ShowNextLocation();
	}

	IEnumerator BombDrop(BoardCase boardCase)
	{
		GameObject target = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.TargetAnimation);
		target.transform.position = boardCase.transform.position;
		GameObject.Destroy(target, 2);
		yield return new WaitForSeconds(1.1f);

		//Removing existing resource
		BaseBoardItem resource = boardCase.CurrentItemOnTile;
		BulletAreaCase bullet = ResourcesManager.Instance.Instantiate<BulletAreaCase>(ResourcesCollection.Fight, ResourcesFight.CannonBullet);
		bullet.Damage = MainGameplay.Instance.Datas.GetStatValue(AttackType.Normal);
		bullet.SetDestination(boardCase);
		bullet.transform.position = boardCase.transform.position + new Vector3(0, 5, 0);
		yield return new WaitForSeconds(0.8f);

		// The item read before the bullet was launched is destroyed once the 0.8-second wait is
		// over.
		if (resource != null)
			GameObject.Destroy(resource);

		//Replacing by gold
		CoinBoardItem coin = ResourcesManager.Instance.Instantiate<CoinBoardItem>(ResourcesCollection.Fight, ResourcesFight.Coin);
		coin.transform.position = boardCase.transform.position;
		// Each bomb leaves 3 gold, so the twelve bombs put down at most 36 gold.
		coin.Gold = 3;
		coin.Initialize(boardCase);
		//No creation if group on case (very rare)
		if (boardCase.CurrentGroup != null)
			GameObject.Destroy(coin.gameObject);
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

		// At least one case must be free. The int form of Range excludes Count, so with 4 free
		// cases a position from 0 to 3 is picked.
		int numCase = UnityEngine.Random.Range(0, m_randomCase.Count);
		return m_randomCase[numCase];
	}


}
