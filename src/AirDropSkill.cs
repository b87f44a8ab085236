/*
 * Drops dropBoxesCount boxes at random points on the navigation mesh within about 20 units of the
 * caster, with their height flattened to zero.
 */
using UnityEngine;
using UnityEngine.AI;

public class AirDropSkill : BaseSkill
{
    public Transform dropBox;
    public int dropBoxesCount;

    public override void SkillMain(Vector3 direction)
    {
        for (int n = 0; n < dropBoxesCount; n++)
        {
            // Makes up to ten attempts per box, and the search distance grows with i, starting at
            // 0. If all attempts fail, that box is skipped.
            for (int i = 0; i < 10; i++)
            {
                NavMeshHit hit;
                if (NavMesh.SamplePosition(this.transform.position + UnityEngine.Random.insideUnitSphere * 20, out hit, i, -1))
                {
                    var pos = new Vector3(hit.position.x, 0, hit.position.z);
                    Instantiate<Transform>(dropBox, pos, Quaternion.identity);
                    break;
                }
            }
        }
    }
}
