/*
 * Bullet that flies straight at startSpeed for radiusAttack / startSpeed seconds, then gets a
 * constant downward force of 5 each physics step, and is removed after 30 seconds.
 */
using UnityEngine;

public class GravityBullet : BaseBullet
{
    bool gravity;

    void Start()
    {
        m_rb.velocity = transform.forward * startSpeed;
        Invoke("EnableGravity", radiusAttack / startSpeed);
        Destroy(this.gameObject, 30f);
    }

    void FixedUpdate()
    {
        if (gravity)
        {
            m_rb.AddForce(new Vector3(0, -5, 0));
        }
    }

    void EnableGravity()
    {
        gravity = true;
    }
}
