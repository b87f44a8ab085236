/*
 * Drives a boss tank that fires a spread of bullets at the target when it has line of sight,
 * chases the target when it does not, and now and then charges the hero and then drops mines.
 * Start launches two coroutines that run side by side. MainState handles sensing, chasing and
 * firing, while Charge checks the distance every three seconds and runs the windup and the skill
 * activation. Charge sets inCharge for the length of a charge, and Shoot checks that flag so no
 * bullets leave during one. Disorient stops every coroutine and swaps in random movement and
 * shooting, then restarts both main coroutines once the disorientation ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class ChargeBoss : EnemyTank
{
    [SerializeField]
    public PowerChargeSkill chargeSkill;
    [SerializeField]
    private MineSkill minesSkill;

    /// <summary>
    /// Seconds left before the next charge. SkillCooldown counts it down each frame, and Charge may
    /// fire only after it has dropped below zero.
    /// </summary>
    private float chargeCooldown;

    /// <summary>
    /// True from the start of the charge windup until movement resumes after activation; Shoot
    /// returns early while it is set.
    /// </summary>
    private bool inCharge;

    public BaseBullet shotgunBulletPrefab;

    /// <summary>
    /// Written both by Update, from the raw target position, and by LookAroundForHero, with the
    /// target lifted to height 1; the aim test in MainState reads whichever wrote it last.
    /// </summary>
    Vector3 headingToPlayer;

    float sqrAttackRadius;

    /// <summary>
    /// Shared by MainState and RandomDisorientShooting, so the reload carries over when the tank
    /// switches between them.
    /// </summary>
    float nextShootTime;

    bool isVisualContactWithPlayer;

    // Start is called before the first frame update
    void Start()
    {
        base.Start();
        sqrAttackRadius = Mathf.Pow( attackRadius, 2 );
        StartCoroutine( MainState() );
        StartCoroutine(Charge());
    }

    void Update()
    {
        // The turret turns at turretRotationSpeed degrees per second while the target is seen, and
        // at a fixed 90 degrees per second otherwise.
        if ( !isSilinced && !isDisoriented )
        {
            headingToPlayer = GameManager.instance.enemyTarget.transform.position - transform.position;

            if ( isVisualContactWithPlayer )
            {
                turret.rotation = Quaternion.RotateTowards( turret.rotation, Quaternion.LookRotation( headingToPlayer ), Time.deltaTime * turretRotationSpeed );
            }
            else
            {
                turret.rotation = Quaternion.RotateTowards( turret.rotation, Quaternion.LookRotation( headingToPlayer ), Time.deltaTime * 90 );
            }
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawLine( transform.position, GameManager.instance.enemyTarget.transform.position );
    }

    IEnumerator MainState()
    {
        yield return new WaitForFixedUpdate();
        while (true)
        {
            //корутин если цель в обзоре
            LookAroundForHero();
            if ( isVisualContactWithPlayer )
            {
                if ( agent.hasPath )
                {
                    // Clears any chase path so the tank holds its position while it has line of
                    // sight.
                    agent.ResetPath();
                }
                while ( isVisualContactWithPlayer )
                {
                    yield return new WaitForFixedUpdate();

                    if ( !isSilinced && Time.time > nextShootTime )
                    {
                        // Fires only once the muzzle points within 10 degrees of the target
                        // heading, so the turret must finish turning first.
                        float deviation = Vector3.Angle( headingToPlayer, spawnerBulletTransform.forward );
                        if ( deviation < 10 )
                        {
                            // The reload starts before Shoot is called, so it is still spent when
                            // Shoot returns early during a charge.
                            nextShootTime = Time.time + reloadDuration;

                            Shoot();
                        }
                    }

                    LookAroundForHero();
                }
            }
            //корутин если цель не в обзоре и с прошлой точки прилетело в таргет
            else if (!isRooted)
            {
                // Random.onUnitSphere times 3 puts the destination exactly 3 units from the target
                // in a random direction, so the tank does not drive onto the target.
                agent.SetDestination( GameManager.instance.enemyTarget.transform.position + Random.onUnitSphere * 3 );
                // Plans a new route after the estimated travel time, clamped to 0.1–2 s. For
                // example, 10 units left at speed 4 gives 2.5 s, which is cut to 2.
                yield return new WaitForSeconds( Mathf.Clamp( agent.remainingDistance / agent.speed, 0.1f, 2 ) );
            }
            else
            {
                yield return new WaitForFixedUpdate();
            }
        }
    }

    void LookAroundForHero()
    {
        Vector3 target = GameManager.instance.enemyTarget.transform.position;
        headingToPlayer = new Vector3( target.x, 1, target.z ) - transform.position;

        float hSqrMagnitude = headingToPlayer.sqrMagnitude;

        // Cleared first, so failing any of the three tests below leaves the tank without contact.
        isVisualContactWithPlayer = false;
        RaycastHit hit;

        // Contact needs the target within attackRadius, compared squared to avoid a square root.
        // The first collider the ray hits on the aim mask must also be tagged Hero, so a wall in
        // between blocks it.
        if ( hSqrMagnitude < sqrAttackRadius
            && Physics.Raycast( transform.position, headingToPlayer, out hit, attackRadius, GameManager.maskEnemyAimRaycast )
            && hit.collider.tag == "Hero" )
        {
            isVisualContactWithPlayer = true;
        }
    }

    void Shoot()
    {
        if(inCharge) return;
        Vector3 spawnPosition = new Vector3( spawnerBulletTransform.position.x, 1, spawnerBulletTransform.position.z );

        Quaternion spawnRotation = spawnerBulletTransform.rotation;
        if ( !isDisoriented )
        {
            // Leads the target by half its velocity and adds an integer yaw jitter of -7 to 6
            // degrees. While disoriented, the raw muzzle rotation is used instead.
            spawnRotation = Quaternion.LookRotation( GameManager.instance.enemyTarget.rigidBody.position + GameManager.instance.enemyTarget.realVelocity / 2 - transform.position) * Quaternion.Euler( 0, Random.Range( -7, 7 ), 0 );
        }

        // Fires three main bullets. The centre one spawns 0.3 units ahead, and the outer two spawn
        // 0.3 units to either side, turned outward by one degree.
        for (int i = -1; i < 2; i++)
        {
            if (i == 0)
            {
                var bullet = Instantiate( bulletPrefab, spawnPosition + spawnRotation * Vector3.forward * 0.3f, spawnRotation );
                bullet.damage = (int)(bullet.damage * damageMultiplier);
            }
            else
            {
                var bullet = Instantiate( bulletPrefab, spawnPosition + spawnRotation * Vector3.right * 0.3f * i, spawnRotation * Quaternion.Euler( 0, i, 0 ) );
                bullet.damage = (int)(bullet.damage * damageMultiplier);
            }
        }

        // Random.Range with equal integer bounds returns that bound, so this loop fires three
        // pellets.
        for ( int i = 0; i < Random.Range( 3, 3 ); i++ )
        {
            float offset = Random.Range( -7f, 7f );
            var bullet = Instantiate( shotgunBulletPrefab, spawnPosition, spawnRotation * Quaternion.Euler( 0, offset, 0 ) );
            // Pellets aimed further off-centre fly slower and vary more. An offset of 6 gives
            // startSpeed minus 4, plus up to ±1.2; an offset of 2 gives minus 2, plus up to ±0.4.
            bullet.startSpeed = bulletPrefab.startSpeed - Mathf.Abs( Mathf.Clamp( offset, -4, 4 ) ) + Random.Range( -0.2f, 0.2f ) * Mathf.Abs( offset );
            bullet.damage = (int)(bullet.damage * damageMultiplier);
        }

        shootFX.Play();
    }

    public override void Disorient()
    {
        if ( isDisoriented )
        {
            // Stops MainState, Charge, SkillCooldown and Mine alike, so an interrupted charge has
            // to be cleared by hand below.
            StopAllCoroutines();
            if ( inCharge )
            {
                inCharge = false;
                if ( !isRooted )
                {
                    ContinueMovement();
                }
            }
            if ( agent.hasPath )
            {
                agent.ResetPath();
            }
            StartCoroutine( RandomDisorientMovement() );
            StartCoroutine( RandomDisorientShooting() );
        }
        else
        {
            // Restarting Charge also resets chargeCooldown to the full skill cooldown.
            StartCoroutine(MainState());
            StartCoroutine(Charge());
        }
    }

    /// <summary>
    /// Fires with no sight or aim check; Shoot keeps the muzzle rotation as-is while disoriented.
    /// </summary>
    IEnumerator RandomDisorientShooting()
    {
        while ( isDisoriented )
        {
            if ( !isSilinced )
            {
                if ( Time.time > nextShootTime )
                {
                    nextShootTime = Time.time + reloadDuration;

                    Shoot();

                    yield return new WaitForSeconds( reloadDuration );
                }
                else
                {
                    yield return new WaitForSeconds( nextShootTime - Time.time );
                }
            }
            else
            {
                yield return new WaitForFixedUpdate();
            }
        }
    }
    
    private IEnumerator Charge()
    {
        inCharge = false;
        StartCoroutine(SkillCooldown());
        float cooldown = chargeSkill.cooldown;

        while (true)
        {
            // Measures the distance to GameManager.instance.hero, not to the enemyTarget used for
            // aiming and chasing.
            float distance = Vector3.Distance(gameObject.transform.position, GameManager.instance.hero.transform.position);
            
            // For example, a chargeDistance of 20 lets a charge start within 10 units.
            if( distance <= chargeSkill.chargeDistance/2 && chargeCooldown < 0)
            {
                inCharge = true;
                Debug.Log("ActivateSkill");
                StopMovement();
                // A one-second windup with the tank stopped. The direction to the hero is taken
                // after the windup and passed in the horizontal plane as (x, z).
                yield return new WaitForSeconds(1f);
                Vector3 toHero = GameManager.instance.hero.transform.position - transform.position;
                chargeSkill.Activate(new Vector2(toHero.x, toHero.z));
                StartCoroutine(SkillCooldown());
                // Mine waits until the charge skill raises its dropMines flag.
                StartCoroutine(Mine());
                yield return new WaitForSeconds(.1f);
                ContinueMovement();
                agent.ResetPath();
                inCharge = false;
            }

            // The distance is checked only every 3 seconds, so a charge can start up to 3 seconds
            // after the hero comes close.
            yield return new WaitForSeconds(3f);
        }
    }
    
    private IEnumerator SkillCooldown()
    {
        // Starts from the full cooldown and subtracts the frame time each frame until the value
        // reaches zero or below.
        chargeCooldown = chargeSkill.cooldown;
        while (true)
        {
            if( chargeCooldown > 0)
            {
                chargeCooldown -= Time.deltaTime;
                yield return null;
            }
            else
            {
                break;
            }

        }
    }
    
    IEnumerator Mine()
    {
        while (true)
        {
            // Checks the flag every frame and clears it when it is seen, so one charge drops mines
            // only once before this coroutine ends.
            if (chargeSkill.dropMines)
            {
                Debug.Log("DropMines");
                minesSkill.Activate(Vector2.zero);
                chargeSkill.dropMines = false;
                break;
            }
            yield return null;
        }
    }
}
