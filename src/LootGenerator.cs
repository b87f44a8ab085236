/*
 * Rolls each loot entry on its own and spawns its item one unit away, in a random direction on the
 * XZ plane.
 */
using UnityEngine;

public class LootGenerator : MonoBehaviour {

    [System.Serializable]
    public class LootList {
        public Transform item;
        [Range(0, 1)]
        public float probability;
    }

    public LootList[] lootList;
    
    public void DropLoot() {
        foreach (LootList loot in lootList) {
            // Zero is excluded explicitly because Random.value can return 0, which would otherwise
            // pass the comparison.
            if (loot.probability != 0 && loot.probability >= Random.value) {
                Vector2 dir = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)).normalized;
                Instantiate(loot.item, new Vector3(transform.position.x + dir.x, transform.position.y, transform.position.z + dir.y), Quaternion.identity);
            }
        }
    }
}
