/*
 * Hides the hero for timeDuration. It speeds the hero up, moves it to the Invisible layer and
 * spawns a decoy clone carrying the hero's meshes and texture. enemyTarget is pointed at the
 * decoy. DisableInvisibility restores the target, the Hero layer and the speed.
 */
using UnityEngine;

public class InvisibilitySkill : BaseSkill
{
    public FakeHeroTank clonePrefab;
    private FakeHeroTank fakeHero;
    private MeshFilter heroBaseMesh;
    private MeshFilter heroTurretMesh;
    public float timeDuration = 6f;
    public float moveSpeedMultiplier = 1.25f;

    /// <summary>
    /// Caches the hero's hull and turret mesh filters so the decoy can copy them, which needs a
    /// BaseTank on this object.
    /// </summary>
    private void Start()
    {
        heroTurretMesh = GetComponent<BaseTank>().turret.GetComponentInChildren<MeshFilter>();
        heroBaseMesh = GetComponent<BaseTank>().GetComponentInChildren<MeshFilter>();
    }

    public override void SkillMain(Vector3 vec)
    {
        GameManager.instance.hero.heroParams.moveSpeed *= moveSpeedMultiplier;
        GameManager.instance.hero.gameObject.layer = LayerMask.NameToLayer("Invisible");
   
        fakeHero = Instantiate(clonePrefab, transform.position, transform.rotation);
        fakeHero.duration = timeDuration;
        fakeHero.turretModelMesh.sharedMesh = heroTurretMesh.sharedMesh;
        // Renderer.material returns a per-renderer copy. That copy gets the hero's texture and is
        // then shared with the decoy hull, so both halves match.
        var turretMat = fakeHero.turretModelMesh.transform.GetComponent<MeshRenderer>().material;
        turretMat.mainTexture = GameManager.instance.hero.initialMat.mainTexture;
        fakeHero.turretModelMesh.transform.localPosition = heroTurretMesh.transform.localPosition;
        fakeHero.baseModelMesh.sharedMesh = heroBaseMesh.sharedMesh;
        fakeHero.baseModelMesh.transform.GetComponent<MeshRenderer>().sharedMaterial = turretMat;
        // enemyTarget stays on the decoy until DisableInvisibility sets it back to the hero.
        GameManager.instance.enemyTarget = fakeHero;
        Invoke("DisableInvisibility", timeDuration);

        if (GameManager.instance && GameManager.instance.hero)
        {
            GameManager.instance.hero.ReplaceTankMaterialWithTimer(GameManager.instance.invisibilityMat, timeDuration);
        }
    }

    private void DisableInvisibility()
    {
        GameManager.instance.enemyTarget = GameManager.instance.hero;
        GameManager.instance.hero.gameObject.layer = LayerMask.NameToLayer("Hero");
        // Multiplying by 1/1.25 = 0.8 returns the speed to its value before the cast.
        GameManager.instance.hero.heroParams.moveSpeed *= (1/moveSpeedMultiplier);
    }
}
