/*
 * Shows the loading screen, reports the level's start or finish to GameAnalytics and loads the
 * level or the Menu scene. EndLevelVideo first shows endVideo and waits endVideoLength seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using CyneVik.Utils;

public class MyLoadingScreen : MonoBehaviour {

	public GameObject loadingScreen;
	public GameObject endVideo;
	public float endVideoLength;
	public string levelScene = "Level";

	public void StartGame()
	{
		StartNewLevel ();
		GameAnalytics.OnLevelStart (levelScene);
		SceneManager.LoadScene (levelScene);
	}

	public void StartNewLevel()
	{
		loadingScreen.SetActive (true);
	}

	IEnumerator EndLevelVideo()
	{
		endVideo.SetActive (true);
		yield return new WaitForSeconds (endVideoLength);
		GameAnalytics.OnLevelFinish ();
		StartNewLevel ();
		SceneManager.LoadScene ("Menu");
	}
}
