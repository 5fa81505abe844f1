/*
 * Loads the LevelScreen scene asynchronously on start, replacing the current scene once it is
 * ready.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingScreen : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(LoadYourAsyncScene());
    }

    IEnumerator LoadYourAsyncScene()
    {
        yield return SceneManager.LoadSceneAsync("LevelScreen", LoadSceneMode.Single);
    }
}
