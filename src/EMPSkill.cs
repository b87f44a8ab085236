/*
 * Emits a pulse around the caster and plays a burst effect. Each enemy within radius gets the emp
 * status for duration, with an electrified effect attached. Enemy homing missiles in range have
 * their engines disabled.
 */
using UnityEngine;

public class EMPSkill : BaseSkill
{
	public int radius = 10;
    public float duration = 5f;

    public override void SkillMain(Vector3 vec)
    {
        Debug.Log("GameManager.instance.enemies count = " + GameManager.instance.enemies.Count);
        var mainFX = Instantiate(GameManager.instance.empMainFX, transform.position, Quaternion.identity);
        // The default radius of 10 keeps the prefab's own scale; any other radius sets a uniform
        // scale equal to the radius.
        if(radius != 10)
            mainFX.localScale = new Vector3(radius, radius, radius);
        Destroy( mainFX.gameObject, 3);

        Collider[] hits = Physics.OverlapSphere(transform.position, radius, GameManager.enemyLayer);
        foreach (Collider hit in hits)
        {
            EnemyTank enemy = hit.gameObject.GetComponent<EnemyTank>();
            enemy.AddStatusEffect(duration, EnemyTank.StatusEffect.emp);
            var effect = Instantiate(GameManager.instance.empElectrizedFX, hit.transform);
            var main = effect.main;
            // Matches the particle duration to the status effect and destroys the effect object
            // when it ends.
            main.duration = duration;
            effect.Play();
            Destroy(effect.gameObject, duration);
        }

        Collider[] bullets = Physics.OverlapSphere(transform.position, radius, GameManager.enemyBullets);
        foreach (var bullet in bullets)
        {
            EnemyHomingMissile missile = bullet.gameObject.GetComponent<EnemyHomingMissile>();
            if (missile != null)
            {
                missile.DisableEngine();
            }
        }
    }
}
