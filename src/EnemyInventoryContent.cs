/*
 * Fills one bestiary cell with the enemy's base sprite, plus its kill count and translated name
 * once killed, or a black silhouette with a placeholder name when the kill count is zero or less.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyInventoryContent : MonoBehaviour
{
    public Image Image;
    public TMPro.TextMeshProUGUI Text;
    public TMPro.TextMeshProUGUI TextDeathCount;

    public void Initialize(EnemyData data, int deathcount)
    {
        // Loads the enemy's visual if needed and takes its ActorView base sprite.
        GameObject enemy = data.GetOrLoadVisual();
        Image.sprite = enemy.GetComponent<ActorView>().GetBaseSprite();
        if (deathcount > 0)
        {
            TextDeathCount.text = deathcount.ToString();
            TranslationBase.SetText(Text, "ENEMY_" + (int)data.EnemyType);
        }
        else
        {
            TextDeathCount.text = string.Empty;
            Image.color = Color.black;
            TranslationBase.SetText(Text, "(??????)");
        }
    }
}
