/*
 * Spawns a laser drone squadron and sets how long it stays before despawning.
 */
using UnityEngine;

public class LaserDronesSkill : BaseSkill
{
    public float timeDuration;
    public LaserDroneSquadron scriptPrefab;

    public override void SkillMain(Vector3 vec)
	{
		LaserDroneSquadron newScript = Instantiate (scriptPrefab);
        newScript.despawnTime = timeDuration;
    }
}
