/*
 * Runs a sniper AI for an enemy tank that hops around and fires charged shots with a laser sight.
 * MainState rescans for the hero each loop; out of range it creeps closer, in range it hops
 * locally, then halts and starts ChargeAndShoot when reload allows. Update turns the turret toward
 * the hero or toward a locked rotation during a charge, and aligns eight wheel transforms with the
 * agent's velocity. Disorient replaces MainState with random movement and shooting, then restores
 * it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// An enemy tank, suitable for sniping.
/// </summary>
public class SniperTankEnemy : EnemyTank {
    /// <summary>
    /// Time required before shooting.
    /// </summary>
    public float chargeTime;
    /// <summary>
    /// Visual Laser.
    /// </summary>
    public LaserBeam laserScope;

    private Vector3 headingToPlayer;
    private float sqrAttackRadius;
    private float nextShootTime;
    private bool isVisualContactWithPlayer;

    /// <summary>
    /// Is player in attack radius?
    /// </summary>
    private bool isPlayerInAttackRadius;

    /// <summary>
    /// The flag meaning that the turret should not rotate to the player.
    /// </summary>
    private bool isLockRotation;

    /// <summary>
    /// Turret lock rotation.
    /// </summary>
    private Quaternion lockRotation;

    /// <summary>
    /// Update writes indices 0 to 7, so all eight must be assigned.
    /// </summary>
    public Transform[] wheels = new Transform[8];


    private void Start() {
        base.Start();
        sqrAttackRadius = Mathf.Pow(attackRadius, 2);
        StartCoroutine(MainState());
    }

    private void Update() {
        // Steers the turret only while the hero is in range and the tank is neither silenced nor
        // disoriented; during a charge it turns toward lockRotation instead of the hero.
        if (!isSilinced && isPlayerInAttackRadius && !isDisoriented) {
            if (isLockRotation) {
                turret.rotation = Quaternion.RotateTowards(turret.rotation, lockRotation, Time.deltaTime * turretRotationSpeed);
            } else {
                headingToPlayer = new Vector3(GameManager.instance.enemyTarget.transform.position.x, 1f, GameManager.instance.enemyTarget.transform.position.z) - turret.position;
                turret.rotation = Quaternion.RotateTowards(turret.rotation, Quaternion.LookRotation(headingToPlayer), Time.deltaTime * turretRotationSpeed);
            }
        }

        // Skipped when the agent is still, since a zero vector gives no direction. Wheels 0 to 3
        // face the velocity, 1 and 3 with down as their up; 4 to 7 face the velocity mirrored
        // across the plane whose normal is transform.right, so the sideways component flips.
        if (agent.velocity != Vector3.zero) {
            wheels[0].rotation = Quaternion.LookRotation(agent.velocity);
            wheels[1].rotation = Quaternion.LookRotation(agent.velocity, Vector3.down);
            wheels[2].rotation = wheels[0].rotation;
            wheels[3].rotation = wheels[1].rotation;
            wheels[4].rotation = Quaternion.LookRotation(Vector3.Reflect(agent.velocity, transform.right));
            wheels[5].rotation = Quaternion.LookRotation(Vector3.Reflect(agent.velocity, transform.right), Vector3.down);
            wheels[6].rotation = wheels[4].rotation;
            wheels[7].rotation = wheels[5].rotation;
        }

    }

    private IEnumerator MainState() {
        while (true) {
            LookAroundForHero();
            if (isPlayerInAttackRadius) {
                if (!isRooted) {
                    agent.SetDestination(transform.position + Random.onUnitSphere * 5);
                    // Waits roughly the travel time, clamped to 0.1 to 2 seconds: 4 units at speed
                    // 3.5 waits about 1.14 seconds.
                    yield return new WaitForSeconds(Mathf.Clamp(agent.remainingDistance / agent.speed, 0.1f, 2));
                }
                if (!isSilinced && Time.time > nextShootTime) {
                    if (agent.hasPath) {
                        agent.ResetPath();
                        // Clearing the path and warping in place halts the agent so it stands
                        // still while charging.
                        agent.Warp(transform.position);
                    }
                    nextShootTime = Time.time + reloadDuration;
                    StartCoroutine(ChargeAndShoot());
                    // Matches ChargeAndShoot's total of 0.5, then chargeTime minus 0.5, then 0.1
                    // seconds, so the next loop starts after the lock is released.
                    yield return new WaitForSeconds(chargeTime + 0.1f);
                }
            } else {
                if (!isRooted) {
                    // Steps at most 5 units toward the hero plus a random offset of up to 5, using
                    // the heading from LookAroundForHero.
                    Vector3 destination = Vector3.ClampMagnitude(headingToPlayer, 5) + Random.insideUnitSphere * 5;
                    agent.SetDestination(transform.position + destination);
                    yield return new WaitForSeconds(Mathf.Clamp(agent.remainingDistance / agent.speed, 0.1f, 2));
                }
            }
            // Ensures each loop yields at least once; a rooted tank that cannot shoot would
            // otherwise spin without yielding.
            yield return new WaitForFixedUpdate();
        }
    }

    private void LookAroundForHero() {
        headingToPlayer = new Vector3(GameManager.instance.enemyTarget.turret.transform.position.x, 1f, GameManager.instance.enemyTarget.turret.transform.position.z) - turret.position;
        float sqrDistance = headingToPlayer.sqrMagnitude;

        isVisualContactWithPlayer = false;
        isPlayerInAttackRadius = false;

        if (sqrDistance < sqrAttackRadius) {
            isPlayerInAttackRadius = true;

            RaycastHit hit;
            if (Physics.Raycast(transform.position, headingToPlayer, out hit, attackRadius, GameManager.maskEnemyAimRaycast)) {
                if (hit.collider.tag == "Hero") {
                    isVisualContactWithPlayer = true;
                }
            }
        }
    }

    private IEnumerator ChargeAndShoot() {
        // Without line of sight it asks the navmesh for a path to the hero across all areas and
        // aims at corners[1], the first point after the start.
        if (!isVisualContactWithPlayer) { //look through closest nav-mesh corner
            NavMeshPath path = new NavMeshPath();
            if (NavMesh.CalculatePath(transform.position, transform.position + headingToPlayer, -1, path)) {
                lockRotation = Quaternion.LookRotation(path.corners[1] - transform.position);
                isLockRotation = true;
            }
        }

        laserScope.ActivateLaser();
        yield return new WaitForSeconds(0.5f);
        // For the first 0.5 seconds the turret can still turn; then its current rotation is frozen
        // as the aim for the rest of the charge.
        lockRotation = turret.rotation;
        isLockRotation = true;
        yield return new WaitForSeconds(chargeTime - 0.5f);
        // The laser is switched off whether or not the shot fires.
        if (!isSilinced) {
            var bullet = Instantiate(bulletPrefab, spawnerBulletTransform.position, Quaternion.LookRotation(spawnerBulletTransform.forward));
            bullet.damage = (int)(bullet.damage * damageMultiplier);
            shootFX.Play();
        }
        laserScope.DeactivateLaser();
        yield return new WaitForSeconds(0.1f);
        isLockRotation = false;
    }

    public override void Disorient() {
        if (isDisoriented) {
            // Also switches the laser off and unlocks the turret, since StopAllCoroutines can cut
            // ChargeAndShoot off mid-charge.
            StopAllCoroutines();
            laserScope.DeactivateLaser();
            isLockRotation = false;
            if (agent.hasPath) {
                agent.ResetPath();
            }
            StartCoroutine(RandomDisorientMovement());
            StartCoroutine(RandomDisorientShooting());
        } else {
            StartCoroutine(MainState());
        }
    }

    private IEnumerator RandomDisorientShooting() {
        // Setting this makes ChargeAndShoot skip the corner lookup; it stays true until
        // LookAroundForHero runs again, and since Update does not turn the turret while
        // disoriented, shots fire wherever it points.
        isVisualContactWithPlayer = true;
        while (isDisoriented) {
            if (!isSilinced) {
                if (Time.time > nextShootTime) {
                    nextShootTime = Time.time + reloadDuration;
                    StartCoroutine(ChargeAndShoot());
                    yield return new WaitForSeconds(reloadDuration);
                } else {
                    yield return new WaitForSeconds(nextShootTime - Time.time);
                }
            } else {
                yield return new WaitForFixedUpdate();
            }
        }
    }
}
