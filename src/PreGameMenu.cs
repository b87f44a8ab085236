/*
 * Shows or hides this menu; showing it also rebuilds the level list in levelsScroll.
 */
using UnityEngine;

public class PreGameMenu : MonoBehaviour
{
	public PregameLevelsScroll levelsScroll;

	private void Start()
	{
	}

	public void Show()
	{
		base.gameObject.SetActive(value: true);
		levelsScroll.LoadCells();
	}

	public void Hide()
	{
		base.gameObject.SetActive(value: false);
	}
}
