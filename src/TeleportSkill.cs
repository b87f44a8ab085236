/*
 * Moves the hero up to TELEPORT_DISTANCE along the aim onto the NavMesh, trying shorter distances
 * until a point is found. It then plays effects at both ends with a stretched trail between them.
 * If no point is found, only the start effect plays.
 */
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Умение телепортации
/// </summary>
public class TeleportSkill : BaseSkill
{
	private const int TELEPORT_DISTANCE = 10;
	public ParticleSystem teleportationPlaceFX;
	public ParticleSystem teleportationTrailFX;

	public override void SkillMain (Vector3 direction)
	{
		bool teleportationIsSucess = false;
		Destroy (Instantiate (teleportationPlaceFX, GameManager.instance.hero.rigidBody.position, teleportationPlaceFX.transform.rotation).gameObject, 1f);
		direction = direction.normalized * TELEPORT_DISTANCE;
		var worldPos = GameManager.instance.hero.rigidBody.position;
		Vector3 teleportPosition = Vector3.zero;
		for (int i = 0; i < TELEPORT_DISTANCE; i++)
		{
			// Tries 10, 9, ... 1 units ahead with search radius 2, 1.9, ... 1.1; for example, i =
			// 3 checks 7 units ahead within 1.7.
			if (NavMesh.SamplePosition (worldPos + Vector3.ClampMagnitude(direction, TELEPORT_DISTANCE - i), out var hit, 2 - (float)i / TELEPORT_DISTANCE, 
				NavMesh.AllAreas))
			{
				teleportPosition = hit.position;
				teleportationIsSucess = true;
				break;
			}
		}

		if (teleportationIsSucess)
		{
			var trails = GameManager.instance.hero.GetComponentsInChildren<TrailRenderer>();
			foreach (var trail in trails)
			{
				// Each trail is copied onto the hero, and the original is detached and left to
				// fade at the old spot.
				var tempTrail = Instantiate(trail, trail.transform.parent).gameObject;
				tempTrail.name = trail.name;
				trail.transform.SetParent(null);
				trail.autodestruct = true;
			}
			// Height is forced to 0 whatever the sampled NavMesh height is.
			GameManager.instance.hero.rigidBody.MovePosition(new Vector3(teleportPosition.x, 0, teleportPosition.z));
			foreach (var trail in trails)
			{
				trail.enabled = true;
			}
			Destroy(Instantiate(teleportationPlaceFX, teleportPosition, teleportationPlaceFX.transform.rotation).gameObject, 1f);

			// The trail effect sits at the midpoint and is scaled along z by half the distance; an
			// 8-unit jump places it 4 units ahead with a z scale of 4.
			var dir = (teleportPosition - worldPos)/2;
			var trailSkill = Instantiate(teleportationTrailFX, worldPos + dir, Quaternion.LookRotation(direction)).transform;
			trailSkill.localScale = new Vector3(1f, 1f, dir.magnitude);
			Destroy(trailSkill.gameObject, 1f);
		}
	}
}
