/*
 * Straight-flying projectile base: Start gives the Rigidbody a forward velocity and a lifetime of
 * radiusAttack / startSpeed, so it expires after covering radiusAttack (10 / 20 = 0.5 s). Trigger
 * contacts decide damage and destruction, and subclasses override DestroyBullet for their own
 * impact.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class BaseBullet : MonoBehaviour
{
    public float radiusAttack = 10f;
    public float startSpeed;
    public ParticleSystem explosionFX;
    public int damage = 1;

    public Rigidbody m_rb;

    void Start()
    {
        m_rb.velocity = transform.forward * startSpeed;
        Destroy(this.gameObject, radiusAttack / startSpeed);
    }

    private void OnTriggerEnter(Collider other)
    {
        // Enemies are always hit; the hero is hit only while its reflect barrier is off.
        if (other.gameObject.tag == "Enemy" || (other.gameObject.tag == "Hero" && !GameManager.instance.hero.heroParams.isReflectBarrier))
        {
            other.gameObject.GetComponent<BaseTank>().TakeDamage(damage, null);
            DestroyBullet();
        }
        else if(other.gameObject.tag != "ReflectBarrier" && other.gameObject.tag != "Hero")
        {
            DestroyBullet();
        }
    }

    public virtual void DestroyBullet()
    {
        if (explosionFX)
        {
            Instantiate(explosionFX, transform.position, Quaternion.identity);
        }

        Destroy(this.gameObject);
    }
}
