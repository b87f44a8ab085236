/*
 * Instant hitscan shot: Start casts once against rayHitLayer to find where the beam stops, draws
 * the beam to that length, damages every BaseTank on the enemy layer along it and removes the
 * object half a second later.
 */
using UnityEngine;

public class GaussBullet : BaseBullet
{
    public LineRenderer lineRenderer;
    public LayerMask rayHitLayer;

    private void Start()
    {
        RaycastHit hit;
        if(Physics.Raycast(m_rb.position, transform.forward, out hit, radiusAttack, rayHitLayer, QueryTriggerInteraction.Ignore))
        {
            // radiusAttack is cut to the hit distance, so with a wall 7 units away, enemies behind
            // it fall outside the second cast.
            radiusAttack = (hit.point - m_rb.position).magnitude;
            Instantiate(explosionFX, hit.point, transform.rotation);
        }

        lineRenderer.SetPosition(1, new Vector3(0,0,radiusAttack));
        RaycastHit[] hits = Physics.RaycastAll(m_rb.position, transform.forward, radiusAttack, GameManager.enemyLayer, QueryTriggerInteraction.Ignore);
        foreach (var col in hits)
        {
            BaseTank bt = col.transform.GetComponent<BaseTank>();
            if(bt != null)
            {
                bt.TakeDamage(this.damage, null);
                Instantiate(explosionFX, col.point, transform.rotation);
            }
            else
            {
                Debug.LogWarning("wtf i just hitted?", col.collider);
            }
        }
        Destroy(this.gameObject, 0.5f);
    }
}
