/*
 * On pickup, spawns an effect and freezes each enemy-layer collider within 100 units for the bonus
 * duration. A randomly rotated frostbite visual is parented to each frozen collider.
 */
using UnityEngine;

public class FreezeDropBonus : BaseDropBonus
{
    public GameObject fxPrefab;
    public GameObject frostbitPrefab;

    public virtual void Start()
    {
        // typeBonus is set before base.Start so the drop log records Freeze.
        typeBonus = DropBonusesManager.TypeDropBonus.Freeze;

        base.Start();
    }

    public override void Activate()
    {
        GameObject fx = Instantiate(fxPrefab, transform.position, Quaternion.identity);

        Collider[] hits = Physics.OverlapSphere(transform.position, 100, GameManager.enemyLayer);
        foreach (var hit in hits)
        {
            hit.GetComponent<EnemyTank>().AddStatusEffect(duration, EnemyTank.StatusEffect.freeze);
            Instantiate(frostbitPrefab, hit.transform.position, Quaternion.Euler(0f, Random.Range(0,360), 0f), hit.transform);
        }
    }

    public override void Deactivate()
    {
        base.Deactivate();
    }
}
