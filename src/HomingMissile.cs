/*
 * Hero missile that takes the hero's closest target at launch and steers by force toward that
 * target's predicted position while holding a height near 3. With no target it weaves forward and
 * polls a box ahead of it every 0.2 seconds for the nearest enemy. It explodes only once, damaging
 * enemy-layer colliders within aoeRadius, on any trigger contact, after radiusAttack / startSpeed
 * seconds, or when it sinks below the ground.
 */
using UnityEngine;
using UnityEngine.AI;

public class HomingMissile : BaseBullet
{
    private NavMeshAgent target;
    private float oscillationPhase;
    private bool lookingForTarget;
    [HideInInspector] public float speedKoef;
    public float maxSpeed;
    private float sqrMaxSpeed;
    private float targetAngle;
    private Vector3 targetVect;
    public float aoeRadius = 1f;
    private bool isExploded;

    void Start()
    {
        oscillationPhase = Random.Range(0, 2 * Mathf.PI);
        // Launch speed is a fixed 3; startSpeed only sets the fuse time.
        m_rb.velocity = transform.forward * 3;
        Invoke("ExplodeAoE", radiusAttack / startSpeed);
        sqrMaxSpeed = Mathf.Pow(maxSpeed, 2);

        var closestTarget = GameManager.instance.hero.GetClosestTarget();
        if (closestTarget != null)
        {
            // target stays null if the closest target has no NavMeshAgent, which sends FixedUpdate
            // into the search branch.
            target = closestTarget.GetComponent<NavMeshAgent>();
        }
    }

    void Update()
    {

    }

    void FixedUpdate()
    {
        // keeping missile on y = 3
        float dY = 3 - m_rb.position.y;
        Vector3 sideForce = Vector3.zero;
        // dY above 3 means y is below 0.
        if (dY > 3f) ExplodeAoE(); //if missile has fallen underground (unexpected collision), missile will explode
        // At half of maxSpeed this is 0.25, so the final thrust Lerp(maxSpeed, 0, 0.25) is 0.75 *
        // maxSpeed, and the thrust falls to nothing at the cap.
        speedKoef = m_rb.velocity.sqrMagnitude / sqrMaxSpeed;
        if (target != null)
        {
            // Leads the target by half of its NavMeshAgent velocity; 36 below is 6 units squared.
            targetVect = target.transform.position - transform.position + target.velocity / 2;
            if (targetVect.sqrMagnitude > 36f) targetVect = new Vector3(targetVect.x, dY, targetVect.z);//if target far away, use height control, else use distance control
            else
            {
                if (speedKoef > 0.15f)
                    m_rb.AddForce(-transform.forward * speedKoef * 2, ForceMode.Impulse); //slow down while aiming at closest target
            }
        }
        else
        {
            targetVect = new Vector3(transform.forward.x, dY, transform.forward.z);
            sideForce = transform.right * Mathf.Sin(oscillationPhase) * 100 * speedKoef; //oscillate right and left
            oscillationPhase += Time.deltaTime;
            if (!lookingForTarget)
            {
                lookingForTarget = true;
                // lookingForTarget keeps the repeating calls from stacking; LookForNewTarget
                // clears it once it finds a collider.
                InvokeRepeating("LookForNewTarget", 0, 0.2f);
            }//look for new target 5 times per second if there's no target
        }
        m_rb.AddForce(targetVect.normalized * Mathf.Lerp(maxSpeed, 0, speedKoef) + sideForce);
        m_rb.MoveRotation(Quaternion.LookRotation(m_rb.velocity));
    }

    private void OnTriggerEnter(Collider other)
    {
        ExplodeAoE();
    }

    void LookForNewTarget()
    {
        // The box is 10 units deep, centred 5 units ahead, so it spans from the missile to 10
        // units in front.
        var ctr = m_rb.position + transform.forward * 5f;
        var cols = Physics.OverlapBox(ctr, new Vector3(5, 5, 5), m_rb.rotation, GameManager.enemyLayer);
        if (cols.Length > 0)
        {
            var transf = cols[0].transform;
            CancelInvoke("LookForNewTarget");
            lookingForTarget = false;
            if (cols.Length > 1)
            {
                // Picks the collider whose transform is nearest the box centre, not the one
                // nearest the missile.
                float minDist = (transf.position - ctr).sqrMagnitude;
                foreach (var col in cols)
                {
                    float newMinDist = (col.transform.position - ctr).sqrMagnitude;
                    if (newMinDist < minDist)
                    {
                        transf = col.transform;
                        minDist = newMinDist;
                    }
                }
            }
            // If the chosen object has no NavMeshAgent, target stays null and the next physics
            // step restarts the search.
            target = transf.GetComponent<NavMeshAgent>();
        }
    }

    void ExplodeAoE()
    {
        // Stops the fuse, a trigger and the depth check from exploding more than once before
        // Destroy takes effect.
        if (isExploded) return;
        isExploded = true;
        var enemies = Physics.OverlapSphere(m_rb.position, aoeRadius, GameManager.enemyLayer);
        foreach(var col in enemies)
        {
            col.gameObject.GetComponent<BaseTank>().TakeDamage(damage, null);
        }
        var explosion = Instantiate(explosionFX, m_rb.position, Quaternion.identity);
        explosion.transform.localScale = new Vector3(aoeRadius, aoeRadius, aoeRadius);
        Destroy(this.gameObject);
    }
}
