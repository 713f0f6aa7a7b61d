/*
 * Loads one scene at a time asynchronously, through a coroutine on the singleton instance.
 * LoadScene rejects overlapping requests and starts LoadSceneAsync. That coroutine raises the
 * start event, prepares the object pool, waits for the load, raises the finish event, unloads
 * unused assets, and only then clears the busy flag and runs the callback. LoadingProgress reports
 * 0 whenever no operation exists.
 */
using System;
using System.Collections;

using UnityEngine;

/// <summary>
/// Singleton class for handling scene loading.
/// </summary>
public class SceneManager : Singleton<SceneManager> 
{
    public static event Action<string> OnStartLoadLevel;
    public static event Action<string> OnFinishedLoadLevel;

    public static AsyncOperation LoadOperation { get; private set; }

    public static float LoadingProgress
    {
        get
        {
            if (LoadOperation != null)
                return LoadOperation.progress;
            else
                return 0;
        }
    }

    public static bool IsCurrentlyLoading { get; private set; }

    /// <summary>
    /// Load the scene in async.
    /// </summary>
    /// <param name="sceneName"> Scene's name to load </param>
    /// <param name="onCompleted"> Optional call back, invoked after finished loading </param>
    public static void LoadScene(string sceneName, Action<string> onCompleted = null, int emptyScene = 1, bool additive = false)
    {
        // A request made while another is loading is dropped, not queued, and its callback is
        // never called.
        if (IsCurrentlyLoading)
        {
            Debug.LogWarning("Tried to load two scenes simultaneously. Second loading skipped.");
            return;
        }

        IsCurrentlyLoading = true;
        // Cleared before the coroutine starts, so LoadingProgress reads 0 until the new operation
        // exists.
        LoadOperation = null;
        Coroutine.Create(Singleton<SceneManager>.Instance.LoadSceneAsync(sceneName, onCompleted, emptyScene, additive), true);
    }

    private IEnumerator LoadSceneAsync(string sceneName, Action<string> onCompleted = null, int emptyScene = -1, bool additive = false)
    {
        if (OnStartLoadLevel != null)
            OnStartLoadLevel(sceneName);
        
        GameObjectPool.PreSceneLoad();

        if(additive)
            LoadOperation = Application.LoadLevelAdditiveAsync(sceneName);
        else
            LoadOperation = Application.LoadLevelAsync(sceneName);

        yield return LoadOperation;

        if (OnFinishedLoadLevel != null)
            OnFinishedLoadLevel(sceneName);

        Resources.UnloadUnusedAssets();

        // The busy flag is cleared before onCompleted runs, so the callback may start another
        // load.
        IsCurrentlyLoading = false;
        LoadOperation = null;

        if (onCompleted != null)
            onCompleted(sceneName);
    }
}
