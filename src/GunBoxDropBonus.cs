/*
 * Gun pickup. When no gun is assigned, Start takes a random one from DropBonusesManager and puts
 * its icon texture on iconGunMaterial, then logs the gun name. Picking it up gives the hero that
 * gun.
 */
using System.Collections.Generic;
using UnityEngine;

public class GunBoxDropBonus : BaseDropBonus
{
    public BaseGun gun;
    public Material iconGunMaterial;

    public virtual void Start()
    {
        typeBonus = DropBonusesManager.TypeDropBonus.Gun;

        // base.Start logs the bonus type. The gun name is logged after this, once SetGun may have
        // filled it.
        base.Start();
        if (gun == null)
        {
            SetGun(DropBonusesManager.instance.GetRandomGun());
        }

        AnalyticsManager.LogEvent("DropedGun", new Dictionary<string, string> { { "Name", gun.name } });
    }

    public override void Activate()
    {
        if (GameManager.instance && GameManager.instance.hero)
        {
            GameManager.instance.hero.SetGun(gun);
        }
    }

    /// <summary>
    /// Deactivate is overridden empty, so the base reset and Destroy do not run for this bonus.
    /// </summary>
    public override void Deactivate()
    {
    }

    public void SetGun(BaseGun value)
    {
        gun = value;
        if (iconGunMaterial)
        {
            iconGunMaterial.mainTexture = gun.iconGun;
        }
    }
}
