/*
 * Runs a short wave script: three enemy1 tanks at once, then five more after 15 s. Placement
 * samples the same radius-30 ring but accepts any NavMesh area, and each enemy appears one second
 * after its spawn effect.
 */
using UnityEngine;
using System.Collections;

public class TankSpawnerZenmeza : MonoBehaviour
{
	public ParticleSystem spawnFX;
	public GameObject enemy1;
	public GameObject enemy2;
	public GameObject enemy3;
	public GameObject enemy4;
	public GameObject enemy5;

	void Start()
	{
		StartCoroutine(FirstWaves());
	}

	IEnumerator FirstWaves()
	{
		Wave(enemy1, 3);

		yield return new WaitForSeconds(15f);
		Wave(enemy1, 5);
	}

	void Wave(GameObject enemy, int count)
	{
		for (int i = 0; i < count; i++)
		{
			for (int j = 0; j < 10; j++)
			{
				Vector2 point = Random.insideUnitCircle.normalized;

				UnityEngine.AI.NavMeshHit hit;
				// ~0 sets every area bit, so any area on the NavMesh qualifies.
				if (UnityEngine.AI.NavMesh.SamplePosition(new Vector3(point.x, 0f, point.y) * 30f, out hit, 1 + j, ~(0)))
				{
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
