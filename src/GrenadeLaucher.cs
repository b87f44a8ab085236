/*
 * Lobs one grenade from height 1 with random rotation and stats-scaled damage, flattening its arc
 * the closer the hero's nearest target is.
 */
using UnityEngine;

/// <summary>
/// A gun which launches grenades like an underbarrel launcher.
/// </summary>
public class GrenadeLaucher : BaseGun {
    public float verticalForce = 0.4f;

    public override void Shoot(Transform spawner) {
        var bullet = Instantiate(bulletPrefab, new Vector3(spawner.position.x, 1, spawner.position.z), Random.rotation);
        bullet.damage = GameManager.instance.hero.heroParams.CalculateDamage(bullet.damage);
        float coeffForceToClosestTarget = 0f;
        Transform closestTarget = GameManager.instance.hero.GetClosestTarget();
        if (closestTarget != null) {
            float sqrDist = (closestTarget.position - GameManager.instance.hero.transform.position).sqrMagnitude;
            // Lerp clamps t to 0..1, so a target at the hero gives vertical 0 and one 12 or more
            // units away gives verticalForce plus 0.1; at 6 units t is 0.25, coeff -0.275,
            // vertical 0.125.
            coeffForceToClosestTarget = Mathf.Lerp(-verticalForce, 0.1f, sqrDist / (12 * 12));
        }
        bullet.m_rb.AddForce(new Vector3(spawner.forward.x, (verticalForce + coeffForceToClosestTarget), spawner.forward.z) * bullet.startSpeed, ForceMode.VelocityChange);
        bullet.m_rb.AddTorque(spawner.right * 30, ForceMode.VelocityChange);
    }
}
