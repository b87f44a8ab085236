/*
 * Holds an inspector-editable array of enemy entries, each with an id, name and sprite.
 */
using UnityEngine;

public class WaveItem : MonoBehaviour {

    [System.Serializable]
    public class EnemyItem {
        public int id;

        public string name;
        public Sprite sprite;
    }

    public EnemyItem[] enemies;
}
