/*
 * Serializable passive skill definition: display text, an icon and ranks, each pairing a value
 * with the level that opens it.
 */
using UnityEngine;

[System.Serializable]
public class PassiveSkill
{
	public string id = "unknown";
	public string title;			
	public string description;	
	public Sprite icon;			
	public Rank[] ranks;

	[System.Serializable]
	public struct Rank
	{
        public float value;
        public int levelOpened;
    }

}
