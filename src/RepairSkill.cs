/*
 * Heals the hero once per second over a number of ticks, each tick adding healthPercentage of
 * maximum health (15% of 200 is 30). A particle effect follows the hero and is stopped after the
 * last tick, then destroyed four seconds later.
 */
using UnityEngine;
/// <summary>
/// Уменение, которое востанавливает hp
/// </summary>
public class RepairSkill : BaseSkill
{
	private int countTimes;
	public GameObject effectRepairPrefab;
	private GameObject healFX;
	public int healthPercentage = 15;
	public float timeDuration = 0.5f;
	void Start(){
		countTimes = (int)timeDuration;
	}
	public override void SkillMain (Vector3 vec)
	{
		if (effectRepairPrefab) {
			healFX = Instantiate (effectRepairPrefab, GameManager.instance.hero.transform);
		}
		// The tick count is timeDuration truncated; the default 0.5 gives 0, yet the tick at delay
		// 0 still runs once and then cancels.
		countTimes = (int)timeDuration;
		// запуск:
		InvokeRepeating ("IncHealth", 0, 1);
	}
	void IncHealth(){
		Debug.Log ("RepairSkill IncHealth");
		if (GameManager.instance && GameManager.instance.hero) {
			GameManager.instance.hero.IncCurrentHealth ((GameManager.instance.hero.GetMaxHealth () * healthPercentage) / 100.0f);
		}
		countTimes--;
		if (countTimes <= 0) {
			
			CancelInvoke ("IncHealth");
			if (healFX) {
				ParticleSystem ps = healFX.GetComponent<ParticleSystem> ();
				if (ps) {
					ps.Stop ();
				}
				Destroy (healFX.gameObject,4.0f);
				healFX = null;
			}
		}
	}
}
