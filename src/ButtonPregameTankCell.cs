/*
 * A cell in the pre-game tank list that shows a tank's name, level, icon and rarity stars. On
 * click it records the tank as the one to play and hands itself to PregameTanksScroll. Selection
 * toggles a highlight object and animates the cell's scale.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ButtonPregameTankCell : MonoBehaviour
{
    private RectTransform rt;
    private bool isSelected;

    public GameObject selectedObj;

    public TankSavedData tankData;

    public Text textName;
    public Text textLevel;
    public Image iconImage;
    public Image imageStar1;
    public Image imageStar2;
    public Image imageStar3;
    public Image imageStar4;

    public GameObject tankPrefab;

    // Use this for initialization
    private void Awake()
    {
        // The highlight starts hidden to match isSelected's default of false.
        rt = GetComponent<RectTransform>();

        selectedObj.SetActive(false);
    }

    public void SetSelected(bool value)
    {
        // Calls with the unchanged value return early, so a running scale animation is not
        // restarted.
        if (isSelected == value)
        {
            return; //если ничего не изменилось - выходим
        }
        isSelected = value;

        if (selectedObj)
        {
            selectedObj.SetActive(isSelected);
        }
        // Stopping earlier coroutines keeps two scale animations from fighting when the selection
        // flips quickly.
        StopAllCoroutines();
        StartCoroutine(Selected(value, 0.1f));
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

            // t goes from 0 to 1 over duration seconds, about 6 frames at 60 fps for 0.1 s.
            // Vector3.Lerp clamps t, so an overshoot on the last frame lands exactly on 1.3 or 1.
            float t = 0;
            while (t < 1)
            {
                t += Time.deltaTime / duration;

                rt.localScale = Vector3.Lerp(currentScale, needScale, t);
                yield return null;
            }
        }
    }

    public void Click()
    {
        // The play tank id is stored before the scroll is notified, even when no scroll exists.
        PlayerManager.instance.garage.selectedPlayTankId = tankData.id;
        PregameTanksScroll tanksScroll = FindObjectOfType<PregameTanksScroll>();
        if (tanksScroll)
        {
            tanksScroll.SelectedCell(this);
        }
    }

    public void SetTankData(TankSavedData data)
    {
        tankData = data;
        // The visuals are filled only when iconImage is assigned; tankData is stored either way.
        if (iconImage)
        {
            TankInfo tankInfo = HeroTanksManager.instance.GetTankInfo(tankData.id);
            tankPrefab = tankInfo.prefab;
            textName.text = tankInfo.name;
            textLevel.text = "" + data.level;
            iconImage.sprite = tankInfo.icon;
            SetRarity(tankInfo.rarity);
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
        // Shows one star per rarity step, from Common with 1 to Legendary with 4; any other value
        // shows none.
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

    public bool IsSelected()
    {
        return isSelected;
    }
}
