/*
 * Grants experience on pickup. The amount is countExp times the scene's SuperWaveSpawner
 * expMultiplier when one exists, otherwise times 1, truncated to int. A 2-second effect plays on
 * the hero.
 */
using UnityEngine;

public class ExpirienceDropBonus : BaseDropBonus
{
    public ParticleSystem expirienceFX;
    public int countExp = 1000;

    public virtual void Start()
    {
        typeBonus = DropBonusesManager.TypeDropBonus.Expirience;

        base.Start();
    }

    public override void Activate()
    {
        float koef = 1;

        SuperWaveSpawner swSpawner = FindObjectOfType<SuperWaveSpawner>();
        if (swSpawner != null)
        {
            koef = swSpawner.expMultiplier;
        }

        // Example: 1000 with a multiplier of 1.5 adds 1500 experience.
        GameManager.instance.hero.heroInGameUI.AddExp((int)(countExp * koef));
        GameManager.instance.hero.AddFXWithTimer(expirienceFX, GameManager.instance.hero.transform, 2f);
    }

    /// <summary>
    /// Deactivate is overridden empty, so base.Deactivate's flag reset and Destroy do not run here.
    /// </summary>
    public override void Deactivate()
    {
    }
}
