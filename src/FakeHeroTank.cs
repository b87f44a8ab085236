/*
 * Drives a display-only hero tank that wanders the navmesh, swings its turret at random, ignores
 * damage and removes itself after duration seconds. Start launches two endless coroutines that
 * pick new random targets, which the agent and Update then move toward; Dead, scheduled by Invoke,
 * spawns the death effect and destroys the object, and OnDestroy then frees the base material.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// There are only for viewing. No shooting implementation.
/// </summary>
public class FakeHeroTank : HeroTank {
    /// <summary>
    /// Life time.
    /// </summary>
    public float duration;
    public MeshFilter turretModelMesh;
    public MeshFilter baseModelMesh;
    private NavMeshAgent agent;
    private Quaternion targetTurretRotation;


    /// <summary>
    /// Both coroutines use agent, so it is fetched first; Invoke calls Dead by name once duration
    /// seconds have passed.
    /// </summary>
    private void Start() {
        agent = GetComponent<NavMeshAgent>();
        GetMeshRenders();
        StartCoroutine(RandomDisorientMovement());
        StartCoroutine(RandomTurretRotation());
        Invoke("Dead", duration);
    }

    private void Update() {
        turret.rotation = Quaternion.RotateTowards(turret.rotation, targetTurretRotation, turretRotationSpeed * Time.deltaTime);
    }

    private void FixedUpdate() {
        UpdateRealVelocity();
    }

    /// <summary>
    /// Move randomly.
    /// </summary>
    private IEnumerator RandomDisorientMovement() {
        while (true) {
            // Picks a point up to 10 plus stoppingDistance units away and picks again every 0.2 to
            // 2 seconds, without waiting for arrival.
            agent.SetDestination(transform.position + Random.onUnitSphere * (10 + agent.stoppingDistance));
            yield return new WaitForSeconds(Random.Range(0.01f + 0.19f, 0.1f + 1.9f));
        }
    }

    /// <summary>
    /// Rotate the turret randomly.
    /// </summary>
    private IEnumerator RandomTurretRotation() {
        while (true) {
            Vector2 randomVec = Random.insideUnitCircle;
            // A y of 0 keeps the heading flat, so the turret turns only about the vertical axis; a
            // new heading comes every 0.5 to 3 seconds.
            targetTurretRotation = Quaternion.LookRotation(new Vector3(randomVec.x, 0, randomVec.y));
            yield return new WaitForSeconds(Random.Range(0.01f + 0.49f, 0.1f + 2.9f));
        }
    }

    /// <summary>
    /// Ignore damage.
    /// </summary>
    public override void TakeDamage(int damage, BaseBullet bullet = null) {
        // not take
    }

    public override void Dead() {
        if (deathEffect) {
            var deathEffectInstance = Instantiate(deathEffect, transform.position, Quaternion.identity);
            var deathScrapGenerator = deathEffectInstance.GetComponent<TankScrapGenerator>();
            if (deathScrapGenerator != null) {
                deathScrapGenerator.tankBase.transform.rotation = transform.rotation;
                deathScrapGenerator.turret.transform.rotation = turret.rotation;
            }
        }
        // Trails are detached and set to autodestruct so they fade on their own instead of
        // vanishing with the tank.
        var trails = GetComponentsInChildren<TrailRenderer>();
        foreach (var trail in trails) {
            trail.transform.SetParent(null);
            trail.autodestruct = true;
        }
        Destroy(gameObject);
    }

    private void OnDestroy() {
        if (baseModelMesh != null) {
            // A material held in sharedMaterial is not freed when its GameObject is destroyed, so
            // it is destroyed here.
            Destroy(baseModelMesh.transform.GetComponent<MeshRenderer>().sharedMaterial);
        }
    }
}
