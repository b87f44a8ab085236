/*
 * Holds one public Transform reference set in the inspector, and has no behaviour of its own.
 */
using UnityEngine;

public class PointHeadConnect : MonoBehaviour
{
	public Transform point;
}
