/*
 * Builds the upgrade menu's part lists and switches between the heads and bodies tabs. Start
 * clears and fills both lists and then shows heads. The heads list gets one button cell per entry
 * in TankPartsManager.instance.partsHead, while the bodies list is only cleared.
 */
using System.Collections.Generic;
using UnityEngine;

public class TankUpgradeMenu : MonoBehaviour
{
    public GameObject panelHeads;
    public GameObject panelBodies;

    public GameObject contentHeads;
    public GameObject contentBodies;

    public RectTransform prefabButtonCell;

    void Start()
    {
        RefreshHeadsList();
        RefreshBodiesList();
        ClickHeads();
    }

    public void ClickHeads()
    {
        panelHeads.SetActive(true);
        panelBodies.SetActive(false);
    }

    public void ClickBodies()
    {
        panelHeads.SetActive(false);
        panelBodies.SetActive(true);
    }

    public void ClickHumans()
    {
    }

    private void RefreshHeadsList()
    {
        RemoveAllChildren(contentHeads.transform);

        if (TankPartsManager.instance)
        {
            // Cells are stacked by hand: the first at y -80 and each next one 154 lower, so the
            // third sits at -388.
            int y = -80;
            foreach (TankPartInfo part in TankPartsManager.instance.partsHead)
            {
                RectTransform cell = Instantiate(prefabButtonCell, contentHeads.transform);
                cell.anchoredPosition = new Vector2(cell.anchoredPosition.x, y);
                y -= 154;
            }
        }
    }

    private void RefreshBodiesList()
    {
        RemoveAllChildren(contentBodies.transform);
    }

    public static void RemoveAllChildren(Transform parent)
    {
        List<GameObject> children = new List<GameObject>();
        foreach (Transform child in parent)
        {
            children.Add(child.gameObject);
        }

        // Children are gathered first and destroyed afterward, not inside the transform loop;
        // Destroy takes effect at the end of the frame.
        children.ForEach(child => Destroy(child));
    }
}
