using UnityEngine;

/// <summary>
/// Simple and balanced gun. Shoots a single fast bullet.
/// </summary>
public class OneGun : BaseGun {

    public override void Shoot(Transform spawner) {
        BaseBullet bullet = Instantiate(bulletPrefab, spawner.position, Quaternion.LookRotation(spawner.forward));
        bullet.damage = GameManager.instance.hero.heroParams.CalculateDamage(bullet.damage);
    }
}
