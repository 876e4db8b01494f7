/*
 * Binds the Button on this object so each click reports a fixed hero class to the given action.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroClassUI : MonoBehaviour
{
    public Image ImageClass;
    public Text TextClass;

    public void SetClickAction(HeroClass heroClass, System.Action<HeroClass> clickAction)
    {
        // Each call adds another listener, so calling twice fires the action twice per click.
        GetComponent<Button>().onClick.AddListener(() =>
        {
            clickAction.Invoke(heroClass);
        });
    }
}
