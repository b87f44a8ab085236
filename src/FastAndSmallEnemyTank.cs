/*
 * Drives a small tank that weaves around while it sees the target and fires bursts of bullets that
 * sweep sideways. LookAroundForHero runs on a repeating 0.1 s invoke. It supplies
 * distanceToPlayer, directionToPlayer and the contact flag both to FixedUpdate, which turns the
 * turret and fires, and to Riding, which moves the tank. Each burst stores its aim, spawn point
 * and counter in fields, then schedules SpawnBullet calls that read them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class FastAndSmallEnemyTank : EnemyTank
{

    /// <summary>
    /// Compared against an int counter, so a fractional value rounds up; for example, 3.5 gives
    /// four bullets.
    /// </summary>
    public float burstBulletsQuantity;
    public float burstBulletsInterval;

    Vector3 headingToPlayer;

    Vector3 directionToPlayer;

    float distanceToPlayer;

    float nextShootTime;

    int rotationHand;

    int burstBulletNumber;

    bool isVisualContactWithPlayer;

    Quaternion burstStartError;

    Vector3 spawnPosition;

    Vector3 spawnOffset;

    // Start is called before the first frame update
    void Start()
    {
        base.Start();
        // Uses an invoke rather than a coroutine, so StopAllCoroutines in Disorient does not stop
        // sensing.
        InvokeRepeating( "LookAroundForHero", 0, 0.1f );
        StartCoroutine( Riding() );
    }

    void FixedUpdate()
    {
        if ( isVisualContactWithPlayer && !isSilinced && !isDisoriented )
        {
            headingToPlayer = GameManager.instance.enemyTarget.transform.position - transform.position;

            turret.rotation = Quaternion.RotateTowards( turret.rotation, Quaternion.LookRotation( headingToPlayer ), Time.deltaTime * turretRotationSpeed );

            if ( Time.time > nextShootTime )
            {
                // A dot product above 0.95 means the turret points within about 18 degrees of the
                // target.
                if ( Vector3.Dot( directionToPlayer, turret.forward ) > 0.95f ) //если в таргете
                {
                    nextShootTime = Time.time + reloadDuration;

                    BurstShoot();
                }
            }
        }
    }

    IEnumerator Riding()
    {
        yield return new WaitForFixedUpdate();
        while (true)
        {
            if ( !isRooted )
            {
                // The sign shows which side of the tank the target lies on; positive means to the
                // right.
                float dotProduct = Vector3.Dot( directionToPlayer, transform.right );

                if ( isVisualContactWithPlayer )
                {
                    if (dotProduct > -0.1 && dotProduct < 0.1) //если на линии магла, двигаемся в любом направлении
                    {
                        dotProduct = Mathf.Sign( dotProduct ) * 0.1f;
                    }

                    // Moves to a random point 5 units beyond the stopping distance, so the tank
                    // keeps moving while it fires.
                    agent.SetDestination( transform.position + Random.onUnitSphere * (5 + agent.stoppingDistance) );
                    yield return new WaitForSeconds( Random.Range( 0.2f, 1 ) );
                }
                else
                {
                    // Aims beside the target, shifted along the tank's left when the target lies
                    // to its right, and the other way round. For example, a dot of 0.002 gives a
                    // 2-unit shift, scaled by 0.55 at half the attack radius to 1.1 units. A dot
                    // of 0.005 or more saturates at 5, and the shift shrinks to a tenth close to
                    // the target.
                    agent.SetDestination( GameManager.instance.enemyTarget.transform.position + -transform.right * Mathf.Clamp( dotProduct * 1000, -5, 5 ) * Mathf.Lerp( 0.1f, 1, distanceToPlayer / attackRadius ) );
                    yield return new WaitForSeconds( Random.Range( 0.3f, 1 ) );
                }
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

        distanceToPlayer = headingToPlayer.magnitude;
        directionToPlayer = headingToPlayer.normalized;

        isVisualContactWithPlayer = false;
        RaycastHit hit;

        if ( distanceToPlayer < attackRadius
            && Physics.Raycast( transform.position, headingToPlayer, out hit, attackRadius, GameManager.maskEnemyAimRaycast )
            && hit.collider.tag == "Hero" )
        {
            isVisualContactWithPlayer = true;
        }
    }

    void BurstShoot()
    {
        rotationHand = RandomSign();

        // Starts up to 9 degrees off to the side opposite rotationHand, so the sweep crosses the
        // aim line.
        burstStartError = Quaternion.LookRotation( spawnerBulletTransform.forward ) * Quaternion.Euler( 0, Random.Range( 0, 10 ) * -rotationHand, 0 ); //разброс в стартовой точке

        spawnPosition = new Vector3( spawnerBulletTransform.position.x, 1, spawnerBulletTransform.position.z );

        // Each later bullet spawns this much further along the tank's motion, roughly where the
        // muzzle would be by then.
        spawnOffset = agent.velocity * burstBulletsInterval;

        burstBulletNumber = 0;

        for ( int i = 0; i < burstBulletsQuantity; i++ )
        {
            // The calls are scheduled by name. A new burst that starts before this one ends
            // overwrites the shared fields these calls read.
            Invoke( "SpawnBullet", i * burstBulletsInterval );
        }
    }

    void SpawnBullet()
    {
        // A silenced tank skips the bullet without advancing the position or the counter.
        if ( !isSilinced )
        {
            // Bullet n turns by atan(n/30) toward the rotationHand side. For example, bullet 0
            // keeps the start error, and bullet 3 adds about 5.7 degrees.
            var bullet = Instantiate( bulletPrefab, spawnPosition, burstStartError * Quaternion.LookRotation( new Vector3( burstBulletNumber * rotationHand, 0, 30 ) ) );
            bullet.damage = (int)(bullet.damage * damageMultiplier);

            spawnPosition += spawnOffset;
            burstBulletNumber++;

            shootFX.Play();
        }
    }

    public override void Disorient()
    {
        if ( isDisoriented )
        {
            // Pending SpawnBullet invokes and the sensing invoke keep running after this.
            StopAllCoroutines();
            if ( agent.hasPath )
            {
                agent.ResetPath();
            }
            StartCoroutine( RandomDisorientMovement() );
            StartCoroutine( RandomDisorientShooting() );
        }
        else
        {
            StartCoroutine( Riding() );
        }
    }

    IEnumerator RandomDisorientShooting()
    {
        while ( isDisoriented )
        {
            if (!isSilinced)
            {
                if ( Time.time > nextShootTime )
                {
                    nextShootTime = Time.time + reloadDuration;

                    // BurstShoot aims along the muzzle, and the bullets are still subject to the
                    // silence check in SpawnBullet.
                    BurstShoot();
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

    int RandomSign()
    {
        // Integer Random.Range(0, 2) yields 0 or 1, so each sign is equally likely.
        if ( Random.Range( 0, 2 ) == 0 )
        {
            return -1;
        }

        return 1;
    }
}
