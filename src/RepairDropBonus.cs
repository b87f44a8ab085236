/*
 * Heals the hero by koefRepair of its health parameter and plays a 2-second heal effect.
 */
using UnityEngine;

public class RepairDropBonus : BaseDropBonus
{
    public ParticleSystem healFX;
    public float koefRepair = 0.33f;

    public override void Start()
    {
        typeBonus = DropBonusesManager.TypeDropBonus.Repair;

        base.Start();
    }

    public override void Activate()
    {
        // Example: health 300 with the default 0.33 restores 99.
        GameManager.instance.hero.IncCurrentHealth(GameManager.instance.hero.heroParams.health * koefRepair);
        GameManager.instance.hero.AddFXWithTimer(healFX, GameManager.instance.hero.transform, 2f);
    }
}
