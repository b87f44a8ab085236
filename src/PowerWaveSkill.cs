/// <summary>
/// Волна толкающая врагов назад
/// </summary>
public class PowerWaveSkill : BaseSkill
{
	public int wallDamage;
	public float pushDistance;
	public float stunDuration;
	public PowerWaveEjector ejectorPrefab;

	public override void SkillMain (UnityEngine.Vector3 direction)
	{
		// The wave appears one unit in front of the hero, facing the aim; its fields are set here,
		// before its Start runs.
		var ejector = UnityEngine.Object.Instantiate(ejectorPrefab, GameManager.instance.hero.rigidBody.position + direction.normalized, UnityEngine.Quaternion.LookRotation(direction));
		ejector.wallDamage = wallDamage;
		ejector.stunDuration = stunDuration;
		ejector.pushDistance = pushDistance;
	}
}
