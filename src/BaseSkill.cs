/*
 * Base class for skills: Activate runs the subclass's SkillMain. For the hero it also enforces the
 * cooldown by clearing isReady and invoking ReadyToUse after cooldown seconds. Enemy skills skip
 * that check, and EnemySkillReload fires them every cooldown seconds with a zero direction.
 */
using UnityEngine;
using System.Collections;

public class BaseSkill : MonoBehaviour
{
	public string title;
	public string description;
	public Sprite icon;
    public Sprite iconLarge;
    public Sprite telegraphSprite;
	public float cooldown = 1;
	public bool isReady = true;
	public TypeActivateSkill typeActivate;
    public bool isEnemy;

    private float reloadTime;
    // Use this for initialization
    void Start()
    {
        reloadTime = cooldown;
    }

    /// <summary>
    /// Counts reloadTime down each frame, and when it reaches zero it fires the skill and restarts
    /// the countdown from cooldown.
    /// </summary>
    IEnumerator EnemySkillReload()
    {
        while (true)
        {
            reloadTime -= Time.deltaTime;
            if (reloadTime<=0)
            {
                Activate(Vector2.zero);
                reloadTime = cooldown;
            }
            yield return null;
        }
    }

    /// <summary>
    /// The 2D input is mapped onto the ground plane as (x, 0, y). A hero cast is refused, returning
    /// false, while the skill is not ready or the hero is dead. An enemy cast always returns true.
    /// </summary>
    public bool Activate(Vector2 distance2)
	{
        if (!isEnemy)
        {
            if (!isReady || !GameManager.isHeroAlive)
                return false;
            // Clears any pending ReadyToUse before scheduling a new one, so only one reset timer
            // is ever pending.
            if (IsInvoking("ReadyToUse"))
                CancelInvoke("ReadyToUse");
            
            Vector3 distance = new Vector3(distance2.x, 0, distance2.y);
            SkillMain(distance);
            isReady = false;
            Invoke("ReadyToUse", cooldown); 
        }
        else
        {
            Vector3 distance = new Vector3(distance2.x, 0, distance2.y);
            SkillMain(distance);
        }
        return true;
	}

	public virtual void SkillMain(Vector3 distance)
	{
	}

	/// <summary>
	/// Makes the skill usable at once by cancelling the pending cooldown timer.
	/// </summary>
	public void ResetCooldown()
	{
		if (IsInvoking("ReadyToUse"))
			CancelInvoke("ReadyToUse");		
		ReadyToUse();
	}

	public virtual void ReadyToUse()
	{
		isReady = true;
	}
}
