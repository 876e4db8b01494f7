using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The item slots of one hero class in the run's inventory.
/// </summary>
public class ClassInventoryUI : MonoBehaviour
{
	public HeroClass HeroClass;
	public List<DragSlot> Slots;
}
