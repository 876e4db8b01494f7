/*
 * Runs the main-menu part of a guided tutorial as one coroutine. It reads
 * PlayerGameplay.Instance.TutorialStep and runs the matching stage. Each stage locks menu buttons
 * by darkening them and clearing interactable. It then places a pointing-hand prefab, held in
 * m_handTuto, on the one control the player should use. The player's actions are awaited by
 * polling each frame for screens to appear or close, or for game state to change. Messages go
 * through TutorialManager's static message API, and a finished stage advances the step with
 * SetTutorialStep so the next call resumes at a later stage.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MacroTutorial : MonoBehaviour
{
    /// <summary>
    /// Hand prefab instance currently pointing at a control; each stage that spawns a new hand
    /// assigns it here.
    /// </summary>
    private GameObject m_handTuto = null;

    #region External Methods

    /// <summary>
    /// Starts the stage coroutine on this component, so it runs across frames and stops if this
    /// object is disabled or destroyed while a stage is still waiting.
    /// </summary>
    internal void Initialize()
    {
        StartCoroutine(InitializeEnumerator());
    }

    /// <summary>
    /// The step checks run in order within one call. Step 1 is an else-if of step 0, but steps 2
    /// and 5 are separate ifs. So when the step 1 stage ends by setting step 2, the step 2 block
    /// runs right after in the same call and moves the step to 3. Steps 3 and 4, and int.MaxValue,
    /// match no block, and the coroutine ends at once.
    /// </summary>
    public IEnumerator InitializeEnumerator()
    {
        // Step 0 has no yield and does not change the step: it only leaves Adventures usable and
        // points the hand at it, so every call at step 0 repeats this setup.
        if (PlayerGameplay.Instance.TutorialStep == 0) // Première étape
        {
            // Code à exécuter avant le jouage du didacticiel.
            MainMenuScene.Instance.ButtonHowToPlay.gameObject.SetActive(false);
            MainMenuScene.Instance.ButtonDaily.gameObject.SetActive(false);
            GraphicsTool.DarkenUI(MainMenuScene.Instance.ButtonClassic.gameObject);
            GraphicsTool.DarkenUI(MainMenuScene.Instance.ButtonDaily.gameObject);
            GraphicsTool.DarkenUI(MainMenuScene.Instance.ButtonShop.gameObject);
            GraphicsTool.DarkenUI(MainMenuScene.Instance.ButtonHeroes.gameObject);
            GraphicsTool.DarkenUI(MainMenuScene.Instance.ButtonTeams.gameObject);
            MainMenuScene.Instance.ButtonClassic.interactable = false;
            MainMenuScene.Instance.ButtonDaily.interactable = false;
            MainMenuScene.Instance.ButtonShop.interactable = false;
            MainMenuScene.Instance.ButtonHeroes.interactable = false;
            MainMenuScene.Instance.ButtonTeams.interactable = false;
            // The hand is parented with worldPositionStays false so it takes the parent's space;
            // the local offset of -42 is measured from the parent's origin, not from the
            // Adventures button.
            m_handTuto = ResourcesManager.Instance.Instantiate(ResourcesCollection.UI, ResourcesUI.TutoHandUI);
            m_handTuto.transform.SetParent(MainMenuScene.Instance.ButtonAdventures.transform.parent, false);
            m_handTuto.transform.localPosition = new Vector3(0.0f, -42.0f, 0.0f);
        }
        else if (PlayerGameplay.Instance.TutorialStep == 1) // Après avoir joué une fois (défaite rapide)
        {
            // Code à exécuter avant le jouage du didacticiel.
            GraphicsTool.DarkenUI(MainMenuScene.Instance.ButtonClassic.gameObject);
            // At step 1 the Shop button is the only main-menu button left enabled and undarkened.
            // Adventures uses the black-text darkening variant, which LightenUITextBlack reverses
            // at the end of this stage.
            GraphicsTool.DarkenUI(MainMenuScene.Instance.ButtonDaily.gameObject);
            GraphicsTool.DarkenUI(MainMenuScene.Instance.ButtonTeams.gameObject);
            GraphicsTool.DarkenUI(MainMenuScene.Instance.ButtonHeroes.gameObject);
            GraphicsTool.DarkenUITextBlack(MainMenuScene.Instance.ButtonAdventures.gameObject);
            MainMenuScene.Instance.ButtonHowToPlay.gameObject.SetActive(false);
            MainMenuScene.Instance.ButtonDaily.gameObject.SetActive(false);
            MainMenuScene.Instance.ButtonClassic.interactable = false;
            MainMenuScene.Instance.ButtonDaily.interactable = false;
            MainMenuScene.Instance.ButtonTeams.interactable = false;
            MainMenuScene.Instance.ButtonHeroes.interactable = false;
            MainMenuScene.Instance.ButtonAdventures.interactable = false;
            MainMenuScene.Instance.NotifCollection.SetActive(false);
            m_handTuto = ResourcesManager.Instance.Instantiate(ResourcesCollection.UI, ResourcesUI.TutoHandUI);
            m_handTuto.transform.SetParent(MainMenuScene.Instance.ButtonShop.transform.parent, false);
            // Position is set in world space after parenting, 25 units to the right of the Shop
            // button, and the hand is rotated 90 degrees around z.
            m_handTuto.transform.position = MainMenuScene.Instance.ButtonShop.transform.position + new Vector3(25.0f, 0.0f);
            m_handTuto.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 90.0f);

            // Dialogue à faire afficher
            yield return new WaitUntil(() => !GameStartScreen.Instance.gameObject.activeSelf); // On attend qu'il quitte l'écran de début de partie.

            // Runs after the game start screen is inactive, followed by half a second of scaled
            // time. WaitEndOfMessage(0.0f) hides a message that is not click-to-destroy as soon as
            // its text is fully shown.
            yield return new WaitForSeconds(0.5f);
            TutorialManager.ShowTutoMessage(TranslationBase.Instance.GetTranslationFor("ADV_1_TUTO_SHOP"), GuardExpression.Happy, true);
            yield return TutorialManager.WaitEndOfMessage(0.0f);

            // The player opens the shop. FindObjectOfType is polled once per frame and only
            // returns active objects, and the loop still yields one more frame after finding the
            // canvas.
            ShopCanvas shopCanvas = null;
            while (shopCanvas == null)
            {
                shopCanvas = FindObjectOfType<ShopCanvas>();
                yield return new WaitForEndOfFrame();
            }

            // Locks every other shop button. Only graphics with alpha above 0.5 are grayed;
            // Color.gray is opaque, so a graphic at alpha 0.6 becomes solid gray while faint ones
            // keep their color.
            foreach (Button button in shopCanvas.ButtonOthers)
            {
                button.interactable = false;
                Graphic[] graphics = button.GetComponentsInChildren<Graphic>();
                foreach (Graphic graphic in graphics)
                {
                    if (graphic.color.a > 0.5f)
                    {
                        graphic.color = Color.gray;
                    }
                }
            }
            foreach (GemButton button in shopCanvas.GemsButtons)
            {
                button.SetInteractable(false);
            }

            shopCanvas.ButtonBack.interactable = false;
            shopCanvas.ButtonSummon.interactable = false;

            GraphicsTool.DarkenUI(shopCanvas.ButtonSummon.gameObject);

            TutorialManager.ShowTutoMessage(TranslationBase.Instance.GetTranslationFor("ADV_1_TUTO_BUY_LEADER_1"), GuardExpression.Neutral, true);
            yield return TutorialManager.WaitEndOfMessage(0.0f);
            // Shown with handToSkip false and not awaited, so it stays up while the player uses
            // the Summon button enabled just below. The following waits poll shop state instead of
            // the message.
            TutorialManager.ShowTutoMessage(TranslationBase.Instance.GetTranslationFor("ADV_1_TUTO_BUY_LEADER_2"), GuardExpression.Neutral, false);

            shopCanvas.ButtonSummon.interactable = true;
            GraphicsTool.LightenUI(shopCanvas.ButtonSummon.gameObject);

            m_handTuto.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
            m_handTuto.transform.SetParent(shopCanvas.ButtonSummon.transform.parent, false);
            m_handTuto.transform.position = shopCanvas.ButtonSummon.transform.position + new Vector3(75.0f, -58.0f, 0.0f);


            // SummonCanvas is checked with activeSelf, but SummonHelp below with
            // activeInHierarchy, so the help only counts as open when all its parents are active
            // too.
            while (!shopCanvas.SummonCanvas.activeSelf)
                yield return new WaitForEndOfFrame();

            TutorialManager.ShowTutoMessage(TranslationBase.Instance.GetTranslationFor("ADV_1_TUTO_LEADER_RARITY"), GuardExpression.Neutral, true);
            yield return TutorialManager.WaitEndOfMessage(0.0f);
            TutorialManager.ShowTutoMessage(TranslationBase.Instance.GetTranslationFor("ADV_1_TUTO_LEADER_RARITY2"), GuardExpression.Pointing, false);

            m_handTuto.transform.SetParent(shopCanvas.SummonTitle, false);
            // Being the last child of the summon title makes the hand draw over the title's other
            // children.
            m_handTuto.transform.SetAsLastSibling();
            m_handTuto.transform.position = shopCanvas.SummonTitle.position + new Vector3(0.0f, -8.5f);

            // Opening the help ends this pointing phase: the message is hidden and the hand
            // destroyed, then the next loop waits for the help to close.
            while (!shopCanvas.SummonHelp.activeInHierarchy)
                yield return new WaitForEndOfFrame();

            TutorialManager.HideTutoMessage();
            Destroy(m_handTuto);

            while (shopCanvas.SummonHelp.activeInHierarchy)
                yield return new WaitForEndOfFrame();

            // IsWaitingMessage never hides the message itself, so this polling loop is followed by
            // an explicit Hide on the returned canvas.
            CanvasTutoMessage message = TutorialManager.ShowTutoMessage(TranslationBase.Instance.GetTranslationFor("ADV_1_TUTO_BUY_LEADER_3"), GuardExpression.Happy, true);
            while (TutorialManager.IsWaitingMessage())
                yield return new WaitForEndOfFrame();

            message.Hide();

            yield return new WaitForSeconds(0.25f);

            // A new hand is needed because the previous one was destroyed when the help opened. It
            // is parented into the buy button and placed on that button's first child.
            m_handTuto = ResourcesManager.Instance.Instantiate(ResourcesCollection.UI, ResourcesUI.TutoHandUI);
            m_handTuto.transform.SetParent(shopCanvas.ButtonBuyLeader.transform, false);
            m_handTuto.transform.SetAsLastSibling();
            m_handTuto.transform.position = shopCanvas.ButtonBuyLeader.transform.GetChild(0).position;
            shopCanvas.ButtonBuyLeader.interactable = true;
            GraphicsTool.LightenUI(shopCanvas.ButtonBuyLeader.gameObject);

            // The purchase is detected through game state: the loop ends once LeadersUnlocked has
            // any entry, so it ends at once if the list was already non-empty.
            while (PlayerGameplay.Instance.LeadersUnlocked.Count == 0)
                yield return new WaitForEndOfFrame();

            LeaderLootCanvas leaderLootCanvas = null;
            while (leaderLootCanvas == null)
            {
                leaderLootCanvas = FindObjectOfType<LeaderLootCanvas>();
                yield return new WaitForEndOfFrame();
            }

            TutorialManager.HideTutoMessage();
            Destroy(m_handTuto);

            shopCanvas.Close();
            shopCanvas.Close();

            // Destroyed Unity objects test as false, so this waits until both the shop and the
            // leader loot canvases are destroyed. Merely deactivating them would keep the loop
            // running.
            while (shopCanvas || leaderLootCanvas)
                yield return new WaitForEndOfFrame();



            // Back on the main menu, Shop is locked and Heroes unlocked. A new hand is created,
            // since the last one was destroyed, and rotated -90 degrees next to Heroes.
            MainMenuScene.Instance.ButtonShop.interactable = false;

            MainMenuScene.Instance.ButtonHeroes.interactable = true;

            GraphicsTool.DarkenUI(MainMenuScene.Instance.ButtonShop.gameObject);
            GraphicsTool.LightenUI(MainMenuScene.Instance.ButtonHeroes.gameObject);

            m_handTuto = ResourcesManager.Instance.Instantiate(ResourcesCollection.UI, ResourcesUI.TutoHandUI);
            m_handTuto.transform.SetParent(MainMenuScene.Instance.ButtonHeroes.transform.parent, false);
            m_handTuto.transform.position = MainMenuScene.Instance.ButtonHeroes.transform.position + new Vector3(-25.0f, 25.0f);
            m_handTuto.transform.rotation = Quaternion.Euler(0.0f, 0.0f, -90.0f);

            TutorialManager.ShowTutoMessage(TranslationBase.Instance.GetTranslationFor("ADV_1_TUTO_LEADER_COLLECTION_1"), GuardExpression.Neutral);
            yield return TutorialManager.WaitEndOfMessage(0.0f);


            // Polled like the shop: the collection screen counts as open once an active
            // ClassInventoryCanvas exists.
            ClassInventoryCanvas classInventoryCanvas = null;
            while (classInventoryCanvas == null)
            {
                classInventoryCanvas = FindObjectOfType<ClassInventoryCanvas>();
                yield return new WaitForEndOfFrame();
            }

            TutorialManager.ShowTutoMessage(TranslationBase.Instance.GetTranslationFor("ADV_1_TUTO_LEADER_COLLECTION_2"), GuardExpression.Pointing);
            yield return TutorialManager.WaitEndOfMessage(0.0f);


            // Nothing waits for the collection screen to close. The menu is locked again except
            // for Adventures, and the current hand moves there with its rotation reset to zero.
            GraphicsTool.LightenUITextBlack(MainMenuScene.Instance.ButtonAdventures.gameObject);
            MainMenuScene.Instance.ButtonAdventures.interactable = true;
            GraphicsTool.DarkenUI(MainMenuScene.Instance.ButtonHeroes.gameObject);
            MainMenuScene.Instance.ButtonClassic.interactable = false;
            MainMenuScene.Instance.ButtonDaily.interactable = false;
            MainMenuScene.Instance.ButtonShop.interactable = false;
            MainMenuScene.Instance.ButtonHeroes.interactable = false;
            MainMenuScene.Instance.ButtonTeams.interactable = false;
            m_handTuto.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
            m_handTuto.transform.SetParent(MainMenuScene.Instance.ButtonAdventures.transform.parent, false);
            m_handTuto.transform.position = MainMenuScene.Instance.ButtonAdventures.transform.position;
            // Setting 2 here makes the separate step 2 check below run in this same call, which
            // creates another hand and advances to 3.
            PlayerGameplay.Instance.SetTutorialStep(2);
        }
        // Step 2 reapplies the lock without darkening, points a hand at Adventures and advances to
        // 3 without waiting for any input.
        if (PlayerGameplay.Instance.TutorialStep == 2) // Après avoir visité la boutique uniquement.
        {
            // Code à exécuter avant le jouage du didacticiel.
            MainMenuScene.Instance.ButtonAdventures.interactable = true;
            MainMenuScene.Instance.ButtonHowToPlay.gameObject.SetActive(false);
            MainMenuScene.Instance.ButtonDaily.gameObject.SetActive(false);
            MainMenuScene.Instance.ButtonClassic.interactable = false;
            MainMenuScene.Instance.ButtonDaily.interactable = false;
            MainMenuScene.Instance.ButtonShop.interactable = false;
            MainMenuScene.Instance.ButtonHeroes.interactable = false;
            MainMenuScene.Instance.ButtonTeams.interactable = false;
            m_handTuto = ResourcesManager.Instance.Instantiate(ResourcesCollection.UI, ResourcesUI.TutoHandUI);
            m_handTuto.transform.SetParent(MainMenuScene.Instance.ButtonAdventures.transform.parent, false);
            m_handTuto.transform.position = MainMenuScene.Instance.ButtonAdventures.transform.position;
            PlayerGameplay.Instance.SetTutorialStep(3);
        }
        // The final stage waits one frame and for the game start screen to close. It then walks
        // through four messages, outlining Adventures and then Classic, and showing BigScroll for
        // the goal messages.
        if (PlayerGameplay.Instance.TutorialStep == 5) // Après avoir couper le son dans les options.
        {
            yield return new WaitForEndOfFrame();
            string key0 = "TUTO_END_00";
            string keyAdventure = "TUTO_MODE_ADVENTURE";
            string keyClassic = "TUTO_MODE_CLASSIC";
            string keyTarget = "TUTO_GOAL_00";
            string keyTargetInfo = "TUTO_GOAL_01";
            yield return new WaitUntil(() => !GameStartScreen.Instance.gameObject.activeSelf); // On attend qu'il quitte l'écran de début de partie.
            TutorialManager.ShowTutoMessage(TranslationBase.Instance.GetTranslationFor(key0), GuardExpression.Happy);
            yield return TutorialManager.WaitEndOfMessage(0.0f);
            TutorialManager.ShowTutoMessage(TranslationBase.Instance.GetTranslationFor(keyAdventure), GuardExpression.Pointing);
            // Each highlight is parented under the main canvas child named Root with
            // worldPositionStays false. Its scale is reset to one and it is centered on the button
            // at a fixed 460 by 490 size. Kill runs after the message ends, before the next
            // highlight is created.
            Highlight highlightGo = ResourcesManager.Instance.Instantiate(ResourcesCollection.UI, ResourcesUI.HighlightWide).GetComponent<Highlight>();
            highlightGo.transform.SetParent(MainMenuScene.Instance.MainCanvas.transform.Find("Root"), false);
            highlightGo.transform.localScale = Vector3.one;
            highlightGo.transform.position = MainMenuScene.Instance.ButtonAdventures.transform.position;
            highlightGo.GetComponent<RectTransform>().sizeDelta = new Vector2(460, 490);
            yield return TutorialManager.WaitEndOfMessage(0.0f);
            highlightGo.Kill();
            TutorialManager.ShowTutoMessage(TranslationBase.Instance.GetTranslationFor(keyClassic), GuardExpression.Pointing);
            highlightGo = ResourcesManager.Instance.Instantiate(ResourcesCollection.UI, ResourcesUI.HighlightWide).GetComponent<Highlight>();
            highlightGo.transform.SetParent(MainMenuScene.Instance.MainCanvas.transform.Find("Root"), false);
            highlightGo.transform.localScale = Vector3.one;
            highlightGo.transform.position = MainMenuScene.Instance.ButtonClassic.transform.position;
            highlightGo.GetComponent<RectTransform>().sizeDelta = new Vector2(460, 490);
            yield return TutorialManager.WaitEndOfMessage(0.0f);
            highlightGo.Kill();
            TutorialManager.ShowTutoMessage(TranslationBase.Instance.GetTranslationFor(keyTarget), GuardExpression.Neutral);
            SoundsManager.PlaySound("event:/SFX/UI/SFX_UI_Wanted_apparition_01");
            // BigScroll is activated before its canvas alpha is tweened to 1 over 0.3 seconds with
            // sine easing.
            MainMenuScene.Instance.BigScroll.gameObject.SetActive(true);
            LeanTween.alphaCanvas(MainMenuScene.Instance.BigScroll, 1.0f, 0.3f).setEaseOutSine();
            yield return TutorialManager.WaitEndOfMessage(0.0f);
            TutorialManager.ShowTutoMessage(TranslationBase.Instance.GetTranslationFor(keyTargetInfo), GuardExpression.Happy);
            yield return TutorialManager.WaitEndOfMessage(0.0f);
            TutorialManager.HideTutoMessage();
            LeanTween.alphaCanvas(MainMenuScene.Instance.BigScroll, 0.0f, 0.3f).setEaseOutSine();
            MainMenuScene.Instance.BigScroll.gameObject.SetActive(false);
            // int.MaxValue matches no stage, so later calls end without doing anything.
            PlayerGameplay.Instance.SetTutorialStep(int.MaxValue);
        }
    }
    #endregion
}
