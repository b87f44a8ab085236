/*
 * Keeps a persistent, single instance that holds the passive skill definitions, looks them up by
 * id, and tells which rank level comes next for the tank currently selected in the garage.
 */
using UnityEngine;

public class PassiveSkillsManager : MonoBehaviour
{
	public static PassiveSkillsManager instance = null;

	public PassiveSkill[] passiveSkills;


	private void Awake() 
	{
		if(instance != null && instance != this){
			Destroy(gameObject);
			return;
		}
		
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void Start ()
	{
		
	}

	public PassiveSkill GetPassiveSkill(string id, int rank)
	{
		// Returns the first skill whose id matches, or null when none does.
		foreach (var skill in passiveSkills)
		{
			if(skill.id == id) return skill;
		}

		return null;
	}

	public int GetNextLevelOpened(string skillId)
	{
		foreach (var skill in passiveSkills)
		{
			if(skill.id == skillId) return GetNextLevelOpened(skill);
		}

		return 0;
	}

	/// <summary>
	/// Walks ranks in array order and returns the first levelOpened above the selected tank's
	/// level. For example, levels 1, 5, 10 with tank level 5 give 10. It returns 0 when no rank is
	/// higher.
	/// </summary>
	public int GetNextLevelOpened(PassiveSkill skill)
	{
		string heroId = PlayerManager.instance.garage.selectedGarageTankId;
		var heroData = PlayerManager.instance.GetTankData(heroId);

		foreach (var rank in skill.ranks)
		{
			if(rank.levelOpened > heroData.level) return rank.levelOpened;
		}

		return 0;
	}
}
