/*
 * Projectile that slides toward the hero in the horizontal plane at startSpeed units per second,
 * keeping its height, and lives at most lifeDuration seconds. It damages an Enemy or Hero it
 * collides with, and any collision removes it.
 */
using UnityEngine;

public class BulletTarget : BaseBullet
{
    Transform target;
    private Vector3 finishPosition;

    public float maxHeight = 4f;
    public float lifeDuration = 5f;

    void Start()
    {
        target = null;
        Destroy(gameObject, lifeDuration);
    }

    void Update()
    {
        // This code moves it only once a target is known; until then FindTarget is retried every
        // frame.
        if (target)
        {
            Vector3 moveToPos = Vector3.MoveTowards(transform.position, target.transform.position, startSpeed * Time.deltaTime);
            moveToPos.y = transform.position.y;
            transform.position = moveToPos;
        }
        else
        {
            FindTarget();
        }
    }

    void FindTarget()
    {
        // Bullets on the BulletHero layer never pick a target here.
        if (gameObject.layer == LayerMask.NameToLayer("BulletHero"))
        {
        }
        else if (GameManager.instance && GameManager.instance.hero)
        {
            target = GameManager.instance.hero.transform;
        }
    }

    public void Shoot()
    {
        FindTarget();
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Enemy" || collision.gameObject.tag == "Hero")
        {
            BaseTank bt = collision.gameObject.GetComponent<BaseTank>();
            bt.TakeDamage(damage, this);
            Destroy(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }
}
