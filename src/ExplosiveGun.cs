/*
 * Spawns one bullet at the spawner's x and z at height 1, facing forward with a random roll,
 * scales its damage through the hero's parameters and spins it around forward.
 */
using UnityEngine;

/// <summary>
/// A gun which shoots explosives bullets. AOE.
/// </summary>
public class ExplosiveGun : BaseGun {

    public override void Shoot(Transform spawner) {
        var bullet = Instantiate(bulletPrefab,
            new Vector3(spawner.position.x, 1, spawner.position.z),
            Quaternion.LookRotation(spawner.forward) * Quaternion.Euler(0, 0, Random.Range(0, 360))
        );
        bullet.damage = GameManager.instance.hero.heroParams.CalculateDamage(bullet.damage);
        bullet.m_rb.AddTorque(spawner.forward * 180);
    }
}
