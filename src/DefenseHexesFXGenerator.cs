/*
 * On each trigger contact, spawns a hit effect as a child of this object. The effect is placed
 * toward the entering object, at most 2 units from the center, and faces it.
 */
using UnityEngine;

public class DefenseHexesFXGenerator : MonoBehaviour
{
    public ParticleSystem fxPrefab;

    private void OnTriggerEnter(Collider other)
    {
        Vector3 dir = other.transform.position - transform.position;
        ParticleSystem hitFX = Instantiate(fxPrefab, transform.position + Vector3.ClampMagnitude(dir, 2), Quaternion.LookRotation(dir), transform);
    }
}
