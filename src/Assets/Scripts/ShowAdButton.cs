/*
 * Labels a start button by ad readiness and the saved language. On click, it shows a skippable ad
 * if one was ready at Start, then hides the popup and starts the game through the canvas loading
 * screen.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Events;

public class ShowAdButton : MonoBehaviour
{
    private bool startGame = false;

    public GameObject popup;

    private void Start()
    {
        // Readiness is sampled once, here; AdManager.Instance must already exist.
        startGame = !AdManager.Instance.HasUnityVideo();
        if (startGame)
        {
            if (PlayerPrefs.GetString("Language") == "Russian")
            {
                GetComponentInChildren<Text>().text = "Начать игру";
            }
            else
            {
                GetComponentInChildren<Text>().text = "Start game";
            }
        }
        else
        {
            if (PlayerPrefs.GetString("Language") == "Russian")
            {
                GetComponentInChildren<Text>().text = "Посмотреть рекламу и начать";
            }
            else
            {
                GetComponentInChildren<Text>().text = "Watch ad and start game";
            }
        }
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        // StartGame runs right after the ad is requested, without waiting for it to end.
        if (!startGame) AdManager.Instance.ShowVideoSkippableOrFull();
        popup.SetActive(false);
        GameObject.FindGameObjectWithTag("Canvas").GetComponent<MyLoadingScreen>().StartGame();
    }
}
