using UnityEngine;

/// <summary>
/// A gun which shoots deeply penetration one-shot bullets.
/// </summary>
public class GaussCannonGun : BaseGun {

    public override void Shoot(Transform spawner) {
        var bullet = Instantiate(bulletPrefab, spawner.position, Quaternion.LookRotation(spawner.forward));
        bullet.damage = GameManager.instance.hero.heroParams.CalculateDamage(bullet.damage);
    }
}
