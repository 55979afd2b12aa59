using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Progress source for an async scene load; the total is fixed at 1.
/// </summary>
public class SceneLoader : IProgress
{
    float loaded;            // Value of the current loaded amount
    readonly string sceneName;      // The name of the scene we will be loading
    AsyncOperation async;       // This value stores the AsyncOperation

    public SceneLoader(string name)
    {
        sceneName = name;
    }
    public float GetLoaded()
    {
        return loaded;
    }
    public float GetTotal()
    {
        return 1;
    }

    // The LoadScene method.
    public IEnumerator LoadScene()
    {
        loaded = 0f;
        async = SceneManager.LoadSceneAsync(sceneName);

        // Here, we will prevent the scene from being activated until loading reaches 0.9.
        async.allowSceneActivation = false;

        // With activation held back, progress stalls at 0.9, so the loop exits there and loaded
        // stays below 0.9.
        while (async.progress < 0.9f)
        {
            loaded = async.progress;

            yield return null; // We need this to prevent an infinite loop.
        }
        async.allowSceneActivation = true;
    }
}
