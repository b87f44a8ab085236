/*
 * Spawns an enemy at one of its active child transforms after a countdown. The enemy keeps the
 * prefab's height and takes X and Z from the chosen point.
 */
using System.Collections.Generic;
using UnityEngine;

public class RespawnEnemies : BaseGameElement {

    public EnemyTank enemyPrefab;
    public float durationTimeRespawn = 2;
    private float currentDelayRespawn = 0;
    private List<Transform> positions = new List<Transform>();

    // Use this for initialization
    void Start() {
        foreach (Transform tr in transform) {
            if (tr.gameObject.activeSelf) {
				positions.Add (tr);
			}
		}
		currentDelayRespawn = durationTimeRespawn;
    }

	Transform GetRandomRespawnPosition() {
		int index = Random.Range (0, positions.Count);
		return positions [index];
	}

    void AddEnemy() {
        if(enemyPrefab) {
			Transform tr = GetRandomRespawnPosition();
			// A spawn point with no children is only logged; the enemy still spawns.
			if (tr.childCount <= 0) {
				Debug.Log ("Error child count for respawn point");
			}
			EnemyTank enemy = Instantiate (enemyPrefab);
			enemy.transform.position = new Vector3 (tr.position.x, enemy.transform.position.y, tr.position.z);
		}
	}

	public override void UpdateFrame() {
		// A delay above 1000 stops the countdown. After a spawn the delay is set to 10000, so the
		// spawn runs only once.
		if (currentDelayRespawn > 1000)
			return;
		currentDelayRespawn -= Time.deltaTime;
		if (currentDelayRespawn <= 0) {
			currentDelayRespawn = durationTimeRespawn;
			AddEnemy ();
			currentDelayRespawn = 10000;
		}
    }

	public override void FixedUpdateFrame() {
	}
}
