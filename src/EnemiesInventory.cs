/*
 * Builds the bestiary screen: it picks one entry per enemy type from the enemies flagged for the
 * bestiary, sorts them by BestiaryIndex, and adds a cell per enemy under ParentContent with a
 * world-themed prefab and its kill count. The counter shows how many have at least one kill over
 * the total, the view scrolls to the first newly met enemy, and the new-encounter list is then
 * cleared. Closing goes through the back-button manager, and CloseRoutine fades, re-enables the
 * menu and refreshes its indicator dots before destroying the screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnemiesInventory : MonoBehaviour
{
    public GameObject PrefabEnemyInventoryContent;
    public GameObject PrefabMeadow;
    public GameObject PrefabIce;
    public GameObject PrefabSand;
    public GameObject PrefabCemetery;
    public GameObject PrefabLava;
    public Transform ParentContent;
    public TMPro.TextMeshProUGUI TextCount;

    private bool m_closing;

    private void Start()
    {
        Dictionary<EnemyType, EnemyData> ruler = new Dictionary<EnemyType, EnemyData>();

        foreach (var e in EnemyInformations.Instance.EnemiesDic)
        {
            if (!e.Value.InBestiary) continue;
            var key = e.Value.EnemyType;
            // Only entries whose EnemyTypeBestiary is None are kept, and the first one met for
            // each EnemyType wins; later duplicates are skipped.
            if (e.Value.EnemyTypeBestiary == EnemyType.None && !ruler.ContainsKey(key))
                ruler.Add(key, e.Value);
        }

        List<EnemyData> enemies = new List<EnemyData>(ruler.Values);
        enemies.Sort(new EnemyDataSorter());
        int count = 0;
        int countUnlocked = 0;
        int firstUnlockID = -1;
        int index = 0;

        foreach (var item in enemies)
        {
            // Records the list position of the first enemy still marked as new, used to scroll
            // there.
            if (PlayerGameplay.Instance.NewEnemyEncounter != null
                && PlayerGameplay.Instance.NewEnemyEncounter.Contains(item.EnemyType)
                && firstUnlockID == -1)
            {
                firstUnlockID = index;
            }

            var prefab = GetPrefab(item.WorldIndexBestiary);
            prefab.transform.SetParent(ParentContent, false);

            EnemyType eDeathCountType = item.EnemyType;
            // Kill counts are read under EnemyTypeBestiary when one is set, otherwise under
            // EnemyType.
            if (item.EnemyTypeBestiary != EnemyType.None)
                eDeathCountType = item.EnemyTypeBestiary;
            int deathCount = PlayerGameplay.Instance.GetCollectionEnemyKillCount(eDeathCountType);

            if (deathCount > 0)
                countUnlocked += 1;

            prefab.GetComponent<EnemyInventoryContent>().Initialize(item, deathCount);
            count += 1;
            index += 1;
        }

        if (firstUnlockID >= 0) StartCoroutine(FocusOnItem(firstUnlockID));
        TextCount.text = countUnlocked.ToString() + " / " + count.ToString();
        // Clearing here means indicator dots that check NewEnemyEncounter turn off on their next
        // Refresh.
        if(PlayerGameplay.Instance.NewEnemyEncounter != null)
        {
            PlayerGameplay.Instance.NewEnemyEncounter.Clear();
        }

        CanvasLoading.Instance.UnFade(0.2f);
    }

    /// <summary>
    /// World indices 0 to 4 select a themed cell; any other value, including the default -1, uses
    /// the plain cell prefab.
    /// </summary>
    private GameObject GetPrefab(int worldIndex = -1)
    {
        GameObject prefab = PrefabEnemyInventoryContent;
        if (worldIndex == 0)
        {
            prefab = PrefabMeadow;
        }
        else if (worldIndex == 1)
        {
            prefab = PrefabIce;
        }
        else if (worldIndex == 2)
        {
            prefab = PrefabSand;
        }
        else if (worldIndex == 3)
        {
            prefab = PrefabCemetery;
        }
        else if (worldIndex == 4)
        {
            prefab = PrefabLava;
        }

        return Instantiate(prefab);
    }

    private System.Collections.IEnumerator FocusOnItem(int firstUnlockID)
    {
        // Waits until the end of the frame so the layout has positioned the new children before
        // one is read.
        yield return new WaitForEndOfFrame();

        var contentPosition = ParentContent.transform.localPosition;
        // Sets the content's local y to the negated world y of the child plus 50; e.g. a child at
        // y -400 puts the content at 450.
        contentPosition.y = -ParentContent.GetChild(firstUnlockID).position.y + 50f;

        ParentContent.transform.localPosition = contentPosition;
    }

    public void OnClickBack()
    {
        // Ignores repeat presses once closing has started.
        if (m_closing) return;
        m_closing = true;
        BackbtnManager.Instance.OnBack();
    }

    public void ApplyClose()
    {
        StartCoroutine(CloseRoutine());
    }

    public System.Collections.IEnumerator CloseRoutine()
    {
        CanvasLoading.Instance.Fade(0.2f);
        // Waits a little longer than the 0.2 second fade so it has finished before the menu is
        // re-enabled and this object destroyed.
        yield return new WaitForSeconds(0.25f);
        UIManager.Instance.SetInteractable(true);
        MainMenuScene.Instance.RefreshPastille();
        CanvasLoading.Instance.UnFade(0.2f);
        Destroy(gameObject);
    }

    private sealed class EnemyDataSorter : IComparer<EnemyData>
    {
        public int Compare(EnemyData x, EnemyData y)
        {
            return x.BestiaryIndex.CompareTo(y.BestiaryIndex);
        }
    }
}
