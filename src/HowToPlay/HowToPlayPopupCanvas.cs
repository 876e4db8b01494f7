/*
 * Shows one category of the how-to-play help as pages, with one animated prefab per entry of
 * Infos. Initialize draws a page, and the next and previous handlers wrap the index and call it
 * again.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace HowToPlay
{
    public class HowToPlayPopupCanvas : MonoBehaviour
    {
        public TextMeshProUGUI Title;
        public Transform Display;
        public TextMeshProUGUI Description;
        public TextMeshProUGUI PageCount;

        GameObject m_currentAnim;

        CategoryDescription m_category;
        int m_currentIndex;

        public void Initialize(CategoryDescription category, int index = 0)
        {
            // The previous page's prefab is destroyed so only one stays under Display.
            if (m_currentAnim != null)
                Destroy(m_currentAnim);

            m_category = category;
            m_currentIndex = index;

            // Keys are built from the category ID and page index: category 2, page 0 gives
            // HTP_CATEGORY_2_NAME_0.
            TranslationBase.SetText(Title, string.Format("HTP_CATEGORY_{0}_NAME_{1}", m_category.ID, index));
            TranslationBase.SetText(Description, string.Format("HTP_CATEGORY_{0}_DESC_{1}", m_category.ID, index));
            
            m_currentAnim = Instantiate(m_category.Infos[index].Prefab, Display);

            // The prefab's Animator picks its clip from the Anim and Category integer parameters,
            // so the prefab must define both.
            m_currentAnim.GetComponent<Animator>().SetInteger("Anim", index);
            m_currentAnim.GetComponent<Animator>().SetInteger("Category", category.ID);
            // Shown counted from 1, so the first of three pages reads 1 / 3.
            TranslationBase.SetText(PageCount, (index + 1) + " / " + m_category.Infos.Count);
        }

        public void OnClickNextPage()
        {
            m_currentIndex++;

            // Wraps to the first page: with three pages, index 2 moves to 3 and then back to 0.
            if (m_currentIndex >= m_category.Infos.Count)
                m_currentIndex = 0;

            Initialize(m_category, m_currentIndex);
        }
        public void OnClickPreviousPage()
        {
            m_currentIndex--;

            // Wraps the other way: with three pages, index 0 moves to -1 and then to 2.
            if (m_currentIndex < 0)
                m_currentIndex = m_category.Infos.Count - 1;

            Initialize(m_category, m_currentIndex);
        }

        public void Close()
        {
            if (m_currentAnim != null)
                Destroy(m_currentAnim);

            Destroy(gameObject);
        }
    }
}
