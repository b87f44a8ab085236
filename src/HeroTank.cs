/*
 * Drives the player's tank. FixedUpdate moves and turns the rigidbody from joystickDir, refills
 * energy and measures real velocity. Update turns the turret toward closestTarget and redraws the
 * energy bar. Targeting and firing run on Unity's name-based Invoke timers: LookForTarget repeats
 * from Start, and StartShooting and StopShooting start and cancel a repeating ShootClosestVisible
 * that spends energy on each shot. nextShootTime is shared by those timers and
 * RefreshReloadDuration, so a restarted schedule still waits out the remaining reload. Damage is
 * cut by armor, soaked by the energy shield and then taken from health, and reaching zero runs
 * Dead.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

public class HeroTank : AutoAim
{
	[Header("Hero Component links")]
	public GameObject gunModel;
	public Rigidbody rigidBody;
	public BaseGun gun;

	[Space]
	public float tankRotationSpeed = 360;

	[Header("Skill Slots")]
	public BaseSkill[] skillSlots;

	// Others Link
	[HideInInspector]
	public HeroInGameUI heroInGameUI;
	[HideInInspector]
	public HeroParams heroParams;

	/// <summary>
	/// Seconds between shots: the gun's base reload divided by attackSpeed and by the clamped
	/// rapidFire factor, set by RefreshReloadDuration.
	/// </summary>
	[HideInInspector]
	public float reloadDuration;
	[HideInInspector]
	public Transform closestTarget;

	[HideInInspector]
	public bool isJoystickActive;
	/// <summary>
	/// True while the repeating ShootClosestVisible timer runs; it keeps StartShooting and
	/// StopShooting from acting twice.
	/// </summary>
	[HideInInspector]
	public bool shootTrigger;
	[HideInInspector]
	public Vector3 joystickDir = Vector3.zero;
	[HideInInspector]
	public bool enabledMove = true;
	[HideInInspector]
	public bool enabledAttack = true;

	//Velocity
	[HideInInspector] public Vector3 realVelocity;
	private Vector3 lastRbPosition;
	private float nextShootTime;

	// Spring Rotation
	private Quaternion _vrotation = Quaternion.identity;
	// UI material
	private Material healthBarMat;

    void Start()
    {
		// Dead sets this back to false after the hero object is destroyed.
		GameManager.isHeroAlive = true;

		// GetLinks
		heroParams = GetComponent<HeroParams>();
        heroInGameUI = FindObjectOfType<HeroInGameUI>();

		// heroInGameUI must be found first; FindObjectOfType returns null when the scene has no
		// HeroInGameUI, and this access would then throw.
		healthBarMat = heroInGameUI.healthBar.material;

        targetMarker = heroInGameUI.targetMarker;
		// Detached from the UI so its position is in world space; it is parked at Vector3.down,
		// one unit under the y = 0 plane, whenever no target is held.
		targetMarker.SetParent(null);
		targetMarker.position = Vector3.down;

		currentHealth = heroParams.health;
		lastRbPosition = rigidBody.position;

		// Needs heroParams and gun already set, since it divides gun.reloadDuration by heroParams
		// values.
		RefreshReloadDuration();
		gunModel.GetComponent<MeshRenderer>().sharedMaterial = GameManager.instance.weaponsMat;
		ChangeGunModel();
		GetMeshRenders();
		RefreshHealthBar();

		InvokeRepeating("LookForTarget", 0f, targetRefreshRate);

		targetMarker.gameObject.SetActive(true);
	}

    void Update()
    {
		RefreshEnergyBar();
		// The turret is held at the hull's position, but its rotation is turned toward the target
		// separately.
		turret.SetPositionAndRotation(transform.position, TurretRotationTowardsTarget()); 
	}

	void FixedUpdate()
	{
		// Order within a physics step: move first, then refill energy, then measure how far the
		// body actually moved.
		UpdateTankPositionAndRotation();
		RestoreEnergy();
		UpdateRealVelocity();
	}

	private void UpdateTankPositionAndRotation()
	{
		if (!enabledMove) return;

		if (joystickDir != Vector3.zero)
		{
			// ClampMagnitude and the ×4 map stick length to 0..1: a length of 0.1 gives 0.4, and
			// anything at or past 0.25 gives 1.
			Vector3 velocity = Vector3.ClampMagnitude(joystickDir, 0.25f) * 4;

			rigidBody.velocity = velocity * heroParams.moveSpeed;

			// Within 120° of the hull's facing the tank drives forward; beyond that it turns its
			// back to the stick and reverses with a negative animator speed instead of spinning
			// round.
			if(Vector3.Angle(transform.forward, joystickDir) < 120)
			{
				rigidBody.MoveRotation(SpringRotation(rigidBody.rotation, Quaternion.LookRotation(joystickDir)));
				baseAnimator.SetFloat("speed", velocity.sqrMagnitude);
			}
			else
			{
				rigidBody.MoveRotation(SpringRotation(rigidBody.rotation, Quaternion.LookRotation(-joystickDir)));
				baseAnimator.SetFloat("speed", -velocity.sqrMagnitude);
			}
		}
		else
		{
			baseAnimator.SetFloat("speed", 0);
		}
	}

	Quaternion SpringRotation(Quaternion current, Quaternion target)
	{
		// Adds the remaining turn toward the target to the residue kept in _vrotation between
		// physics steps.
		_vrotation *= Quaternion.Inverse(current) * target;
		// Mathf.Lerp clamps t to 0..1, and t is moveSpeed² minus the current speed². At full stick
		// the speed equals moveSpeed, so t is 0 and the blend is 0.4; with moveSpeed 2 and speed
		// 1, t is 3, clamped to 1, giving 0.8, so slow movement damps the leftover turn harder.
		_vrotation = Quaternion.Slerp(_vrotation, Quaternion.identity, Mathf.Lerp(0.4f, 0.8f, heroParams.moveSpeed * heroParams.moveSpeed - rigidBody.velocity.sqrMagnitude));
		return Quaternion.RotateTowards(current, current * _vrotation, tankRotationSpeed * Time.deltaTime);
	}

	protected bool LookForTarget()
	{
		// While firing with a target and GameManager.keepTarget set, the current target is kept
		// rather than switched for a nearer one.
		if (shootTrigger && closestTarget != null && GameManager.keepTarget) return false;

		closestTarget = FindClosesVisible(autoAimRadius);
		if (closestTarget)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	public void StartShooting()
	{
		if (shootTrigger) return;

		// The first shot waits out what is left of the last reload, clamped to 0..60 s, so quick
		// stop-start taps cannot fire faster; later shots repeat every reloadDuration times
		// koefAttackSpeed.
		InvokeRepeating("ShootClosestVisible", Mathf.Clamp(nextShootTime - Time.time, 0, 60), reloadDuration * heroParams.koefAttackSpeed);
		shootTrigger = true;
	}

	public void StopShooting()
	{
		if (!shootTrigger) return;

		CancelInvoke("ShootClosestVisible");
		shootTrigger = false;
		// Refreshes the target at once, since LookForTarget may have held on to an old one while
		// firing.
		LookForTarget();
	}

	private void ShootClosestVisible()
	{
		if (heroParams.currentEnergy >= gun.energyOneShoot)
		{
			gun.Shoot(spawnerBulletTransform);

			heroParams.currentEnergy -= gun.energyOneShoot;
			// Recorded so StartShooting and RefreshReloadDuration can resume without cutting the
			// reload short.
			SetNextShootTime(Time.time + reloadDuration);

			if (shootFX) shootFX.Play();
		}
		else
		{
			// Out of energy: the timer restarts so the next try comes when the deficit is
			// refilled. For example, cost 10, energy 4 and recovery 3/s wait 2 s.
			CancelInvoke("ShootClosestVisible");
			InvokeRepeating("ShootClosestVisible", (gun.energyOneShoot - heroParams.currentEnergy) / heroParams.energyRecoveryInSecond, reloadDuration * heroParams.koefAttackSpeed);
		}
	}

	protected void SetNextShootTime(float value)
	{
		nextShootTime = value;
	}

	//Turret rotation control function
	protected Quaternion TurretRotationTowardsTarget()
	{
		if (closestTarget != null)
		{
			targetMarker.position = new Vector3(closestTarget.position.x, 0.1f, closestTarget.position.z);
			return Quaternion.RotateTowards(turret.rotation, Quaternion.LookRotation(closestTarget.position - turret.position), turretRotationSpeed * Time.deltaTime);
		}
		else
		{
			targetMarker.position = Vector3.down;
			// With no target, the turret swings back to the hull's heading at 180° per second.
			return Quaternion.RotateTowards(turret.rotation, transform.rotation, 180 * Time.deltaTime);
		}
	}

	//Mouse position convertor
	public Vector3 ConvertToWorldPosition(Vector2 screenPosition)
	{
		Ray ray = Camera.main.ScreenPointToRay(screenPosition);
		Plane groundPlane = new Plane(new Vector3(0, 1, 0), Vector3.zero); //plane where we will calculate a position
		float distance = 0f;
		// The bool result is not checked; the point is taken along the ray at whatever distance
		// Raycast reports.
		groundPlane.Raycast(ray, out distance); 
		return ray.GetPoint(distance); //point on the plane will become a position in World Space
	}

	public void Disabled()
	{
		enabledMove = false;
	}

	public override void TakeDamage(int damage, BaseBullet bullet = null)
	{
		if (heroParams.isImmortal || currentHealth <= 0)
			return;

		// The multiplier is koefIncomeDamage minus armor, and the result is truncated and floored
		// at zero: 100 damage with koef 1 and armor 0.25 gives 75.
		damage = Mathf.Max((int)(damage * (koefIncomeDamage - heroParams.armor)), 0);

		if (GameManager.instance.enableFloatingDamage)
		{
			// The number shown is the damage after armor but before the shield soaks any.
			GameManager.instance.SpawnPlayerFloatingDamageText(transform.position, damage, false);
		}

		if (heroParams.energyShield > 0)
		{
			// The shield soaks up to its whole value: with 75 incoming and a shield of 30, the
			// shield drops to 0 and health loses 45.
			int absorbedDamage = Mathf.Clamp(damage, 0, heroParams.energyShield);

			heroParams.energyShield -= absorbedDamage;
			damage -= absorbedDamage;
		}

		currentHealth -= damage;

		if (currentHealth <= 0)
		{
			Dead();
		}

		RefreshHealthBar();
	}

	public override void Dead()
	{
		Debug.Log("HeroTank Dead");

		if (AdsManager.InterstitialAdsTimeRestored())
		{
			//Interstitial Ad Video
			Debug.Log("Interstitial");
			Heyzap.HZInterstitialAd.Show();
			AdsManager.SetInterstitialAdsRestore(360); //После смерти -> 360 секунд перезарядка для показа Ad видео.
		}

		MenuInGame menuInGame = FindObjectOfType<MenuInGame>();	// Referens
		if (menuInGame)
		{
			menuInGame.ShowGameOver();
		}

		HeroInGameUI heroInGameUI = FindObjectOfType<HeroInGameUI>(); // Referens
		if (heroInGameUI)
		{
			Destroy(heroInGameUI.gameObject);
		}

		Destroy(targetMarker.gameObject);

		DroneSquadron[] droneSquadrons = GameObject.FindObjectsOfType<DroneSquadron>();
		// Only squadrons whose owner is this tank's transform are despawned.
		foreach (DroneSquadron daroneSquadron in droneSquadrons)
		{
			if (daroneSquadron.owner == transform)
			{
				daroneSquadron.DespawnDrones();
			}
		}

		GameManager.instance.PlayerIsDestroyed();
		// Destroys the hero's parent object, so the hero must sit under a root object; base.Dead
		// still runs later in this call.
		Destroy(transform.parent.gameObject);	// Destroy hero
		GameManager.isHeroAlive = false;

		base.Dead();
	}

	private bool TryMinusOverheat()
	{
		if (heroParams.currentEnergy < gun.energyOneShoot)
			return false;

		heroParams.currentEnergy -= gun.energyOneShoot;
		return true;
	}

	private void RestoreEnergy()
	{
		if (heroParams)
		{
			// Adds the recovery rate times the physics step and caps the total at maxEnergy; 3/s
			// at a 0.02 s step adds 0.06 per call.
			heroParams.currentEnergy =
				Mathf.Min(
					heroParams.currentEnergy + (heroParams.energyRecoveryInSecond * Time.fixedDeltaTime),
					heroParams.maxEnergy	);
		}
	}

	private void RefreshHealthBar()
	{
		if (heroInGameUI)
		{
			// The cast to float comes before the division, so 30 of 120 health gives 25 percent
			// instead of integer division giving 0.
			heroInGameUI.RefreshHealth((float)currentHealth/ heroParams.health * 100);
			healthBarMat.SetInt("_hp", heroParams.health);
		}
	}

	private void RefreshEnergyBar()
	{
		if (heroInGameUI && heroParams)
		{
			heroInGameUI.RefreshOverheat(heroParams.currentEnergy / heroParams.maxEnergy * 100);
		}
	}

	public void IncCurrentHealth(float value)
	{
		// value is truncated, so 2.7 heals 2, and the result stays within 0 and max health.
		currentHealth = Mathf.Clamp(currentHealth + (int)value, 0, heroParams.health);
		RefreshHealthBar();
	}

	public int GetCurrentHealth()
	{
		return currentHealth;
	}

	public int GetMaxHealth()
	{
		return heroParams.health;
	}

	public Transform GetClosestTarget()
	{
		return closestTarget;
	}

	void OnDestroy()
	{
	}

	public void SetGun(BaseGun value)
	{
		gun = value;
		RefreshReloadDuration();
		ChangeGunModel();
	}

	private void ChangeGunModel()
	{
		gunModel.GetComponent<MeshFilter>().sharedMesh = gun.gunModel;
	}

	public void UpdateRealVelocity()
	{
		// Inside FixedUpdate, Time.deltaTime equals the fixed step, so this is speed in units per
		// second over the last physics step.
		realVelocity = (rigidBody.position - lastRbPosition) / Time.deltaTime;
		lastRbPosition = rigidBody.position;
	}

	public void RefreshReloadDuration()
	{
		// rapidFire counts only between 1 and 2: a gun reload of 1 s with attackSpeed 2 and
		// rapidFire 1.5 gives 0.33 s.
		float koefRapidFire = Mathf.Clamp(heroParams.rapidFire, 1, 2);
		reloadDuration = gun.reloadDuration / heroParams.attackSpeed / koefRapidFire;

		// A live shooting timer is restarted so the new interval takes effect, with the remaining
		// wait shortened by the rapid fire factor.
		if(IsInvoking("ShootClosestVisible"))
		{ // if is shooting
			CancelInvoke("ShootClosestVisible");
			InvokeRepeating("ShootClosestVisible", Mathf.Clamp((GameManager.instance.hero.nextShootTime - Time.time) / koefRapidFire, 0, 60), reloadDuration);
		}
	}
}
