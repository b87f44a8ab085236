/*
 * On trigger contact with anything not tagged Missile, destroys that object and fires a reflected
 * bullet from its position at height 1. The new bullet's heading is the object's horizontal
 * velocity mirrored about the barrier-to-object direction. Its damage is recalculated through the
 * hero's parameters.
 */
using UnityEngine;

public class ReflectBarrier : MonoBehaviour
{
    public BaseBullet reflectedBulletPrefab;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Missile")
            return;

        Rigidbody eBulletRigidbody = other.GetComponent<Rigidbody>();

        // The y values are flattened, height 1 for the position and 0 for velocity, so the
        // reflection stays on the ground plane.
        Vector3 eBulletPostion = new Vector3(eBulletRigidbody.position.x, 1, eBulletRigidbody.position.z);
        Vector3 collideVector = eBulletPostion - transform.position;
        Vector3 eBulletVelocity = new Vector3(eBulletRigidbody.velocity.x,0, eBulletRigidbody.velocity.z);

        Destroy(other.gameObject);
        BaseBullet bullet = Instantiate(reflectedBulletPrefab, eBulletPostion, Quaternion.LookRotation(Vector3.Reflect(eBulletVelocity, new Vector3(collideVector.x, 0, collideVector.z))));
        bullet.damage = GameManager.instance.hero.heroParams.CalculateDamage(bullet.damage);
    }
}
