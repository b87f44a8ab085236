/*
 * Sets up a tank wreck: the turret may be blown off near the base, and after DisappearTime both
 * parts move to the Water layer, the base turns physical and the turret is damped.
 */
using UnityEngine;

public class TankScrapGenerator : MonoBehaviour {
    public int turretExplodeProbability;
    public Rigidbody turret;
    public Rigidbody tankBase;
    public Vector2 explosionForceRandomRange;
    public float DisappearTime = 1;

    void Start() {
        // The int range gives 1 to 99, so probability 100 always blows the turret and 0 never
        // does.
        int chance = Random.Range(1, 100);
        if (turretExplodeProbability > chance) {
            turret.AddExplosionForce(Random.Range(explosionForceRandomRange.x, explosionForceRandomRange.y),
                                     tankBase.position + new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f)), 5f, 1f, ForceMode.VelocityChange);
        }
        Invoke("DisableCollide", DisappearTime);
    }

    void DisableCollide() {
        turret.gameObject.layer = LayerMask.NameToLayer("Water");
        tankBase.gameObject.layer = LayerMask.NameToLayer("Water");
        tankBase.isKinematic = false;
        turret.drag = 25;
    }
}
