/*
 * Delayed area strike: after telegraphTiming seconds it spawns an effect near its position and
 * damages every tank collider in mask within damageRadius, then removes itself 0.5 seconds later.
 */
using UnityEngine;

public class ArtilleryStrike : BaseBullet
{
    [Header("Artillery Strike Settings")]
    public Transform artilleryStrikeFX;

    public float telegraphTiming;
    public float damageRadius;
    [SerializeField] LayerMask mask;

    void Start()
    {
        Invoke("DoExplosions", telegraphTiming);
        Destroy(gameObject, telegraphTiming + 0.5f);
    }

    void DoExplosions()
    {
        // The effect is shifted by up to 0.5 units on x and z so repeated strikes do not all land
        // on the same spot.
        Instantiate(artilleryStrikeFX, transform.position + new Vector3(Random.Range(-0.5f, 0.5f), 0, Random.Range(-0.5f, 0.5f)), Quaternion.identity);

        var colliders = Physics.OverlapSphere(transform.position, damageRadius, mask);
        foreach (var col in colliders)
        {
            // Each collider on the mask layers must carry a BaseTank.
            col.GetComponent<BaseTank>().TakeDamage(this.damage, null);
        }
    }
}
