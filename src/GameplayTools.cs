using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shortcuts over the board and the player's groups of the fight in progress.
/// </summary>
public static class GameplayTools
{
	public static BoardCase GetCaseByIndex(int index)
	{
		return MainGameplay.Instance.Board.Cases[index];
	}

	public static Vector3 GetPositionInBoard(int index)
	{
		return GetCaseByIndex(index).transform.position;
	}

	public static bool HasClass(HeroClass heroClass)
	{
		return MainGameplay.Instance.GetGroup(heroClass) != null;
	}

	public static int GetHeroCount(HeroClass heroClass)
	{
		HeroGroupView group = MainGameplay.Instance.GetGroup(heroClass);
		if (group == null)
			return 0;
		return group.UnitsCount;
	}

	public static int GetHighestHeroCount()
	{
		int highest = 0;
		foreach (HeroGroupView group in MainGameplay.Instance.PlayerGroups)
		{
			if (group.UnitsCount > highest)
				highest = group.UnitsCount;
		}
		return highest;
	}

	public static int GetAllGroupHeroesCount()
	{
		int count = 0;
		foreach (HeroGroupView group in MainGameplay.Instance.PlayerGroups)
			count += group.UnitsCount;
		return count;
	}

	/// <summary>
	/// The group that misses the most life over its units; null when no group is hurt.
	/// </summary>
	public static HeroGroupView GetMoreDamagedGroup()
	{
		HeroGroupView moreDamaged = null;
		float highestMissing = 0f;
		foreach (HeroGroupView group in MainGameplay.Instance.PlayerGroups)
		{
			float missing = 0f;
			foreach (var unit in group.Units)
				missing += unit.LifeMax - unit.Life;
			if (missing > highestMissing)
			{
				highestMissing = missing;
				moreDamaged = group;
			}
		}
		return moreDamaged;
	}

	/// <summary>
	/// Gold earned by a group's action, with the run's gold multiplier; nothing under the no-gold
	/// curse.
	/// </summary>
	public static void AddGold(HeroGroupView group, int amount)
	{
		if (MainGameplay.Instance.NoGold)
			return;
		PlayerGameplay.Instance.AddGold((int)(amount * MainGameplay.Instance.GoldMultiplier));
	}

	/// <summary>
	/// A one-choice event window whose only choice, OK, continues.
	/// </summary>
	public static CanvasEvent DisplayMessageOK(string message, GameEventIcon icon)
	{
		SimpleGameEventInformation simpleGame = new SimpleGameEventInformation();
		simpleGame.Text = message;
		simpleGame.EventIcon = icon;

		SimpleQuestChoice choice = new SimpleQuestChoice();
		choice.Text = "OK";
		SimpleQuestConsequence consequence = new SimpleQuestConsequence();
		consequence.ConsequenceType = GameEventConsequenceType.Continue;
		choice.Consequences = new List<SimpleQuestConsequence>();
		choice.Consequences.Add(consequence);

		simpleGame.Choices = new List<SimpleQuestChoice>();
		simpleGame.Choices.Add(choice);

		GameObject go = ResourcesManager.Instance.Instantiate(ResourcesCollection.UI, ResourcesUI.CanvasEvent);
		CanvasEvent canvasEvent = go.GetComponentInChildren<CanvasEvent>();
		canvasEvent.Initialize(simpleGame, null);
		return canvasEvent;
	}
}
