/*
 * Represents one inventory slot with an icon, a count and, for chests, a level label. Clicking a
 * chest cell shows its loot, takes the chest from the inventory, and lowers the cell's count
 * label, or removes the cell once the count reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonInventoryCell : MonoBehaviour
{
    public enum TYPE { Card, Chest, Booster };

    public Image imageIcon;
    public Text textCount;
    public Text textLevel;
    public TYPE type;

    // Use this for initialization
    private void Start()
    {
    }

    public void SetData(Sprite icon, int count, TYPE newType, int level = -1)
    {
        if (imageIcon)
        {
            imageIcon.sprite = icon;
        }
        if (textCount)
        {
            textCount.text = "" + count;
        }
        type = newType;

        if (type == TYPE.Chest)
        {
            textLevel.gameObject.SetActive(true);
            // The default of -1 leaves the label unchanged; stored levels are zero-based, so level
            // 2 shows as "Level 3".
            if (level != -1)
                textLevel.text = "Level " + (level + 1);
        }
    }

    public void Click()
    {
        //открытие сундука
        if (type == TYPE.Chest)
        {
            Inventory inventory = FindObjectOfType<Inventory>();
            string levelDigits = string.Empty;
            // The level is read back from the label's digits and made zero-based again, so "Level
            // 3" gives 2. A label with no digits makes int.Parse throw.
            for (int i = 0; i < textLevel.text.Length; i++)
            {
                if (char.IsDigit(textLevel.text[i]))
                {
                    levelDigits += textLevel.text[i];
                }
            }

            inventory.ShowChestLoot(TypeChest.Drop, int.Parse(levelDigits)-1);

            //удаление из инвентори
            PlayerManager.instance.AddChestToInventory(TypeChest.Drop, -1, int.Parse(levelDigits)-1);
            // The displayed count is treated as the remaining amount: 3 becomes 2, while 1 leads
            // to removal.
            if (int.Parse(textCount.text) - 1 > 0)
                textCount.text = (int.Parse(textCount.text) - 1).ToString();
            else
            {
                //удаление из инвентари в плей мэнеджере
                foreach (var chest in PlayerManager.instance.inventory.chests)
                {
                    if (chest.count <= 0)
                    {
                        // Only the first emptied chest entry is removed. The loop breaks straight
                        // after, because enumerating a list that was just changed would throw.
                        PlayerManager.instance.inventory.chests.Remove(chest);
                        Destroy(gameObject);
                        inventory.Refresh();
                        break;
                    }
                }
            }
        }
    }
}
