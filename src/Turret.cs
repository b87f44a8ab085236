/*
 * A fixed auto-aiming gun. LookForTarget runs on a repeating timer and starts or stops a repeating
 * Shoot timer. Update turns the turret toward the target or spins it idly at 90° per second. Enemy
 * turrets always fire every 2 s, and bullets leave along the muzzle's forward direction with
 * damage scaled by the hero's or the enemies' multiplier.
 */
using UnityEngine;

public class Turret : AutoAim {

	public BaseBullet bulletPrefab;
	public float reloadDuration;

	[HideInInspector]
	public Transform closestTarget;

	// Use this for initialization
	void Start () {
		InvokeRepeating("LookForTarget", 0.2f, targetRefreshRate);

		if(!isHero)
			reloadDuration = 2f;
	}

	// Update is called once per frame
	void Update () {
		if (closestTarget != null)
		{
			turret.rotation = Quaternion.RotateTowards(turret.rotation, Quaternion.LookRotation(closestTarget.position - turret.position), turretRotationSpeed * Time.deltaTime);
		}
		else
		{
			turret.rotation *= Quaternion.Euler(0, 90 * Time.deltaTime, 0);
		}
	}

	void LookForTarget()
	{
		if (isHero)
		{
			closestTarget = FindClosesVisible(autoAimRadius);
		}
		else
		{
			closestTarget = FindClosesVisible(autoAimRadius, true);
		}

		// With no target, a live Shoot timer is cancelled; otherwise, whenever no Shoot timer is
		// running, one starts firing at once.
		if (closestTarget == null && IsInvoking("Shoot"))
		{
			CancelInvoke("Shoot");
		}
		else if(!IsInvoking("Shoot"))
		{
			InvokeRepeating("Shoot", 0f, reloadDuration);
		}
	}

	void Shoot()
	{
		if(closestTarget == null)
		{
			// When Shoot finds no target, it restarts the target search immediately.
			CancelInvoke("LookForTarget");
			InvokeRepeating("LookForTarget", 0f, targetRefreshRate);
		}
		else
		{
			BaseBullet bullet = Instantiate(bulletPrefab, spawnerBulletTransform.position, Quaternion.LookRotation(spawnerBulletTransform.forward));
			if (isHero)
			{
				// Damage is truncated after scaling: 10 at a 1.5 multiplier gives 15.
				bullet.damage = (int)(bullet.damage * GameManager.instance.hero.heroParams.koefAttackDamage);
			}
			else
			{
				bullet.damage = (int)(bullet.damage * SimpleTankEnemy.dmgMulti);
			}
		}
	}

}
