/*
 * One entry in the chest loot row, showing an icon and a "+count" label and keeping the reward
 * key. Gold and gems entries shrink their icon child a little.
 */
using UnityEngine;
using UnityEngine.UI;

public class LootFromChestCell : MonoBehaviour 
{
    public Image imageIcon;
    public Text textCount;

    [HideInInspector]
    public string key;

	// Use this for initialization
	void Start () 
    {
		
	}
	
	public void SetData(string name, int count, Sprite icon)
    {
        textCount.text = "+" + count;
        imageIcon.sprite = icon;
        key = name;

        // Only direct children named "ImageIcon" are scaled to 0.87.
        if(key == "gold" || key == "gems")
        {
            foreach (Transform child in gameObject.transform) 
            {
                if (child.name == "ImageIcon") 
                {
                    child.transform.localScale = new Vector3(0.87f, 0.87f, 1);
                }
            }
        }
    }
}
