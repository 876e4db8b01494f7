using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Assets.Scripts.UI.Panels;

/// <summary>
/// A description of a fountain event that leads to a benediction
/// </summary>
internal class FountainGameEvent : BaseGameEvent
{

	CanvasChooseBenediction m_chooseBenedictionCanvas;
	/// <summary>
	/// Constructor
	/// </summary>
	public FountainGameEvent()
	{

	}

	/// <summary>
	/// Gets the icon to show in the gamplay menu
	/// </summary>
	public override EventTypeIcon Icon
	{
		get
		{
			return EventTypeIcon.Foutain;
		}
	}

	/// <summary>
	/// The coroutine called when the event is started
	/// </summary>
	public override IEnumerator Start(GameHistoryManager manager)
	{
		// The menu mode stays on until the canvas object is destroyed.
		MainGameplayUI.Instance.SetIsMenu(true);

		GameObject go = ResourcesManager.Instance.Instantiate(ResourcesCollection.UI, ResourcesUI.CanvasChooseBenediction);

		m_chooseBenedictionCanvas = go.GetComponentInChildren<CanvasChooseBenediction>();

		SoundsManager.PlayMusic(MusicListManager.Instance.MusicFountain);
		m_chooseBenedictionCanvas.Initialize(GetClassToAdd(), GetItemToUpgrade());


		// Waits until the canvas is destroyed, since Unity's null check is true once the object is
		// gone.
		while (m_chooseBenedictionCanvas != null)
		{
			yield return new WaitForEndOfFrame();
		}

		MainGameplayUI.Instance.SetIsMenu(false);
		manager.ShowNextLocation();
	}

	/// <summary>
	/// Method to know which class we can add to the composition
	/// </summary>
	public HeroClass GetClassToAdd()
	{
		List<HeroClass> possibleClasses = new List<HeroClass>();
		foreach(HeroClass hClass in PlayerGameplay.Instance.Composition.Classes)
		{
			//Limit per class
			if (GameplayTools.GetHeroCount(hClass) >= MainGameplay.Instance.Datas.HeroPerClassMax)
				continue;
			//Not class unknown
			if (hClass == HeroClass.Random)
				continue;
			possibleClasses.Add(hClass);
		}


		HeroClass resultClass = HeroClass.None;
		// None tells the canvas that no class can be added.
		if (possibleClasses.Count != 0)
			resultClass = possibleClasses[UnityEngine.Random.Range(0, possibleClasses.Count)];

		return resultClass;
	}

	/// <summary>
	/// Return an upgradable item's informations for the fountain's event
	/// </summary>
	private HeroItem GetItemToUpgrade()
	{
		//Get inventory
		List<HeroItem> items = new List<HeroItem>();

		// Gathers items from every group instance.
		foreach(var pair in PlayerGameplay.Instance.GroupInstances)
		{
			items.AddRange(pair.Value.GetItems());
		}

		//Select only upgradable
		List<HeroItem> upgradables = new List<HeroItem>();

		foreach(HeroItem item in items)
		{
			if (CanBeUpgraded(item))
				upgradables.Add(item);
		}


		foreach (HeroItem item in upgradables)
        {
			Debug.Log(item.Name);
        }

		// Null means no item can be upgraded.
		if (upgradables.Count != 0)
			return upgradables[UnityEngine.Random.Range(0, upgradables.Count)];
		else
			return null;
	}

	/// <summary>
	/// Return true if an item might be upgraded
	/// </summary>
	private bool CanBeUpgraded(HeroItem item)
	{
		HeroItem nextLevelItem = null;
		//We go through the three potentials improvements of the item and returns true as soon as we find one
		for (int i = 1; i < 4; i++)
		{
			//Get item of the same type
			nextLevelItem = ItemsManager.Instance.GetItem(item.ID + i);
			//If we find a next level item of the same type we return true
			if (nextLevelItem != null && item.GetDescription().Type == nextLevelItem.GetDescription().Type)
				return true;
		}
		return false;
	}



}
