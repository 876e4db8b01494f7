/*
 * Builds the armory screen: every item type from ItemsManager except those flagged NotInArmory,
 * ordered non-relics first and then by ID, each shown in an ItemInventoryContent cell with its
 * obtained count. Clicking an obtained cell opens a description panel through ShowItemDescription.
 * It scrolls to the first newly unlocked item, clears the new-item list, shows obtained over
 * total, and closes through the back-button manager with a fade.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemsInventory : MonoBehaviour
{
    public GameObject PrefabItemInventoryContent;
    public GameObject PrefabItemInventoryDescription;
    public Transform ParentContent;
    public TMPro.TextMeshProUGUI TextCount;

    private bool m_closing;

    class ItemDataSorter : IComparer<ItemDescription>
    {
        public int Compare(ItemDescription x, ItemDescription y)
        {
            // false sorts before true, so relics come after all other items; ties are ordered by
            // ascending ID.
            int comparison = x.IsRelic.CompareTo(y.IsRelic);
            if (comparison == 0)
                comparison = x.ID.CompareTo(y.ID);
            return comparison;
        }
    }

    private void Start()
    {
        int count = 0;
        int countUnlocked = 0;

        List<ItemDescription> sortingItems = new List<ItemDescription>(ItemsManager.Instance.ItemTypes);
        sortingItems.Sort(new ItemDataSorter());
        // Removing after sorting keeps the remaining order; the predicate returns true for
        // NotInArmory items.
        sortingItems.RemoveAll(RemoveSpecialItem);
        int firstUnlockID = -1;
        int index = 0;

        foreach (var item in sortingItems)
        {
            // index follows the filtered, sorted order, which is also the order in which cells are
            // added under ParentContent.
            if (PlayerGameplay.Instance.NewItemsUNlocked != null
                && PlayerGameplay.Instance.NewItemsUNlocked.Contains(item)
                && firstUnlockID == -1)
            {
                firstUnlockID = index;
            }
            int getCount = PlayerGameplay.Instance.GetCollectionItemGetCount(item);
            if (getCount > 0)
                countUnlocked += 1;

            var itemInvContent = Instantiate(PrefabItemInventoryContent).GetComponent<ItemInventoryContent>();
            itemInvContent.transform.SetParent(ParentContent, false);
            itemInvContent.Initialize(item, getCount);
            itemInvContent.ShowDescription = ShowItemDescription;
            count += 1;
            index += 1;
        }

        if (firstUnlockID >= 0) StartCoroutine(FocusOnItem(firstUnlockID));
        if (PlayerGameplay.Instance.NewItemsUNlocked != null)
        {
            PlayerGameplay.Instance.NewItemsUNlocked.Clear();
        }

        // Counts items obtained at least once against all listed items, e.g. 12 / 40.
        TranslationBase.SetTextAlreadyTranslated(TextCount, string.Format("{0} / {1}", countUnlocked, count));

        CanvasLoading.Instance.UnFade(0.2f);
    }

    private System.Collections.IEnumerator FocusOnItem(int firstUnlockID)
    {
        yield return new WaitForEndOfFrame();

        var contentPosition = ParentContent.transform.localPosition;
        // Content y becomes the negated world y of the child plus 50.
        contentPosition.y = -ParentContent.GetChild(firstUnlockID).position.y + 50f;

        ParentContent.transform.localPosition = contentPosition;
    }

    public void ShowItemDescription(ItemDescription data, int getCount)
    {
        SoundsManager.PlaySound("event:/SFX/UI/SFX_UI_Button_clickOn_01");
        // The panel is a separate instance with no parent set here; its own Close destroys it.
        var itemDescription = Instantiate(PrefabItemInventoryDescription).GetComponent<ItemInventoryContent>();
        itemDescription.Initialize(data, getCount);
    }

    public void OnClickBack()
    {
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
        // The 0.25 second wait outlasts the 0.2 second fade, so it has finished before the menu is
        // re-enabled and refreshed.
        yield return new WaitForSeconds(0.25f);
        UIManager.Instance.SetInteractable(true);
        MainMenuScene.Instance.RefreshPastille();
        CanvasLoading.Instance.UnFade(0.2f);
        Destroy(gameObject);
    }

    public bool RemoveSpecialItem(ItemDescription item)
    {
        var ref_bool = true;
        return (item.NotInArmory == ref_bool);
    }
}
