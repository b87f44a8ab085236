/*
 * Fires every drone's laser for laserDuration, damaging in ticks the target captured when shooting
 * began.
 */
using System.Collections;
using UnityEngine;

public class LaserDroneSquadron : DroneSquadron
{
    public float laserDamageRate = 0.2f, laserDuration = 0.5f;
    private int modifiedDamagePerDrone;

    public override void StartShooting()
    {
        Invoke("StopShooting", laserDuration);
        // Per-drone damage is truncated: 10 × 1.5 gives 15.
        modifiedDamagePerDrone = (int)(damagePerDrone * GameManager.instance.hero.heroParams.koefAttackDamage);
        // Started by name so that StopCoroutine("Shooting") can stop it.
        StartCoroutine("Shooting");

        foreach (DroneSystems drone in squadronDrones)
        {
            drone.UpdateWeaponPositionRotation();
            drone.trigger.ActivateLaser();
        }
    }

    IEnumerator Shooting()
    {
        Transform targetedTarget = squadronTarget;
        while (targetedTarget != null)
        {
            yield return new WaitForSeconds(laserDamageRate / 2);
            if (targetedTarget != null)
            {
                // One hit covers the whole squad: 3 drones × 15 gives 45 every laserDamageRate
                // seconds.
                targetedTarget.GetComponent<BaseTank>().TakeDamage(Mathf.FloorToInt(squadronSize * modifiedDamagePerDrone));
                yield return new WaitForSeconds(laserDamageRate / 2);
            }
        }
        // If the target disappears first, the loop ends early and the scheduled stop is cancelled.
        CancelInvoke("StopShooting");
    }

    public override void StopShooting()
    {
        StopCoroutine("Shooting");
        foreach (DroneSystems drone in squadronDrones)
        {
            drone.trigger.DeactivateLaser();
        }
    }
}
