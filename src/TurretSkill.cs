/*
 * Spawns the turret prefab at the hero's position and rotation, or at this object's when isEnemy
 * is set; nothing spawns without a prefab.
 */
using UnityEngine;

/// <summary>
/// Умение спавна турели
/// </summary>
public class TurretSkill : BaseSkill
{
	public Turret turrel;

	public override void SkillMain (Vector3 vec)
	{
		if (turrel) {
			if (!isEnemy) {
				Instantiate (turrel, GameManager.instance.hero.transform.position, GameManager.instance.hero.transform.rotation);
			} else {
				Instantiate (turrel, gameObject.transform.position, gameObject.transform.rotation);
			}
		}
	}
}
