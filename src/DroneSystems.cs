/*
 * Keeps one drone's detached weapon in place and either aims it at the squadron target or eases it
 * back to the drone's rotation with the laser off.
 */
using UnityEngine;

public class DroneSystems : MonoBehaviour
{
    public Transform weapon;
    public LaserBeam trigger;
    public Rigidbody rb;

    [HideInInspector]
    public DroneSquadron squadron;
    private Vector3 weaponOffset;

    void Start()
    {
        weaponOffset = weapon.localPosition;
        // Detaching stops the drone's pitch from tilting the weapon. weaponOffset is then added in
        // world space, without the drone's rotation.
        weapon.SetParent(null);
    }

    void Update()
    {
        if (squadron.squadronTarget != null)
        {
            UpdateWeaponPositionRotation();
        }
        else
        {
            trigger.DeactivateLaser();
            weapon.SetPositionAndRotation(transform.position + weaponOffset, Quaternion.RotateTowards(weapon.rotation, transform.rotation, 1));
        }
    }

    public void UpdateWeaponPositionRotation()
    {
        // Aims at the target's ground position raised to height 1.
        weapon.SetPositionAndRotation(transform.position + weaponOffset, Quaternion.LookRotation(new Vector3(squadron.squadronTarget.position.x, 1, squadron.squadronTarget.position.z) - transform.position));
    }
}
