/*
 * Turns single-touch input into board actions on each Update call while no menu is open. A short
 * tap on a case with a group triggers that group's action; a press selects the nearest group that
 * is not stunned; a release or long drag sends the selected group a swipe direction and then
 * applies it. The selection lives in m_selectedGroup between frames and is cleared after each
 * swipe. Distances are in inches, found by dividing pixels by Screen.dpi.
 */
using DG.Tweening;
using UnityEngine;
using Anima2D;
using static com.pelnerix.dts.GlobalSave.Types;

public class InputController
{
    /// <summary>
    /// Measured in inches: a touch that moves 0.2 inch or more is no longer treated as a tap.
    /// </summary>
    const float MinDistanceTouchToMove = 0.2f;

    HeroGroupView m_selectedGroup;

    public InputController()
    {
        // Sets a static value shared by all InputScreen users, so creating a controller changes it
        // everywhere.
        InputScreen.DOUBLECLIC_DURATION = 0.125f;
    }

    public void Update()
    {
        if (MainGameplayUI.Instance.IsInMenu == false)
        {
            // A tap is a release within 0.5 s that moved less than 0.2 inch. It uses
            // GetNearestCase with no radius, and the return skips the selection and swipe handling
            // for that frame.
            if (InputsManager.Instance.InputScreen0.OnUp && InputsManager.Instance.InputScreen0.PressedTimer < 0.5f && DistanceTouch() < MinDistanceTouchToMove)
            {
                Vector3     clickWorldPosition = Camera.main.ScreenToWorldPoint(InputsManager.Instance.InputScreen0.Position);
                clickWorldPosition.z = 0;

                BoardCase boardCase = MainGameplay.Instance.Board.GetNearestCase(clickWorldPosition);

                if (boardCase != null && boardCase.CurrentGroup != null)
                {
                    boardCase.CurrentGroup.DoAction();

                    return;
                }
            }

            if (InputsManager.Instance.InputScreen0.OnDown)
            {
                OnClick(true, false, InputsManager.Instance.InputScreen0.Position);

                if (m_selectedGroup != null)
                {
                    Vector3                 pos      = Camera.main.ScreenToWorldPoint(InputsManager.Instance.InputScreen0.Position);
                    
                    pos.z = 0;
                    
                }
            }
            else if (InputsManager.Instance.InputScreen0.IsDown && InputsManager.Instance.InputScreen0.PressedTimer < 0.5f && DistanceTouch() < MinDistanceTouchToMove)
            {
                // While a still, short press continues and nothing is selected, selection is
                // retried on every frame.
                if (m_selectedGroup == null)
                {
                    OnClick(true, false, InputsManager.Instance.InputScreen0.Position);
                }
            }

            // swip
            else if (InputsManager.Instance.InputScreen0.OnUp || (InputsManager.Instance.InputScreen0.IsDown && DistanceTouch() >= 0.8f))
            {
                // Reached on release, or while still held once the finger has moved 0.8 inch,
                // which lets a long drag swipe before it is lifted.
                if (m_selectedGroup != null)
                {
                    if (DistanceTouch() > 0.1f)
                    {
                        // Start minus current position, so the vector points from the current
                        // touch back to where the press began.
                        Vector3 dir = InputsManager.Instance.InputScreen0.PressedPosition - InputsManager.Instance.InputScreen0.Position;

                        if (m_selectedGroup!=null)
                        {
                            m_selectedGroup.Swip(dir.normalized);
                            
                        }
                    }
                    else
                    {
                    }

                    // ApplySwip runs even when the movement was 0.1 inch or less and no direction
                    // was sent; the group is then deselected.
                    m_selectedGroup.ApplySwip();

                    if (m_selectedGroup != null)
                    {
                        m_selectedGroup.SetSelected(false);
                    }
                    
                    m_selectedGroup = null;
                }
            }
        }
    }

    /// <summary>
    /// Example: a 160-pixel drag on a 320 dpi screen gives 0.5 inch.
    /// </summary>
    float DistanceTouch()
    {
        float               distanceTemp   = (InputsManager.Instance.InputScreen0.PressedPosition - InputsManager.Instance.InputScreen0.Position).magnitude;

        distanceTemp /= Screen.dpi;

        return distanceTemp;
    }

    public void OnClick(bool canSelect, bool canMove, Vector3 clickedPosition)
    {
        Vector3     clickWorldPosition = Camera.main.ScreenToWorldPoint(clickedPosition);

        clickWorldPosition.z = 0;

        // Only cases within 1.5 world units are found. Finding none leaves the selection as it
        // was, while an empty or stunned case clears it.
        BoardCase   boardCase          = MainGameplay.Instance.Board.GetNearestCaseOutWithGroup(clickWorldPosition, 1.5f);

        if (boardCase != null)
        {
            if (boardCase.CurrentGroup != null && boardCase.CurrentGroup.Stun == false)
            {
                if (canSelect)
                {
                    if (m_selectedGroup != null)
                    {
                        m_selectedGroup.SetSelected(false);
                    }

                    m_selectedGroup = boardCase.CurrentGroup;
                    m_selectedGroup.SetSelected(true);
                }
            }
            else
            {
                if (m_selectedGroup != null)
                {
                    m_selectedGroup.SetSelected(false);
                }
                m_selectedGroup = null;
            }
        }
    }
}
