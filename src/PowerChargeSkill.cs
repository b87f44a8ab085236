/*
 * Dashes a tank forward in a straight line at a fixed speed. It moves the hero, or, when isEnemy
 * is set, the object that carries this skill. SkillMain picks the end point: chargeDistance ahead,
 * or the point where a sphere cast first meets an obstacle. It then starts a coroutine that sets a
 * Rigidbody's velocity every physics step until a stop time of distance divided by speed. During
 * the dash the collider is off and a PowerChargeEjector child is given the stop time.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Умение устремления вперед, прочь от навигации NavMesh Aggent
/// </summary>
public class PowerChargeSkill : BaseSkill
{
	public int damage;
	public int stunDuration;
	/// <summary>
	/// Dash speed in units per second; a chargeDistance of 10 gives a dash of 0.5 s.
	/// </summary>
	private float speed = 20f;
	public float chargeDistance;
	public PowerChargeEjector ejectorPrefab;
	public LayerMask obstacles;

	private Rigidbody rb;

    [HideInInspector]
    public bool dropMines;

    public override void SkillMain (Vector3 direction)
	{
		if (!isEnemy)
		{
			var point = GameManager.instance.hero.rigidBody.position + direction.normalized * chargeDistance;
			// The cast starts one unit behind the hero with radius 0.7, so an obstacle already
			// touching the hero is still found, and its hit point replaces the target.
			if (Physics.SphereCast(GameManager.instance.hero.rigidBody.position - direction.normalized, .7f, direction, out var hit, chargeDistance, (int) obstacles))
			{
				point = hit.point;
			}

			StartCoroutine(MoveHero(point));
		}
		else
		{
			// A Rigidbody is added only for the dash; MoveEnemy destroys it when the dash ends.
			rb = gameObject.AddComponent<Rigidbody>();
            print(direction.normalized);
			var point = transform.position + direction.normalized * chargeDistance;
			
			if (Physics.SphereCast(rb.position - direction.normalized, .7f, direction, out var hit, chargeDistance, (int) obstacles))
			{
				point = hit.point;
			}

			StartCoroutine(MoveEnemy(point));
		}
	}

	private IEnumerator MoveEnemy(Vector3 worldPoint)
	{
		dropMines = false;
		var col = gameObject.GetComponent<Collider>();
		// The enemy's velocity points at the hero's current position, while worldPoint only
		// decides how long the dash lasts.
		var direction = GameManager.instance.hero.transform.position - rb.position;
		col.enabled = false;
		var velocity = direction.normalized * speed;
		rb.rotation = Quaternion.LookRotation(direction);
		yield return new WaitForFixedUpdate();
		// Measured after one physics step; for example, 8 units away at speed 20 gives a 0.4 s
		// dash.
		var stopTime = Time.time + (worldPoint - rb.position).magnitude / speed;
		var ejector = Instantiate(ejectorPrefab, transform);
		print(velocity);
		ejector.duration = stunDuration;
		ejector.stopTime = stopTime;
		while (Time.time <= stopTime)
		{
			// Set again every physics step, so the body keeps this exact velocity until stopTime.
			rb.velocity = velocity;
			yield return new WaitForFixedUpdate();
		}
		Destroy(rb);
		Destroy(ejector.gameObject);
		col.enabled = true;
		// dropMines is false for the whole dash and becomes true once it ends.
		dropMines = true;
	}
	
	private IEnumerator MoveHero(Vector3 worldPoint)
	{
		var col = GameManager.instance.hero.GetComponent<Collider>();
		var direction = worldPoint - GameManager.instance.hero.rigidBody.position;
		// Hero input stays off for the dash and comes back one physics step after the collider is
		// enabled again.
		GameManager.instance.hero.enabledMove = false;
		GameManager.instance.hero.enabledAttack = false;
		col.enabled = false;
		GameManager.instance.hero.rigidBody.rotation = Quaternion.LookRotation(direction);
		yield return new WaitForFixedUpdate();
		var stopTime = Time.time + direction.magnitude / speed;
		var ejector = Instantiate(ejectorPrefab, transform);
		ejector.damage = GameManager.instance.hero.heroParams.CalculateDamage(damage);
		ejector.duration = stunDuration;
		ejector.stopTime = stopTime;
		var velocity = direction.normalized * speed;
		while (Time.time <= stopTime)
		{
			GameManager.instance.hero.rigidBody.velocity = velocity;
			yield return new WaitForFixedUpdate();
		}

		// At the end the velocity is reduced to unit length (speed 1), not to zero.
		GameManager.instance.hero.rigidBody.velocity = GameManager.instance.hero.rigidBody.velocity.normalized;
		Destroy(ejector.gameObject);
		col.enabled = true;
		yield return new WaitForFixedUpdate();
		GameManager.instance.hero.enabledMove = true;
		GameManager.instance.hero.enabledAttack = true;
	}
}
