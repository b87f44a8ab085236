/*
 * Flies a set of spawned drones as a physics-driven flock and switches them between following the
 * hero and attacking the nearest visible target. FixedUpdate steers every drone toward
 * squadronPositionTarget at a bobbing height, with a circling push and separation. WaitForTarget
 * and ActiveMode alternate, each starting the other, and ActiveMode calls the subclass's
 * StartShooting once the flock has gathered. Start schedules DespawnDrones after despawnTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class DroneSquadron : MonoBehaviour
{
    public DroneSystems dronePrefab;
    public int squadronSize = 1;
    public float targetingRange = 10f, shootCooldown = 1f;
    public int damagePerDrone;
    [HideInInspector]
    public float despawnTime = 20f;
    [HideInInspector]
    public Transform squadronTarget, owner;

    private Transform squadronPositionTarget;
    private int flightHeight = 4;
    private Quaternion rightRotation;
    private Vector3 averageSquadronPosition, desiredPosition;

    [HideInInspector]
    public HashSet<DroneSystems> squadronDrones = new HashSet<DroneSystems>();

    void Start()
    {
        owner = GameManager.instance.hero.transform;
        squadronPositionTarget = owner;
        rightRotation = Quaternion.Euler(0, 90, 0);
        SpawnDrones();
        StartCoroutine(WaitForTarget());
        Invoke("DespawnDrones", despawnTime);
    }
    void FixedUpdate()
    {
        //update squadron target movement vector
        if (squadronPositionTarget != null)
        {
            desiredPosition = squadronPositionTarget.position;
        }
        else
        {
            desiredPosition = Vector3.zero;
            foreach (DroneSystems drone in squadronDrones)
            {
                desiredPosition += drone.rb.position;
            }
            // With no position target the flock holds its centroid. The sum is divided by
            // squadronSize, which matches the set count only while every spawned drone remains.
            desiredPosition /= squadronSize;
        }

        //seperating circle vector
        averageSquadronPosition = Vector3.zero;

        foreach (DroneSystems drone in squadronDrones)
        {
            Vector3 offset = Vector3.zero;
            foreach (DroneSystems otherDrone in squadronDrones)
            {
                if (otherDrone == drone) continue;

                Vector3 offsetToOther = new Vector3(drone.rb.position.x - otherDrone.rb.position.x, 0, drone.rb.position.z - otherDrone.rb.position.z);
                // The separation push is 3 at zero distance, 2.25 at 2 units apart (4/16 of the
                // way) and nothing from 4 units apart.
                offset += offsetToOther.normalized * Mathf.Lerp(3, 0, offsetToOther.sqrMagnitude / 16);
            }

            //drone to squad vector
            Vector3 droneToSquad = new Vector3(desiredPosition.x, flightHeight + Mathf.Sin(Time.time + offset.x / 5), desiredPosition.z) - drone.rb.position;
            // Sums the drone-to-target vectors, so the average is a mean offset, not a position.
            // ActiveMode counts a squared length of 10 or less (about 3.2 units) as gathered.
            averageSquadronPosition += droneToSquad;

            // rightRotation turns the unit direction 90 degrees about the vertical axis, adding a
            // sideways push that makes the drones circle the target.
            drone.rb.AddForce((droneToSquad + rightRotation * droneToSquad.normalized) * 3 + offset);
            // The nose pitches down with horizontal speed, reaching a downward component of 5 at
            // speed 10. It turns at most 7.2 degrees per physics step.
            drone.rb.MoveRotation(Quaternion.RotateTowards(drone.rb.rotation,
                Quaternion.LookRotation(new Vector3(drone.rb.velocity.x, Mathf.Lerp(0.3f, -5f, new Vector3(drone.rb.velocity.x, 0, drone.rb.velocity.z).sqrMagnitude / 100), drone.rb.velocity.z)), 7.2f));
        }
        averageSquadronPosition /= squadronSize;
    }
    void SpawnDrones()
    {
        // Drones appear 20 units toward negative x and 5 units up, spaced 1 unit apart.
        Vector3 defaultPosition = squadronPositionTarget.position + new Vector3(-20, 5, 0);

        for (int i = 0; i < squadronSize; i++)
        {
            DroneSystems drone = Instantiate(dronePrefab, defaultPosition + Vector3.left * i, Quaternion.identity);
            squadronDrones.Add(drone);
            drone.squadron = this;
        }
    }
    public void DespawnDrones()
    {
        StopAllCoroutines();
        StopShooting();

        
        // A temporary point draws the drones away during the 2 seconds before they are destroyed.
        // Weapons are destroyed separately because DroneSystems detaches them.
        var despawnPointObj = new GameObject("droneDespawnPoint");
        despawnPointObj.transform.position = owner.position + new Vector3(-30, 20, 0);
        squadronPositionTarget = despawnPointObj.transform;
        foreach (DroneSystems drone in squadronDrones)
        {
            Destroy(drone.gameObject, 2f);
            Destroy(drone.weapon.gameObject, 2f);
        }
        Destroy(despawnPointObj, 2f);
        Destroy(gameObject, 2f);
    }

    public void RefreshClosestTarget()
    {
        // If nothing is found, squadronTarget becomes null but the position target stays
        // unchanged.
        squadronTarget = GameManager.instance.hero.FindClosesVisible(targetingRange, false);
        if (squadronTarget != null)
        {
            squadronPositionTarget = squadronTarget;
        }
    }
    public abstract void StartShooting();
    public abstract void StopShooting();

    public IEnumerator ActiveMode()
    {
        while (squadronTarget != null)
        {
            //wait for squadron to reach target
            bool isSquadCloseEnought = false;
            // Gives the flock up to 20 physics steps to gather; if it does not gather, the
            // squadron retargets instead of firing.
            for (int i = 0; i < 20; i++)
            {
                if (squadronTarget == null)
                {
                    break;
                }
                if (averageSquadronPosition.sqrMagnitude > 10)
                {
                    yield return new WaitForFixedUpdate();
                }
                else
                {
                    isSquadCloseEnought = true;
                    break;
                }
            }

            if (squadronTarget != null)
            {
                if (isSquadCloseEnought)
                {
                    StartShooting();
                    yield return new WaitForSeconds(shootCooldown);
                }
                else
                {
                    RefreshClosestTarget();
                }
            }

        }
        // Once the target is lost, one refresh picks the next coroutine, and this one ends after
        // starting it.
        RefreshClosestTarget();
        if (squadronTarget == null)
        {
            StartCoroutine(WaitForTarget());
        }
        else
        {
            StartCoroutine(ActiveMode());
        }
    }
    public IEnumerator WaitForTarget()
    {
        // The flock returns to the owner while the squadron polls for a target every 0.2 seconds.
        squadronPositionTarget = owner;
        while (squadronTarget == null)
        {
            yield return new WaitForSeconds(0.2f);
            RefreshClosestTarget();
        }
        StartCoroutine(ActiveMode());
    }
}
