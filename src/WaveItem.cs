using UnityEngine;

public class WaveItem : MonoBehaviour {

    [System.Serializable]
    public class MyClass {
        public int id;

        public string name;
        public Sprite sprite;
    }

    public MyClass[] enemies;
}
