/*
 * Static helpers for fading scene changes, leader sprites with colour-swapped UI images, and
 * flying-coin feedback for gold changes. Coroutines run on SaveManager.Instance because GameTools
 * is a plain class and cannot start them itself. m_goldAnimRunning is shared by overlapping coin
 * animations, so only the first one resets the displayed gold before its coins start adding to it.
 */
using System.Collections;
using System.Collections.Generic;
using pelnerix.game;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameTools
{
    /// <summary>
    /// Number of PiecesAnimation coroutines in progress; the displayed gold is reset only while it
    /// is zero.
    /// </summary>
    static int m_goldAnimRunning = 0;

    #region core

    /// <summary>
    ///   Change the scene with a fade
    /// </summary>
    public static void LoadScene(string sceneName)
    {
        SaveManager.Instance.StartCoroutine(LoadSceneRoutine(sceneName));
    }

    /// <summary>
    /// Waits the same 0.2 s as the fade before loading, so the load starts once the screen is
    /// covered.
    /// </summary>
    public static IEnumerator LoadSceneRoutine(string sceneName)
    {
        CanvasLoading.Instance.Fade(0.2f);
        yield return new WaitForSeconds(0.2f);
        SceneManager.LoadScene(sceneName);
    }

    /// <summary>
    /// Loads or reuses the leader's visual and returns its first sprite.
    /// </summary>
    public static Sprite GetSpriteFromLeaderType(int leaderType)
    {
        var data = LeaderInformations.Instance.GetLeaderFromType(leaderType);
        var obj  = data.GetOrLoadVisual();

        return obj.GetComponent<ActorView>().GetFirstSprite();
    }

    public static Sprite[] GetSpriteAnimFromLeaderType(int leaderType, string animName)
    {
        var data = LeaderInformations.Instance.GetLeaderFromType(leaderType);
        var obj  = data.GetOrLoadVisual();

        // Bards have no "Dance" animation request of their own here; their "Ulti" sprites are
        // returned instead.
        if (animName == "Dance" && data.Class == HeroClass.Bard) animName = "Ulti";

        return obj.GetComponent<ActorView>().GetAnimSprites(animName);
    }

    public static Color[] GetColorsFromLeaderType(int leaderType)
    {
        var data = LeaderInformations.Instance.GetLeaderFromType(leaderType);

        return data.ColorsToReplace;
    }

    public static void SetLeaderImage(Image image, LeaderInstance leader)
    {
        SetLeaderImage(image, leader.LeaderType);
    }

    /// <summary>
    /// A new material instance is made for each image, so colour replacement on one image does not
    /// change others that share the source material.
    /// </summary>
    public static void SetLeaderImage(Image image, int leaderType)
    {
        image.sprite   = GetSpriteFromLeaderType(leaderType);
        image.material = Object.Instantiate(LeaderInformations.Instance.MaterialUISwapColor);
        image.gameObject.AddComponent<ColorSwapImage>().ColorsToReplace = GetColorsFromLeaderType(leaderType);
    }

    #endregion

    #region Pieces & Golds

    public static void ShowPiecesFeedback(Transform parent, Vector3 start, Vector3 end, Vector3 direction, int count, bool gain)
    {
        SaveManager.Instance.StartCoroutine(PiecesAnimation(parent, start, end, direction, count, gain));
    }

    /// <summary>
    /// Spawns about half as many coins as count, capped at 40, with the amount split between them.
    /// Example with count 7 on a gain: 3 coins, each floor(7/3)=2, and the last coin carries the
    /// remaining 3. A count of 1 halves to 0 coins.
    /// </summary>
    public static IEnumerator PiecesAnimation(Transform parent, Vector3 start, Vector3 end, Vector3 direction, int count, bool gain)
    {
        int   totalAmount  = gain ? count : -count;
        float amountByCoin = count;

        // Only the first concurrent animation sets the shown value: Gold minus count on a gain,
        // Gold unchanged on a loss.
        if (m_goldAnimRunning == 0)
        {
            if (gain)
            {
                MainGameplayUI.Instance.SetFakeGoldAmount(PlayerGameplay.Instance.Gold - count);
            }
            else
            {
                MainGameplayUI.Instance.SetFakeGoldAmount(PlayerGameplay.Instance.Gold);
            }
        }

        m_goldAnimRunning++;

        count /= 2;

        if (count > 40) count = 40;

        amountByCoin /= count;
        amountByCoin =  gain ? amountByCoin : -amountByCoin;

        MainGameplayUI.Instance.AddFakedCount(count);

        for (var i = 0; i < count; i++)
        {
            // The last coin takes whatever is left of totalAmount, so the floored amounts still
            // add up to the full change.
            if (i == count - 1) amountByCoin = totalAmount;
            GameObject         go          = ResourcesManager.Instance.Instantiate(ResourcesCollection.UI, ResourcesUI.FlyingCoin);
            FeedbackCollectible collectible = go.GetComponent<FeedbackCollectible>();

            collectible.transform.SetParent(parent, false);

            collectible.Initialize(start, end, end);

            // Varies each coin's speed by up to ±20% so the coins spread out in flight.
            collectible.Speed         += UnityEngine.Random.Range(-collectible.Speed / 5f, collectible.Speed / 5f);
            collectible.ActionAmount  =  Mathf.FloorToInt(amountByCoin);
            totalAmount               -= Mathf.FloorToInt(amountByCoin);
            collectible.ActionOnEnd   =  MainGameplayUI.Instance.FakeUpdateGold;

            yield return new WaitForSeconds(UnityEngine.Random.Range(0.002f, 0.01f));
        }

        // The counter drops 0.2 s after the last coin spawns, not when the coins land.
        yield return new WaitForSeconds(0.2f);

        m_goldAnimRunning--;
    }

    #endregion
}
