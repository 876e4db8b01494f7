/*
 * Runs the boot sequence. It hooks crash reporting into log messages, runs each manager check once
 * per process, sets the language, and waits up to 7 seconds for a cloud restore. It then loads the
 * saves and opens MainGameplay when a run with groups exists, or MainMenu otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartScene : MonoBehaviour
{
	public List<ManagerChecker> ManagersToLoad;
	public IOSRoot IosRoot;
	public SocialManager SocialManager;
	/// <summary>
	/// Static, so when this scene loads again in the same process the manager checks are skipped.
	/// </summary>
	private static bool s_alreadyLoaded = false;


	private void Awake()
	{
		CrashToAnalytics analyticsCrash = new CrashToAnalytics();
		Application.logMessageReceived += analyticsCrash.OnLog;
		Log("StartScene Awake");
	}

	private IEnumerator Start()
	{
		Log("StartScene Start");
        yield return new WaitForEndOfFrame();

        if (!s_alreadyLoaded)
		{
			foreach (var manager in ManagersToLoad)
			{
				manager.CheckManager();
                // Two frames pass between manager checks.
                yield return new WaitForEndOfFrame();
                yield return new WaitForEndOfFrame();
            }
			s_alreadyLoaded = true;
        }

        Log("StartScene End Checker");
        TranslationBase.Instance.ChangeLangage(TranslationBase.LanguageCode().ToUpper());
		Debug.Log("StartScene Restore Cloud Save: " + Time.realtimeSinceStartup);
		float requestTime = Time.realtimeSinceStartup;
        yield return SocialManager.CloudSaveFinished();
        this.SocialManager.RestoreDataFromCloud();
		var loadWaiter = new WaitForEndOfFrame();
		// Waits until the restore finishes or 7 seconds of real time have passed; a timed-out
		// restore is cancelled.
		while (Time.realtimeSinceStartup < requestTime + 7 && !global::SocialManager.Instance.RestoreDataFinished)
			yield return loadWaiter;
		if (Time.realtimeSinceStartup > requestTime + 7)
			global::SocialManager.Instance.CancelLoadSave();
		Debug.Log("StartScene Cloud Save finished: " + Time.realtimeSinceStartup);
		// A failing load is only logged, and the scene still moves on.
		try
        {
        	SaveManager.Instance.LoadGlobal();
			SaveManager.Instance.LoadRun();
        }
		catch
        {
        	Debug.LogError("can't load save");
        }
        SoundsManager.PlaySound("FMODInitialize");
        Log("StartScene Save loaded");
        if (SaveManager.Instance.CurrentRunSave != null && SaveManager.Instance.CurrentRunSave.Groups.Count > 0)
			GameTools.LoadScene("MainGameplay");
        else
            GameTools.LoadScene("MainMenu");
    }

	private void Log(string text)
	{
	}

}
