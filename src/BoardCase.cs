/*
 * Holds the state of one board tile at grid X, Y: the hero group on it, at most one item and one
 * effect, an optional shield and a list of boosts. Enter and Exit forward a group's arrival and
 * departure to the item and effect hooks. CanDamage lets the shield absorb a hit before damage
 * reaches the tile. GetBoostModifier combines every matching boost into one factor. An item placed
 * with SetItemOnCase triggers Enter again after the frame ends, so a group already on the tile is
 * affected by it.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Gameplay.Data.BoardItems;
using UnityEngine;
using Random = UnityEngine.Random;

public class BoardCase : MonoBehaviour
{
    public int X;
    public int Y;

    [HideInInspector] public HeroGroupView CurrentGroup;

    [HideInInspector]
    public Collider2D Collider;

    /// <summary>
    /// Plain flags that this tile never reads itself.
    /// </summary>
    public bool Reserved;

    public bool Blocked;

    [HideInInspector]
    public BaseBoardItem CurrentItemOnTile
    {
        get { return m_currentItemOnTile; }
    }

    [HideInInspector]
    public BoardCaseEffect CurrentEffectOnTile
    {
        get { return m_currentEffectOnTile; }
    }


    BoardCaseEffect m_currentEffectOnTile;
    BaseBoardItem m_currentItemOnTile;

    /// <summary>
    /// At most one shield per tile; SetShield destroys any previous shield before storing the new
    /// one.
    /// </summary>
    ShieldSpell m_shield;
    List<BoostSpell> m_boosts = new List<BoostSpell>();

    public void Awake()
    {
        Collider = GetComponent<BoxCollider2D>();
    }

    public bool HasShield()
    {
        return m_shield != null;
    }

    /// <summary>
    /// Expects a shield to be present, because it dereferences m_shield without checking. It plays
    /// the break animation, pauses time briefly, shakes the camera and destroys the shield object
    /// after 0.5 s. The reference is cleared at once, so HasShield is false from then on.
    /// </summary>
    public void DestroyShield()
    {
        m_shield.View.PlayAction("Break");
        TimeManager.Instance.StopTime(0.1f);
        BaseGameEvent.ShakeCameraLittle(0.2f);
        Destroy(m_shield.gameObject, 0.5f);
        m_shield = null;
    }

    /// <summary>
    /// A present shield takes the hit and the method returns false, even when this hit breaks the
    /// shield. Only a tile without a shield returns true, so the caller's damage goes through.
    /// </summary>
    public bool CanDamage(float strength)
    {
        if (m_shield != null)
        {
            m_shield.Hit(strength);
            if (m_shield.DamageCount <= 0)
            {
                DestroyShield();
            }

            return false;
        }

        return true;
    }

    public void Enter(HeroGroupView currentGroup)
    {
        // Null boost entries are pruned here, iterating backwards so RemoveAt does not skip the
        // entry that shifts into the removed slot.
        for (int i = m_boosts.Count - 1; i >= 0; i--)
        {
            if (m_boosts[i] == null)
            {
                m_boosts.RemoveAt(i);
            }
        }

        if (CurrentItemOnTile != null)
        {
            CurrentItemOnTile.OnEnter(currentGroup);
            // A consumable item is destroyed first and then the reference is cleared.
            // SetItem(null) alone never destroys the old item.
            if (CurrentItemOnTile.DestroyItem)
            {
                Destroy(CurrentItemOnTile.gameObject);
                SetItem(null);
            }
        }

        if (CurrentEffectOnTile != null)
        {
            CurrentEffectOnTile.OnEnter(currentGroup);
        }
    }

    public void Exit(HeroGroupView currentGroup)
    {
        if (CurrentItemOnTile != null)
        {
            CurrentItemOnTile.OnExit(currentGroup);
        }

        if (CurrentEffectOnTile != null)
        {
            CurrentEffectOnTile.OnExit(currentGroup);
        }
    }

    public void SetShield(ShieldSpell shield)
    {
        if (m_shield != null)
        {
            Destroy(m_shield.gameObject);
            m_shield = null;
        }

        m_shield = shield;
    }

    public void SetBoost(BoostSpell boost)
    {
        m_boosts.Add(boost);
    }

    /// <summary>
    /// Multiplies the values of all matching boosts, starting from 1. With no match the result is
    /// 1; two matching boosts of 1.5 and 2 give 3.
    /// </summary>
    public float GetBoostModifier(BoostSpell.BoostType type)
    {
        float value = 1f;
        foreach (BoostSpell boost in m_boosts)
        {
            if (boost != null && boost.IsType(type))
            {
                value *= boost.BoostValue;
            }
        }

        return value;
    }

    /// <summary>
    /// Damage is skipped when the tile is empty or when the group on it can avoid attacks.
    /// </summary>
    public void DoDamage(int damage)
    {
        if (CurrentGroup == null) return;
        if (CurrentGroup.CanAvoidAttack) return;
        CurrentGroup.AreaDamage(damage);
    }

    public BaseBoardItem SetItemOnCase(System.Enum resource)
    {
        BaseBoardItem item = ResourcesManager.Instance.Instantiate<BaseBoardItem>(
            ResourcesCollection.Fight, resource);
        item.transform.position = this.transform.position;
        item.CurrentCase = this;
        SetItem(item);

        // Deferred to the end of the frame. Enter then re-runs both the item and the effect hooks
        // for any group standing here.
        StartCoroutine(EnterItemNextFrame());
        return item;
    }

    IEnumerator EnterItemNextFrame()
    {
        yield return new WaitForEndOfFrame();
        if (CurrentGroup != null)
        {
            Enter(CurrentGroup);
        }
    }

    /// <summary>
    /// Destroys the old effect whenever it differs from the new one, including when the new one is
    /// null, which clears the tile.
    /// </summary>
    public void SetEffect(BoardCaseEffect effect)
    {
        if (m_currentEffectOnTile != effect && m_currentEffectOnTile != null)
        {
            Destroy(m_currentEffectOnTile.gameObject);
        }

        m_currentEffectOnTile = effect;
    }

    public void SetItem(BaseBoardItem newItem)
    {
        // Unlike SetEffect, the old item is destroyed only when it is replaced by a different
        // non-null item.
        if (newItem != m_currentItemOnTile && m_currentItemOnTile != null && newItem != null)
        {
            Destroy(m_currentItemOnTile.gameObject);
        }

        m_currentItemOnTile = newItem;
    }

    /// <summary>
    /// Replaces the effect without destroying the previous one and moves the new effect onto this
    /// tile. A null argument would throw on the position access.
    /// </summary>
    public void SetCaseEffect(BoardCaseEffect caseEffect)
    {
        m_currentEffectOnTile = caseEffect;
        m_currentEffectOnTile.transform.position = transform.position;
    }

    public override string ToString()
    {
        return "X : " + X + " ; Y : " + Y;
    }
}
