/*
 * A wall that uses tank health. As health falls below three quarters, half and a quarter of its
 * starting value, it swaps to progressively more damaged meshes. On death it is simply destroyed.
 */
using UnityEngine;

public class DestroyableWall : BaseTank
{
    private int threeQuartersHealth;
    private int halfHealth;
    private int quarterHealth;

    [SerializeField] private MeshFilter mf;
    [SerializeField] private Mesh[] meshes;

    private void Start()
    {
        // Thresholds come from currentHealth at Start and are truncated. For example, 100 gives
        // 75, 50 and 25.
        threeQuartersHealth = (int)(currentHealth * 0.75);
        halfHealth = (int)(currentHealth * 0.5);
        quarterHealth = (int)(currentHealth * 0.25);
    }

    public override void TakeDamage(int damage, BaseBullet bullet = null)
    {
        base.TakeDamage(damage);

        // The lowest threshold is checked first, so the most damaged mesh that applies wins.
        if (currentHealth < quarterHealth)
        {
            mf.sharedMesh = meshes[2];
        }
        else if (currentHealth < halfHealth)
        {
            mf.sharedMesh = meshes[1];
        }
        else if (currentHealth < threeQuartersHealth)
        {
            mf.sharedMesh = meshes[0];
        }
    }

    public override void Dead()
    {
        Destroy(gameObject);
    }
}
