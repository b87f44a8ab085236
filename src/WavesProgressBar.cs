/*
 * Drives the in-game wave progress bar from the wave durations of the scene's SuperWaveSpawner.
 * Awake turns each duration into a share of the total, places a colored point at each cumulative
 * share and starts a coroutine that fills the bar over the total time while not stopped. The
 * static methods pause, resume or jump the bar to the start of a wave, relying on state set in
 * Awake.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class WavesProgressBar : MonoBehaviour {

    [SerializeField] private Color left;
    [SerializeField] private Color right;
    private float totalDurationSeconds;
    /// <summary>
    /// After Awake these are fractions of the total duration, one per wave, summing to 1.
    /// </summary>
    private static List<float> wavesDurationPercantages;
    /// <summary>
    /// Index 0 is the point already on the bar; index n + 1 belongs to the point that ends wave n.
    /// </summary>
    private static List<Animation> progressBarWavePointsAnimations = new List<Animation>();
    private static bool stopped = true;
    private static MenuInGame menuInGame;

    private void Awake() {
        stopped = true;
        menuInGame = FindObjectOfType<MenuInGame>();
        menuInGame.waveProgressBarImage.fillAmount = 0f;
        progressBarWavePointsAnimations.Clear();
        progressBarWavePointsAnimations.Add(menuInGame.waveProgressBarPoint.GetComponent<Animation>());
        wavesDurationPercantages = FindObjectOfType<SuperWaveSpawner>().waves.Select(wave => wave.waveDuration).ToList();
        foreach (float waveDuration in wavesDurationPercantages) {
            totalDurationSeconds += waveDuration;
        }
        // Example: durations 30, 60 and 30 give fractions 0.25, 0.5 and 0.25, so points sit at
        // 0.25, 0.75 and 1.0 along the bar.
        float inverseTotalDuration = 1f / totalDurationSeconds;
        for (int i = 0; i < wavesDurationPercantages.Count; i++) {
            wavesDurationPercantages[i] = wavesDurationPercantages[i] * inverseTotalDuration;
        }
        float percantageSum = 0f;
        foreach (var percantage in wavesDurationPercantages) {
            percantageSum = percantageSum + percantage;
            Image point = Instantiate(menuInGame.waveProgressBarPoint, new Vector3(0f, 0f, 0f), Quaternion.identity, menuInGame.waveProgressBarImage.transform);
            progressBarWavePointsAnimations.Add(point.GetComponent<Animation>());
            point.rectTransform.anchorMin = new Vector2(percantageSum, 0.5f);
            point.rectTransform.anchorMax = new Vector2(percantageSum, 0.5f);
            point.rectTransform.anchoredPosition = new Vector2(0f, 0f);
            point.color = Color.Lerp(left, right, percantageSum);
        }
        StartCoroutine(UpdateProgressBar());
    }

    private IEnumerator UpdateProgressBar() {
        while (menuInGame.waveProgressBarImage.fillAmount < 1) {
            if (!stopped) {
                // Fill rises by frame time over total time, so a 120-second run fills the bar in
                // 120 unpaused seconds; the loop ends once it is full.
                menuInGame.waveProgressBarImage.fillAmount += Time.deltaTime / totalDurationSeconds;
            }
            yield return null;
        }
    }

    public static void StopWaveProgressBar() {
        stopped = true;
    }

    public static void ContinueWaveProgressBar() {
        stopped = false;
    }

    public static void MoveWaveProgressBarTo(int waveIndex) {
        float moveToAmount = 0;
        for (int i = 0; i < waveIndex; i++) {
            moveToAmount = moveToAmount + wavesDurationPercantages[i];
        }
        menuInGame.waveProgressBarImage.fillAmount = moveToAmount;
        progressBarWavePointsAnimations[waveIndex].Play();
    }
}
