/*
 * Lays countMines mines in a fan behind the caster. Each mine is snapped to the navigation mesh,
 * flattened to height zero, nudged away from any mine at almost the same spot and turned to face
 * away from the caster. For the hero, behind means opposite its velocity, or its rear when it
 * stands still; an enemy tank always uses its rear. Both branches follow the same placement steps.
 */
using UnityEngine;
using UnityEngine.AI;

public class MineSkill : BaseSkill
{
    public Mine minePrefab;

    public int countMines = 3;

    private float radius = 2.5f;

    public override void SkillMain(Vector3 vec)
    {
        if (!isEnemy)//hero
        {
            // A zero velocity normalizes to zero, which triggers the fallback to the hull's rear
            // direction.
            Vector3 heroMoveDirection = -GameManager.instance.hero.rigidBody.velocity.normalized;
            if (heroMoveDirection == Vector3.zero)
                heroMoveDirection = -GameManager.instance.hero.transform.forward;

            Vector3 heroPosition = GameManager.instance.hero.rigidBody.position;
            Vector3[] minePositions = new Vector3[countMines];

            // Centers the 30-degree spaced fan on the rear direction. With 3 mines this value is
            // 30, giving angles of -30, 0 and 30; with 2 mines it is 15, giving -15 and 15.
            float initialPositionInSector = countMines / 2f * 30 - 15;
            for (int i = 0; i < countMines; i++)
            {
                // Each candidate lies radius (2.5) units from the caster, turned about the
                // vertical axis.
                Vector3 mineTryPosition = heroPosition + (Quaternion.AngleAxis(30 * i - initialPositionInSector, Vector3.up) * (heroMoveDirection * radius));
                NavMeshHit hit;
                // If no navigation mesh point lies within 3 units, the unsnapped candidate is
                // kept.
                if (NavMesh.SamplePosition(mineTryPosition, out hit, 3f, -1))
                {
                    mineTryPosition = hit.position;
                }
                minePositions[i] = new Vector3(mineTryPosition.x, 0, mineTryPosition.z);
            }
            for (int j = 0; j < countMines; j++)
            {
                for (int k = 0; k < countMines; k++)
                {
                    if (j != k)
                    {
                        // Mines closer than about 0.32 units (squared distance 0.1) count as
                        // overlapping. Mine j is then moved one unit back along the caster's
                        // movement direction, plus up to half a unit of random jitter on each
                        // horizontal axis.
                        if ((minePositions[j] - minePositions[k]).sqrMagnitude < 0.1f)
                        {
                            minePositions[j] += -heroMoveDirection + new Vector3(Random.Range(-0.5f, 0.5f), 0, Random.Range(-0.5f, 0.5f));
                        }
                    }
                }
                // Each mine is placed right after its own checks, so a later shift of another mine
                // does not move it.
                Instantiate<Mine>(minePrefab, minePositions[j], Quaternion.LookRotation(minePositions[j] - heroPosition));
            }
        }
        else//enemy tank
        {
            // Enemy tanks always lay mines behind their facing and ignore velocity.
            Vector3 enemyTankMoveDirection = -gameObject.transform.forward;
            Vector3 enemyTankPosition = gameObject.transform.position;
            Vector3[] minePositions = new Vector3[countMines];
            float initialPositionInSector = countMines / 2f * 30 - 15;
            for (int i = 0; i < countMines; i++)
            {
                Vector3 mineTryPosition = enemyTankPosition + (Quaternion.AngleAxis(30 * i - initialPositionInSector, Vector3.up) * (enemyTankMoveDirection * radius));
                NavMeshHit hit;
                if (NavMesh.SamplePosition(mineTryPosition, out hit, 3f, -1))
                {
                    mineTryPosition = hit.position;
                }
                minePositions[i] = new Vector3(mineTryPosition.x, 0, mineTryPosition.z);
            }
            for (int j = 0; j < countMines; j++)
            {
                for (int k = 0; k < countMines; k++)
                {
                    if (j != k)
                    {
                        if ((minePositions[j] - minePositions[k]).sqrMagnitude < 0.1f)
                        {
                            minePositions[j] += -enemyTankMoveDirection + new Vector3(Random.Range(-0.5f, 0.5f), 0, Random.Range(-0.5f, 0.5f));
                        }
                    }
                }
                Instantiate<Mine>(minePrefab, minePositions[j], Quaternion.LookRotation(minePositions[j] - enemyTankPosition));
            }
        }
    }
}
