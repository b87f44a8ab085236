/*
 * Runs a seek-and-fight AI for an enemy tank on top of the EnemyTank status-effect logic.
 * MainState loops forever: it raycasts for the hero, jitters in place while it is seen and starts
 * BattleState once, or else chases or drifts toward it. BattleState fires whenever the turret,
 * steered by FixedUpdate, faces the hero, and ends a few seconds after sight is lost. Disorient
 * swaps these coroutines for random movement and shooting, then restores MainState.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// A simple tank AI implementation.
/// Seek the player and enters battle state when see him.
/// </summary>
public class SimpleTankEnemy : EnemyTank {
    private Vector3 headingToPlayer;
    private float sqrAttackRadius;
    private float nextShootTime;
    private bool isVisualContactWithPlayer;
    private bool battleState;
    /// <summary>
    /// Static, so all instances share one value, and whichever tank ran Start last sets it.
    /// </summary>
    public static float dmgMulti;
    [HideInInspector]
    public bool slavery;
    private Quaternion lastTurretToTargetRotation;


    private void Start() {
        base.Start();
        // Kept squared so it can be compared with sqrMagnitude without a square root; UpdateStats
        // recomputes it after attackRadius changes.
        sqrAttackRadius = Mathf.Pow(attackRadius, 2);
        StartCoroutine(MainState());
        dmgMulti = damageMultiplier;
    }

    private void FixedUpdate() {
        if (!isSilinced && !isDisoriented) {
            headingToPlayer = GameManager.instance.enemyTarget.transform.position - transform.position;

            // While seen, the turret tracks the hero at turretRotationSpeed; in battle without
            // sight it returns to the last aimed rotation at 90 degrees per second, otherwise it
            // aligns with the hull at 45.
            if (isVisualContactWithPlayer) {
                turret.rotation = Quaternion.RotateTowards(turret.rotation, Quaternion.LookRotation(headingToPlayer), Time.deltaTime * turretRotationSpeed);
                lastTurretToTargetRotation = turret.rotation;
            } else {
                if (battleState) {
                    turret.rotation = Quaternion.RotateTowards(turret.rotation, lastTurretToTargetRotation, Time.deltaTime * 90);
                } else {
                    turret.rotation = Quaternion.RotateTowards(turret.rotation, transform.rotation, Time.deltaTime * 45);
                }
            }
        }
    }

    private IEnumerator MainState() {
        yield return new WaitForFixedUpdate();
        while (true) {
            LookAroundForHero();

            if (isVisualContactWithPlayer) {
                if (!battleState) {
                    battleState = true;
                    StartCoroutine(BattleState());
                }

                // About 90 percent of loops pick a new spot within 2 plus stoppingDistance units,
                // keeping the tank moving during a fight.
                if (Random.value > 0.1f && !slavery) {
                    agent.SetDestination(transform.position + Random.onUnitSphere * (2 + agent.stoppingDistance));
                }
                yield return new WaitForSeconds(Random.Range(0.01f + 0.19f, 0.1f + 0.6f));
            } else {
                // Outside battle it heads for a point within 3 units of the hero; in battle with
                // sight lost it moves 60 percent of the time, biased a third of the way toward the
                // hero.
                if (!isRooted && !battleState && !slavery) {
                    agent.SetDestination(GameManager.instance.enemyTarget.transform.position + Random.onUnitSphere * 3);
                } else if (!isRooted && !slavery && Random.value > 0.4f) {
                    agent.SetDestination(transform.position + Random.onUnitSphere * (3 + agent.stoppingDistance) + headingToPlayer / 3);
                }
                yield return new WaitForSeconds(Random.Range(0.01f + 0.19f, 0.1f + 1.9f));
            }
        }
    }

    private IEnumerator BattleState() {
        while (isVisualContactWithPlayer) {
            yield return new WaitForFixedUpdate();
            // Shares nextShootTime with RandomDisorientShooting, so switching modes keeps the
            // reload timer.
            if (!isSilinced && Time.time > nextShootTime && Vector3.Dot(turret.forward, headingToPlayer) > 0.9) {
                nextShootTime = Time.time + reloadDuration;
                Shoot();
            }
        }
        // After sight is lost it rescans every 0.2 seconds for up to 25 tries, about 5 seconds;
        // clearing battleState then lets MainState start a fresh BattleState on the next contact.
        for (int i = 0; i < 25; i++) {
            yield return new WaitForSeconds(0.2f);
            LookAroundForHero();
            if (isVisualContactWithPlayer) {
                break;
            }
        }
        battleState = false;
    }

    private void LookAroundForHero() {
        Vector3 destination = GameManager.instance.enemyTarget.transform.position;
        headingToPlayer = new Vector3(destination.x, 1f, destination.z) - transform.position;
        float sqrDistance = headingToPlayer.sqrMagnitude;
        isVisualContactWithPlayer = false;

        RaycastHit hit;
        if (sqrDistance < sqrAttackRadius && Physics.Raycast(transform.position, headingToPlayer, out hit, attackRadius, GameManager.maskEnemyAimRaycast)) {
            if (hit.collider.tag == "Hero") {
                isVisualContactWithPlayer = true;
            }
        }
    }

    private void Shoot() {
        var bullet = Instantiate(bulletPrefab,
            new Vector3(spawnerBulletTransform.position.x, 1, spawnerBulletTransform.position.z),
            Quaternion.LookRotation(spawnerBulletTransform.forward) * Quaternion.Euler(0, Random.Range(-15, 15), 0)
        );
        // The int cast truncates, so damage 7 with multiplier 1.5 gives 10.
        bullet.damage = (int)(bullet.damage * damageMultiplier);
        shootFX.Play();
    }

    public void UpdateStats() {
        sqrAttackRadius = Mathf.Pow(attackRadius, 2);
    }


    public override void Disorient() {
        if (isDisoriented) {
            // Stops MainState and BattleState; the status-effect timers survive because they run
            // on GameManager.
            StopAllCoroutines();
            if (agent.hasPath) {
                agent.ResetPath();
            }
            StartCoroutine(RandomDisorientMovement());
            StartCoroutine(RandomDisorientShooting());
        } else {
            // A BattleState stopped by StopAllCoroutines never cleared this flag, so it is reset
            // here or MainState would not start a new battle.
            battleState = false;
            StartCoroutine(MainState());
        }
    }

    /// <summary>
    /// Fires on reload without aiming, waits out any remaining reload, and polls each physics step
    /// while silenced.
    /// </summary>
    private IEnumerator RandomDisorientShooting() {
        while (isDisoriented) {
            if (!isSilinced) {
                if (Time.time > nextShootTime) {
                    nextShootTime = Time.time + reloadDuration;
                    Shoot();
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
