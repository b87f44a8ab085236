/*
 * Plays the chosen tap sound through the shared sound settings whenever this button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIButtonSound : MonoBehaviour {
	public TapSfxType _soundEffect = TapSfxType.Button;
    
	private void Awake() {
		Button btn = GetComponent<Button>();
		btn.onClick.AddListener(PlaySound);
	}

	private void PlaySound() {
		SettingsManager.Sound.PlaySound(_soundEffect);
	}
}
