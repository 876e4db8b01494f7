/*
 * Base class for the events of a run: GameHistoryManager drives an event by running its Start
 * coroutine, and the default Start simply advances. Subclasses use the helpers here to show event
 * or message canvases and to run a fight. A fight goes CreateEnemy, GenericStartFight,
 * WaitEnemyAlive, StopFight, CleanFight, then Rewards, which ends by handing the gold won to the
 * manager. Objects created during the event are kept in a shared list that Exit destroys.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.GameEvent;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BaseGameEvent
{
    /// <summary>
    /// Set to true by GenericStartFight; nothing in this class sets it back to false.
    /// </summary>
    public bool IsInFight;
    private List<GameObject> m_gameplayGameObjects = new List<GameObject>();
    /// <summary>
    /// Scene position names that CreateEnemy looks up by index, so positionIndex must be 0, 1 or 2
    /// or the array access throws.
    /// </summary>
    private string[] enemyPositions = new string[] { "EnemyPositionLeft", "EnemyPosition", "EnemyPositionRight" };

    /// <summary>
    /// Icone de l'evenement en cours
    /// </summary>
    public virtual EventTypeIcon Icon
    {
        get { return EventTypeIcon.Event; }
    }

    public enum EventTypeIcon
    {
        None,
        HardFight,
        Tavern,
        Event,
        Foutain,
        Merchant,
        Boss,
        Shop,
        Sanctuary,
    }

    /// <summary>
    /// Start the next event
    /// </summary>
    public virtual IEnumerator Start(GameHistoryManager manager)
    {
        // An event that does not override Start is skipped straight to the next location.
        manager.ShowNextLocation();
        yield break;
    }

    /// <summary>
    /// Display a message event from json data
    /// </summary>
    protected CanvasEvent DisplayEvent(SimpleGameEventInformation gameEvent, SimpleGameEvent simpleGameEvent = null)
    {
        // The canvas component may sit on a child of the prefab. Callers poll the returned
        // canvas's State to wait for the player's choice.
        GameObject go = ResourcesManager.Instance.Instantiate(ResourcesCollection.UI, ResourcesUI.CanvasEvent);
        CanvasEvent canvasEvent = go.GetComponentInChildren<CanvasEvent>();
        canvasEvent.Initialize(gameEvent, simpleGameEvent);
        return canvasEvent;
    }

    protected CanvasEvent DisplayMessageOK(string message)
    {
        // Builds the event in memory rather than from data: the text plus a single OK choice whose
        // only consequence is Continue, shown on the same canvas as DisplayEvent.
        SimpleGameEventInformation simpleGame = new SimpleGameEventInformation();
        simpleGame.Text = message;

        SimpleQuestChoice choice = new SimpleQuestChoice();
        choice.Text = "OK";
        SimpleQuestConsequence cons = new SimpleQuestConsequence();
        cons.ConsequenceType = GameEventConsequenceType.Continue;
        choice.Consequences = new List<SimpleQuestConsequence>();
        choice.Consequences.Add(cons);


        simpleGame.Choices = new List<SimpleQuestChoice>();
        simpleGame.Choices.Add(choice);

        GameObject go = ResourcesManager.Instance.Instantiate(ResourcesCollection.UI, ResourcesUI.CanvasEvent);
        CanvasEvent canvasEvent = go.GetComponentInChildren<CanvasEvent>();
        canvasEvent.Initialize(simpleGame, null);
        return canvasEvent;
    }

    /// <summary>
    /// Affiche un message
    /// </summary>
    protected CanvasMessage DisplayMessage(CanvasMessage.MessageType type, string title, string message, System.Action onYes = null, System.Action onNo = null)
    {
        // Simple and OK share the simple prefab; every other type uses the full message prefab.
        GameObject canvasMessage = null;
        if (type == CanvasMessage.MessageType.Simple)
        {
            canvasMessage = ResourcesManager.Instance.Instantiate(ResourcesCollection.UI, ResourcesUI.CanvasMessageSimple);
        }
        else if (type == CanvasMessage.MessageType.OK)
        {
            canvasMessage = ResourcesManager.Instance.Instantiate(ResourcesCollection.UI, ResourcesUI.CanvasMessageSimple);
        }
        else
            canvasMessage = ResourcesManager.Instance.Instantiate(ResourcesCollection.UI, ResourcesUI.CanvasMessage);
        CanvasMessage cm = canvasMessage.GetComponentInChildren<CanvasMessage>();
        cm.Type = type;
        cm.TextMessage.text = message;

        // Only some prefabs have a title text, so the title is set only when that field is
        // assigned.
        if (cm.TextTitle != null)
            cm.TextTitle.text = title;

        // Simple hides only the close button. OK shows just the OK button. The list types reveal
        // the scroll area and move their buttons to the ScrollYesNoPosition height. Any other type
        // keeps the prefab's buttons.
        if (type == CanvasMessage.MessageType.Simple)
        {
            cm.ButtonClose.SetActive(false);
        }
        else if (type == CanvasMessage.MessageType.OK)
        {
            cm.ButtonClose.SetActive(false);
            cm.ButtonNo.SetActive(false);
            cm.ButtonYes.SetActive(false);
            cm.ButtonOK.SetActive(true);
        }
        else if (type == CanvasMessage.MessageType.YesNoList)
        {
            cm.ButtonNo.transform.SetY(cm.ScrollYesNoPosition.transform.position.y);
            cm.TextYes.transform.parent.SetY(cm.ScrollYesNoPosition.transform.position.y);
            cm.ScrollParent.SetActive(true);
            cm.ButtonClose.SetActive(false);
        }
        else if (type == CanvasMessage.MessageType.OKList)
        {
            cm.ButtonClose.SetActive(false);
            cm.ButtonNo.SetActive(false);
            cm.ButtonOK.SetActive(true);
            cm.ButtonOK.transform.SetY(cm.ScrollYesNoPosition.transform.position.y);
            cm.ScrollParent.SetActive(true);
        }

        return cm;
    }

    /// <summary>
    /// Called for each new gameplay event
    /// </summary>
    internal virtual void OnGameplayEvent(BaseGameplayEvent gameplayEvent)
    {
    }

    /// <summary>
    /// Called to clear event (game gameplay), remove cards, enemy etc
    /// </summary>
    public void Exit()
    {
        foreach (GameObject go in m_gameplayGameObjects)
        {
            // Unity compares a destroyed object as equal to null, so objects already destroyed
            // elsewhere are skipped.
            if (go != null)
                GameObject.Destroy(go);
        }
        m_gameplayGameObjects.Clear();
    }

    /// <summary>
    /// Add a game object created during the event
    /// </summary>
    public void AddGameplayGameObject(GameObject go)
    {
        m_gameplayGameObjects.Add(go);
    }

    /// <summary>
    /// Retourne tout les objets du niveau (a detruire a la fin du level)
    /// </summary>
    public List<GameObject> GetGameplayObjects()
    {
        // Returns the live list, so a caller's changes affect what Exit destroys.
        return m_gameplayGameObjects;
    }

    protected void ShowLifeBars()
    {
        // Binds the bars to the enemies present at call time, so it must run after the enemies are
        // created.
        MainGameplayUI.Instance.SetLifeBars(MainGameplay.Instance.Enemies);
    }
    protected void HideLifeBars()
    {
        MainGameplayUI.Instance.HideLifeBars();
    }

    public static void ShakeCameraBig(float delay = 0.2f)
    {
        Camera.main.GetComponent<CameraTools>().Shake(0.15f, 20, 0.5f, Vector2.zero, delay);
    }

    public static void ShakeCameraLittle(float delay = 0.2f)
    {
        Camera.main.GetComponent<CameraTools>().Shake(0.05f, 5, 0.25f, Vector2.zero, delay);
    }

    public static void ShakeItemBig(Transform item, MonoBehaviour mono, float delay = 0)
    {
        // Each item shake gets a fresh offset with both coordinates from 0 to 9, since Next
        // excludes its upper bound.
        System.Random r = new System.Random();
        ShakeTools shake = new ShakeTools(item, mono);
        shake.Shake(1f, 5, 0.5f, new Vector2(r.Next(0, 10), r.Next(0, 10)), delay);
    }

    public static void ShakeItemSmall(Transform item, MonoBehaviour mono, float delay = 0)
    {
        System.Random r = new System.Random();
        ShakeTools shake = new ShakeTools(item, mono);
        shake.Shake(0.5f, 5, 0.25f, new Vector2(r.Next(0, 10), r.Next(0, 10)), delay);
    }

    public static void ShakeItemSmallLong(Transform item, MonoBehaviour mono, float shakeForce, float duration = 0)
    {
        System.Random r = new System.Random();
        ShakeTools shake = new ShakeTools(item, mono);
        shake.Shake(shakeForce, 5, duration, new Vector2(r.Next(0, 10), r.Next(0, 10)), 0f);
    }

    public static IEnumerator TextErrorAnim(TextMeshProUGUI text, float scale, Color baseColor)
    {
        TextMeshConverter converter = null;
        // When the text sits under a TextConverter parent, the converter's text and object are
        // animated instead of the given text.
        if (text.transform.parent.name.StartsWith("TextConverter"))
        {
            converter = text.transform.parent.gameObject.GetComponent<TextMeshConverter>();
        }

        Vector3 baseScale = text.transform.localScale;
        Vector3 scaleVector = Vector3.one;
        GameObject item = text.gameObject;
        Color newColor = new Color32(0xb1, 0X0f, 0x0f, 0xff);
        if (converter != null)
        {
            item = converter.gameObject;
            converter.TextUnity.color = newColor;
        }
        else
        {
            text.color = newColor;
        }
        scaleVector = new Vector3(scale, scale, scale);

        // Grows to the given uniform scale in 0.1 s, then eases back in 0.4 s. The waits match the
        // tweens, so baseColor from the caller is restored after about 0.5 s.
        LeanTween.scale(item, scaleVector, 0.1f).setEaseInCirc();
        yield return new WaitForSeconds(0.1f);
        LeanTween.scale(item, baseScale, 0.4f).setEaseInCubic();
        yield return new WaitForSeconds(0.4f);

        if (converter != null)
        {
            converter.TextUnity.color = baseColor;
        }
        else
        {
            text.color = baseColor;
        }
    }

    protected EnemyView CreateEnemy(int positionIndex, EnemyType enemyType)
    {
        EnemyView enemyView = ResourcesManager.Instance.Instantiate<EnemyView>(ResourcesCollection.Fight, ResourcesFight.Enemy);
        enemyView.Initialize(enemyType);
        // All enemies share one name text, so the last enemy created is the one shown.
        TranslationBase.SetTextAlreadyTranslated(MainGameplayUI.Instance.TextEnemyName as TextMeshProUGUI, enemyView.Informations.Name);
        Vector3 pos = MainGameplay.Instance.GetPosition(enemyPositions[positionIndex]);
        enemyView.transform.position = pos;
        // The sprite starts 2 units above the slot and drops onto it over 0.2 s.
        enemyView.SpriteRenderer.transform.position += new Vector3(0f, 2f, 0f);
        LeanTween.moveY(enemyView.SpriteRenderer.gameObject, pos.y, 0.2f);
        enemyView.CurrentCell = positionIndex;
        // The AI cell is locked under the same index as the enemy's slot.
        AIManager.Instance.LockCell(positionIndex);
        MainGameplay.Instance.AddEnemy(enemyView);
        return enemyView;
    }

    protected IEnumerator StartFight(float timer)
    {
        // Enemies become attackable only after MainGameplay's fight start sequence has finished.
        yield return MainGameplay.Instance.OnStartFight(timer);
        foreach (EnemyView enemy in MainGameplay.Instance.Enemies)
        {
            enemy.Attackable = true;
        }
    }
    public void StartFightEnemy()
    {
        Debug.Log("Start FIGHT ENNEMY");
        foreach (EnemyView enemy in MainGameplay.Instance.Enemies)
        {
            enemy.StartFight();
        }
    }

    protected void StopFight()
    {
        MainGameplay.Instance.OnStopFight();
    }

    protected IEnumerator WaitEnemyAlive()
    {
        // Two phases. First, wait until no enemy is KeepAlive or blocks destruction. After 0.5 s,
        // wait until none is playing Death. Each phase yields at least one frame, even with no
        // enemies.
        bool wait;
        do
        {
            wait = false;
            foreach (EnemyView enemy in MainGameplay.Instance.Enemies)
            {
                if (enemy.KeepAlive || !enemy.CanBeDestroyed)
                {
                    wait = true;
                }
            }
            yield return new WaitForEndOfFrame();
        }
        while (wait);

        yield return new WaitForSeconds(0.5f);

        do
        {
            wait = false;
            foreach (EnemyView enemy in MainGameplay.Instance.Enemies)
            {
                if (enemy.IsPlayingAction("Death"))
                {
                    wait = true;
                }
            }
            yield return new WaitForEndOfFrame();
        }
        while (wait);
    }

    protected void CleanFight()
    {
        AIManager.Instance.Clean();
        // Destroy only takes effect at frame end, so the list can be walked here and is cleared
        // afterwards.
        foreach (EnemyView enemy in MainGameplay.Instance.Enemies)
        {
            GameObject.Destroy(enemy.gameObject);
        }
        MainGameplay.Instance.Enemies.Clear();
        HideLifeBars();
    }



    protected IEnumerator GenericStartFight(float timer)
    {
        // Enemy life is balanced before anything starts. Then, after 1 s, the fight starts and
        // enemies become attackable, and only after TimerBeforeAttack do they begin acting.
        HardFightBalanceForLeader();
        IsInFight = true;
        MainGameplayUI.Instance.TextTimer.enabled = true;
        MainGameplayUI.Instance.PanelNormal.SetActive(false);
        yield return new WaitForSeconds(1f);
        yield return StartFight(timer);
        yield return new WaitForSeconds(MainGameplay.Instance.Datas.TimerBeforeAttack);
        StartFightEnemy();
    }
    private void HardFightBalanceForLeader()
    {
        // Applies only when there is at most one enemy. Each hero with leader data adds its damage
        // above 35, and the sum is multiplied by 30 and added to the enemy's Life and LifeMax.
        // Example: a leader dealing 50 adds (50 - 35) * 30 = 450; one dealing 30 adds nothing.
        if (MainGameplay.Instance.Enemies.Count > 1)
            return;

        float heroAttackOverheal = 0f;
        foreach (HeroGroupView group in MainGameplay.Instance.PlayerGroups)
        {
            foreach (HeroView hero in group.Units)
            {
                if (hero.UnitInformations.LeaderData != null)
                {
                    float danageOverhealTemp = hero.Damage - 35f;
                    if (danageOverhealTemp > 0)
                    {
                        heroAttackOverheal += danageOverhealTemp;
                    }
                }
            }
        }

        heroAttackOverheal *= 30;

        foreach (EnemyView enemy in MainGameplay.Instance.Enemies)
        {
            enemy.Life += heroAttackOverheal;
            enemy.LifeMax += heroAttackOverheal;
        }

        ShowLifeBars();
    }

    /// <summary>
    /// Handle reward
    /// </summary>
    protected IEnumerator Rewards(GameHistoryManager manager, RewardType rewardType)
    {
        // Base item chance in percent, scaled by DropMul: Normal 20 with DropMul 1.5 gives 30.
        float chanceItem = 0;
        if (rewardType == RewardType.Normal)
        {
            chanceItem = 20;
        }
        if (rewardType == RewardType.Hard)
        {
            chanceItem = 50;
        }
        if (rewardType == RewardType.Boss)
        {
            chanceItem = 100;
        }

        chanceItem = chanceItem * MainGameplay.Instance.DropMul;

        int moneyMin = 10;
        int moneyMax = 16;
        // Hard and Boss overwrite the scaled chance, so DropMul only changes Normal. Hard picks
        // one of two outcomes at even odds: a certain item with 10 to 19 gold, or no item with 30
        // to 39 gold, as the integer Range excludes its maximum.
        if (rewardType == RewardType.Hard)
        {
            int rndMoney = UnityEngine.Random.Range(0, 2);

            if (rndMoney == 0)
            {
                chanceItem = 100;
                moneyMin = 10;
                moneyMax = 20;
            }
            else
            {
                chanceItem = 0;
                moneyMin = 30;
                moneyMax = 40;
            }
        }
        else if (rewardType == RewardType.Boss)
        {
            chanceItem = 100;
        }

        if (AdventureManager.Instance.CurrentAdventure != null && AdventureManager.Instance.CurrentAdventure.TutorialIndex == 1)
        {
            chanceItem = 0f;
        }

        // The float Range includes 100, so a chance of 100 always passes and 0 almost never does.
        float rndItem = UnityEngine.Random.Range(0f, 100f);
        if (rndItem <= chanceItem)
        {
            HeroItem item = null;
            if (rewardType == RewardType.Normal)
            {
                item = ItemsManager.Instance.GetItemNormalFight();
            }
            else if (rewardType == RewardType.Hard)
            {
                item = ItemsManager.Instance.GetItemHardFight();
            }
            else if (rewardType == RewardType.Boss)
            {
                item = ItemsManager.Instance.GetItemBoss();
            }
            manager.ShowItemWon(item);
            // Waits for the item panel to close before handing out gold.
            while (MainGameplayUI.Instance.CanvasItemFoundVisible())
            {
                yield return new WaitForEndOfFrame();
            }
        }
        // The result is truncated: a roll of 13 with GoldMultiplier 1.5 gives 19.
        int moneyWon = (int)(UnityEngine.Random.Range(moneyMin, moneyMax) * MainGameplay.Instance.GoldMultiplier);
        if (MainGameplay.Instance.NoGold)
            moneyWon = 0;
        manager.ShowNextLocationVictory(moneyWon);
    }

    public enum RewardType
    {
        Normal,
        Hard,
        Boss
    }

    public virtual void OnExit()
    {
    }
}
