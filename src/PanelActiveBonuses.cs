/*
 * Keeps a vertical stack of ActiveBonus rows. AddBonus spawns a row below the others for timed
 * bonuses, and DelBonus removes and destroys one. Update slides each row at scrollSpeed toward its
 * row index times cellHeight downward, so rows below a removed one glide up.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelActiveBonuses : MonoBehaviour {

    public ActiveBonus prefabActiveBonus;
    public float cellHeight = 140;
    public float scrollSpeed = 500;

    private List<ActiveBonus> bonuses = new List<ActiveBonus>();

    // Use this for initialization
    void Start () {
		
	}

    void Update() {
        int row = 0;
        foreach(ActiveBonus panel in bonuses) {
            RectTransform rt = panel.GetComponent<RectTransform>();
            if (rt) {
                Vector3 endAnchorPos = new Vector3(rt.anchoredPosition3D.x, -row * cellHeight, rt.anchoredPosition3D.z);
                rt.anchoredPosition3D = Vector3.MoveTowards(rt.anchoredPosition3D, endAnchorPos, scrollSpeed * Time.deltaTime);
            }
            row++;
        }
    }

    public void AddBonus(BaseDropBonus bonus) {
        // A bonus with no positive duration gets no row.
        if(bonus.duration > 0) {
            ActiveBonus activeBonus = Instantiate(prefabActiveBonus, transform);
            activeBonus.bonus = bonus;
            RectTransform rt = activeBonus.GetComponent<RectTransform>();
            if (rt) {
                // A new row starts in its final slot; with two rows already present it sits at y
                // -280, so it does not slide in.
                rt.anchoredPosition3D = new Vector3(rt.anchoredPosition3D.x, -bonuses.Count * cellHeight, rt.anchoredPosition3D.z);
            }
            bonuses.Add(activeBonus);
        }
    }

    public void DelBonus(ActiveBonus bonus) {
        bonuses.Remove(bonus);
        Destroy(bonus.gameObject);
    }
}
