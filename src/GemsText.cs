/*
 * Shows the player's gem count in this object's Text. Refresh must be called again after the count
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class GemsText : MonoBehaviour 
{
	public Text txt;

	void Start()
	{
		// Overwrites any Text assigned in the Inspector with the component on this object.
		txt = GetComponent<Text>();
		Refresh();
	}
	
	public void Refresh()
	{
		if(txt) txt.text = "" + PlayerManager.instance.inventory.gems;
	}
}
