/*
 * Bullet whose impact, reached through the base trigger handling, damages every enemy-layer
 * collider within explosionRadius and spawns a ground-level explosion scaled by that radius.
 */
using UnityEngine;

public class ExplosionBullet : BaseBullet
{
    public float explosionRadius = 5f;

    public override void DestroyBullet()
    {
        var colliders = Physics.OverlapSphere(transform.position, explosionRadius, GameManager.enemyLayer);
        foreach (var col in colliders)
        {
            col.gameObject.GetComponent<EnemyTank>().TakeDamage(damage, null);
        }
        var explosion = Instantiate(explosionFX, new Vector3(transform.position.x, 0, transform.position.z), Quaternion.identity);
        explosion.transform.localScale *= explosionRadius;
        Destroy(this.gameObject);
    }
}
