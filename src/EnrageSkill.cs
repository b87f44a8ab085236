/*
 * Puts the hero into a berserk state for timeDuration, scaling attack damage, incoming damage and
 * attack speed by their multipliers and showing an aura. DisableBerserkMode multiplies by the
 * reciprocals to undo each change.
 */
using UnityEngine;

public class EnrageSkill : BaseSkill
{
    public ParticleSystem berserkerAura;
    public float timeDuration = 10f;
    public float damageMultiplier = 1.5f;
    public float incomeDamageMultiplier = 1.25f;
    public float attackSpeedMultiplier = 1.25f;

    public override void SkillMain(Vector3 vec)
    {
        GameManager.instance.hero.heroParams.koefAttackDamage *= damageMultiplier;
        GameManager.instance.hero.koefIncomeDamage *= incomeDamageMultiplier;
        GameManager.instance.hero.heroParams.attackSpeed *= attackSpeedMultiplier;
        // Recomputes the reload duration so the new attack speed applies at once; it is called
        // again after the reset.
        GameManager.instance.hero.RefreshReloadDuration();
        GameManager.instance.hero.AddFXWithTimer(berserkerAura, GameManager.instance.hero.transform, timeDuration);
        Invoke("DisableBerserkMode", timeDuration);
    }

    private void DisableBerserkMode()
    {
        // Multiplying by the reciprocal undoes the boost: 1.5 and then 1/1.5 returns the starting
        // value, up to float rounding.
        GameManager.instance.hero.heroParams.koefAttackDamage *= (1/damageMultiplier);
        GameManager.instance.hero.koefIncomeDamage *= (1 / incomeDamageMultiplier);
        GameManager.instance.hero.heroParams.attackSpeed *= (1 / attackSpeedMultiplier);

        GameManager.instance.hero.RefreshReloadDuration();
    }
}
