/*
 * Each frame, sends the NavMeshAgent toward the target's current position.
 */
using UnityEngine;
using UnityEngine.AI;

public class NavMeshTestMove : MonoBehaviour
{
	public Transform target;

	private NavMeshAgent agent;

	private void Start()
	{
		agent = GetComponent<NavMeshAgent>();
	}

	private void Update()
	{
		agent.SetDestination(target.position);
	}
}
