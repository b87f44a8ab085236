/*
 * Shows notification badges on a menu element according to Inspector flags. Start and Refresh hide
 * every badge, then show the upgrade badge if any tank can be upgraded, or, with upgrade checking
 * off, the inventory badge with its slot count.
 */
using UnityEngine;
using UnityEngine.UI;

public class AvailableSomething : MonoBehaviour
{
    public bool checkUpgradeTank;
    public bool checkBuyChest;
    public bool checkInventory;

    public GameObject viewAvailableUpgradeTank;
    public GameObject viewAvailableBuyChest;
    public GameObject viewAvailableInventory;
    public Text textInventoryCount;

    // Use this for initialization
    private void Start()
    {
        Refresh();
    }

    public void Refresh()
    {
        // Hiding every badge first lets a later Refresh clear badges whose condition no longer
        // holds.
        viewAvailableUpgradeTank.SetActive(false);
        viewAvailableBuyChest.SetActive(false);
        viewAvailableInventory.SetActive(false);

        //Проверяет есть ли хоть один танк который можно улучшить
        if (checkUpgradeTank)
        {
            if(PlayerManager.instance.IsAvailableUpgradeAnyTank())
            {
                viewAvailableUpgradeTank.SetActive(true);
            }
        }
        else if (!checkBuyChest && checkInventory)
        {
            // This branch runs only when upgrade checking is off and checkBuyChest is false; a
            // count of 0 leaves the badge hidden.
            int count = PlayerManager.instance.GetCountInventorySlots();
            if (count > 0)
            {
                viewAvailableInventory.SetActive(true);
                textInventoryCount.text = "" + count;
            }
        }
    }
}
