using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A location drawn on the map: its icon and the links to the locations it leads to, in the order
/// of the node's NextNodes.
/// </summary>
public class LocationNodeView : MonoBehaviour
{
    public Image Icon;

    [HideInInspector]
    public LocationNode Node;

    [HideInInspector]
    public List<GameObject> Links = new List<GameObject>();

    [HideInInspector]
    public List<LocationNodeView> NextNodes = new List<LocationNodeView>();

    public void Initialize(LocationNode node, Sprite icon)
    {
        Node = node;
        node.View = this;

        if (Icon != null && icon != null)
        {
            Icon.sprite = icon;
        }

        GetComponent<UIImageSwitch>().SetState("On");
    }

    /// <summary>
    /// Greys out a location already passed.
    /// </summary>
    public void SetOff()
    {
        GetComponent<UIImageSwitch>().SetState("Off");
        GetComponent<Image>().color = new Color(0.9f, 0.9f, 0.9f, 1f);
    }
}
