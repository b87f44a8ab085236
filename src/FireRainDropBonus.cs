/*
 * On pickup, spawns the fx object and then, once per second, applies a damage-over-time effect to
 * each BaseTank on the enemy layer within 100 units of this pickup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FireRainDropBonus : BaseDropBonus
{
    public GameObject fxSpawner;

    public int damage;
    public float dotDuration;
    public float dotInterval;

    public override void Activate()
    {
        typeBonus = DropBonusesManager.TypeDropBonus.FireRain;
        var spawner = GameObject.Instantiate(fxSpawner);
        StartCoroutine(FireRain());
    }

    IEnumerator FireRain()
    {
        // The float duration bounds the tick count. For example, 3.5 gives ticks at i = 0, 1, 2
        // and 3. The coroutine runs on this object, so it stops when the object is destroyed.
        for (int i = 0; i < duration; i++)
        {
            Collider[] hits = Physics.OverlapSphere(transform.position, 100, GameManager.enemyLayer);
            foreach (var hit in hits)
            {
                BaseTank tank = hit.gameObject.GetComponent<BaseTank>();
                if (tank != null)
                {
                    tank.AddDoT(damage, dotDuration, dotInterval);
                }
            }
            yield return new WaitForSeconds(1);
        }
    }
}
