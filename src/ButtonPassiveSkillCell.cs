/*
 * Shows one passive skill icon in the garage and forwards clicks to the Garage. SetPassiveSkill
 * must be called first, because Click and RefreshView use the stored skill.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonPassiveSkillCell : MonoBehaviour
{
    private PassiveSkill skill;

    public Image imageIcon;

    // Use this for initialization
    private void Start()
    {
    }

    public void Click()
    {
        Garage garage = FindObjectOfType<Garage>();
        if (garage)
        {
            garage.ClickSkill(skill);
        }
    }

    public void SetPassiveSkill(PassiveSkill value)
    {
        skill = value;
        imageIcon.sprite = skill.icon;
        RefreshView();
    }

    public void RefreshView()
    {
        string curTankId = PlayerManager.instance.garage.selectedGarageTankId;
        TankSavedData tankData = PlayerManager.instance.GetTankData(curTankId);
        TankInfo tankInfo = HeroTanksManager.instance.GetTankInfo(curTankId);

        // The icon is opaque once the selected garage tank's level reaches the level that opens
        // the skill's first rank; otherwise it is drawn at 20% alpha.
        if (skill.ranks[0].levelOpened <= tankData.level)
        {
            imageIcon.color = Color.white;
        }
        else
        {
            imageIcon.color = new Color(1, 1, 1, 0.2f);
        }
    }
}
