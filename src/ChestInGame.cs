/*
 * Runs a chest sequence. After idleDuration it triggers the Open animation, and 0.7 seconds later
 * it scatters gold piles. The chest is destroyed destroyAfterOpenDuration seconds after opening.
 */
using UnityEngine;
using UnityEngine.AI;

public class ChestInGame : MonoBehaviour
{
    public Animator animatorChest;
    public GameObject goldPilePrefab;

    public float idleDuration = 2f;
    public float destroyAfterOpenDuration = 3f;

    void Start()
    {
        Invoke("Open", idleDuration);
    }

    private void Open()
    {
        animatorChest.SetTrigger("Open");
        Invoke("DropGold", 0.7f);
        Destroy(gameObject, destroyAfterOpenDuration);
    }

    private void DropGold()
    {
        for (int i = 0; i < 6; i++)
        {
            NavMeshHit hit;
            // Six piles are placed 60° apart, each with -15 to 14 degrees of jitter, 2–3 units
            // out, and snapped to the NavMesh within 1 unit. A failed sample skips that pile. Each
            // pile is destroyed after 6 seconds.
            if (NavMesh.SamplePosition(transform.position + (Quaternion.AngleAxis(60 * i + Random.Range(-15, 15), Vector3.up) * Vector3.right * Random.Range(2f, 3f)), out hit, 1, NavMesh.AllAreas))
            {
                Destroy(Instantiate(goldPilePrefab, hit.position, Quaternion.Euler(0, Random.Range(0, 360), 0)), 6);
            }
        }
    }
}
