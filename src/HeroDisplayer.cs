/*
 * Fills the menu with the player's unlocked leaders. UpdateHeroes destroys the heroes it spawned
 * before, shuffles both the positions and the leader list, then spawns one MenuHero per position
 * until positions or leaders run out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HeroDisplayer : MonoBehaviour
{
	public List<Transform> Positions;

	public MenuHero MenuHeroPrefab;
	private MenuHero m_menuHero;

	private List<LeaderInstance> m_leaderList;
	private List<MenuHero> m_menuHeroList = new List<MenuHero>();

	public void UpdateHeroes()
	{
		m_leaderList = PlayerGameplay.Instance.LeadersUnlocked;
		// Delete previous heroes
		for (int i = m_menuHeroList.Count - 1; i >= 0; i--)
		{
			Destroy(m_menuHeroList[i].gameObject);
			m_menuHeroList.RemoveAt(i);
		} 
		
		// Show random heroes at random positions.
		Shuffle(Positions);
		Shuffle(m_leaderList);
		int j = 0;
		foreach (LeaderInstance leader in m_leaderList)
		{
			if(j >= Positions.Count)
				break;

			m_menuHero = Instantiate(MenuHeroPrefab, Positions[j], false) as MenuHero;
			m_menuHero.Initialize(leader, leader.HeroClass, LeaderInformations.Instance.GetRarity(leader));
			m_menuHeroList.Add(m_menuHero);
			++j;
		}
	}
	
	
	/// <summary>
	/// Shuffles in place: each slot n swaps with a random index from n to the end of the list.
	/// </summary>
	private void Shuffle<T>(List<T> list)
	{
		System.Random r = new System.Random();
		for (int n = 0; n < list.Count; n++)
		{
			Swap(list, n, r.Next(n, list.Count));
		}
	}
	
	private void Swap<T>(List<T> list, int index, int newIndex)
	{
		T tmp = list[index];
		list[index] = list[newIndex];
		list[newIndex] = tmp;
	}
}
