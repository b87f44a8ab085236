/*
 * A gem-paid repair button that reloads the level scene and resumes from the wave reached. The
 * price rises with each repair through SuperWaveSpawner's static attempt counter, and the button
 * is greyed out when gems fall short.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonRepair : MonoBehaviour
{
    public Sprite spriteBkgActive;
    public Sprite spriteBkgPassive;

    public Sprite spriteIconActive;
    public Sprite spriteIconPassive;

    public Text textPrice;
    public Text textName;
    public Image imageIcon;

    private Button btn;

    private int price;

    // Use this for initialization
    private void Start()
    {
        btn = GetComponent<Button>();

        // The price depends on earlier repairs: the first costs 20, then 32, 50 and 80, and 130
        // from the fifth on.
        switch (SuperWaveSpawner.numberTryRepair)
        {
            case 0: price = 20;
                break;
            case 1: price = 32;
                break;
            case 2: price = 50;
                break;
            case 3: price = 80;
                break;
            case 4: price = 130;
                break;
            default: price = 130;
                break;
        }

        textPrice.text = "" + price;
        SetIsActive(PlayerManager.instance.inventory.gems >= price);
    }

    public void SetIsActive(bool value)
    {
        if (value)
        {
            btn.image.sprite = spriteBkgActive;
            imageIcon.sprite = spriteIconActive;
            textPrice.color = Color.white;
            textName.color = Color.white;
            btn.interactable = true; 
        }
        else
        {
            btn.image.sprite = spriteBkgPassive;
            imageIcon.sprite = spriteIconPassive;
            //Неактивный цвет (180, 180, 180, 255)
            textPrice.color = new Color32(90*2, 90*2, 90*2, 255);
            textName.color = new Color32(90*2, 90*2, 90*2, 255);
            btn.interactable = false;
        }

    }

    /// <summary>
    /// Запускает волну заново
    /// </summary>
    public void Click()
    {
        // Gems are checked again here because they may have changed since Start; if they fall
        // short, the button is only greyed out.
        if (PlayerManager.instance.inventory.gems >= price)
        {
            string eventName = "Repair";

            var param = new System.Collections.Generic.Dictionary<string, string>();
            param.Add("Level", PlayerManager.instance.GetCurrentLevelInfo().nameScene);
            param.Add("Price", "" + price);
            AnalyticsManager.LogEvent(eventName, param, false);

            //Списываем гемы
            PlayerManager.instance.IncGems(-price);

            //Запускаем escene
            string nameEscene = PlayerManager.instance.GetCurrentLevelInfo().nameScene;
            LoadingScreenManager.LoadScenes(nameEscene, NewMainMenu.GetNameMenuInGameScene(nameEscene), Color.black);

            // Incrementing the counter makes the next Start pick the next price. The start wave is
            // set to the current wave so play resumes there, and the time scale is set back to
            // normal speed.
            SuperWaveSpawner.numberTryRepair++;
            SuperWaveSpawner.startWaveIndex = SuperWaveSpawner.currentWaveIndex;
            Time.timeScale = 1;
        }
        else
        {
            SetIsActive(false);
        }
        
    }
}
