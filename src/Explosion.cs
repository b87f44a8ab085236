/*
 * Deals delayed explosion damage. Each non-trigger collider with an ExplosionListener that enters
 * receives damage after delay, and the collider is switched off 0.4 seconds after a hit. Each
 * damage call, and the one started at Start with no listener, schedules this object's destruction
 * after duration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Explosion : MonoBehaviour
{
    new private Collider collider;
    public int damage = 10;
    public float duration = 3f;
    public float delay = 0.05f;

    private void Start()
    {
        StartCoroutine(ExplosionDamage(null));//for player boss missile wave
        collider = GetComponent<Collider>();
    }

    private void DisabledCollider()
    {
        collider.enabled = false;
    }

    private void OnTriggerEnter(Collider col)
    {
        // Trigger colliders are skipped, so only solid bodies take damage.
        if (col.isTrigger)
        {
            return;
        }

        ExplosionListener listener = col.gameObject.GetComponent<ExplosionListener>();
        if (listener != null)
        {
            Invoke("DisabledCollider", 0.4f);
            StartCoroutine(ExplosionDamage(listener));
        }
    }

    IEnumerator ExplosionDamage(ExplosionListener listener)
    {
        yield return new WaitForSeconds(delay);

        if (listener != null)
        {
            listener.ExplosionDamage(damage);
        }
        Destroy(gameObject, duration);
    }
}
