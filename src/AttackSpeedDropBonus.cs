/*
 * Gives the hero a timed rapid-fire boost. Activate increments the hero's rapidFire counter, sets
 * energy recovery to 300 per second, refreshes the reload duration and attaches a muzzle effect
 * for the bonus duration. Deactivate decrements the counter and refreshes the reload duration
 * again.
 */
using UnityEngine;

public class AttackSpeedDropBonus : BaseDropBonus
{
    public ParticleSystem rapidFireFX;

    public override void Activate()
    {
        typeBonus = DropBonusesManager.TypeDropBonus.AttackSpeed;
        GameManager.instance.hero.heroParams.rapidFire++;
        GameManager.instance.hero.heroParams.energyRecoveryInSecond = 300;
        GameManager.instance.hero.RefreshReloadDuration();
        GameManager.instance.hero.AddFXWithTimer(rapidFireFX, GameManager.instance.hero.spawnerBulletTransform, duration);
    }

    public override void Deactivate()
    {
        GameManager.instance.hero.heroParams.rapidFire--;
        // Recovery drops back to 100 only when the decremented counter equals exactly 1. At any
        // other count the recovery rate stays at its current value.
        if (GameManager.instance.hero.heroParams.rapidFire == 1)
        {
            GameManager.instance.hero.heroParams.energyRecoveryInSecond = 100;
        }
        GameManager.instance.hero.RefreshReloadDuration();
        base.Deactivate();
    }
}
