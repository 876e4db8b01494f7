using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Draw order from world height, and the greyed look of locked UI.
/// </summary>
public static class GraphicsTool
{
    /// <summary>
    /// Sorting steps per world unit: lower on screen is drawn in front.
    /// </summary>
    public const float SortingPrecision = 100f;

    static readonly Color s_darkColor = new Color(0.5f, 0.5f, 0.5f, 1f);

    public static int GetSorting(Vector3 position)
    {
        return Mathf.RoundToInt(-position.y * SortingPrecision);
    }

    public static void DarkenUI(GameObject root)
    {
        SetColor(root.transform, s_darkColor, s_darkColor, false);
    }

    public static void LightenUI(GameObject root)
    {
        SetColor(root.transform, Color.white, Color.white, false);
    }

    public static void DarkenUITextBlack(GameObject root)
    {
        SetColor(root.transform, s_darkColor, Color.black, false);
    }

    public static void LightenUITextBlack(GameObject root)
    {
        SetColor(root.transform, Color.white, Color.black, false);
    }

    public static void DarkenUIAllChildTextBlack(Transform root)
    {
        SetColor(root, s_darkColor, Color.black, true);
    }

    /// <summary>
    /// Alpha is kept, so faded parts stay faded.
    /// </summary>
    static void SetColor(Transform root, Color imageColor, Color textColor, bool includeInactive)
    {
        foreach (Graphic graphic in root.GetComponentsInChildren<Graphic>(includeInactive))
        {
            Color color = graphic is Text || graphic is TextMeshProUGUI ? textColor : imageColor;
            graphic.color = new Color(color.r, color.g, color.b, graphic.color.a);
        }
    }
}
