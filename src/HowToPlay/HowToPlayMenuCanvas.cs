/*
 * Shows the how-to-play menu. It translates the title and one label per category, and a category
 * click opens a popup prefab for the category with that ID. The serializable classes below
 * describe each category and its pages for the Inspector.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace HowToPlay
{
    public class HowToPlayMenuCanvas : MonoBehaviour
    {
        public TextMeshProUGUI CanvasTitle; 
        public List<TextMeshProUGUI> TextCategories;
        public GameObject CategoryPopup;

        public List<CategoryDescription> Categories;

        public void Start()
        {
            Initialize();
        }

        public void Initialize()
        {
            TranslationBase.SetText(CanvasTitle, "HTP_CANVAS_TITLE");

            for(int i = 0; i < Categories.Count; i++)
            {
                // Label keys use the list position, so key 0 goes to the first entry.
                // TextCategories needs at least as many entries as Categories.
                TranslationBase.SetText(TextCategories[i], string.Format("HTP_CATEGORY_TITLE_{0}", i));
            }
        }

        public void OnClickCategory(int id)
        {
            SoundsManager.PlaySound("event:/SFX/UI/SFX_UI_Button_clickOn_01");
            HowToPlayPopupCanvas popup = Instantiate(CategoryPopup).GetComponent<HowToPlayPopupCanvas>();

            popup.Initialize(GetCategoryByID(id));

        }
        /// <summary>
        /// Searches by ID, not by list position, and returns the first match. Returns null when no
        /// entry has that ID.
        /// </summary>
        protected CategoryDescription GetCategoryByID(int id)
        {
            foreach(CategoryDescription cat in Categories)
            {
                if (cat.ID == id)
                    return cat;
            }

            return null;
        }

        public void OnClickBack()
        {
            Destroy(gameObject);
        }
    }

    [System.Serializable]
    public class CategoryDescription
    {
        public string CategoryTitle;
        public int ID;
        public List<CategoryPanelInformation> Infos;
    }

    [System.Serializable]
    public class CategoryPanelInformation
    {
        public string Title;
        public GameObject Prefab;
    }
}
