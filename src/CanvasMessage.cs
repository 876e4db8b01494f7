using System;
using TMPro;
using UnityEngine;

/// <summary>
/// A message pop-up with a title, a text and the buttons its type shows (see
/// BaseGameEvent.DisplayMessage). A click answers through OnYes or OnNo, then the pop-up closes.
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

    public enum MessageState
    {
        Waiting,
        Yes,
        No,
        Closed,
    }

    public MessageType Type;
    public MessageState State = MessageState.Waiting;

    public GameObject CanvasParent;
    public TextMeshProUGUI TextMessage;
    public TextMeshProUGUI TextTitle;
    public TextMeshProUGUI TextYes;
    public GameObject ButtonClose;
    public GameObject ButtonYes;
    public GameObject ButtonNo;
    public GameObject ButtonOK;
    public GameObject ScrollParent;
    public GameObject ScrollYesNoPosition;

    public Action OnYes;
    public Action OnNo;

    void OnEnable()
    {
        if (MainGameplayUI.Instance != null)
        {
            MainGameplayUI.Instance.SetIsMenu(true);
        }
    }

    public void ClickYes()
    {
        Close(MessageState.Yes, OnYes);
    }

    public void ClickOK()
    {
        Close(MessageState.Yes, OnYes);
    }

    public void ClickNo()
    {
        Close(MessageState.No, OnNo);
    }

    public void ClickClose()
    {
        Close(MessageState.Closed, OnNo);
    }

    void Close(MessageState state, Action answer)
    {
        if (State != MessageState.Waiting)
        {
            return;
        }

        State = state;

        if (MainGameplayUI.Instance != null)
        {
            MainGameplayUI.Instance.SetIsMenu(false);
        }

        if (answer != null)
        {
            answer();
        }

        Destroy(CanvasParent != null ? CanvasParent : gameObject);
    }
}
