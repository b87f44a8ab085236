/*
 * Mine that arms after half a second by enabling its SphereCollider. An Enemy entering damages all
 * enemy-layer colliders within aoeRadius. A hero-layer object entering damages the hero-layer
 * colliders there unless the reflect barrier is on. Each case ends in DestroyBullet.
 */
using UnityEngine;

public class Mine : BaseBullet
{
    public float aoeRadius = 1f;

    void Start()
    {
        Invoke("ActivateMine", 0.5f);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Enemy")
        {
            Collider[] enemiesHit = Physics.OverlapSphere(transform.position, aoeRadius, GameManager.enemyLayer);

            foreach (var col in enemiesHit)
            {
                col.gameObject.GetComponent<BaseTank>().TakeDamage(damage, null);
            }

            DestroyBullet();
        }

        // Checked by layer name, not by tag, and separately from the Enemy check above.
        if (LayerMask.LayerToName(other.gameObject.layer) == "Hero")
        {
            Collider[] heroHit = Physics.OverlapSphere(transform.position, aoeRadius, GameManager.heroLayer);

            if (!GameManager.instance.hero.heroParams.isReflectBarrier)
            {
                foreach (var col in heroHit)
                {
                    col.gameObject.GetComponent<BaseTank>().TakeDamage(damage, null);
                }
            }

            DestroyBullet();
        }
    }

    void ActivateMine()
    {
        GetComponent<SphereCollider>().enabled = true;
    }
}
