/*
 * On trigger contact with an object tagged Enemy, it applies the emp status and direct damage and
 * attaches an electrified effect for duration seconds. Its material's _Alpha texture offset rises
 * from -1 to 0 after Start, holds until shortly before stopTime, then falls back to -1. damage,
 * duration and stopTime are hidden from the inspector, so they are set from code.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PowerChargeEjector : MonoBehaviour
{
    [HideInInspector]
    public int damage;
    [HideInInspector]
    public int duration;
    /// <summary>
    /// Compared with Time.time, so it is an absolute end time, not a length.
    /// </summary>
    [HideInInspector]
    public float stopTime;
    private Material fxMat;

    // Use this for initialization
    void Start()
    {
        // Renderer.material gives a per-object copy, so animating its offset leaves other users of
        // the material unchanged.
        fxMat = GetComponent<MeshRenderer>().material;
        StartCoroutine(FXGrow());
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Enemy")
        {
            EnemyTank enemy = other.gameObject.GetComponent<EnemyTank>();
            enemy.AddStatusEffect(duration, EnemyTank.StatusEffect.emp);
            enemy.TakeDamage(damage, null);
            var effect = Instantiate(GameManager.instance.empElectrizedFX, enemy.transform);
            var main = effect.main;
            main.duration = duration;
            effect.Play();
            Destroy(effect.gameObject, (float)duration);
        }
    }

    IEnumerator FXGrow()
    {
        float offset = -1;
        fxMat.SetTextureOffset("_Alpha", new Vector2(0, offset));

        while (fxMat.GetTextureOffset("_Alpha").y<0)
        {         
            // At 5 units per second the reveal from -1 to 0 takes about 0.2 s, and the set after
            // the loop snaps any overshoot back to 0.
            offset += Time.deltaTime * 5;
            fxMat.SetTextureOffset("_Alpha", new Vector2(0, offset));
            yield return new WaitForEndOfFrame();
        }
        fxMat.SetTextureOffset("_Alpha", new Vector2(0, 0));

        // Waits until 0.1 s before stopTime, counted from the current Time.time.
        yield return new WaitForSeconds(stopTime - Time.time - 0.1f);

        while (fxMat.GetTextureOffset("_Alpha").y > -1)
        {
            offset -= Time.deltaTime * 5;
            fxMat.SetTextureOffset("_Alpha", new Vector2(0, offset));
            yield return new WaitForEndOfFrame();
        }
    }

    private void OnDestroy()
    {
        // Resets the copied material's offset when this object is destroyed.
        fxMat.SetTextureOffset("_Alpha", new Vector2(0, 0));
    }
}
