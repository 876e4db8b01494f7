/// <summary>
/// The tutorial steps saved in PlayerGameplay.TutorialStep, in the order the player meets them.
/// </summary>
public static class TutorialUI
{
    public enum TutorialState
    {
        FirstRun = 0,
        Victory = 1,
        ShopVisited = 2,
        ChooseAdventure = 3,
        LeaderXP = 4,
        GameModes = 5,
    }
}
