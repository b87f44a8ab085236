/*
 * Bullet moved directly each frame at startSpeed units per second, toward the transform given to
 * SetTarget or straight forward when none is set, always keeping its current height.
 */
using UnityEngine;

public class TargetBullet : BaseBullet
{
    private Transform target;

    private void Start()
    {

    }

    public void SetTarget(Transform t)
    {
        target = t;
    }

    private void Update()
    {
        Vector3 moveToPos;
        if (target)
        {
            moveToPos = Vector3.MoveTowards(transform.position, target.transform.position, startSpeed * Time.deltaTime);
        }
        else
        {
            moveToPos = transform.position + transform.forward * startSpeed * Time.deltaTime;
        }
        moveToPos.y = transform.position.y;
        transform.position = moveToPos;
    }
}
