/*
 * Drives the button that unlocks a locked tank with its cards, paying gems for any missing cards.
 * RefreshBuyPrice caches the tank id, the required and owned card counts and the per-card gem
 * price, then updates the labels and enables or disables the button. Click spends from those
 * cached values, so RefreshBuyPrice must run first and again whenever the inventory changes. After
 * a purchase the garage scroll's selected cell is redrawn.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonBuyTank : MonoBehaviour
{
    public Sprite activeSprite;
    public Sprite passiveSprite;
    public Text text1; //for 0 cards
    public Text textBuyPrice;
    public Text textUnlock;
    public GameObject shineGO;

    private Button btn;

    private string selectedTankId;

    private int countCardsForBuy;
    private int countCardsInInventory;
    private int priceCardInGems;

    // Use this for initialization
    private void Start()
    {
    }

    /// <summary>
    /// Switches the sprite, text colours and shine between the affordable and unaffordable look;
    /// the Button component is fetched on the first call.
    /// </summary>
    public void SetIsActive(bool value)
    {
        if (!btn)
        {
            btn = GetComponent<Button>();
        }
        if (value)
        {
            btn.image.sprite = activeSprite;
            text1.color = new Color(246 / 255.0f, 238 / 255.0f, 111 / 255.0f);
            textBuyPrice.color = Color.white;
            shineGO.SetActive(true);
        }
        else
        {
            btn.image.sprite = passiveSprite;
            Color c = new Color(97 / 255.0f, 115 / 255.0f, 129 / 255.0f);
            text1.color = c;
            textBuyPrice.color = Color.red;
            shineGO.SetActive(false);
        }
        btn.interactable = value;
    }

    public void RefreshBuyPrice(TankSavedData tankData, TankInfo tankInfo)
    {
        selectedTankId = tankData.id;
        //сколько необходимо карт для покупки танка
        countCardsForBuy = tankInfo.countCardsForBuy;
        //сколько карт есть в инвентаре для выбранного танка
        countCardsInInventory = PlayerManager.instance.GetCountCardsForTank(selectedTankId);

        priceCardInGems = HeroTanksManager.instance.GetPriceCardInGems(tankInfo.rarity);

        // Missing cards are required minus owned: with 10 required, 4 owned and 5 gems per card,
        // the labels read "for 6 cards" and 30. With surplus cards the figures go negative, but
        // both labels are hidden below.
        text1.text = "for " + (countCardsForBuy - countCardsInInventory) + " cards";
        textBuyPrice.text = "" + (priceCardInGems * (countCardsForBuy - countCardsInInventory));

        bool hasAllCards = countCardsInInventory >= countCardsForBuy;
        bool canPayMissingCards = PlayerManager.instance.inventory.gems >= (countCardsForBuy - countCardsInInventory) * priceCardInGems;
        text1.gameObject.SetActive(!hasAllCards);
        textBuyPrice.gameObject.SetActive(!hasAllCards);
        textUnlock.gameObject.SetActive(hasAllCards);

        // The button is enabled when all cards are owned or the gems cover the missing ones.
        SetIsActive(hasAllCards || canPayMissingCards);
    }

    public void Click()
    {
        //если есть все карты
        if (countCardsInInventory >= countCardsForBuy)
        {
            // With all cards owned, only the required number is removed and any surplus is kept.
            // Otherwise, with 4 of 10 cards at 5 gems each, the 4 cards are removed and 30 gems
            // are charged. If gems fall short, Click does nothing.
            PlayerManager.instance.IncCountCards(selectedTankId, -countCardsForBuy);
            PlayerManager.instance.IncreaseTankLevel(PlayerManager.instance.garage.selectedGarageTankId);
            // Redraws the garage cell so it shows the new level; this is skipped if no scroll is
            // in the scene.
            GarageTanksScroll garageTanksScroll = FindObjectOfType<GarageTanksScroll>();
            if (garageTanksScroll)
            {
                garageTanksScroll.RefreshSelectedCell();
            }
        }
        //если не достает карт и хватает гемов
        else if (PlayerManager.instance.inventory.gems >= (countCardsForBuy - countCardsInInventory) * priceCardInGems)
        {
            //обнуляем количество карт.
            PlayerManager.instance.IncCountCards(selectedTankId, -countCardsInInventory);

            //списываем гемы необходимое для открытия танка
            PlayerManager.instance.IncGems(-(countCardsForBuy - countCardsInInventory) * priceCardInGems);

            //открываем танк
            PlayerManager.instance.IncreaseTankLevel(PlayerManager.instance.garage.selectedGarageTankId);
            GarageTanksScroll garageTanksScroll = FindObjectOfType<GarageTanksScroll>();
            if (garageTanksScroll)
            {
                garageTanksScroll.RefreshSelectedCell();
            }
        }
    }
}
