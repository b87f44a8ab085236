using UnityEngine;

/// <summary>
/// A gun which shoots a lot of bullets to a random-angle.
/// </summary>
public class ShotGun : BaseGun {
    /// <summary>
    /// The angle variance.
    /// </summary>
    public float angleVariance = 10;
    /// <summary>
    /// How many bullets to shoot.
    /// </summary>
    public int countBullets = 6;
    /// <summary>
    /// Bullets scatter.
    /// </summary>
    public float maxDelayBetweenBullets = 0.1f;

    private Transform spawnerTransform;


    public override void Shoot(Transform spawner) {
        spawnerTransform = spawner;
        for (int i = 0; i < countBullets; i++) {
            Invoke("AddBullet", Random.Range(0, maxDelayBetweenBullets));
        }
    }

    private void AddBullet() {
        var currentAngles = spawnerTransform.eulerAngles;
        Quaternion rotation = Quaternion.Euler(currentAngles.x, currentAngles.y + angleVariance * Random.Range(-1f, 1f), currentAngles.z);
        BaseBullet bullet = Instantiate(bulletPrefab, spawnerTransform.position, rotation);
        bullet.damage = GameManager.instance.hero.heroParams.CalculateDamage(bullet.damage);
    }
}
