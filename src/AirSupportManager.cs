/*
 * Launches missileCount missiles along a 15-unit line that starts 7 units behind and 10 units
 * above this object. The launches are spread evenly over about 2 seconds, and then the object
 * destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AirSupportManager : MonoBehaviour
{
    public BaseBullet missilePrefab;
    [HideInInspector]
    public int missileCount;

    private float damageMultiplier;

    void Start ()
    {
        // Read once at Start, so later changes to the hero's multiplier do not affect missiles
        // launched from this spawner.
        damageMultiplier = GameManager.instance.hero.heroParams.koefAttackDamage;
        StartCoroutine(SpawnMissiles());
    }

    private IEnumerator SpawnMissiles()
    {
        var offset = transform.position - transform.forward * 7 + Vector3.up * 10;
        // Example: 5 missiles give 3 units between spawn points and 0.4 s between launches.
        var interval = transform.forward * (15f / missileCount);
        float timeInterval = 2f / missileCount;
        for (int i = 0; i < missileCount; i++)
        {
            yield return new WaitForSeconds(timeInterval);
            var missile = Instantiate(missilePrefab, offset + interval * i, transform.rotation* Quaternion.Euler(45, UnityEngine.Random.Range(-2,2), 0));
            missile.damage = (int)(missile.damage * damageMultiplier);
        }
        Destroy(gameObject);
    }
}
