/*
 * Grants the hero a temporary energy shield sized as a fraction of its health, and shows an effect
 * that follows the hero. SkillMain adds the bonus and schedules DisableAbsorbShield after
 * timeDuration to take the bonus back. It also starts CheckShield, which removes the effect early
 * once the shield is used up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AbsorbShieldSkill : BaseSkill
{
    public GameObject fxPrefab;
    private GameObject fx;
    public float healthKoef;
    public float timeDuration;
    private int energyShieldBonus;

    public override void SkillMain(Vector3 vec)
    {
        // Example: health 200 with healthKoef 0.25 gives a bonus of 50, and the int cast truncates
        // any fraction. The bonus is kept in a field because DisableAbsorbShield subtracts it
        // later.
        energyShieldBonus = (int)(GameManager.instance.hero.heroParams.health * healthKoef);
        GameManager.instance.hero.heroParams.energyShield += energyShieldBonus;
        fx = Instantiate<GameObject>(fxPrefab);
        fx.GetComponent<StickToTarget>().target = GameManager.instance.hero.transform;
        Invoke("DisableAbsorbShield", timeDuration);
        StartCoroutine(CheckShield(fx));
    }

    IEnumerator CheckShield(GameObject fxGO)
    {
        float endTime = Time.time + timeDuration;
        // Waits one frame at a time until the shield is depleted or the duration runs out,
        // whichever comes first.
        while (GameManager.instance.hero.heroParams.energyShield > 0 && Time.time<endTime)
        {
            yield return null;
        }
        if (fxGO != null)
        {
            Destroy(fxGO);
        }
    }

    private void DisableAbsorbShield()
    {
        int heroEnergyShield = GameManager.instance.hero.heroParams.energyShield;
        // Clamping at zero covers shield already lost to damage: a shield of 30 minus a bonus of
        // 50 gives 0, not -20.
        GameManager.instance.hero.heroParams.energyShield = Mathf.Clamp(heroEnergyShield - energyShieldBonus, 0, heroEnergyShield);
    }
}
