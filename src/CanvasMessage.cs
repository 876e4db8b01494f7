using TMPro;
using UnityEngine;

/// <summary>
/// A message pop-up with a title, a text and the buttons its type shows (see
/// BaseGameEvent.DisplayMessage).
/// </summary>
public class CanvasMessage : MonoBehaviour
{
    public enum MessageType
    {
        Simple,
        OK,
        YesNo,
        YesNoList,
        OKList,
    }

    public MessageType Type;

    public TextMeshProUGUI TextMessage;
    public TextMeshProUGUI TextTitle;
    public TextMeshProUGUI TextYes;
    public GameObject ButtonClose;
    public GameObject ButtonYes;
    public GameObject ButtonNo;
    public GameObject ButtonOK;
    public GameObject ScrollParent;
    public GameObject ScrollYesNoPosition;
}
