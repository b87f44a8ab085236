/*
 * Opens MainScene through the loading screen three seconds after start.
 */
using UnityEngine;
public class Splash : MonoBehaviour
{
	void Start()
	{
		Invoke("OpenMainMenu", 3.0f);
	}
	private void OpenMainMenu()
	{
		LoadingScreenManager.LoadScene("MainScene", Color.white);
	}
}
