/*
 * CompositionUI variant with a cost text and an availability object, whose Initialize, SetBought
 * and Click bodies are empty.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CompositionBuyUI : CompositionUI
{
	public Text TextCost;

	public GameObject Available;

	public override void Initialize(Action<CompositionInformation, Transform> actionClick, CompositionInformation infos)
	{
	}

	public void SetBought()
	{
	}

	public override void Click()
	{
	}
}
