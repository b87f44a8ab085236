/*
 * Doubles the hero's attack damage multiplier for timeDuration, swapping in a material and adding
 * aura and gun effects for the same time. DisableDoubleDamage is scheduled to halve the multiplier
 * back.
 */
using UnityEngine;

public class DamageX2Skill : BaseSkill
{
    public float timeDuration;
    public Material doubleDamageMat;
    public ParticleSystem doubleDamageAura;
    public ParticleSystem doubleDamageGunFX;

    public override void SkillMain(Vector3 vec)
    {
        // Multiplying here and dividing on expiry makes overlapping casts stack: two casts give
        // x4, and each expiry halves the multiplier once.
        GameManager.instance.hero.heroParams.koefAttackDamage *= 2;

        if (GameManager.instance && GameManager.instance.hero)
        {
            GameManager.instance.hero.ReplaceTankMaterialWithTimer(doubleDamageMat, timeDuration);
            GameManager.instance.hero.AddFXWithTimer(doubleDamageAura, GameManager.instance.hero.transform, timeDuration);
            GameManager.instance.hero.AddFXWithTimer(doubleDamageGunFX, GameManager.instance.hero.spawnerBulletTransform, timeDuration);
        }

        Invoke("DisableDoubleDamage", timeDuration);
    }

    private void DisableDoubleDamage()
    {
        GameManager.instance.hero.heroParams.koefAttackDamage /= 2;
    }
}
