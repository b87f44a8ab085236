/*
 * On Start, spawns an explosion effect and parents a blind icon to each enemy-layer collider
 * within radius. After duration, it destroys those icons and then this spawner. The icon set is
 * passed to the coroutine so the same instances are removed later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlindAuraSpawner : MonoBehaviour
{
    public GameObject explosionFX;
    public GameObject blindIcon;
    public float duration;
    public float radius;

	void Start ()
    {
        HashSet<GameObject> activeBlindIcons = new HashSet<GameObject>();

        GameObject.Instantiate(explosionFX, transform.position, Quaternion.identity);

        Collider[] hits = Physics.OverlapSphere(transform.position, radius, GameManager.enemyLayer);
        foreach (var hit in hits)
        {
            // Each icon is a child of the hit collider's transform, so it moves with that enemy.
            activeBlindIcons.Add(GameObject.Instantiate(blindIcon, hit.transform));
        }

        StartCoroutine(RemoveBlindIcons(activeBlindIcons, duration));
    }

    IEnumerator RemoveBlindIcons(HashSet<GameObject> activeBlindIcons, float time)
    {
        yield return new WaitForSeconds(time);

        foreach (GameObject icon in activeBlindIcons)
        {
            Destroy(icon);
        }
        Destroy(gameObject);
    }
}
