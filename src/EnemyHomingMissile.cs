/*
 * Enemy missile pushed forward at launch, then steered each physics step toward the GameManager's
 * enemyTarget with a weaving side force. After radiusAttack / startSpeed seconds it loses thrust
 * and falls under gravity. Its first trigger contact other than a reflect barrier damages
 * everything on the hero layer within aoeRadius and destroys it.
 */
using UnityEngine;

public class EnemyHomingMissile : BaseBullet
{
   [HideInInspector] public float speedKoef;
    public float maxSpeed;
    private float sqrMaxSpeed;
    private float randomOffset;
    private Vector3 targetVect;
    public Transform engine;
    public ParticleSystem engineFire;
    public float aoeRadius = 1f;
    private bool isExploded;

    private void Start()
    {
        m_rb.AddForce(transform.forward * startSpeed, ForceMode.VelocityChange);
        Invoke("DisableEngine", radiusAttack / startSpeed);
        sqrMaxSpeed = Mathf.Pow(maxSpeed, 2);
        randomOffset = Random.Range(0, 2 * Mathf.PI);
    }

    private void FixedUpdate()
    {
        // Squared speed over squared maxSpeed, so half of maxSpeed gives 0.25. Thrust
        // Lerp(maxSpeed, 1, koef) shrinks toward 1 as speed nears the cap, and the turn limit is 7
        // - koef degrees per step.
        speedKoef = m_rb.velocity.sqrMagnitude / sqrMaxSpeed;
        // The aim point leads the target by a tenth of its velocity and sits one unit above it.
        targetVect = GameManager.instance.enemyTarget.rigidBody.position + GameManager.instance.enemyTarget.realVelocity / 10 - m_rb.position + Vector3.up;
        m_rb.AddForce(transform.forward * Mathf.Lerp(maxSpeed, 1, speedKoef) + (transform.right * 4 * Mathf.Sin(Time.time + randomOffset)));
        m_rb.MoveRotation(Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(targetVect), 7 - speedKoef));
    }

    void Update()
    {
        if(Vector3.Dot(targetVect, m_rb.velocity) > -0.2f)
        engine.rotation = Quaternion.RotateTowards(engine.rotation, Quaternion.LookRotation(Vector3.Reflect(-targetVect, m_rb.velocity)), Time.deltaTime * 360);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "ReflectBarrier" || isExploded)
            return;
        // Set first so that a second trigger in the same frame, before Destroy takes effect,
        // cannot explode again.
        isExploded = true;
        var enemies = Physics.OverlapSphere(m_rb.position, aoeRadius, GameManager.heroLayer);
        foreach (var col in enemies)
        {
            col.gameObject.GetComponent<BaseTank>().TakeDamage(damage, null);
        }
        var explosion = Instantiate(explosionFX, m_rb.position, Quaternion.identity);
        explosion.transform.localScale = new Vector3(aoeRadius, aoeRadius, aoeRadius);
        Destroy(this.gameObject);
    }

    public void DisableEngine()
    {
        m_rb.useGravity = true;
        // sqrMaxSpeed keeps its launch value, so the thrust Lerp(0, 1, koef) becomes koef itself.
        maxSpeed = 0;
        engineFire.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
    }
}
