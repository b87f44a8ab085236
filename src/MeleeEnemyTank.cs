/*
 * Drives a close-range tank that circles the player and fires a laser in short bursts. A sight
 * check repeating every 0.1 s fills the distance, direction and line-of-sight fields. Riding uses
 * those fields to choose orbit or approach points, and FixedUpdate uses them to trigger a burst.
 * The turret is detached from the hull in Start, and Update places it back over the hull each
 * frame while turning it toward the player. Disorient swaps the movement coroutine for random
 * movement and restores it afterwards.
 */
using System.Collections;
using UnityEngine;

public class MeleeEnemyTank : EnemyTank
{
    // LASER
    [SerializeField] private LaserBeam laser;
    public int laserDamage;
    public float shootTime;

    private Vector3 headingToPlayer;
    private Vector3 directionToPlayer;
    /// <summary>
    /// Turret's local offset captured before detaching; later added to the hull's world position
    /// without rotation.
    /// </summary>
    private Vector3 turretStartOffset;

    private float distanceToPlayer;
    private float nextShootTime;
    private int rotationHand;

    private bool isVisualContactWithPlayer;
    private Quaternion burstStartError;

    void Start()
    {
        base.Start();

        // Starts at once and repeats every 0.1 s; Riding waits one fixed update before reading its
        // results.
        InvokeRepeating("LookAroundForHero", 0, 0.1f);
        StartCoroutine(Riding());

        turretStartOffset = turret.localPosition;
        // Detached so hull turning does not carry the turret; Update re-places it and Dead
        // destroys it separately.
        turret.SetParent(null);

        // Multiplier applied once here, truncated to int.
        laserDamage = (int)(laserDamage * damageMultiplier);
    }

    private void FixedUpdate()
    {
        if (isVisualContactWithPlayer && !isSilinced && !isDisoriented)
        {
            // A dot above 0.95 means the turret faces within about 18 degrees of the player;
            // nextShootTime is set first so later fixed updates wait reloadDuration.
            if (Time.time > nextShootTime && Vector3.Dot(directionToPlayer, turret.forward) > 0.95f)
            {
                nextShootTime = Time.time + reloadDuration;
                StartCoroutine(BurstShoot());
            }
        }
    }

    private void Update()
    {
        // Runs even when silenced or disoriented; this unflattened heading is overwritten by
        // LookAroundForHero every 0.1 s.
        headingToPlayer = GameManager.instance.enemyTarget.transform.position - transform.position;

        // ROTATE TURRET
        turret.SetPositionAndRotation(transform.position + turretStartOffset, Quaternion.RotateTowards(turret.rotation, Quaternion.LookRotation(headingToPlayer), Time.deltaTime * turretRotationSpeed));
    }

    // RIDING
    private IEnumerator Riding()
    {
        yield return new WaitForFixedUpdate();

        while (true)
        {
            if (!isRooted)
            {
                // Positive when the player is to the hull's right, negative to its left.
                var dotProduct = Vector3.Dot(directionToPlayer, transform.right);

                if (isVisualContactWithPlayer)
                {
                    // Values within ±0.1 become ±0.1 so the orbit step never vanishes;
                    // Mathf.Sign(0) is 1, so exactly 0 becomes 0.1.
                    if(dotProduct > -0.1 && dotProduct < 0.1)
                    {
                        dotProduct = Mathf.Sign(dotProduct) * 0.1f;
                    }

                    // Rotates the player-to-tank vector by 45 times the dot degrees and scales it
                    // to the distance clamped to 1..attackRadius: with dot 0.5 at distance 8, the
                    // point is 8 units from the player, 22.5 degrees around.
                    Vector3 circleRidePoint = GameManager.instance.enemyTarget.transform.position + (Quaternion.AngleAxis(45 * dotProduct, Vector3.up) * -directionToPlayer * Mathf.Clamp(distanceToPlayer, 1, attackRadius));
                    agent.SetDestination(circleRidePoint);

                    yield return new WaitForSeconds(0.1f);
                }

                else
                {
                    // Dot times 1000 saturates the offset at 3 units to the tank's left (player to
                    // the right) or 5 to its right, scaled from 0.1 to 1 by distance over
                    // attackRadius: dot -0.2 at half radius gives 2.75 units right.
                    agent.SetDestination(GameManager.instance.enemyTarget.transform.position + (-transform.right * Mathf.Clamp(dotProduct * 1000, -5, 3) * Mathf.Lerp(0.1f, 1, distanceToPlayer / attackRadius)));
                    yield return new WaitForSeconds(Random.Range(0.3f, 1f));
                }
            }

            else
            {
                yield return new WaitForFixedUpdate();
            }
        }
    }

    // SHOOTING
    private void LookAroundForHero()
    {
        // DISTANCE
        Vector3 playerPos = GameManager.instance.enemyTarget.transform.position;
        headingToPlayer = new Vector3(playerPos.x, 1, playerPos.z) - transform.position;
        // Uses the true distance, not its square, because Riding scales by it.
        distanceToPlayer = headingToPlayer.magnitude;
        directionToPlayer = headingToPlayer.normalized;
        isVisualContactWithPlayer = false;

        if (distanceToPlayer < attackRadius)
        {
            if (Physics.Raycast(transform.position, headingToPlayer, out RaycastHit hitInfo, attackRadius, GameManager.maskEnemyAimRaycast) && hitInfo.collider.tag == "Hero")
            {
                isVisualContactWithPlayer = true;
            }
        }
    }

    private IEnumerator BurstShoot()
    {
        rotationHand = RandomSign();

        // LASER
        laser.transform.rotation = spawnerBulletTransform.rotation;
        // The laser keeps the spawner rotation from burst start; damage ticks at start, middle and
        // end, so shootTime 1 hits at 0, 0.5 and 1 s, for up to three times laserDamage.
        laser.ActivateLaser();
        DoDamage();

        yield return new WaitForSeconds(shootTime / 2);

        DoDamage();

        yield return new WaitForSeconds(shootTime / 2);

        DoDamage();

        laser.DeactivateLaser();
    }

    private void DoDamage()
    {
        // Only the hero layer along the laser out to attackRadius counts, and damage needs a
        // BaseTank on the hit transform.
        if (Physics.Raycast(laser.transform.position, laser.transform.forward, out RaycastHit hitInfo, attackRadius, GameManager.heroLayer))
        {
            BaseTank target = hitInfo.transform.GetComponent<BaseTank>();

            if (target != null)
            {
                target.TakeDamage(laserDamage);
            }
        }
    }

    // STANDARD METHODS
    public override void Disorient()
    {
        if (isDisoriented)
        {
            // Stopping coroutines can cut a burst short, so the laser is switched off here;
            // recovery restarts only Riding because FixedUpdate handles firing.
            StopAllCoroutines();
            laser.DeactivateLaser();

            if (agent.hasPath)
            {
                agent.ResetPath();
            }

            StartCoroutine(RandomDisorientMovement());
        }
        else
        {
            StartCoroutine(Riding());
        }
    }

    public override void Dead()
    {
        base.Dead();
        // The turret was detached in Start, so it is destroyed on its own.
        Destroy(turret.gameObject);
    }

    private int RandomSign()
    {
        // Integer Range excludes 2, giving -1 or 1 with equal odds.
        if (Random.Range(0, 2) == 0)
        {
            return -1;
        }
        else
        {
            return 1;
        }
    }
}
