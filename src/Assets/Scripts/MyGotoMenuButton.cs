/*
 * On the first click only, reports a level quit to analytics, restores normal time scale, starts
 * the loading screen and tells the player to go to the menu. The used flag blocks repeat clicks.
 */
using CyneVik.Utils;
using UnityEngine;

public class MyGotoMenuButton : MonoBehaviour {

	private bool used = false;

	void OnMouseDown () 
	{
		if(used == false)
		{
			GameAnalytics.OnLevelQuit(null);
			Time.timeScale = 1;
			MyLoadingScreen loading = GameObject.FindGameObjectWithTag("Canvas").GetComponent<MyLoadingScreen>();
			loading.StartNewLevel();
			used = true;

			My_FPPlayer player = GameObject.FindGameObjectWithTag("Player").GetComponent<My_FPPlayer>();
			player.GotoMenu();
		}
	}

}
