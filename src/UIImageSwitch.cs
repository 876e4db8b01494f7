using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Swaps the sprite of the Image beside it between named states ("On", "Off", "Selected"...). An
/// unknown state name leaves the sprite as it is.
/// </summary>
public class UIImageSwitch : MonoBehaviour
{
    [Serializable]
    public class ImageState
    {
        public string Name;
        public Sprite Sprite;
    }

    public List<ImageState> States = new List<ImageState>();

    public string CurrentState;

    Image m_image;

    public void SetState(string state)
    {
        if (m_image == null)
        {
            m_image = GetComponent<Image>();
        }

        CurrentState = state;
        ImageState found = States.Find(s => s.Name == state);

        if (found != null && m_image != null)
        {
            m_image.sprite = found.Sprite;
        }
    }
}
