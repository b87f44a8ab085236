/*
 * Missile launched at startSpeed that keeps thrusting forward with a sideways wobble and faces
 * along its velocity. DestroyBullet, reached through the base trigger handling, damages
 * enemy-layer colliders within aoeRadius.
 */
using UnityEngine;

public class UnguidedMissile : BaseBullet
{
    private float randomOffset;
    public TrailRenderer trail;
    public float aoeRadius = 1f;

    private void Start()
    {
        m_rb.velocity = transform.forward * startSpeed;
        m_rb.AddTorque(transform.forward * 360);
        // Expiring through this timer skips DestroyBullet, so a timeout brings no explosion and no
        // damage.
        Destroy(this.gameObject, radiusAttack / startSpeed);
        randomOffset = Random.Range(0, 2 * Mathf.PI);
    }

    private void FixedUpdate()
    {
        m_rb.AddForce(transform.forward * startSpeed + (transform.right * 30 * Mathf.Sin(Time.time * 7f + randomOffset)));
        m_rb.rotation = Quaternion.LookRotation(m_rb.velocity);
    }

    public override void DestroyBullet()
    {
        var enemies = Physics.OverlapSphere(m_rb.position, aoeRadius, GameManager.enemyLayer);
        foreach (var col in enemies)
        {
            col.gameObject.GetComponent<BaseTank>().TakeDamage(damage, null);
        }
        var explosion = Instantiate(explosionFX, m_rb.position, Quaternion.identity);
        // Unparenting the trail keeps it in the scene after the missile is destroyed.
        trail.transform.SetParent(null);
        Destroy(this.gameObject);
    }
}
