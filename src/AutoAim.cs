/*
 * Finds the nearest enemy-layer or hero-layer collider around this tank that a raycast can reach
 * unblocked.
 */
using UnityEngine;

public abstract class AutoAim : BaseTank {
	[HideInInspector]	public Transform targetMarker;
	[Header("AutoAim values")]
	public int autoAimRadius = 20;
	public float targetRefreshRate = 0.3f;
	public LayerMask maskAutoAimRaycast;

	public Transform FindClosesVisible(float radius, bool hero = false)
	{
		Collider[] targets;
		if(!hero)
		{
			targets = Physics.OverlapSphere(transform.position, radius, GameManager.enemyLayer);
		}
		else
		{
			targets = Physics.OverlapSphere(transform.position, radius, GameManager.heroLayer);
		}

		Transform closest = null;

		// A collider becomes the pick only when it is nearer than the last one and a ray cast
		// from height 1 along the offset, limited to radius and the raycast mask, hits that
		// collider first.
		if(targets.Length > 0)
		{
			float dist = Mathf.Infinity;
			foreach(Collider t in targets)
			{
				Vector3 distVec = t.transform.position - transform.position;
				float newDist = distVec.sqrMagnitude; 
				if(newDist < dist)
				{
					RaycastHit rayHit;
					Physics.Raycast(new Vector3(transform.position.x,1,transform.position.z), distVec, out rayHit, radius, maskAutoAimRaycast);
					if(rayHit.transform == t.transform)
					{
						closest = t.transform;
						dist = newDist; 
					}
				}
			}
		}
		return closest;
	}
}
