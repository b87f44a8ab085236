/*
 * A forward-flying wave that stretches its capsule trigger and shoves every enemy tank it touches.
 * On first contact a tank is frozen, its NavMeshAgent is disabled and a temporary Rigidbody is
 * pushed. A coroutine then watches the tank's actual motion, and if that motion turns away from
 * the push, as against a wall, it stuns and damages the tank. Enemy bullets it touches are
 * destroyed. After fullLiveTime the trigger turns off, and the object lives on long enough for the
 * push coroutines to finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PowerWaveEjector : MonoBehaviour
{
    public Transform fxContainer;
    public CapsuleCollider col;

    [HideInInspector] public int wallDamage;
    [HideInInspector] public float pushDistance;
    [HideInInspector] public float stunDuration;

    private float pushTime;
    private float startTime;
    private float fullLiveTime;
    private float waveDistance = 15;
    private float waveSpeed = 20;
    private float pushSpeed = 20;
    public LayerMask obstaclesForEnemy;

    private int enemyBulletsLayer;

    private HashSet<Collider> affectedTanks = new HashSet<Collider>();

    private void Start()
    {
        // With the defaults the wave flies for 15 / 20 = 0.75 s.
        fullLiveTime = waveDistance / waveSpeed;
        startTime = Time.time;
        fxContainer.SetParent(null);
        // The effect is detached and destroyed one second later on its own.
        Destroy(fxContainer.gameObject, 1f);
        // Length of the push phase; a pushDistance of 10 gives 0.5 s.
        pushTime = pushDistance / pushSpeed;
        enemyBulletsLayer = LayerMask.NameToLayer("EnemyBullets");
        GetComponent<Rigidbody>().AddForce(transform.forward * waveSpeed, ForceMode.VelocityChange);
        Invoke(nameof(Disable), fullLiveTime);
    }

    private void FixedUpdate()
    {
        // The capsule grows linearly from height 1 to 7 over the wave's life, and Lerp clamps it
        // at 7 after that.
        col.height = Mathf.Lerp(1f, 7f, (Time.time - startTime) / fullLiveTime);
    }

    private void OnTriggerEnter(Collider other)
    {
        // HashSet.Add returns false for a collider already seen, so each tank is pushed only once.
        if ((other.gameObject.tag == "Enemy") && affectedTanks.Add(other))
        {
            var enemy = other.gameObject.GetComponent<EnemyTank>();
            // The freeze covers the push, the rest of the wave's life and one physics step; for
            // example, a tank hit 0.25 s in with pushTime 0.5 is frozen for 0.5 + 0.5 + 0.02 =
            // 1.02 s.
            enemy.AddStatusEffect(pushTime + (fullLiveTime - Time.time + startTime) + Time.fixedDeltaTime, EnemyTank.StatusEffect.freeze);
            if (enemy.agent.hasPath)
            {
                enemy.agent.ResetPath();
            }

            var rb = enemy.gameObject.AddComponent<Rigidbody>();
            rb.useGravity = false;
            rb.interpolation = RigidbodyInterpolation.Interpolate;
            rb.collisionDetectionMode = CollisionDetectionMode.Continuous;
            rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
            enemy.agent.velocity = Vector3.zero;
            enemy.agent.enabled = false;
            rb.AddForce(transform.forward * pushSpeed, ForceMode.VelocityChange);
            StartCoroutine(CheckVeclocity(rb, enemy));
        }
        else if (other.gameObject.layer == enemyBulletsLayer)
        {
            var bullet = other.GetComponent<BaseBullet>();
            bullet.DestroyBullet();
        }
    }

    private IEnumerator CheckVeclocity(Rigidbody rb, EnemyTank tank)
    {
        yield return new WaitForFixedUpdate();
        // This reduces to startTime + fullLiveTime + pushTime, the same end as the freeze.
        var pushStopTime = Time.time + pushTime + (fullLiveTime - Time.time + startTime);
        var lastRbPosition = rb.position;

        yield return new WaitForFixedUpdate();
        var startDirection = rb.velocity.normalized;
        while (Time.time < pushStopTime && rb != null)
        {
            var realVelocity = rb.position - lastRbPosition;
            lastRbPosition = rb.position;
            // A dot product below 0.999 means the step turned more than about 2.6 degrees; a step
            // with no movement gives a zero vector and also counts.
            if (Vector3.Dot(realVelocity.normalized, startDirection) < 0.999f)
            {
                tank.AddStatusEffect(stunDuration, EnemyTank.StatusEffect.emp);
                tank.TakeDamage(GameManager.instance.hero.heroParams.CalculateDamage(wallDamage), null);
                Destroy(rb);
                break;
            }

            yield return new WaitForFixedUpdate();
        }

        // tank is null if it was destroyed during the push; otherwise pathfinding is turned back
        // on.
        if (tank != null)
        {
            tank.agent.enabled = true;
            if (rb != null)
            {
                Destroy(rb);
            }
        }
    }

    private void Disable()
    {
        col.enabled = false;
        Destroy(gameObject, stunDuration + pushTime + 1f);
    }
}
