/*
 * Multiplies the hero's attack damage coefficient by 5 for the bonus duration. It also swaps the
 * tank material and adds aura and gun effects for the same time. Deactivate divides the
 * coefficient by 5 again.
 */
using UnityEngine;

public class DoubleDamageDropBonus : BaseDropBonus
{
    public Material doubleDamageMat;
    public ParticleSystem doubleDamageAura;
    public ParticleSystem doubleDamageGunFX;

    public override void Activate()
    {
        typeBonus = DropBonusesManager.TypeDropBonus.AttackSpeed;
        GameManager.instance.hero.heroParams.koefAttackDamage *= 5;

        GameManager.instance.hero.ReplaceTankMaterialWithTimer(doubleDamageMat, duration);
        GameManager.instance.hero.AddFXWithTimer(doubleDamageAura, GameManager.instance.hero.transform, duration);
        GameManager.instance.hero.AddFXWithTimer(doubleDamageGunFX, GameManager.instance.hero.spawnerBulletTransform, duration);
    }

    public override void Deactivate()
    {
        // Dividing by the same factor undoes the multiplication from Activate.
        GameManager.instance.hero.heroParams.koefAttackDamage /= 5;
        base.Deactivate();
    }
}
