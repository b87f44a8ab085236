/*
 * Spawns a fixed script of enemy waves. A coroutine started in Start calls Wave at set times, from
 * the first at 0 s to the last at 160 s, and then ends. Wave places each enemy on the NavMesh
 * "Spawn" area near a ring of radius 30 around the world origin. It plays the spawn effect there
 * at once and creates the enemy one second later.
 */
using UnityEngine;
using System.Collections;

public class tankSpawner : MonoBehaviour 
{
	public ParticleSystem spawnFX;
	public GameObject enemy1;
	public GameObject enemy2;
	public GameObject enemy3;
	public GameObject enemy4;
	public GameObject enemy5;

	void Start () 
	{
		StartCoroutine(FirstWaves());
	}
	
	IEnumerator FirstWaves() 
	{
		Wave(enemy1, 5);
		
		yield return new WaitForSeconds(5f);
		Wave(enemy1, 10);
		
		yield return new WaitForSeconds(10f);
		Wave(enemy1, 10);
		Wave(enemy2, 3);

		yield return new WaitForSeconds(15f);
		Wave(enemy1, 5);
		Wave(enemy2, 8);

		yield return new WaitForSeconds(30f);
		Wave(enemy1, 10);
		Wave(enemy2, 10);
		Wave(enemy3, 3);

		yield return new WaitForSeconds(30f);
		Wave(enemy2, 40);
		Wave(enemy3, 10);

		yield return new WaitForSeconds(10f);
		Wave(enemy4, 10);

		yield return new WaitForSeconds(10f);
		Wave(enemy4, 10);
		
		yield return new WaitForSeconds(20f);
		Wave(enemy1, 5);
		Wave(enemy2, 30);
		Wave(enemy3, 8);
		Wave(enemy5, 5);

		yield return new WaitForSeconds(30f);
		Wave(enemy2, 30);
		Wave(enemy4, 10);
		Wave(enemy5, 10);
	}

	void Wave(GameObject enemy, int count)
	{
		for (int i = 0; i < count; i++)
		{
			// Up to 10 tries per enemy, with the search radius growing from 1 to 10; if every try
			// fails, that enemy is skipped.
			for (int j = 0; j < 10; j++)
			{
				Vector2 point = Random.insideUnitCircle.normalized;
				
				UnityEngine.AI.NavMeshHit hit;
				if (UnityEngine.AI.NavMesh.SamplePosition(new Vector3(point.x, 0f, point.y) * 30f, out hit, 1 + j, 1 << UnityEngine.AI.NavMesh.GetAreaFromName("Spawn")))
				{
					// The sampled height is dropped and y is set to 0.
					Vector3 spawnPoint = new Vector3(hit.position.x, 0f, hit.position.z);
					
					Instantiate(spawnFX, spawnPoint, Quaternion.identity);
					StartCoroutine(Spawn(enemy, spawnPoint));
					
					break;
				}
			}
		}
	}
	
	IEnumerator Spawn(GameObject enemy, Vector3 position)
	{
		yield return new WaitForSeconds(1f);

		Instantiate(enemy, position, Quaternion.identity);
	}
}
