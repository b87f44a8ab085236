/*
 * Blinds each enemy within radius of the caster for timeDuration. It then spawns an aura at the
 * hero with the same radius and duration, and does nothing if the game manager or hero is missing.
 */
using UnityEngine;

public class BlindnessSkill : BaseSkill
{
    public BlindAuraSpawner iconSpawner;
    public int radius = 10;
    public float timeDuration = 5;

    public override void SkillMain(Vector3 vec)
    {
        if (GameManager.instance && GameManager.instance.hero)
        {
            int layerMask = GameManager.enemyLayer;
            Collider[] hits = Physics.OverlapSphere(transform.position, radius, layerMask);
            foreach (Collider hit in hits)
            {
                // Assumes every collider on the enemy layer has an EnemyTank component.
                EnemyTank enemy = hit.gameObject.GetComponent<EnemyTank>();
                enemy.AddStatusEffect(timeDuration, EnemyTank.StatusEffect.blind);
            }

            BlindAuraSpawner blindAuraSpawner = Instantiate(iconSpawner, GameManager.instance.hero.transform.position, Quaternion.identity);
            blindAuraSpawner.radius = radius;
            blindAuraSpawner.duration = timeDuration;
        }
    }
}
