using UnityEngine;

public class DestroyableWall : BaseTank
{
    private int health1;
    private int health2;
    private int health3;

    [SerializeField] private MeshFilter mf;
    [SerializeField] private Mesh[] meshes;

    private void Start()
    {
        health1 = (int)(currentHealth * 0.75);
        health2 = (int)(currentHealth * 0.5);
        health3 = (int)(currentHealth * 0.25);
    }

    public override void TakeDamage(int damage, BaseBullet bullet = null)
    {
        base.TakeDamage(damage);

        if (currentHealth < health3)
        {
            mf.sharedMesh = meshes[2];
        }
        else if (currentHealth < health2)
        {
            mf.sharedMesh = meshes[1];
        }
        else if (currentHealth < health1)
        {
            mf.sharedMesh = meshes[0];
        }
    }

    public override void Dead()
    {
        Destroy(gameObject);
    }
}
