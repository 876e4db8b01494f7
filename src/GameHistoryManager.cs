/*
 * Drives a run's progress across the world map. It owns the current world environment and an
 * optionally hidden one, and redraws the map with visited paths and clickable destinations. It
 * loads the chosen location behind a fade, advances to the next world or to victory, and saves the
 * run. Initialize must run first, because most methods use m_worldEnvironement. ShowMap fills
 * m_availableDestinations and m_links, and ShowMap, DebugNextSeed and NextWorldEnumerator empty
 * them again. Coroutines are started on MainGameplay, because this is a plain class rather than a
 * MonoBehaviour.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class GeneratedLocationNode
{
    public LocationNode Node;
    public bool LocationFilled;
    public int LocationIndex;

    public GeneratedLocationNode(int depth, int index)
    {
        LocationIndex = index;
    }
}

/// <summary>
/// Pairs an enemy index with a probability weight, which defaults to 10.
/// </summary>
class FightProbability
{
    public int EnemyIndex = 0;
    public int Probability = 10;

    public FightProbability()
    {
    }
}

class EventProbability
{
    public int EventIndex = 0;
    public int SimpleEventIndex = 0;
    public List<EnemyType> EnemiesAvailable;
    public int Probability = 10;
}

class HardFightProbability
{
    public List<int> EnemyIndex = new List<int>();
    public int Probability = 10;

    public HardFightProbability()
    {
    }

    /// <summary>
    /// The event type follows the enemy count: one gives HardFight and two gives DoubleFight. Any
    /// other count, including zero or more than three, gives TripleFight.
    /// </summary>
    public LocationNode.NodeType GetEventType()
    {
        if (EnemyIndex.Count == 1)
        {
            return LocationNode.NodeType.HardFight;
        }
        else if (EnemyIndex.Count == 2)
        {
            return LocationNode.NodeType.DoubleFight;
        }
        else return LocationNode.NodeType.TripleFight;
    }
}

public class GameHistoryManager
{
    private int m_currentWorld = 0;
    private WorldEnvironement m_worldEnvironement;
    /// <summary>
    /// The environment that HideThenSetEnvironment put aside; SetHidedEnvironment restores it. Only
    /// one is tracked, so a second hide replaces the stored reference.
    /// </summary>
    private WorldEnvironement m_hidedEnvironement;


    /// <summary>
    /// Destination markers that ShowMap creates for the reachable next nodes.
    /// </summary>
    private List<GameObject> m_availableDestinations = new List<GameObject>();
    /// <summary>
    /// Animations of the current node's active links; the next ShowMap disables them before
    /// rebuilding the list.
    /// </summary>
    private List<SpriteAnimation> m_links = new List<SpriteAnimation>();

    public GameHistoryManager()
    {
    }


    public int CurrentWorld
    {
        get { return m_currentWorld; }
    }
    public int CurrentWorldDifficulty
    {
        get { return SaveManager.Instance.CurrentRunSave.WorldDifficulty; }
    }

    public int ItemsPowerPool
    {
        get { return SaveManager.Instance.CurrentRunSave.ItemsPowerPool; }
    }

    public GameObject CurrentEnvironment
    {
        get { return m_worldEnvironement.CurrentEnvironment; }
    }

    /// <summary>
    /// Builds the environment of the given world and re-tints the path already visited according to
    /// the run save.
    /// </summary>
    public void Initialize(int currentWorld)
    {
        m_currentWorld = currentWorld;
        m_worldEnvironement = ResourcesManager.Instance.Instantiate<WorldEnvironement>(
            ResourcesCollection.World, WorldsDefinitions.Instance.WorldsAvailable[m_currentWorld].Environment);
        m_worldEnvironement.SetEnvironment();

        // ToList passes a copy of the visited list, so the saved list itself is not handed to
        // DisablePreviousNodes.
        DisablePreviousNodes(SaveManager.Instance.CurrentRunSave.NodesVisited.ToList());

        SetOverflowBG();
    }

    void SetOverflowBG()
    {
        //Not in Unit tests
        if (MainGameplayUI.Instance != null)
            MainGameplayUI.Instance.OverflowBackground.sprite = m_worldEnvironement.OverflowBackground;

    }

    public bool IsLastWorld()
    {
        if (AdventureManager.Instance.CurrentAdventure != null)
        {
            // Uses >= because NextWorld increments the index before this check. With 3 worlds,
            // index 3 means every world is done.
            return m_currentWorld >= AdventureManager.Instance.CurrentAdventure.Worlds.Count;
        }
        else
        {
            return m_currentWorld >= WorldsDefinitions.Instance.WorldsAvailable.Count;
        }
    }

    /// <summary>
    ///     Called on complete fight, unlock Next location.
    /// </summary>
    public void ShowNextLocation()
    {
        SaveRunAndGlobal();
        MainGameplayUI.Instance.ShowGo();
    }

    public void ShowNextLocationVictory(int moneyWon)
    {
        // Once the game is over, no gold is added and no victory UI appears.
        if (MainGameplay.Instance.IsGameOver)
        {
            return;
        }

        PlayerGameplay.Instance.AddGold(moneyWon, false);
        MainGameplayUI.Instance.ButtonGo.SetActive(false);
        MainGameplayUI.Instance.StartCoroutine(MainGameplayUI.Instance.GoldAnim(moneyWon, 0.75f, true));
        MainGameplayUI.Instance.ShowLittleVictory();
        MainGameplayUI.Instance.TextGoldWon.text = "+" + moneyWon;

        SaveRunAndGlobal();
    }

    public void SaveRunAndGlobal()
    {
        // Not in Unit tests
        if (SaveManager.Instance != null)
        {
            SaveManager.Instance.SaveRun();
            SaveManager.Instance.SaveGlobal();
        }
    }

    public void ShowItemWon(HeroItem item)
    {
        MainGameplayUI.Instance.ShowCanvasItemFound(item);
    }

    public void SetHidedEnvironment()
    {
        // Does nothing when no environment is hidden; otherwise the current one is cleared and the
        // hidden one is shown again.
        if (m_hidedEnvironement == null)
        {
            return;
        }

        m_worldEnvironement.ClearEnvironment();
        m_worldEnvironement = m_hidedEnvironement;
        m_hidedEnvironement = null;
        m_worldEnvironement.ShowEnvironment();
    }

    public void HideThenSetEnvironment(ResourcesWorld environment)
    {
        m_worldEnvironement.HideEnvironment();
        m_hidedEnvironement = m_worldEnvironement;
        m_worldEnvironement = ResourcesManager.Instance.Instantiate<WorldEnvironement>(
            ResourcesCollection.World, environment);
        m_worldEnvironement.SetEnvironment();
    }

    public void SetEnvironment(ResourcesWorld environment)
    {
        m_worldEnvironement.ClearEnvironment();
        m_worldEnvironement = ResourcesManager.Instance.Instantiate<WorldEnvironement>(
            ResourcesCollection.World, environment);
        m_worldEnvironement.SetEnvironment();
    }

    public void SetEnvironmentByIndex(int index)
    {
        m_worldEnvironement.ClearEnvironment();
        m_worldEnvironement.SetEnvironmentByIndex(index);
    }

    public void SetExclusiveEnvironment()
    {
        m_worldEnvironement.ClearEnvironment();
        m_worldEnvironement.SetEnvironment(true);
    }

    /// <summary>
    ///     Animations to get back to map and set up the location for another destination.
    /// </summary>
    public void ShowMap()
    {
        SetOverflowBG();
        // The current node is recorded as visited before the map is redrawn; Initialize later uses
        // this list to restore the tints.
        SaveManager.Instance.CurrentRunSave.NodesVisited.Add(PlayerGameplay.Instance.GameHistoryData.CurrentNode.Id);
        MainGameplayUI.Instance.ButtonGo.SetActive(false);
        MainGameplayUI.Instance.SetTeamActiveState(false);
        MainGameplayUI.Instance.PanelLittleVictory.SetActive(false);

        if (m_links.Count > 0)
        {
            foreach (SpriteAnimation anim in m_links)
            {
                anim.enabled = false;
            }
        }

        foreach (GameObject dest in m_availableDestinations)
        {
            // Each marker is reset before its object is destroyed.
            dest.GetComponent<LocationNodeTarget>().ResetNode();
            GameObject.Destroy(dest);
        }

        m_availableDestinations.Clear();
        MapUICreator mapUiCreator = MainGameplay.Instance.MapUICreator;
        GameHistoryData gameHistoryData = PlayerGameplay.Instance.GameHistoryData;

        gameHistoryData.CurrentNode.View.GetComponent<UIImageSwitch>().SetState("Off");
        gameHistoryData.CurrentNode.View.GetComponent<Image>().color = new Color(0.9f, 0.9f, 0.9f, 1f);


        mapUiCreator.PlayerGroup.transform.position = gameHistoryData.CurrentNode.View.transform.position;
        LocationNode previous = gameHistoryData.CurrentNode.PreviousVisitedNode;
        LocationNode current = gameHistoryData.CurrentNode;

        mapUiCreator.SetContentSize(gameHistoryData.NodesByDepth.Count);
        mapUiCreator.SetMapFocus(gameHistoryData.CurrentNode.Depth, 0, gameHistoryData.NodesByDepth.Count - 1);

        // Walks the PreviousVisitedNode chain back to the start. At each step it finds which of
        // the earlier node's links leads to the later node, tints that link and moves it to the
        // front. If no match is found, nextIndex stays 0.
        while (previous != null)
        {
            int nextIndex = 0;

            for (int i = 0; i < previous.NextNodes.Count; i++)
            {
                if (current == previous.NextNodes[i])
                {
                    nextIndex = i;
                    break;
                }
            }

            previous.View.Links[nextIndex].GetComponentInChildren<Image>().color = new Color(0.8f, 0.8f, 0.8f, 1f);
            previous.View.Links[nextIndex].transform.SetAsLastSibling();

            current = previous;
            previous = previous.PreviousVisitedNode;
        }

        foreach (LocationNodeView nextNode in gameHistoryData.CurrentNode.View.NextNodes)
        {
            // Markers are created only for enabled next nodes, placed 2 units left of the node and
            // highlighted as Selected.
            if (nextNode.Node.Enabled)
            {
                GameObject dest = GameObject.Instantiate(mapUiCreator.PrefabDestination) as GameObject;
                dest.transform.SetParent(mapUiCreator.ParentNode.transform, false);
                dest.transform.localPosition = nextNode.transform.localPosition + new Vector3(-2, 0, 0);
                dest.GetComponent<LocationNodeTarget>().Initialize(nextNode.Node);
                m_availableDestinations.Add(dest);
                nextNode.Node.View.GetComponent<UIImageSwitch>().SetState("Selected");
            }
        }

        m_links.Clear();
        int linkIndex = 0;

        // linkIndex counts only active links, so it stays in step with m_links, which holds only the
        // links added here.
        foreach (GameObject link in gameHistoryData.CurrentNode.View.Links)
        {
            if (link.activeSelf)
            {
                link.transform.SetAsLastSibling();
                m_links.Add(link.GetComponentInChildren<SpriteAnimation>());
                m_links[linkIndex].enabled = true;
                linkIndex++;
            }
        }

        // Shows world and depth counted from 1. For example, world index 0 at depth 2 shows "1 -
        // 3".
        TranslationBase.SetTextAlreadyTranslated(
            MainGameplayUI.Instance.TextCurrentLevel as TextMeshProUGUI,
            (SaveManager.Instance.CurrentRunSave.WorldIndex + 1) + " - " + (gameHistoryData.CurrentNode.Depth + 1));
        MainGameplayUI.Instance.SetIsMenu(true);
        MainGameplayUI.Instance.ChooseDestinationParent.SetActive(true);
    }

    /// <summary>
    /// The list is in visit order. For each node, the node reached next is the following entry, or
    /// the current node for the last entry.
    /// </summary>
    public void DisablePreviousNodes(List<int> nodes)
    {
        int i = 0;

        foreach (int n in nodes)
        {
            LocationNode node = PlayerGameplay.Instance.GameHistoryData.Nodes[n];
            node.View.SetOff();


            LocationNode nextNode = null;

            if (i < nodes.Count - 1)
            {
                nextNode = PlayerGameplay.Instance.GameHistoryData.Nodes[nodes[i + 1]];
            }
            else
            {
                nextNode = PlayerGameplay.Instance.GameHistoryData.CurrentNode;
            }

            int j = 0;

            foreach (LocationNode destination in node.NextNodes)
            {
                if (destination == nextNode)
                {
                    break;
                }

                j++;
            }

            // j is the index of the reached node in NextNodes, or NextNodes.Count when none
            // matches. A link is tinted only when j is a valid link index.
            if (j < node.View.Links.Count)
            {
                node.View.Links[j].GetComponentInChildren<Image>().color = Color.grey;
                node.View.Links[j].transform.SetAsLastSibling();
            }


            i++;
        }
    }

    public void ClickNextLocation(LocationNode node)
    {
        MainGameplay.Instance.StartCoroutine(AnimationLoadlocation(node));
    }

    /// <summary>
    /// A shorter tutorial path that always takes the first next node. It uses no fade-out delay and
    /// leaves board items in place.
    /// </summary>
    public IEnumerator ClickNextLocationTuto()
    {
        LocationNode node = MainGameplay.Instance.GameHistoryData.CurrentNode.NextNodes[0];

        foreach (HeroGroupView group in MainGameplay.Instance.PlayerGroups)
        {
            group.SetState("Idle");
        }

        if (MainGameplay.Instance.CurrentEvent != null)
        {
            MainGameplay.Instance.CurrentEvent.OnExit();
        }

        m_worldEnvironement.ClearEnvironment();
        m_worldEnvironement.SetEnvironment();
        MainGameplay.Instance.Board.CleanBoard();


        // Set before SetCurrentNode, so that ShowMap can later walk back from the new node.
        node.PreviousVisitedNode = PlayerGameplay.Instance.GameHistoryData.CurrentNode;
        MainGameplayUI.Instance.SetIsMenu(false);
        MainGameplayUI.Instance.ChooseDestinationParent.SetActive(false);


        MainGameplay.Instance.CurrentEvent = node.GameEvent;
        AIManager.Instance.Clean();
        PlayerGameplay.Instance.GameHistoryData.SetCurrentNode(node);

        MainGameplay.Instance.GlobalInvincibility = false;

        //Waits for end of frame otherwise not in the good state for culling
        CanvasLoading.Instance.SetBlack();
        CanvasLoading.Instance.UnFade(0.2f);
        yield return new WaitForEndOfFrame();


        SequentialManager.Instance.PlaySequence("MainGame", MainGameplay.Instance.CurrentEvent.Start(this));
    }

    /// <summary>
    ///     Animations when loading a new location.
    /// </summary>
    IEnumerator AnimationLoadlocation(LocationNode node)
    {
        foreach (HeroGroupView group in MainGameplay.Instance.PlayerGroups)
        {
            group.SetState("Idle");
        }

        // The fade and the 0.2 s wait cover the screen before the board and environment are
        // rebuilt.
        CanvasLoading.Instance.Fade(0.2f);

        yield return new WaitForSeconds(0.2f);

        foreach (BoardCase _case in MainGameplay.Instance.Board.Cases)
        {
            if (_case.CurrentItemOnTile != null)
            {
                GameObject.Destroy(_case.CurrentItemOnTile.gameObject);
            }
        }

        foreach (HeroGroupView group in MainGameplay.Instance.PlayerGroups)
        {
            group.HideManaBar();
        }

        // The old event exits before CurrentEvent is replaced by the new node's event.
        if (MainGameplay.Instance.CurrentEvent != null)
        {
            MainGameplay.Instance.CurrentEvent.OnExit();
        }

        MainGameplayUI.Instance.SetTeamActiveState(true);

        m_worldEnvironement.ClearEnvironment();
        m_worldEnvironement.SetEnvironment();
        MainGameplay.Instance.Board.CleanBoard();


        node.PreviousVisitedNode = PlayerGameplay.Instance.GameHistoryData.CurrentNode;
        MainGameplayUI.Instance.SetIsMenu(false);
        MainGameplayUI.Instance.ChooseDestinationParent.SetActive(false);


        MainGameplay.Instance.CurrentEvent = node.GameEvent;
        AIManager.Instance.Clean();

        PlayerGameplay.Instance.GameHistoryData.SetCurrentNode(node);

        foreach (HeroGroupView group in MainGameplay.Instance.PlayerGroups)
        {
            group.ResetMana();
            group.HideBars();
        }


        MainGameplay.Instance.GlobalInvincibility = false;


        int i = 1;

        // Each hero sprite drops 0.5 units and tweens back with a staggered delay. With 3 heroes
        // the delays are 0.016, 0.032 and 0.048 s, i ends at 4, and the wait below is 0.064 s.
        foreach (HeroView hero in MainGameplay.Instance.PlayerUnits)
        {
            float y = hero.ActorView.SpriteRenderer.gameObject.transform.localPosition.y;
            hero.ActorView.SpriteRenderer.gameObject.transform.localPosition -= new Vector3(0, 0.5f, 0);
            LeanTween.moveLocalY(hero.ActorView.SpriteRenderer.gameObject, y, 0.2f).setDelay(0.016f * i);
            i++;
        }

        foreach (HeroGroupView group in MainGameplay.Instance.PlayerGroups)
        {
            group.UnitDisperse();
        }

        yield return new WaitForSeconds(0.016f * i);

        CanvasLoading.Instance.UnFade(0.2f);


        SequentialManager.Instance.PlaySequence("MainGame", MainGameplay.Instance.CurrentEvent.Start(this));

        // Bars stay hidden until the fade-in of 0.2 s has finished.
        yield return new WaitForSeconds(0.2f);
        foreach (HeroGroupView group in MainGameplay.Instance.PlayerGroups)
        {
            group.ShowBars();
        }
    }

    public void DebugNextSeed(bool keepSeed = false)
    {
        // Reseeds Unity's random generator from the clock. The adventure seed is replaced only
        // when keepSeed is false and the current seed is not negative.
        Random.InitState((int)DateTime.Now.Ticks);

        if (!keepSeed && AdventureManager.Instance.CurrentAdventure != null &&
            AdventureManager.Instance.CurrentAdventure.Seed >= 0)
        {
            AdventureManager.Instance.CurrentAdventure.Seed = Random.Range(0, 100000);
        }

        MainGameplay.Instance.GameHistoryData.CurrentNode = null;

        // Resets the run save to the first node of the current world with no visited nodes, then
        // regenerates the map data, environment and board.
        SaveManager.Instance.CurrentRunSave.RunSeed = -1;
        SaveManager.Instance.CurrentRunSave.WorldIndex = m_currentWorld;
        SaveManager.Instance.CurrentRunSave.NodeIndex = 0;
        SaveManager.Instance.CurrentRunSave.NodesVisited.Clear();

        MainGameplay.Instance.GameHistoryData.Clean();
        MainGameplay.Instance.GameHistoryData.Initialize(m_currentWorld);
        MainGameplayUI.Instance.NextWorld.SetActive(false);
        m_worldEnvironement.ClearEnvironment();
        m_worldEnvironement = ResourcesManager.Instance.Instantiate<WorldEnvironement>(
            ResourcesCollection.World, WorldsDefinitions.Instance.WorldsAvailable[m_currentWorld].Environment);
        m_worldEnvironement.SetEnvironment();
        MainGameplay.Instance.Board.CleanBoard();
        MainGameplay.Instance.MapUICreator.Clean();

        MainGameplay.Instance.MapUICreator.Initialize(MainGameplay.Instance.GameHistoryData.Generator.Seed);

        foreach (GameObject dest in m_availableDestinations)
        {
            GameObject.Destroy(dest);
        }

        m_availableDestinations.Clear();

        MainGameplay.Instance.MapUICreator.Initialize(MainGameplay.Instance.GameHistoryData.Generator.Seed);
        ShowMap();
    }

    public void NextWorld()
    {
        m_currentWorld++;
        // Difficulty and item power pool rise by one with each world change.
        SaveManager.Instance.CurrentRunSave.WorldDifficulty++;
        SaveManager.Instance.CurrentRunSave.ItemsPowerPool++;
        MainGameplay.Instance.GameHistoryData.CurrentNode = null;

        MainGameplay.Instance.ResetRelic();

        SaveManager.Instance.CurrentRunSave.RunSeed = -1;
        SaveManager.Instance.CurrentRunSave.WorldIndex = m_currentWorld;
        SaveManager.Instance.CurrentRunSave.NodeIndex = 0;

        SaveManager.Instance.CurrentRunSave.NodesVisited.Clear();

        // Hardcore applies only outside an adventure: the next world is picked at random from
        // those whose boss has not been met, and none left means victory. m_currentWorld follows
        // the chosen index only when one exists.
        if (MainGameplay.Instance.EnemyHarder && AdventureManager.Instance.CurrentAdventure == null)
        {
            SaveManager.Instance.CurrentRunSave.WorldIndex = GetNextWorldHardcore();

            if (SaveManager.Instance.CurrentRunSave.WorldIndex == -1)
            {
                MainGameplay.Instance.StartCoroutine(VictoryEnumerator());
            }
            else
            {
                m_currentWorld = SaveManager.Instance.CurrentRunSave.WorldIndex;
                MainGameplay.Instance.StartCoroutine(NextWorldEnumerator());
            }
        }
        else
        {
            // Not in test
            if (SaveManager.Instance != null)
            {
                SaveManager.Instance.SaveRun();
            }

            if (IsLastWorld())
            {
                MainGameplay.Instance.StartCoroutine(VictoryEnumerator());
            }
            else
            {
                MainGameplay.Instance.StartCoroutine(NextWorldEnumerator());
            }
        }
    }

    /// <summary>
    /// Starts from every world index and removes each one whose boss appears in any recorded
    /// encounter. Remove by value ignores indices that are already gone. For example, with 4 worlds
    /// and the bosses of worlds 0 and 2 met, the result is 1 or 3.
    /// </summary>
    int GetNextWorldHardcore()
    {
        List<int> worldAvailable = new List<int>();

        for (int i = 0; i < WorldsDefinitions.Instance.WorldsAvailable.Count; i++)
        {
            worldAvailable.Add(i);
        }

        for (int i = WorldsDefinitions.Instance.WorldsAvailable.Count - 1; i >= 0; i--)
        {
            WorldDefinition worldInfo = WorldsDefinitions.Instance.WorldsAvailable[i];

            foreach (Encounter s in PlayerGameplay.Instance.Encounters)
            {
                foreach (EnemyType enemyType in s.Enemies)
                {
                    if (enemyType == worldInfo.Boss)
                    {
                        worldAvailable.Remove(i);
                    }
                }
            }
        }

        if (worldAvailable.Count == 0)
        {
            return -1;
        }

        return worldAvailable[UnityEngine.Random.Range(0, worldAvailable.Count)];
    }

    IEnumerator NextWorldEnumerator()
    {
        MainGameplayUI.Instance.NextWorld.SetActive(true);
        // Shows the world name from the translation key WORLD_<index>_NAME for 2 seconds before
        // rebuilding.
        TranslationBase.SetText(
            MainGameplayUI.Instance.TextWorld, "WORLD_" + CurrentWorld + "_NAME");

        yield return new WaitForSeconds(2);

        MainGameplay.Instance.GameHistoryData.Clean();
        MainGameplay.Instance.GameHistoryData.Initialize(CurrentWorld);
        MainGameplayUI.Instance.NextWorld.SetActive(false);
        m_worldEnvironement.ClearEnvironment();

        // The old environment object is destroyed here, not only cleared, before the new world's
        // environment is instantiated.
        GameObject.Destroy(m_worldEnvironement.gameObject);

        m_worldEnvironement =
            ResourcesManager.Instance.Instantiate<WorldEnvironement>(ResourcesCollection.World,
                WorldsDefinitions.Instance.WorldsAvailable[CurrentWorld].Environment);

        m_worldEnvironement.SetEnvironment();

        MainGameplay.Instance.Board.CleanBoard();
        MainGameplay.Instance.MapUICreator.Clean();
        MainGameplay.Instance.MapUICreator.Initialize(MainGameplay.Instance.GameHistoryData.Generator.Seed);

        foreach (GameObject dest in m_availableDestinations)
        {
            GameObject.Destroy(dest);
        }

        SetOverflowBG();
        m_links.Clear();
        m_availableDestinations.Clear();
        // Saves the run and shows the Go button for the new world's first location.
        ShowNextLocation();
    }

    IEnumerator VictoryEnumerator()
    {
        AnalyticsTool.LevelComplete();

        AchievementsManager.Instance.ProgressTracker.IncrementBossKillCount();
        AchievementsManager.Instance.ProgressTracker.StopAllTimers();

        AchievementsManager.Instance.CheckVictoryAchievements();

        // For an adventure that asks for a rating and no vote has been cast yet, the rate canvas
        // is shown. Victory waits frame by frame until that object has been destroyed.
        if (AdventureManager.Instance.CurrentAdventure != null
            && AdventureManager.Instance.CurrentAdventure.ShowRating
            && !CanvasRate.HasVoted())
        {
            GameObject go =
                ResourcesManager.Instance.Instantiate(ResourcesCollection.UI, ResourcesUI.CanvasRate);

            while (go != null)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        // last level of advanture
        if (AdventureManager.Instance.CurrentAdventure != null
            && AdventureManager.Instance.CurrentAdventure.LevelIndex == 50)
        {
            PlayerGameplay.Instance.ShowCredits = true;
        }

        MainGameplayUI.Instance.CanvasGameOver.Open(true);

        // A run finished at tutorial step 0 moves the tutorial to its Victory step.
        if (PlayerGameplay.Instance.TutorialStep == 0)
        {
            PlayerGameplay.Instance.SetTutorialStep((int)TutorialUI.TutorialState.Victory);
        }
        yield break;
    }

    /// <summary>
    /// Returns the current world's blockable prefab without instantiating it.
    /// </summary>
    public BaseBoardItem PrefabBlockableItem()
    {
        return WorldsDefinitions.Instance.WorldsAvailable[m_currentWorld].PrefabBlockable;
    }
}
