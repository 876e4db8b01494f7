using System;
using UnityEngine;

/// <summary>
/// The button in the middle of the cemetery boss's board: each group that steps on it switches the
/// board's colour.
/// </summary>
public class SwitchColorButtonBoardItem : BaseBoardItem
{
    public ActorViewStandAlone View;
    public Action OnSwitch;

    public override void Initialize(BoardCase boardCase, bool enterGroup = false)
    {
        base.Initialize(boardCase, enterGroup);
        transform.position = boardCase.transform.position;
        if (MainGameplay.Instance.CurrentEvent != null)
            MainGameplay.Instance.CurrentEvent.AddGameplayGameObject(gameObject);
    }

    public override void OnEnter(HeroGroupView group)
    {
        View.PlayAction("Press", false);
        if (OnSwitch != null)
            OnSwitch();
    }
}
