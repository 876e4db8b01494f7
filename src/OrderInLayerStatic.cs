/*
 * Sets the sprite's sorting order once in Start from its position plus Offset; later movement does
 * not change it.
 */
using UnityEngine;

public class OrderInLayerStatic : MonoBehaviour
{
    public int            Offset;
    public SpriteRenderer Renderer;

    void Start()
    {
        if (Renderer == null) Renderer = GetComponent<SpriteRenderer>();

        Renderer.sortingOrder = GraphicsTool.GetSorting(this.transform.position) + Offset;
    }
}
