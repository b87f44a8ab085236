using UnityEngine;

/// <summary>
/// A gun which simultaneously shoots three bullets to a random-angle.
/// </summary>
public class TripleGun : BaseGun {
    /// <summary>
    /// The angle variance.
    /// </summary>
    public float angleVariance = 10f;


    public override void Shoot(Transform spawner) {
        var currentAngles = spawner.eulerAngles;
        for (int i = -1; i <= 1; i++) {
            Quaternion rotation = Quaternion.Euler(currentAngles.x, currentAngles.y + angleVariance * i, currentAngles.z);
            BaseBullet bullet = Instantiate(bulletPrefab, spawner.position, rotation);
            bullet.damage = GameManager.instance.hero.heroParams.CalculateDamage(bullet.damage);
        }
    }
}
