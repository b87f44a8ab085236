/*
 * Forces world rotation to identity every frame, whatever the parent does.
 */
using UnityEngine;

public class ResetRotation : MonoBehaviour {
    // Update is called once per frame
    void Update () {
        transform.rotation = Quaternion.identity;
    }
}
