/*
 * A garage tank cell that shows the tank's name, level, locked or unlocked icon, rarity stars, and
 * owned against needed cards, and animates a highlight when selected. Click passes the cell to
 * GarageTanksScroll, records the tank as the garage selection and refreshes the garage. When the
 * selected cell redraws, it also updates the Garage upgrade button's price for its tank.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ButtonTankCell : MonoBehaviour
{
    private RectTransform rt;
    private bool isSelected;

    public GameObject selectedObj;

    public TankSavedData tankData;
    public Image iconImage;
    public GameObject tankPrefab;

    [Header("Element for transparent")]
    public Image imageSelected;

    public Text textName;
    public Text textLevel;
    public Image imageIcon;
    public Image imageStar1;
    public Image imageStar2;
    public Image imageStar3;
    public Image imageStar4;
    public Image imageGreenBkg;
    public Text textCards;
    public Text textNeedCards;

    // Use this for initialization
    private void Awake()
    {
        rt = GetComponent<RectTransform>();

        // Cells start unselected, with the highlight hidden.
        selectedObj.SetActive(false);
    }

    public void SetSelected(bool value)
    {
        if (isSelected == value)
        {
            return; //если ничего не изменилось - выходим
        }
        isSelected = value;

        if (selectedObj)
        {
            selectedObj.SetActive(isSelected);
        }
        // Earlier scale animations are stopped so quick toggles don't overlap. RefreshView runs
        // after isSelected changes, so only the newly selected cell updates the upgrade price.
        StopAllCoroutines();
        StartCoroutine(Selected(value, 0.1f));

        RefreshView();
    }

    private IEnumerator Selected(bool value, float duration)
    {
        if (rt)
        {
            Vector3 currentScale = rt.localScale;
            Vector3 needScale = Vector3.one;
            if (value)
            {
                needScale *= 1.3f;
            }

            float t = 0;
            while (t < 1)
            {
                // Over 0.1 s the scale moves from its current value toward 1.3 when selected or 1
                // otherwise; Lerp clamps the final overshoot.
                t += Time.deltaTime / duration;

                rt.localScale = Vector3.Lerp(currentScale, needScale, t);
                yield return null;
            }
        }
    }

    public void Click()
    {
        GarageTanksScroll tanksScroll = FindObjectOfType<GarageTanksScroll>();
        if (tanksScroll)
        {
            tanksScroll.SelectedCell(this);
            // The garage selection id is updated only when the scroll exists, but RefreshGarage
            // runs in every case.
            PlayerManager.instance.garage.selectedGarageTankId = tankData.id;
        }
        PlayerManager.instance.RefreshGarage();
    }

    public void SetTankData(TankSavedData data)
    {
        tankData = data;

        RefreshView();
    }

    public void RefreshView()
    {
        // Nothing is drawn unless iconImage is assigned.
        if (iconImage)
        {
            TankInfo tankInfo = HeroTanksManager.instance.GetTankInfo(tankData.id);
            tankPrefab = tankInfo.prefab;

            textName.text = tankInfo.name;
            textLevel.text = "" + tankData.level;

            // Level 0 means the tank is not owned yet, so the locked icon is shown.
            SetActive(tankData.level > 0, tankInfo.icon, tankInfo.iconLocked, tankData.level >= tankInfo.maxLevel);
            SetRarity(tankInfo.rarity);

            if (isSelected)
            {
                Garage garage = FindObjectOfType<Garage>();
                if (garage)
                {
                    // Only the selected cell passes its tank's data to the upgrade button.
                    garage.buttonUpgrade.RefreshUpgradePrice(tankData, tankInfo);
                }
            }

            // Owned cards are shown next to the target. For a locked tank the target is the cards
            // needed to buy it; otherwise it is the next level's cost, so a level 2 tank shows the
            // card count for level 3.
            textCards.text = "" + PlayerManager.instance.GetCountCardsForTank(tankData.id);
            //Если танка нет - отображаем countCardsForBuy иначе countCardsForUpgrade
            if (tankData.level == 0)
            {
                textNeedCards.text = "" + tankInfo.countCardsForBuy;
            }
            else
            {
                textNeedCards.text = "" + HeroTanksManager.instance.GetCountCardsForUpgrade(tankData.level + 1);
            }
        }
    }

    public TankSavedData GetTankData()
    {
        return tankData;
    }

    private void SetRarity(Rarity rarity)
    {
        imageStar1.gameObject.SetActive(false);
        imageStar2.gameObject.SetActive(false);
        imageStar3.gameObject.SetActive(false);
        imageStar4.gameObject.SetActive(false);
        // Stars match rarity: 1 for Common, 2 for Rare, 3 for Epic and 4 for Legendary, with none
        // for any other value.
        if (rarity == Rarity.Common)
        {
            imageStar1.gameObject.SetActive(true);
        }
        else if (rarity == Rarity.Rare)
        {
            imageStar1.gameObject.SetActive(true);
            imageStar2.gameObject.SetActive(true);
        }
        else if (rarity == Rarity.Epic)
        {
            imageStar1.gameObject.SetActive(true);
            imageStar2.gameObject.SetActive(true);
            imageStar3.gameObject.SetActive(true);
        }
        else if (rarity == Rarity.Legendary)
        {
            imageStar1.gameObject.SetActive(true);
            imageStar2.gameObject.SetActive(true);
            imageStar3.gameObject.SetActive(true);
            imageStar4.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Устанавливает иконку открытого или закрытого танка
    /// </summary>
    public void SetActive(bool isUnlocked, Sprite unlockedIcon, Sprite lockedIcon, bool isMaxUpgrade)
    {
        //Если танк откроется изменяет иконку на IconUp (открытый танк) иначе пишем IconDown  (закрытый танк)
        if (isUnlocked)
        {
            iconImage.sprite = unlockedIcon;
        }
        else
        {
            iconImage.sprite = lockedIcon;
        }
    }

    public bool IsSelected()
    {
        return isSelected;
    }
}
