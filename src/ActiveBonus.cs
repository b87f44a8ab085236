/*
 * Drives one row of the active-bonus panel. Each frame it shows the bonus's remaining time and
 * asks the panel to remove the row once the bonus is gone or has run out.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActiveBonus : BaseGameElement {

    public Image percentageBar;
    [HideInInspector]
    public BaseDropBonus bonus;

    // Use this for initialization
    void Start () {
	}

    /// <summary>
    /// Обновить функцию.
    /// </summary>
    public override void UpdateFrame() {
        if (!bonus || bonus.timeActive <= 0) {
            if (DropBonusesManager.instance.panelActiveBonuses) {
                DropBonusesManager.instance.panelActiveBonuses.DelBonus(this);
            }
        }
        RefreshImageIndicator();
    }

    public override void FixedUpdateFrame() {
    }

    private void RefreshImageIndicator() {
        if(bonus) {
            // For example, timeActive 3 of duration 12 fills a quarter of the bar.
            percentageBar.fillAmount = bonus.timeActive / bonus.duration;
        }
    }
}
