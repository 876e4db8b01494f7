/*
 * Manages a rock on a board case: it snaps to the case, drops its visual in on Show, tints it when
 * damaged, and at DestroyRock leaves the case, spawns an explosion and destroys itself.
 */
using UnityEngine;

/// <summary>
/// A rock lying on a case. It falls in when shown, cracks at its first hit (WasHit) and breaks at
/// DestroyRock.
/// </summary>
public class RockBoardItem : MoveableBoardItem
{
    public GameObject Visual;
    public SpriteRenderer SpriteRenderer;
    public Color HitColor = new Color(1f, 0.6f, 0.6f, 1f);

    bool m_wasHit;

    public bool WasHit
    {
        get { return m_wasHit; }
    }

    public override void Initialize(BoardCase boardCase, bool enterGroup = false)
    {
        base.Initialize(boardCase, enterGroup);
        // Snaps to the case's position after the base setup.
        transform.position = boardCase.transform.position;
    }

    public void Show()
    {
        Visual.SetActive(true);
        // The visual starts one unit above and falls to rest in 0.2 seconds.
        Visual.transform.localPosition = new Vector3(0f, 1f, 0f);
        LeanTween.moveLocalY(Visual, 0f, 0.2f).setEaseInCubic();
        SoundsManager.PlaySound("event:/SFX/Enemy/mob_gen/SFX_mob_gen_Enemy_rockFall_01");
    }

    public void Hide()
    {
        Visual.SetActive(false);
    }

    public void SetIdle()
    {
        Visual.SetActive(true);
        Visual.transform.localPosition = Vector3.zero;
    }

    public void DamageRock()
    {
        // Only a flag and a tint. The rock stays on its case until DestroyRock.
        m_wasHit = true;
        if (SpriteRenderer != null)
            SpriteRenderer.color = HitColor;
    }

    public void DestroyRock()
    {
        // The rock leaves its case before the object is destroyed.
        RemoveFromCase();
        GameObject explosion = ResourcesManager.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.CaseExplosionMedium);
        explosion.transform.position = transform.position;
        // The explosion is removed after one second.
        Destroy(explosion, 1f);
        SoundsManager.PlaySound("event:/SFX/Enemy/mob_gen/SFX_mob_gen_Enemy_rockBreak_01");
        Destroy(gameObject);
    }
}
