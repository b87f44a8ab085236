/*
 * Destroys its own GameObject `time` seconds after Start, one second by default.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour
{
    public float time = 1;

    private void Start()
    {
        Destroy(gameObject, time);
    }
}
