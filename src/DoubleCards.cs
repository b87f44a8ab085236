/*
 * A button that offers to double a dropped chest's loot in return for watching a rewarded Heyzap
 * video. It hides itself for other chest types, and once the chest is rewarded or in the
 * inventory.
 */
using UnityEngine;
using UnityEngine.UI;

public class DoubleCards : MonoBehaviour {

    public Text textCount;
    public ChestLoot chestLoot;
    public LootFromChestCell lootFromChestCell;

    // Use this for initialization
    void Start () {
        chestLoot = GetComponentInParent<ChestLoot>();
        if(chestLoot.typeChest != TypeChest.Drop) {
            gameObject.SetActive(false);
        }
        if(chestLoot.rewarded || chestLoot.inInventory) {
            gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update () {
        if (chestLoot.rewarded || chestLoot.inInventory) {
            gameObject.SetActive(false);
        }
    }

    public void OnClick() {
        //https://www.heyzap.com/learn/heyzap-sdk-for-unity/tasks/rewarding/
        if (Heyzap.HZIncentivizedAd.IsAvailable()) {
            Heyzap.HZIncentivizedAd.Show();
        }

        Heyzap.HZIncentivizedAd.AdDisplayListener listener = delegate (string adState, string adTag) {
            if (adState.Equals("incentivized_result_complete")) {
                chestLoot.DoubleLoot(lootFromChestCell.key);
                // The shown count is parsed back and doubled, so textCount must hold a whole
                // number, with or without a leading plus sign.
                textCount.text = "+" + int.Parse(textCount.text) * 2;
            }
        };
        Heyzap.HZIncentivizedAd.SetDisplayListener(listener);
    }
}
