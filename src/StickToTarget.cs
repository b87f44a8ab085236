using UnityEngine;

public class StickToTarget : MonoBehaviour
{
    public Transform target;

    // LateUpdate is called once per frame
    void LateUpdate()
    {
        if (target)
        {
            transform.position = target.position;
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
