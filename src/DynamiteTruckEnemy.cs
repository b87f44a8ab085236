/*
 * Drives a truck straight at the target and makes it blow itself up once it sees the target,
 * spawning bulletPrefab as the blast. Killing the truck instead starts a burn: the nav agent hands
 * its velocity to the rigidbody, and the blast comes two seconds later. The onFire flag stops
 * Disorient from restarting the AI during the burn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class DynamiteTruckEnemy : EnemyTank
{
    Vector3 headingToPlayer;

    float sqrAttackRadius;

    bool isVisualContactWithPlayer;

    bool onFire;

    // Start is called before the first frame update
    void Start()
    {
        base.Start();
        sqrAttackRadius = Mathf.Pow( attackRadius, 2 );
        StartCoroutine( MainState() );
    }

    IEnumerator MainState()
    {
        yield return new WaitForFixedUpdate();
        while (true)
        {
            LookAroundForHero();
            // The blast and the death happen together. base.Dead is called directly, so the burn
            // sequence in the override is skipped.
            if ( isVisualContactWithPlayer && !isSilinced )
            {
                ExplodeDynamite();
                base.Dead();
            }
            else if (!isRooted)
            {
                agent.SetDestination( GameManager.instance.enemyTarget.transform.position );
            }
            // Checks sight and sets the destination again every 0.2 s.
            yield return new WaitForSeconds(0.2f);
        }
    }

    void ExplodeDynamite()
    {
        // The blast spawns at the truck's position with no rotation.
        var bullet = Instantiate( bulletPrefab, transform.position, Quaternion.identity );
        bullet.damage = (int)(bullet.damage * damageMultiplier);
    }

    void LookAroundForHero()
    {
        Vector3 target = GameManager.instance.enemyTarget.transform.position;
        headingToPlayer = new Vector3( target.x, 1, target.z ) - transform.position;

        float hSqrMagnitude = headingToPlayer.sqrMagnitude;

        isVisualContactWithPlayer = false;
        RaycastHit hit;

        if ( hSqrMagnitude < sqrAttackRadius
            && Physics.Raycast( transform.position, headingToPlayer, out hit, attackRadius, GameManager.maskEnemyAimRaycast )
            && hit.collider.tag == "Hero" )
        {
            isVisualContactWithPlayer = true;
        }
    }

    void OnTriggerEnter(Collider col)
    {
        // Layer 0 is Unity's Default layer; touching anything on it halts the agent.
        if ( col.gameObject.layer == 0 ) //если врезался в здание, останавливаемся
        {
            agent.velocity = Vector3.zero;
        }
    }

    public override void Dead()
    {
        StopAllCoroutines();
        StartCoroutine( OnFire() );
    }

    IEnumerator OnFire()
    {
        onFire = true;
        shootFX.Play();
        // The current nav velocity becomes the rigidbody's velocity, so the truck coasts on
        // physics for the two-second burn.
        Vector3 direction = agent.velocity;
        agent.enabled = false;
        var rb = GetComponent<Rigidbody>();
        rb.isKinematic = false;
        rb.velocity = direction;
        yield return new WaitForSeconds( 2 );
        ExplodeDynamite();
        shootFX.Stop();
        // Detached so the fire effect outlives the truck, then destroyed two seconds later.
        shootFX.transform.SetParent( null );
        Destroy( shootFX.gameObject, 2 );
        base.Dead();
    }

    public override void Disorient()
    {
        // Ignored while burning, so nothing can interrupt the fire sequence.
        if(onFire) return;
        
        if (isDisoriented)
        {
            StopAllCoroutines();
            if (agent.hasPath)
            {
                agent.ResetPath();
            }
            // Moves randomly only; this truck has no disoriented attack.
            StartCoroutine(RandomDisorientMovement());
        }
        else
        {
            StartCoroutine(MainState());
        }
    }
}
