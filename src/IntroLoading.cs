/*
 * Loads the Game scene asynchronously as soon as this starts and mirrors its progress into a fill
 * meter and a percentage label, logging each new label text. Activation is held back until Unity
 * reports 0.9, then released so the load can finish and isDone ends the loop.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Lanretor.Util;
using Lanretor.DataPersistence;
using Common.Audio;

using System.Collections;
using System.Collections.Generic;

public class IntroLoading : MonoBehaviour
{
    Coroutine routine = null;
    public Image loadingMeter;
    public Text loadingText;
    string lastLoadProgress = null;
    float fakeProgress;
    string loadProgress = "Loading...";
    // Use this for initialization
    void Start()
    {
        loadingMeter.fillAmount = 0;
        StartCoroutine(LoadRoutine());
    }

    IEnumerator LoadRoutine()
    {
        AsyncOperation op = SceneManager.LoadSceneAsync("Game");
        op.allowSceneActivation = false;
        while (!op.isDone)
        {
            // With allowSceneActivation false Unity stops progress at 0.9, so reaching it means
            // loading is complete and only activation remains.
            if (op.progress < 0.9f)
            {
                // Example: progress 0.456 gives "Loading: 46%" and a meter fill of 0.456.
                loadProgress = "Loading: " + (op.progress * 100).ToString("F0") + "%";
                loadingMeter.fillAmount = op.progress;
            }
            else
            {
                op.allowSceneActivation = true;
                loadProgress = "Loading: " + (op.progress * 100).ToString("F0") + "%";
                loadingMeter.fillAmount = op.progress;
            }
            // The label and the log are written only when the string changes, so several frames at
            // 46% produce one update.
            if (lastLoadProgress != loadProgress)
            {
                lastLoadProgress = loadProgress;
                Debug.Log(loadProgress);
                loadingText.text = loadProgress;
            }
            yield return null;
        }
        Debug.Log(loadProgress);
    }
}
