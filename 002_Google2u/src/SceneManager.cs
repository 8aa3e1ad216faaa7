/*
 * Persistent manager that drives scene changes: level completion, queued levels, map selection and
 * game reset all go through one LoadScene coroutine. The coroutine fades out, optionally with
 * queued transition text, and loads the target asynchronously. Activation is held back until the
 * fade finishes and progress reaches 0.9, then the screen fades back in. The loading flag blocks
 * new requests while a load runs, and nextLevel and queuedTextTransition hold values that callers
 * set before a load. The static members forward to Unity's SceneManager so calls through this
 * class name still work.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneManager : MonoBehaviour
{
    /// <summary>
    /// The single instance, claimed in Awake through Singleton.Make.
    /// </summary>
    public static SceneManager s;

    /// <summary>
    /// True from the start of LoadScene until activation is allowed; the public entry points check
    /// it and ignore requests during a load.
    /// </summary>
    private bool loading = false;

    [HideInInspector]
    public bool completedLevel = false;
    [HideInInspector]
    public string nextLevel;

    AsyncOperation async;

    void Awake()
    {
        if (!Singleton.Make(this, ref s))
        {
            Debug.Log("Scene Manager is dead");
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        RM.sceneManager = this;
    }

    /// <summary>
    /// Stays true until the fade-in is started after activation; callers read it through
    /// GetIsLoadingScene.
    /// </summary>
    private bool _isLoadingScene = false;

    public void OnLevelComplete(bool moveCameraOnComplete = true)
    {
        if (!loading)
        {
            RM.calendar.ResetAnim(false);
            CleanupCameraLabels();
            completedLevel = true;
            ClearQueuedLevel();

            if( moveCameraOnComplete )
            {
                RM.cameraManager.PlayOutroChapter();
            }

            // The next scene comes from the current delivery data. A null scene only logs an
            // error, but the delivery is still marked complete below.
            OS1Delivery deliveryData = DataManager.GetCurrentDeliveryData();

            string nextScene = deliveryData.GetNextScene();

            Debug.Log("The current delivery is: " + deliveryData.customerLocation + ". Next scene: " + deliveryData.GetNextScene());

            if (nextScene != null)
            {
                StartCoroutine(LoadScene(nextScene));
            }
            else
            {
                Debug.LogError("You need to assign a next scene in Delivery Data");
            }

            DataManager.OnCompletedDelivery(RM.levelSettings.deliveryData);
        }
    }

    public void ClearQueuedLevel()
    {
        nextLevel = "";
    }

    public void ClearQueuedTextTransition()
    {
        queuedTextTransition = "";
    }

    string queuedTextTransition = "";

    public void QueueTextTransition(string newTextTransition)
    {
        queuedTextTransition = newTextTransition;
    }

    public void OnPlayQueuedLevel()
    {
        if (!loading)
        {
            CleanupCameraLabels();
            if (nextLevel == "")
            {
                Debug.LogWarning("Next Level is '',         something went terrible wrong");
            }
            StartCoroutine(LoadScene(nextLevel));
        }
    }

    public void OnQueueLevel(string level)
    {
        nextLevel = level;
        Debug.Log("Queued up " + level);
    }

    public void OnMapLocationSelected(string nextScene)
    {
        if (!loading)
        {
            AudioController.Play("Music Box");
            StartCoroutine(LoadScene(nextScene));
        }
    }

    public bool GetIsLoadingScene()
    {
        return _isLoadingScene;
    }

    IEnumerator LoadScene(string sceneName)
    {
        _isLoadingScene = true;
        bool fading = true;
        loading = true;

        // The fade calls this back when it is done; the loops below poll the captured flag.
        System.Action onFadeComplete = () =>
        {
            fading = false;
        };

        // A queued transition text is used once and then cleared; otherwise a plain fade-out runs.
        if (queuedTextTransition != "")
        {
            RM.screenFade.StartFade(queuedTextTransition, 1, onFadeComplete);
            ClearQueuedTextTransition();
        }
        else
        {
            RM.screenFade.StartFade(false, 1, onFadeComplete);
        }

        async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName);
        // Holding activation keeps the current scene shown until the fade-out has finished.
        async.allowSceneActivation = false;

        AudioController.StopMusic(2.0f);

        yield return new WaitForEndOfFrame();
        RM.gameUI.SetHoleUI(false, false);

        // Waits here until the fade-out callback has fired.
        while (fading)
        {
            yield return 0;
        }

        while (async.isDone == false)
        {
            yield return null;
            // allowSceneActivation is set to FALSE,
            // so the engine will never finish loading
            // the scene and progress will never go above 90%
            if (async.progress >= 0.9f && !fading)
            {
                // Fading is already false after the loop above, so activation is allowed as soon
                // as progress reaches 0.9, and isDone turns true on a later frame.
                async.allowSceneActivation = true;
                loading = false;
            }
        }
        loading = false;

        async.allowSceneActivation = true;

        // Two frames pass after loading completes before the fade-in starts and the loading-scene
        // flag clears.
        yield return 0;
        yield return 0;
        RM.screenFade.StartFade(true, 1f, null);
        _isLoadingScene = false;
    }

    public static void LoadSceneStatic(string sceneName)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
    }

    // Unity's SceneManager members that game files call through this class's name.
    public static event System.Action<Scene, LoadSceneMode> sceneLoaded { add { UnityEngine.SceneManagement.SceneManager.sceneLoaded += value; } remove { UnityEngine.SceneManagement.SceneManager.sceneLoaded -= value; } }
    public static Scene GetActiveScene() { return UnityEngine.SceneManagement.SceneManager.GetActiveScene(); }
    public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName, mode); }
    public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { UnityEngine.SceneManagement.SceneManager.LoadScene(sceneBuildIndex, mode); }

    /// <summary>
    /// Disables every camera label except those with dontUseWorldSpace set.
    /// </summary>
    public void CleanupCameraLabels()
    {
        CameraLabelUI[] labels = FindObjectsOfType<CameraLabelUI>();
        for (int i = 0; i < labels.Length; i++)
        {
            if (!labels[i].dontUseWorldSpace)
                labels[i].ForceDisable();
        }
    }

    /// <summary>
    /// Unlike CleanupCameraLabels, this disables every label, stops the dialog block and then loads
    /// the title scene.
    /// </summary>
    public void OnResetGame()
    {
        if (!loading)
        {
            CameraLabelUI[] labels = FindObjectsOfType<CameraLabelUI>();
            for (int i = 0; i < labels.Length; i++)
            {
                labels[i].ForceDisable();
            }
            RM.os1DialogSystem.StopBlock();
            StartCoroutine(LoadScene("titlescreen"));
        }
    }
}
