using UnityEngine;

/// <summary>
/// A auto gun which shoots fast.
/// </summary>
public class BrowningGun : BaseGun {
    /// <summary>
    /// The radius of the bullet scatter.
    /// </summary>
    public float radiusScatter = 3f;


    public override void Shoot(Transform spawner) {
        var currentAngles = spawner.eulerAngles;
        currentAngles.y += Random.Range(-radiusScatter, radiusScatter);
        BaseBullet bullet = Instantiate(bulletPrefab, spawner.position, Quaternion.Euler(currentAngles));
        bullet.damage = GameManager.instance.hero.heroParams.CalculateDamage(bullet.damage);
    }
}
