/*
 * Writes the hero's move speed, reload duration and health into a UI Text, reading them at Start;
 * RefreshParams can be called again later and does nothing if no HeroParams was found.
 */
using UnityEngine;
using UnityEngine.UI;

public class TankParamsDebug : MonoBehaviour {
	public Text debugText;
	HeroParams heroParams;
	void Start () {
		if (GameManager.instance) {
			HeroTank hero = GameManager.instance.hero;
			heroParams = hero.GetComponent<HeroParams>();
		}
		RefreshParams();
	}
	public void RefreshParams(){
		if (heroParams) {
			string debugInfo = "Hero params:\n";
			debugInfo += "\nmove speed = " + heroParams.moveSpeed;
			debugInfo += "\nreload duration = " + heroParams.reloadDuration;
			debugInfo += "\nhealth = " + heroParams.health;
			debugText.text = debugInfo;
		}
	}
}
