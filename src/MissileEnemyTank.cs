/*
 * Drives a missile tank that advances toward the player in jittered steps, waits in ambush once
 * the player is in range, fires two missiles and starts over. The states form a chain of
 * coroutines. MainState starts Ambush and exits; Ambush starts ShootAllMissiles or MainState;
 * ShootAllMissiles restarts MainState unless disoriented. LookAroundForHero is called directly by
 * these states and sets the heading and range flags that Update uses to turn the turret. Update
 * also orients the four wheels from the nav agent's velocity.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class MissileEnemyTank : EnemyTank
{
    // RIDE
    private Vector3 headingToPlayer;
    /// <summary>
    /// Offset from the tank to the first waypoint on the nav path toward the player, used as a
    /// turret direction while isInAmbush is set.
    /// </summary>
    private Vector3 ambushTargetPoint;

    // SHOOT
    private float sqrAttackRadius;
    private float nextShootTime;
    private bool isVisualContactWithPlayer;
    /// <summary>
    /// Depends on range alone, unlike isVisualContactWithPlayer, which also needs a clear raycast.
    /// </summary>
    private bool isPlayerInAttackRadius;
    private bool isInAmbush;

    // WHEELS
    public Transform[] wheels = new Transform[4];

    void Start()
    {
        base.Start();

        sqrAttackRadius = Mathf.Pow(attackRadius, 2);

        StartCoroutine(MainState());
    }

    private void Update()
    {
        // ROTATE TURRET
        if (!isSilinced && isPlayerInAttackRadius && !isDisoriented)
        {
            if (!isInAmbush)
            {
                turret.rotation = Quaternion.RotateTowards(turret.rotation, Quaternion.LookRotation(headingToPlayer), Time.deltaTime * turretRotationSpeed);
            }
            else
            {
                turret.rotation = Quaternion.RotateTowards(turret.rotation, Quaternion.LookRotation(ambushTargetPoint), Time.deltaTime * turretRotationSpeed);
            }
        }

        // MAKE WHEELS SPIN
        if (agent.velocity != Vector3.zero)
        {
            // Indices 0 and 1 face along the velocity; 2 and 3 face along it mirrored across the
            // plane with normal transform.right; 1 and 3 use a downward up vector.
            wheels[0].rotation = Quaternion.LookRotation(agent.velocity);
            wheels[1].rotation = Quaternion.LookRotation(agent.velocity, Vector3.down);
            wheels[2].rotation = Quaternion.LookRotation(Vector3.Reflect(agent.velocity, transform.right));
            wheels[3].rotation = Quaternion.LookRotation(Vector3.Reflect(agent.velocity, transform.right), Vector3.down);
        }
    }

    // STATES
    private IEnumerator MainState()
    {
        yield return new WaitForFixedUpdate();

        while (true)
        {
            LookAroundForHero();

            // ATTACK AMBUSH
            if (isPlayerInAttackRadius)
            {
                // Before ambushing, the tank moves to a random point 5 units away and waits 1 s; a
                // rooted tank goes straight to the ambush.
                if (!isRooted)
                {
                    agent.SetDestination(transform.position + Random.onUnitSphere * 5);
                    yield return new WaitForSeconds(1);
                }

                if (agent.hasPath)
                {
                    agent.ResetPath();
                }

                StartCoroutine(Ambush());
                // Ending this coroutine hands control to Ambush, which later starts the next
                // state.
                break;
            }

            // FOLLOW PLAYER
            if (!isRooted)
            {
                // A step of at most 5 units toward the player plus up to 5 units of random jitter,
                // re-issued after the clamped travel time.
                Vector3 destination = Vector3.ClampMagnitude(headingToPlayer, 5) + Random.insideUnitSphere * 5;
                agent.SetDestination(transform.position + destination);

                yield return new WaitForSeconds(Mathf.Clamp(agent.remainingDistance / agent.speed, 0.1f, 2f));
            }

            else
            {
                yield return new WaitForSeconds(0.1f);
            }

        }
    }

    private IEnumerator Ambush()
    {
        // FIND A WAY TO THE TARGET
        var path = new NavMeshPath();
        if (NavMesh.CalculatePath(transform.position, transform.position + headingToPlayer, NavMesh.AllAreas, path))
        {
            // corners[0] is the start, so corners[1] is the first waypoint; if no path is found,
            // isInAmbush stays false and the turret keeps following headingToPlayer.
            ambushTargetPoint = path.corners[1] - transform.position;
            isInAmbush = true;
        }

        // AMBUSH TIMER
        for (int n = 0; n < 15; n++)
        {
            // Up to 15 checks 0.2 s apart, about 3 s, ending early once the player is in sight.
            LookAroundForHero();

            if (isVisualContactWithPlayer)
            {
                break;
            }

            yield return new WaitForSeconds(0.2f);
        }

        // Fires after the wait whether or not sight was gained, as long as it is not silenced and
        // off cooldown; otherwise it returns to MainState.
        if (!isSilinced && Time.time > nextShootTime)
        {
            // SHOOT
            nextShootTime = Time.time + reloadDuration;
            StartCoroutine(ShootAllMissiles());
        }

        else
        {
            // LEAVE AMBUSH
            StartCoroutine(MainState());
        }

        // Cleared right after the next state starts, so the turret goes back to headingToPlayer.
        isInAmbush = false;
    }

    // SHOOT
    private void LookAroundForHero()
    {
        // DISTANCE
        Vector3 playerPos = GameManager.instance.enemyTarget.rigidBody.position;
        // Uses the target's rigidbody position flattened to y = 1; both flags are reset first so
        // each call reflects only the current check.
        headingToPlayer = new Vector3(playerPos.x, 1, playerPos.z) - transform.position;
        float distToHeroSqr = headingToPlayer.sqrMagnitude;

        isVisualContactWithPlayer = false;
        isPlayerInAttackRadius = false;

        if (distToHeroSqr < sqrAttackRadius)
        {
            isPlayerInAttackRadius = true;
            if (Physics.Raycast(transform.position, headingToPlayer, out RaycastHit hitInfo, attackRadius, GameManager.maskEnemyAimRaycast) && hitInfo.collider.tag == "Hero")
            {
                isVisualContactWithPlayer = true;
            }
        }
    }

    private IEnumerator ShootAllMissiles()
    {
        // Trace: the first missile gets local x -0.3 and yaw -20 degrees, balancer flips to 2, and
        // the second gets x 0.3 and yaw 20; the final -1 is not read again.
        int balancer = -2;

        for (int i = 0; i < 2; i++)
        {
            if (!isSilinced)
            {
                // Moves the spawner sideways in its parent's space, and the change persists after
                // the salvo.
                spawnerBulletTransform.transform.localPosition = new Vector3((0.15f * balancer), spawnerBulletTransform.transform.localPosition.y, spawnerBulletTransform.transform.localPosition.z);

                BaseBullet newBullet = Instantiate(bulletPrefab, spawnerBulletTransform.position, Quaternion.LookRotation(spawnerBulletTransform.forward) * Quaternion.Euler(0, (10) * balancer, 0));
                newBullet.damage = (int)(newBullet.damage * damageMultiplier);

                if (i == 1)
                {
                    balancer = -1;
                }
                else
                {
                    balancer = -balancer;
                }

                shootFX.Play();
                yield return new WaitForSeconds(0.15f);
            }
        }

        // This restart keeps the cycle going; during disorientation the salvo ends without one.
        if (!isDisoriented)
        {
            StartCoroutine(MainState());
        }
    }

    // DISORIENT
    public override void Disorient()
    {
        if (isDisoriented)
        {
            // Ends whichever state or salvo was running; leaving disorientation resumes the cycle
            // at MainState.
            StopAllCoroutines();

            if (agent.hasPath)
            {
                agent.ResetPath();
            }

            StartCoroutine(RandomDisorientMovement());
            StartCoroutine(RandomDisorientShooting());
        }
        else
        {
            StartCoroutine(MainState());
        }
    }

    private IEnumerator RandomDisorientShooting()
    {
        while (isDisoriented)
        {
            if (!isSilinced)
            {
                // Fires on cooldown without aiming, otherwise sleeps until nextShootTime.
                if (Time.time > nextShootTime)
                {
                    nextShootTime = Time.time + reloadDuration;
                    StartCoroutine(ShootAllMissiles());
                    yield return new WaitForSeconds(reloadDuration);
                }
                else
                {
                    yield return new WaitForSeconds(nextShootTime - Time.time);
                }
            }
            else
            {
                yield return new WaitForFixedUpdate();
            }
        }
    }
}
