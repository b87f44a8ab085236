/*
 * Scatters fire effect instances around the hero in three bursts, each trying twenty random spots
 * up to about 20 units away and placing one every 0.05 s, then pausing one second.
 */
using System.Collections;
using UnityEngine;

public class FireRainFXSpawner : MonoBehaviour {
    public Transform prefab;
    void Start() {
        StartCoroutine(SpawnFXPack());
    }
    IEnumerator SpawnFXPack() {
        for (int j = 0; j < 3; j++) {
            for (int i = 0; i < 20; i++) {
                Vector3 point = RandomNavMeshPoint();
                // Vector3.zero marks a failed sample, so that try is skipped with no wait.
                if (point != Vector3.zero) {
                    Instantiate(prefab, point, Quaternion.identity);
                    yield return new WaitForSeconds(0.05f);
                }
            }
            yield return new WaitForSeconds(1f);
        }
    }
    Vector3 RandomNavMeshPoint() {
        for (int i = 0; i < 10; i++) {
            Vector3 point = GameManager.instance.hero.transform.position + Random.insideUnitSphere * 20;

            UnityEngine.AI.NavMeshHit hit;
            // Integer division keeps the search radius at 1 for the first five tries and 2 for the
            // rest.
            if (UnityEngine.AI.NavMesh.SamplePosition(point, out hit, 1 + i / 5, 1)) {
                return hit.position;
            }
        }
        return Vector3.zero;
    }
}
