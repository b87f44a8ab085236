/*
 * Only sets the bonus type to FireBullets on pickup. Timing and destruction come from the base
 * class.
 */
using UnityEngine;

public class FireBulletsDropBonus : BaseDropBonus
{
    public override void Activate()
    {
        typeBonus = DropBonusesManager.TypeDropBonus.FireBullets;
    }
}
