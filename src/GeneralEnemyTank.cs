/*
 * Drives an enemy tank that chases the player, fires two guns and gathers nearby SimpleTankEnemy
 * units into an escort ring. Start launches four looping coroutines: movement, small-gun fire,
 * main-gun fire and escort management. It also starts a line-of-sight check that repeats every 0.1
 * seconds. That check writes isVisualContactWithPlayer and headingToPlayer, which Update and the
 * coroutines read; Update also rewrites headingToPlayer every frame. Disorient swaps the four
 * coroutines for random movement and shooting and restarts them when the effect ends, and Dead
 * returns the escorts to default settings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GeneralEnemyTank : EnemyTank
{
    /// <summary>
    /// Vector from this tank to the player, written by Update (full 3D) and by LookAroundForHero
    /// (target flattened to y = 1), so its value depends on which ran last.
    /// </summary>
    private Vector3 headingToPlayer;
    /// <summary>
    /// Squared attackRadius, compared with sqrMagnitude so no square root is needed.
    /// </summary>
    private float sqrAttackRadius;
    /// <summary>
    /// Earliest Time.time at which RandomDisorientShooting may start another burst.
    /// </summary>
    private float nextShootTime;
    private bool isVisualContactWithPlayer = false;
    /// <summary>
    /// Main gun muzzle in the hull's local space, rotated by the hull rotation at each shot.
    /// </summary>
    private readonly Vector3 mainGunOffset = new Vector3(0.3f, 1, 0.8f);

    // MAIN GUN
    public BaseBullet mainGunBulletPrefab;
    public float mainGunCD;
    public ParticleSystem mainGunShootFx;

    // SLAVES
    public int maxSlaves;
    /// <summary>
    /// Escorts recruited by SearchForSlaves; an entry becomes null when its object is destroyed,
    /// and PositionSlaves prunes it.
    /// </summary>
    private List<SimpleTankEnemy> slaves;

    void Start()
    {
        base.Start();

        sqrAttackRadius = Mathf.Pow(attackRadius, 2);
        // Capacity only; the list starts empty and SearchForSlaves fills it.
        slaves = new List<SimpleTankEnemy>(maxSlaves);

        StartCoroutine(Riding());
        StartCoroutine(SmallGunShooting());
        StartCoroutine(MainGunShooting());
        StartCoroutine(SlaveMaster());
        // Called by name after 0.5 s and then every 0.1 s; StopAllCoroutines in Disorient does not
        // cancel an Invoke, so sight checks continue while disoriented.
        InvokeRepeating("LookAroundForHero", 0.5f, 0.1f);
    }

    private void Update()
    {
        // With line of sight the turret turns at turretRotationSpeed degrees per second, otherwise
        // at a fixed 90 degrees per second.
        if (!isSilinced && !isDisoriented)
        {
            headingToPlayer = GameManager.instance.enemyTarget.transform.position - transform.position;

            if (isVisualContactWithPlayer)
            {
                turret.rotation = Quaternion.RotateTowards(turret.rotation, Quaternion.LookRotation(headingToPlayer), Time.deltaTime * turretRotationSpeed);
            }
            else
            {
                turret.rotation = Quaternion.RotateTowards(turret.rotation, Quaternion.LookRotation(headingToPlayer), Time.deltaTime * 90);
            }
        }
    }

    // SLAVES
    private IEnumerator SlaveMaster()
    {
        while (true)
        {
            // Recruiting runs only below maxSlaves, but positioning runs on every 0.5 s tick.
            if (slaves.Count < maxSlaves)
            {
                SearchForSlaves();
            }

            PositionSlaves();
            yield return new WaitForSeconds(0.5f);
        }
    }

    private void SearchForSlaves()
    {
        // Candidates are enemy-layer colliders within 10 units; the slavery flag keeps a unit from
        // being claimed twice, by this tank or another.
        Collider[] foundEnemy = Physics.OverlapSphere(transform.position, 10, GameManager.enemyLayer);

        foreach (Collider enemy in foundEnemy)
        {
            SimpleTankEnemy se = enemy.gameObject.GetComponent<SimpleTankEnemy>();

            if (se != null && se.slavery == false)
            {
                slaves.Add(se);

                // Speed one above this tank's lets escorts keep up, and zero stopping distance
                // lets them reach their exact slot; Dead later sets radius, speed and flag to 10,
                // 5 and false.
                se.attackRadius = 20;
                se.agent.ResetPath();
                se.agent.stoppingDistance = 0;
                se.agent.speed = agent.speed + 1;
                se.UpdateStats();
                se.slavery = true;

                if(slaves.Count >= maxSlaves)
                {
                    break;
                }
            }
        }
    }

    private void PositionSlaves()
    {
        if (slaves.Count == 0)
        {
            return;
        }

        // Spreads escorts evenly around the tank: with 4 escorts the step is 90, so slots sit at
        // 0, 90, 180 and 270 degrees.
        float angleOffset = (360 / slaves.Count);

        for (int i = 0; i < slaves.Count; i++)
        {
            if (slaves[i] != null)
            {
                // Each slot is 3 units from the tank, rotated about the vertical axis and shifted
                // by the tank's agent velocity so the ring leads a moving tank.
                Vector3 slavePosition = transform.position + agent.velocity + Quaternion.AngleAxis(angleOffset * i, Vector3.up) * (Vector3.forward * 3);
                slaves[i].agent.SetDestination(slavePosition);
            }
            else
            {
                slaves.Remove(slaves[i]);
                // Step back so the element that shifts into slot i after the removal is not
                // skipped.
                i--;
            }
        }
    }

    // RIDING
    private IEnumerator Riding()
    {
        yield return new WaitForFixedUpdate();

        while (true)
        {
            if (isVisualContactWithPlayer)
            {
                if (agent.hasPath)
                {
                    agent.ResetPath();
                }

                // In sight, the path is cleared and the hull turns toward the player at 45 degrees
                // per second, which is what lines up the main gun; a rooted tank skips this and
                // only waits a fixed update.
                while (isVisualContactWithPlayer && !isRooted)
                {
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(headingToPlayer), Time.deltaTime * 45);
                    yield return null;
                }
            }

            else if (!isRooted)
            {               
                agent.SetDestination(GameManager.instance.enemyTarget.transform.position);
                // Re-paths after roughly the travel time clamped to 0.1–2 s: 30 units left at
                // speed 10 gives 3 s, cut to 2 s.
                yield return new WaitForSeconds(Mathf.Clamp((agent.remainingDistance / agent.speed), 0.1f, 2f));
            }

            yield return new WaitForFixedUpdate();
        }
    }

    // SHOOTING
    private IEnumerator SmallGunShooting()
    {
        yield return new WaitForFixedUpdate();

        while (true)
        {
            if (!isSilinced && isVisualContactWithPlayer)
            {
                // The small gun fires when the bullet spawner points within 10 degrees of the
                // player; the burst runs as its own coroutine while this loop waits
                // reloadDuration.
                float angle = (Vector3.Angle(headingToPlayer, spawnerBulletTransform.forward));

                if (angle < 10)
                {
                    StartCoroutine(SmallGunShoot());
                    yield return new WaitForSeconds(reloadDuration);
                }
            }

            yield return null;
        }
    }

    private IEnumerator MainGunShooting()
    {
        yield return new WaitForFixedUpdate();

        while (true)
        {
            if (!isSilinced && isVisualContactWithPlayer)
            {
                // The main gun is fixed to the hull, so it fires only after Riding has turned the
                // hull within 5 degrees of the player, then waits mainGunCD.
                float angle = (Vector3.Angle(headingToPlayer, transform.forward));

                if (angle < 5)
                {
                    MainGunShoot();
                    yield return new WaitForSeconds(mainGunCD);
                }
            }

            yield return null;
        }
    }

    private void LookAroundForHero()
    {
        Vector3 playerPos = GameManager.instance.enemyTarget.transform.position;
        // The target is flattened to y = 1 before the range test and raycast; contact needs both
        // range and a first raycast hit tagged Hero.
        headingToPlayer = new Vector3(playerPos.x, 1, playerPos.z) - transform.position;
        float distToHeroSqr = headingToPlayer.sqrMagnitude;

        isVisualContactWithPlayer = false;

        if (distToHeroSqr < sqrAttackRadius)
        {
            if (Physics.Raycast(transform.position, headingToPlayer, out RaycastHit hitInfo, attackRadius, GameManager.maskEnemyAimRaycast) && hitInfo.collider.tag == "Hero")
            {
                isVisualContactWithPlayer = true;
            }
        }
    }

    // BULLETS
    private void MainGunShoot()
    {
        Vector3 target = GameManager.instance.enemyTarget.rigidBody.position;
        // Aims at the target position plus its realVelocity as a lead, with an integer yaw spread
        // of -5 to 4 degrees, since integer Random.Range excludes the maximum.
        BaseBullet newBullet = Instantiate(mainGunBulletPrefab, transform.position + (transform.rotation * mainGunOffset), Quaternion.LookRotation(target + GameManager.instance.enemyTarget.realVelocity - transform.position) * Quaternion.Euler(0, Random.Range(-5, 5), 0));
        // Damage is scaled and truncated: 10 with multiplier 1.25 becomes 12.
        newBullet.damage = (int)(newBullet.damage * damageMultiplier);

        mainGunShootFx.Play();
    }

    private IEnumerator SmallGunShoot()
    {
        // Three shots 0.1 s apart with spread i times -10..9 degrees: the first shot goes
        // straight, the second up to about 10 degrees off, the third up to about 20; silencing
        // ends the burst early.
        for (int i = 0; i < 3; i++)
        {
            if (isSilinced)
            {
                break;
            }

            BaseBullet newBullet = Instantiate(bulletPrefab, new Vector3(spawnerBulletTransform.position.x, 1, spawnerBulletTransform.position.z), Quaternion.LookRotation(spawnerBulletTransform.forward) * Quaternion.Euler(0, i * Random.Range(-10, 10), 0));
            newBullet.damage = (int)(newBullet.damage * damageMultiplier);
            shootFX.Play();

            yield return new WaitForSeconds(0.1f);
        }
    }

    // STANDARD METHODS
    public override void Dead()
    {
        // Releases escorts so other tanks can recruit them; destroyed entries are skipped.
        foreach (var slave in slaves)
        {
            if (slave != null)
            {
                slave.attackRadius = 10;
                slave.agent.speed = 5;
                slave.UpdateStats();
                slave.slavery = false;
            }
        }

        base.Dead();
    }

    public override void Disorient()
    {
        // Runs both when disorientation starts and when it ends, told apart by isDisoriented;
        // stopping all coroutines also halts escort management and any running burst.
        if (isDisoriented)
        {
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
            // Restores the four behaviour coroutines; RandomDisorientShooting ends by itself once
            // isDisoriented is false.
            StartCoroutine(Riding());
            StartCoroutine(SmallGunShooting());
            StartCoroutine(MainGunShooting());
            StartCoroutine(SlaveMaster());
        }
    }

    private IEnumerator RandomDisorientShooting()
    {
        while (isDisoriented)
        {
            if (!isSilinced)
            {
                // Fires without aiming once the cooldown has passed, otherwise sleeps exactly
                // until nextShootTime.
                if (!isSilinced && Time.time > nextShootTime)
                {
                    nextShootTime = Time.time + reloadDuration;
                    StartCoroutine(SmallGunShoot());

                    yield return new WaitForSeconds(reloadDuration);
                }
                else
                {
                    yield return new WaitForSeconds(nextShootTime - Time.time);
                }
            }
            else
            {
                // While silenced, polls every fixed update.
                yield return new WaitForFixedUpdate();
            }
        }
    }
}
