/*
 * Spawns the air support spawner at the caster, facing the given direction. The missile count is
 * set right after instantiation, before the spawner's Start reads it.
 */
using UnityEngine;

public class AirSupportSkill : BaseSkill
{
    public int missileCount;
    public AirSupportManager airSupportSpawnerPrefab;

    public override void SkillMain(Vector3 direction)
    {
        var airSupportSpawner = Instantiate(airSupportSpawnerPrefab, transform.position, Quaternion.LookRotation(direction));
        airSupportSpawner.missileCount = missileCount;
    }
}
