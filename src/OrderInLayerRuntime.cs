/*
 * Recomputes the sprite's sorting order from its position plus Offset in every LateUpdate, so
 * moving objects stay correctly layered.
 */
using UnityEngine;

public class OrderInLayerRuntime : MonoBehaviour
{
    public int            Offset;
    public SpriteRenderer Renderer;

    void Awake()
    {
        if (Renderer == null) Renderer = GetComponent<SpriteRenderer>();
    }

    void LateUpdate()
    {
        Renderer.sortingOrder = GraphicsTool.GetSorting(this.transform.position) + Offset;
    }
}
