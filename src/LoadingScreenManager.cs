/*
 * Goes from one scene to the next through the "Loading" scene. LoadScene and LoadScenes keep the
 * target scene(s) and the fade colour, then load "Loading" alone. Its manager fades in the colour,
 * loads the targets additively, all requested at once so that they come in on the same frame (a
 * level's Start finds the menu scene's objects), makes the first one the active scene and unloads
 * "Loading". While a level loads, "Loading" is still the active scene: GameManager.OnSceneLoaded
 * relies on that.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadingScreenManager : MonoBehaviour
{
    public Image fadeOverlay;
    public float fadeDuration = 0.25f;

    private static string[] scenesToLoad;
    private static Color fadeColor = Color.black;

    public static void LoadScene(string sceneName, Color color)
    {
        Load(color, sceneName);
    }

    public static void LoadScenes(string levelScene, string menuScene, Color color)
    {
        Load(color, levelScene, menuScene);
    }

    private static void Load(Color color, params string[] scenes)
    {
        scenesToLoad = scenes;
        fadeColor = color;
        SceneManager.LoadScene("Loading");
    }

    IEnumerator Start()
    {
        if (fadeOverlay)
        {
            fadeOverlay.color = fadeColor;
            fadeOverlay.CrossFadeAlpha(1, fadeDuration, true);
        }
        yield return new WaitForSecondsRealtime(fadeDuration);

        AsyncOperation[] operations = new AsyncOperation[scenesToLoad.Length];
        for (int i = 0; i < scenesToLoad.Length; i++)
        {
            operations[i] = SceneManager.LoadSceneAsync(scenesToLoad[i], LoadSceneMode.Additive);
        }
        foreach (AsyncOperation operation in operations)
        {
            yield return operation;
        }

        SceneManager.SetActiveScene(SceneManager.GetSceneByName(scenesToLoad[0]));
        SceneManager.UnloadSceneAsync("Loading");
    }
}
