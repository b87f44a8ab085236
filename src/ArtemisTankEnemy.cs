/*
 * Drives an artillery tank through a repeating cycle on a NavMeshAgent. PassiveState moves the
 * tank until the target is inside its firing band and outside the rear blind cone, then calls
 * DeployGun; after gunDeploymentTime, GunDeployed starts ActiveState. ActiveState fires until the
 * target leaves, then HideGun and GunHided start PassiveState again. UpdateDistanceToPlayer
 * refreshes the shared flags and headingToPlayer that both coroutines and Update read. Disorient
 * tears the cycle down and restarts it through InitialActivation.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.AI;

public class ArtemisTankEnemy : EnemyTank
{

    public Transform[] wheels = new Transform[2];
    [Header("Artillry Settings")]
    public float gunDeploymentTime;
    public float minAttackRaduis;
    public float runawaySpeed;
    public Animator animator;
    public Transform gunCarriage;
    public Transform shellContainer;
    public Rigidbody shellPrefab;

    /// <summary>
    /// Squared radii let distances be compared with sqrMagnitude without a square root.
    /// sqrAttakRadius is multiplied by 1.6 when the gun deploys and by 0.625 (its inverse) when it
    /// hides, so every deploy must be matched by exactly one hide scaling.
    /// </summary>
    private float sqrAttakRadius, sqrMinAttackRaduis;
    private float telegraphTiming;
    private float rideSpeed;
    private bool isGunDeployed;

    private bool isPlayerInAttackRadius,
        isPlayerTooClose,
        isPlayerInWaitingDistance,
        isPlayerTooFarAway,
        isPlayerInBlindZone;
    private bool isEngineEnabled;
    private Vector3 headingToPlayer;

    void Start()
    {
        base.Start();
        sqrAttakRadius = Mathf.Pow(attackRadius, 2);
        sqrMinAttackRaduis = Mathf.Pow(minAttackRaduis, 2);
        // ArtilleryShoot uses this as the time factor for leading the target's velocity.
        telegraphTiming = bulletPrefab.GetComponent<ArtilleryStrike>().telegraphTiming;
        rideSpeed = agent.speed;
        // Update turns the hull by hand, so the hull can face away from its motion while
        // reversing.
        agent.updateRotation = false;
        agent.SetDestination(Vector3.zero);
        // The int overload of Random.Range excludes its maximum, so the first PassiveState starts
        // after 3 or 4 seconds.
        Invoke("InitialActivation", Random.Range(3, 5));
    }
    void Update()
    {
        if (!isRooted && !agent.isStopped)
        {
            if (agent.hasPath && agent.velocity != Vector3.zero)
            {
                // The sign of dot tells whether the motion is ahead of or behind the hull. When it
                // is behind, the hull faces away from the velocity, so the tank backs up instead
                // of turning around.
                float dot = Vector3.Dot(transform.forward, agent.velocity.normalized);
                if (dot > 0)
                {
                    // The turn rate falls from 180 degrees per second when standing to 54 at speed
                    // 10, where sqrMagnitude/100 reaches 1. Lerp clamps all faster speeds at 54.
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(agent.velocity),
                    Time.deltaTime * 180 * Mathf.Lerp(1, .3f, agent.velocity.sqrMagnitude / 100));
                }
                else
                {
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(-agent.velocity),
                    Time.deltaTime * 180 * Mathf.Lerp(1, .3f, agent.velocity.sqrMagnitude / 100));
                }

                for (int i = 0; i < 2; i++)
                {
                    // Multiplying by dot flips the wheels when reversing; only its sign matters to
                    // LookRotation.
                    wheels[i].rotation = Quaternion.LookRotation(agent.velocity * dot);
                }
            }
        }
        if (!isSilinced)
        {
            if (isGunDeployed)
            {
                // These RotateTowards steps are degrees per frame, not scaled by deltaTime: 1
                // while aiming, 2 while returning to the hull's rotation.
                gunCarriage.rotation = Quaternion.RotateTowards(gunCarriage.rotation, Quaternion.LookRotation(headingToPlayer), 1f);
            }
            else if (gunCarriage.rotation != transform.rotation)
                gunCarriage.rotation = Quaternion.RotateTowards(gunCarriage.rotation, transform.rotation, 2);
        }
    }
    void FixedUpdate() { }
    IEnumerator PassiveState()
    {
        // Restores the cruising speed, which RunAway and TakeUpPositionRotate overwrite.
        agent.speed = rideSpeed;
        // Outside the band, either too-close or too-far is always set, so the blind-zone branch
        // runs only when the target is inside the band but behind.
        while (!isPlayerInAttackRadius || isPlayerInBlindZone)
        {
            if (!isRooted)
            {
                UpdateDistanceToPlayer();

                if (isPlayerTooFarAway)
                {
                    GetCloserToPlayer();
                }
                else if (isPlayerTooClose)
                {
                    RunAway();
                    // Adds a wait about as long as the retreat: 12 units left at speed 6 gives 2
                    // seconds, clamped to 0.5–3.
                    yield return new WaitForSeconds(Mathf.Clamp((agent.remainingDistance / agent.speed), 0.5f, 3));
                }
                else if (isPlayerInBlindZone)
                {
                    TakeUpPositionRotate();
                }
            }
            yield return new WaitForSeconds(0.5f);
        }
        // Stops the tank so it stands still while the gun deploys.
        agent.ResetPath();
        DeployGun();
    }
    IEnumerator ActiveState()
    {
        // Counts seconds spent just outside the band. It resets whenever the target is back in
        // range, and 5 seconds of waiting packs the gun up.
        float waitTime = 0;
        while (true)
        {
            UpdateDistanceToPlayer();
            if (isPlayerInAttackRadius && !isPlayerInBlindZone)
            {
                waitTime = 0;
                if (isGunDeployed)
                {
                    Shoot();
                }
                yield return new WaitForSeconds(reloadDuration + Random.Range(-0.1f, 0.1f));
            }
            else if (isPlayerInWaitingDistance && waitTime < 5f && !isPlayerInBlindZone)
            {
                waitTime += 0.1f;
                yield return new WaitForSeconds(0.1f);
            }
            else
            {
                // While silenced, the coroutine idles in 0.1 second steps instead of hiding the
                // gun.
                if (isSilinced)
                {
                    yield return new WaitForSeconds(0.1f);
                }
                else if (isPlayerTooClose || isPlayerTooFarAway || waitTime >= 5)
                {
                    // Each exit hides the gun, and HideGun schedules GunHided and with it the next
                    // PassiveState.
                    HideGun();
                    break;
                }
                else if (isPlayerInBlindZone)
                {
                    HideGun();
                    break;
                }
                else
                {
                    UpdateDistanceToPlayer();
                    HideGun();
                    break;
                }
            }
        }
    }
    public void Shoot()
    {
        if (!isSilinced && GameManager.isHeroAlive)
        {
            ArtilleryShoot();
            animator.SetTrigger("shoot");
            shootFX.Play();
            // Ejects a spent casing upward with a random spin; it is removed after 60 seconds.
            Rigidbody shell = Instantiate(shellPrefab, shellContainer.position, Random.rotation);
            shell.AddForce(shellContainer.up * 3, ForceMode.VelocityChange);
            Destroy(shell.gameObject, 60f);
        }
    }
    private void ArtilleryShoot()
    {
        // Leads the target by its velocity times telegraphTiming times a random 0.5–1.2.
        Vector3 bulletPosition = GameManager.instance.enemyTarget.rigidBody.position + GameManager.instance.enemyTarget.realVelocity * telegraphTiming * Random.Range(0.5f, 1.2f);
        RaycastHit hit;
        Vector3 direction = bulletPosition - GameManager.instance.enemyTarget.transform.position;
        // If something lies on the line from the target to the predicted point (the ray is
        // extended by 2 units), the strike moves to the nearest navmesh point within 4 units of
        // the hit.
        if (Physics.Raycast(GameManager.instance.enemyTarget.transform.position, direction, out hit, direction.magnitude + 2f, GameManager.maskAutoAimRaycast))
        {
            NavMeshHit navHit;
            if (NavMesh.SamplePosition(hit.point, out navHit, 4f, agent.areaMask))
            {
                bulletPosition = navHit.position;
            }
        }

        // The int Random.Range gives 1, 2 or 3, so the scatter stays under 3 units. The strike
        // spawns at height 0.
        Vector2 randomOffset = Random.insideUnitCircle * Random.Range(1, 4);
        BaseBullet bullet = Instantiate(bulletPrefab, new Vector3(bulletPosition.x + randomOffset.x, 0, bulletPosition.z + randomOffset.y), Quaternion.LookRotation(headingToPlayer));
        // Damage on the spawned instance is scaled and truncated: 25 × 1.5 gives 37.
        bullet.damage = (int)(bullet.damage * damageMultiplier);
    }

    private void UpdateDistanceToPlayer()
    {
        headingToPlayer = GameManager.instance.enemyTarget.transform.position - transform.position;
        float distanceSqr = headingToPlayer.sqrMagnitude;
        // The assignment sits inside the condition. In-band means between the minimum and attack
        // radius, both ends inclusive.
        if (isPlayerInAttackRadius = distanceSqr <= sqrAttakRadius && distanceSqr >= sqrMinAttackRaduis)
        {
            isPlayerTooClose = isPlayerInWaitingDistance = isPlayerTooFarAway = false;

            // Angles over 120 degrees from the hull's forward form the blind cone behind it.
            // Outside the band, isPlayerInBlindZone keeps its last value.
            float angle = Vector3.Angle(transform.forward, headingToPlayer);
            if (angle > 120)
            {
                isPlayerInBlindZone = true;
            }
            else
            {
                isPlayerInBlindZone = false;
            }
        }
        else
        {
            isPlayerTooClose = (distanceSqr < sqrMinAttackRaduis);
            // Adds 400 to the squared radius, not 20 to the radius: radius 30 (900) ends waiting
            // at sqrt(1300), about 36 units. Too-far is also true across this band.
            isPlayerInWaitingDistance = distanceSqr > sqrAttakRadius && distanceSqr < (sqrAttakRadius + 20 * 20);
            isPlayerTooFarAway = distanceSqr >= sqrAttakRadius;
        }
    }
    private void GetCloserToPlayer()
    {
        agent.SetDestination(GameManager.instance.enemyTarget.transform.position);
    }
    private void RunAway()
    {
        // runawaySpeed stays in effect until PassiveState restarts.
        agent.speed = runawaySpeed;
        Vector3 runPoint;
        if (RunAwayFromPlayer(30f, out runPoint))
        {
            agent.SetDestination(runPoint);
        }
        else
        {
            agent.SetDestination(EmergencyRun());
        }
    }
    private bool RunAwayFromPlayer(float range, out Vector3 result)
    {
        Vector3 direction = (GameManager.instance.enemyTarget.transform.position - transform.position).normalized;
        Vector3 randomPoint = transform.position - direction * range;
        for (int i = 0; i < 5; i++)
        {
            NavMeshHit hit;
            // The search radius grows through 0, 4, 8, 12 and 16, and the first point found wins.
            if (NavMesh.SamplePosition(randomPoint, out hit, i * 4, agent.areaMask))
            {
                result = hit.position;
                return true;
            }
        }

        // Returning false makes RunAway fall back to EmergencyRun.
        result = Vector3.zero;
        return false;
    }
    private void TakeUpPositionRotate()
    {
        agent.speed = 3f;
        float playerSide = Vector3.Dot(transform.right, GameManager.instance.enemyTarget.transform.position - transform.position);
        // Moving 2 units toward the target's side turns the hull, which follows velocity in
        // Update, so the target leaves the blind cone.
        agent.SetDestination(transform.position + transform.right * 2 * Mathf.Sign(playerSide));
    }
    private Vector3 EmergencyRun()
    {
        Vector3 randomPoint;
        for (int i = 0; i < 30; i++)
        {
            // onUnitSphere includes height, and the point must lie within 1 unit of the navmesh.
            // After 30 misses the method returns the world origin.
            randomPoint = transform.position + Random.onUnitSphere * 30f;
            NavMeshHit hit;
            if (NavMesh.SamplePosition(randomPoint, out hit, 1f, agent.areaMask))
            {
                return hit.position;
            }
        }

        return Vector3.zero;
    }
    private void DeployGun()
    {
        // Enlarges the radius by sqrt(1.6), about 1.26 times, so the tank keeps firing slightly
        // farther away: radius 30 (900) becomes 1440, about 37.9.
        sqrAttakRadius *= 1.6f;

        animator.SetTrigger("deployGun");
        Invoke("GunDeployed", gunDeploymentTime);
    }
    private void GunDeployed()
    {
        isGunDeployed = true;
        StartCoroutine(ActiveState());
    }
    private void HideGun()
    {
        sqrAttakRadius *= 0.625f;
        isGunDeployed = false;
        animator.SetTrigger("hideGun");
        Invoke("GunHided", gunDeploymentTime);
    }
    private void GunHided()
    {
        StartCoroutine(PassiveState());
    }
    private void InitialActivation()
    {
        StartCoroutine(PassiveState());
    }
    /// <summary>
    /// Runs both on entering and on leaving disorientation; isDisoriented decides which.
    /// </summary>
    public override void Disorient()
    {
        if (isDisoriented == true)
        {
            StopAllCoroutines();

            if (IsInvoking("GunHided"))
            {
                CancelInvoke("GunHided");
            }
            if (IsInvoking("GunDeployed"))
            {
                CancelInvoke("GunDeployed");
                // A pending GunDeployed means DeployGun already enlarged the radius, so it is
                // shrunk back here.
                sqrAttakRadius *= 0.625f;
            }
            if (IsInvoking("InitialActivation"))
            {
                CancelInvoke("InitialActivation");
            }

            if (isGunDeployed)
            {
                isGunDeployed = false;
                sqrAttakRadius *= 0.625f;
                animator.SetTrigger("hideGun");
            }

            if (agent.hasPath)
            {
                agent.ResetPath();
            }

            StartCoroutine(RandomDisorientMovement());
        }
        else
        {
            // Leaving disorientation starts PassiveState immediately.
            InitialActivation();
        }
    }

    private void OnDrawGizmos()
    {
        if (Application.isPlaying)
        {
            // In play mode, draws the agent's current path corner to corner.
            for (int i = 0; i < agent.path.corners.Length - 1; i++)
                Debug.DrawLine(agent.path.corners[i], agent.path.corners[i + 1], Color.white);
        }
    }
}
