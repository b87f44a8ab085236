/*
 * Shows the player's gold in this object's Text. Other code must call Refresh when the gold
 * changes, because it is not updated by itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoldText : MonoBehaviour 
{
	public Text txt;

	// Use this for initialization
	void Start()
	{
		// Takes the Text from this object, replacing the Inspector value.
		txt = GetComponent<Text>();
		Refresh();
	}
	
	public void Refresh()
	{
		if(txt) txt.text = "" + PlayerManager.instance.inventory.gold;
	}
}
