/*
 * Shared health, damage and death handling for tanks, plus timed effects: burning damage over
 * time, material swaps undone after a delay and particle effects stopped after a delay. Every
 * damage source, including the burn ticks, goes through TakeDamage, which calls Dead once health
 * reaches zero. GetMeshRenders must run before any material swap, because the swaps act on the
 * renderer set it fills.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public abstract class BaseTank : MonoBehaviour
{
    public bool isHero;
    [Header("Component links")]
    public Transform turret;

    [Header("Component links")]
    public Transform spawnerBulletTransform;
    public ParticleSystem shootFX;
    public Animator baseAnimator;
    public GameObject deathEffect;

    public int currentHealth = 1;
    public float turretRotationSpeed = 360f;
    public float koefIncomeDamage = 1f;

    private HashSet<MeshRenderer> meshRends = new HashSet<MeshRenderer>();
    [HideInInspector]
    public Material initialMat;
    [HideInInspector]
    public bool fireDoT;
    [HideInInspector]
    public float fireDoTEndTime;

    public void AddDoT(int _damage, float _duration, float _interval)
    { StartCoroutine(DoTDamage(_damage, _duration, _interval)); }

    private IEnumerator DoTDamage(int damage, float duration, float interval)
    {
        // Each call moves the end time to now plus duration, but only the first call starts the
        // loop. Later calls just extend the burn, which keeps the first call's damage and
        // interval.
        fireDoTEndTime = Time.time + duration;
        if (!fireDoT)
        {
            fireDoT = true;
            ParticleSystem dotFX = Instantiate(GameManager.instance.tankFireFX, this.transform);
            while (Time.time < fireDoTEndTime)
            {
                TakeDamage(damage);
                yield return new WaitForSeconds(interval);
            }
            fireDoT = false;
            dotFX.Stop(true);
            Destroy(dotFX.gameObject, 3f);
        }
    }
    public virtual void TakeDamage(int damage, BaseBullet bullet = null)
    {
        // This guard stops a second Dead call on an already dead tank.
        if (currentHealth <= 0)
        {
            return;
        }
        if (GameManager.instance.enableFloatingDamage)
        {
            // Shows the raw damage, before koefIncomeDamage is applied.
            GameManager.instance.SpawnFloatingDamageText(transform.position, damage, false);
        }
        // The result is truncated: 10 × 0.75 gives 7.
        currentHealth -= (int)(damage * koefIncomeDamage);

        if (currentHealth <= 0)
        {
            Dead();
        }
    }
    public virtual void Dead()
    {
        if (deathEffect)
        {
            // The effect is placed at ground height, and its scrap pieces copy the hull and turret
            // rotations.
            GameObject deathEffectInstance = Instantiate(deathEffect, new Vector3(transform.position.x, 0, transform.position.z), Quaternion.identity);
            TankScrapGenerator scrapGenerator = deathEffectInstance.GetComponent<TankScrapGenerator>();
            if (scrapGenerator != null)
            {
                scrapGenerator.tankBase.transform.rotation = this.transform.rotation;
                scrapGenerator.turret.transform.rotation = turret.rotation;
            }
        }
        TrailRenderer[] trailRenderers = GetComponentsInChildren<TrailRenderer>();
        for (int i = 0; i < trailRenderers.Length; i++)
        {
            // Trails are detached so they fade out after the tank is destroyed.
            trailRenderers[i].transform.SetParent(null);
            trailRenderers[i].autodestruct = true;
        }
        Destroy(gameObject);
    }
    public void GetMeshRenders()
    {
        MeshRenderer[] meshRenderes = GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < meshRenderes.Length; i++)
        {
            meshRends.Add(meshRenderes[i]);
        }
        if (isHero == true)
        {
            MeshRenderer[] turretMesh = turret.GetComponentsInChildren<MeshRenderer>();
            for (int i = 0; i < turretMesh.Length; i++)
            {
                meshRends.Add(turretMesh[i]);
            }
        }
        // Takes the material of whichever renderer the set enumerates first. LINQ First throws if
        // no renderers were found.
        initialMat = meshRends.First().sharedMaterial;
    }
    public void ReplaceTankMaterial(Material material)
    {
        foreach (MeshRenderer mesh in meshRends)
        {
            mesh.sharedMaterial = material;
        }
    }
    public void ReplaceTankMaterialWithTimer(Material material, float time)
    {
        ReplaceTankMaterial(material);
        StartCoroutine(ResetMaterialToDefault(material, time));
    }
    private IEnumerator ResetMaterialToDefault(Material material, float time)
    {
        yield return new WaitForSeconds(time);
        foreach (MeshRenderer mesh in meshRends)
        {
            // Restores only renderers still showing this material, so a newer swap is not undone.
            if (mesh.sharedMaterial == material)
                mesh.sharedMaterial = this.initialMat;
        }
    }
    public void AddFXWithTimer(ParticleSystem psPrefab, Transform parent, float time)
    {
        ParticleSystem ps = Instantiate(psPrefab, parent);
        StartCoroutine(DisableFXAtTime(ps, time));
    }
    private IEnumerator DisableFXAtTime(ParticleSystem ps, float time)
    {
        yield return new WaitForSeconds(time);
        ps.Stop();
        // Destroys the effect 3 seconds after stopping it, so live particles can finish.
        Destroy(ps.gameObject, 3f);
    }
}
