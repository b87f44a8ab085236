/*
 * Grenade that explodes after timer seconds, or sooner when it collides with an Enemy, damaging
 * every enemy-layer collider within aoeRadius and spawning an explosion scaled to that radius.
 */
using UnityEngine;

public class TimeDelayGrenade : BaseBullet
{
    public float aoeRadius = 1f;
    public float timer = 2f;

    void Start()
    {
        Invoke("ExplodeAoE", timer);
    }

    void OnTriggerEnter(Collider other)
    {

    }

    /// <summary>
    /// This is a physical collision callback, so it fires only if the grenade's collider is not a
    /// trigger.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Enemy")
        {
            ExplodeAoE();
        }
    }

    void ExplodeAoE()
    {
        var enemies = Physics.OverlapSphere(m_rb.position, aoeRadius, GameManager.enemyLayer);
        foreach (var col in enemies)
        {
            col.gameObject.GetComponent<BaseTank>().TakeDamage(damage, null);
        }
        var explosion = Instantiate(explosionFX, m_rb.position, Quaternion.identity);
        explosion.transform.localScale = new Vector3(aoeRadius, aoeRadius, aoeRadius);
        Destroy(this.gameObject);
    }
}
