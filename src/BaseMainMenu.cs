/*
 * Menu shell that stays loaded while the Garage, Inventory, MainMenu and Shop scenes are swapped
 * in additively under a fade overlay. Each Open method calls LoadScene, which refuses while the
 * static isDoneLoading flag is false, records the previous and new scene names and starts the
 * LoadAsync coroutine. That coroutine fades to opaque, unloads the previous scene, loads the new
 * one, makes it active and fades back. When a load is accepted, the matching bottom button is
 * highlighted.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BaseMainMenu : MonoBehaviour
{
    public GameObject topPanel;
    public GameObject bottomPanel;
    public GameObject settingsPanel;

    public Image fadeOverlay;

    [Header("Loading Settings")]
    public ThreadPriority loadThreadPriority;

    public Button mapImage;
    public Button garageImage;
    public Button shopImage;
    public Button inventoryImage;

    /// <summary>
    /// Both blocks are filled in Start; every bottom button gets normCB and the selected one gets
    /// highlightCB.
    /// </summary>
    ColorBlock normCB;
    ColorBlock highlightCB = new ColorBlock();

    /// <summary>
    /// Static, so it is shared across instances and acts as the gate for every new load.
    /// </summary>
    public static bool isDoneLoading = true;
    /// <summary>
    /// Holds the scene shown before the current one, and is used both for unloading and by
    /// ClickBack.
    /// </summary>
    string oldLoadingSceneString = string.Empty;
    string newLoadingSceneString = string.Empty;

    [Header("Timing Settings")]
    public float waitOnLoadEnd = 0.25f;
    public float fadeDuration = 0.25f;

    AsyncOperation operation;
    float lastProgress;

    public static BaseMainMenu instance;

    private void Start()
    {
        normCB.normalColor = new Color(1, 1, 1, 0);
        normCB.highlightedColor = new Color(1, 1, 1, 0f);
        normCB.pressedColor = new Color(1, 1, 1, 0.15f);
        normCB.colorMultiplier = 1;
        normCB.fadeDuration = 0.1f;

        highlightCB.normalColor = new Color(1, 1, 1, 0.3f);
        highlightCB.highlightedColor = new Color(1, 1, 1, 0.3f);
        highlightCB.pressedColor = new Color(1, 1, 1, 0.5f);
        highlightCB.colorMultiplier = 1;
        highlightCB.fadeDuration = 0.2f;

        Rect rect = this.GetComponent<RectTransform>().rect;
        // Scales the overlay uniformly by the larger ratio so it covers the whole menu rect; a
        // 1920x1080 menu over a 1000x1000 overlay gives max(1.92, 1.08) = 1.92.
        float scale = Mathf.Max(rect.width / fadeOverlay.rectTransform.rect.width, rect.height / fadeOverlay.rectTransform.rect.height);
        fadeOverlay.rectTransform.localScale = Vector3.one * scale;

        instance = this;

        settingsPanel.SetActive(false);
        OpenMainMenu();
        SettingsManager.Sound.PlayMenuMusic();
    }

    IEnumerator LoadAsync(string loadScene)
    {
        isDoneLoading = false;

        yield return null;

        FadeOut();
        yield return new WaitForSeconds(fadeDuration);

        // The previous scene is unloaded only after the overlay is fully opaque.
        RemoveUnusedScenes();
        StartOperation(loadScene);

        while (!operation.isDone)
        {
            yield return null;
            if (!Mathf.Approximately(operation.progress, lastProgress))
            {
                lastProgress = operation.progress;
            }
        }

        // Requires the loaded scene's name to equal the string passed to LoadScene, so that
        // GetSceneByName finds it.
        SceneManager.SetActiveScene(SceneManager.GetSceneByName(newLoadingSceneString));

        yield return new WaitForSeconds(waitOnLoadEnd);
        FadeIn();
        yield return new WaitForSeconds(fadeDuration);
        // Becomes true only after the fade-in ends, so requests during the whole transition are
        // rejected.
        isDoneLoading = true;
    }

    void StartOperation(string loadScene)
    {
        // Replaces the High priority set in LoadScene with the Inspector value once the load
        // actually starts.
        Application.backgroundLoadingPriority = loadThreadPriority;
        operation = SceneManager.LoadSceneAsync(loadScene, LoadSceneMode.Additive);
    }

    void FadeIn()
    {
        // ignoreTimeScale is true, so fades also run while Time.timeScale is zero.
        fadeOverlay.CrossFadeAlpha(0, fadeDuration, true);
    }

    void FadeOut()
    {
        fadeOverlay.CrossFadeAlpha(1, fadeDuration, true);
    }

    void RemoveUnusedScenes()
    {
        // Empty on the first load, when there is no earlier scene to unload.
        if (oldLoadingSceneString.Length <= 0)
            return;

        List<string> scenesToUnload = new List<string>();

        // Collects every loaded scene whose name matches the previous one, then unloads each of
        // them by name.
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            if (SceneManager.GetSceneAt(i).name.CompareTo(oldLoadingSceneString) == 0)
                scenesToUnload.Add(SceneManager.GetSceneAt(i).name);
        }

        for (int i = 0; i < scenesToUnload.Count; i++)
        {
            SceneManager.UnloadSceneAsync(scenesToUnload[i]);
        }
    }

    public bool LoadScene(string name)
    {
        if (!isDoneLoading)
            return false;

        Application.backgroundLoadingPriority = ThreadPriority.High;

        // Shifts the current name into old before storing the new one; MainMenu followed by Shop
        // leaves old = MainMenu and new = Shop.
        oldLoadingSceneString = newLoadingSceneString;
        newLoadingSceneString = name;
        StartCoroutine(LoadAsync(newLoadingSceneString));

        return true;
    }

    public void OpenGarage()
    {
        if (LoadScene("Garage"))
        {
            RefreshBottomButtonsColors(2);
        }
    }

    public void OpenInventory()
    {
        if (LoadScene("Inventory"))
        {
            RefreshBottomButtonsColors(4);
        }
    }

    public void OpenMainMenu()
    {
        if (LoadScene("MainMenu"))
        {
            RefreshBottomButtonsColors(1);
        }
    }

    public void OpenShop()
    {
        if (LoadScene("Shop"))
        {
            // FromScene is the scene shown before the shop, read after LoadScene has already
            // shifted the names.
            AnalyticsManager.LogEvent("OpenShop", new Dictionary<string, string> { { "FromScene", oldLoadingSceneString } }, false);
            RefreshBottomButtonsColors(3);
        }
    }

    public void ShowPanels()
    {
        topPanel.SetActive(true);
        bottomPanel.SetActive(true);
        PlayerManager.instance.RefreshView();
    }

    public void HidePanels()
    {
        topPanel.SetActive(false);
        bottomPanel.SetActive(false);
    }

    public void ClickSettings()
    {
        settingsPanel.SetActive(!settingsPanel.activeSelf);
    }

    public void ClickBackSettings()
    {
        settingsPanel.SetActive(false);
    }

    /// <summary>
    /// Returns to the scene shown before the current one; Inventory or no previous scene does
    /// nothing. Because LoadScene shifts the names, pressing it twice toggles between the last two
    /// scenes.
    /// </summary>
    public void ClickBack()
    {
        if (oldLoadingSceneString == "Garage")
        {
            OpenGarage();
        }
        else if (oldLoadingSceneString == "MainMenu")
        {
            OpenMainMenu();
        }
        else if (oldLoadingSceneString == "Shop")
        {
            OpenShop();
        }
    }

    /// <summary>
    /// 1 = map, 2 = garage, 3 = shop, 4 = inventory; every button is reset first, so any other
    /// number leaves all four unhighlighted.
    /// </summary>
    public void RefreshBottomButtonsColors(int numberButton)
    {
        mapImage.colors = normCB;
        garageImage.colors = normCB;
        shopImage.colors = normCB;
        inventoryImage.colors = normCB;

        switch (numberButton)
        {
            case 1:
                {
                    mapImage.colors = highlightCB;
                    break;
                }

            case 2:
                {
                    garageImage.colors = highlightCB;
                    break;
                }

            case 3:
                {
                    shopImage.colors = highlightCB;
                    break;
                }

            case 4:
                {
                    inventoryImage.colors = highlightCB;
                    break;
                }
            default:
                {
                    break;
                }
        }
    }
}
