/*
 * Bullet that passes through the hero, damaging it and spawning a hit effect on each entry unless
 * the reflect barrier is on. Hitting anything but a reflect barrier stops it by making the
 * Rigidbody kinematic and turning off its collider, without destroying it.
 */
using UnityEngine;

public class PiercerBullet : BaseBullet
{
    public Collider col;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Hero")
        {
            if (!GameManager.instance.hero.heroParams.isReflectBarrier)
            {
                other.gameObject.GetComponent<BaseTank>().TakeDamage(this.damage, null);
                Instantiate(explosionFX, other.transform.position + Vector3.up, this.transform.rotation);
            }
        }
        else if (other.gameObject.tag != "ReflectBarrier")
        {
            DisableBullet();
        }
    }

    void DisableBullet()
    {
        Instantiate(explosionFX, transform.position, transform.rotation);
        m_rb.isKinematic = true;
        col.enabled = false;
    }
}
