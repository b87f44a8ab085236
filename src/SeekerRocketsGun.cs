using UnityEngine;

/// <summary>
/// A gun which shoots seeker rockets that explode on impact.
/// </summary>
public class SeekerRocketsGun : BaseGun {

    public override void Shoot(Transform spawner) {
        var bullet = Instantiate(bulletPrefab,
            new Vector3(spawner.position.x - spawner.forward.x * 0.3f, 1.8f, spawner.position.z - spawner.forward.z * 0.3f) + Random.Range(-1, 2) * spawner.right * 0.2f,
            Quaternion.LookRotation(spawner.forward + Vector3.up)
        );
        bullet.damage = GameManager.instance.hero.heroParams.CalculateDamage(bullet.damage);
    }
}
