/*
 * Base tile effect whose hooks do nothing and which reports itself as not dangerous; subclasses
 * override what they need.
 */
using UnityEngine;
using UnityEngine.UI;


public class BoardCaseEffect : MonoBehaviour
{
    public virtual bool IsDangerous
    {
        get { return false; }
    }

    public virtual void ApplyEffect(HeroGroupView group)
    {
    }

    public virtual void OnEnter(HeroGroupView currentGroup)
    {
    }

    public virtual void OnExit(HeroGroupView currentGroup)
    {
    }
}
