using System.Collections.Generic;
using UnityEngine;

public class ChieldScaleRandomizier : MonoBehaviour
{
    public Vector3 defaultScale = Vector3.one;
    public Vector2 range = new Vector2(1f, 1.3f);
    Vector3 grid = new Vector3(2.5f, 0f, 3f);

    public  void Randomize()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).localScale = defaultScale * Random.Range(range.x, range.y);
        }
    }

    public void AlignToGrid()
    {
        HashSet<Vector3> hs = new HashSet<Vector3>();
        HashSet<GameObject> listOfObjects = new HashSet<GameObject>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Vector3 pos = transform.GetChild(i).position;
            int a = Mathf.RoundToInt(pos.x / grid.x);
            int b = Mathf.CeilToInt(pos.z / grid.z);
            Vector3 v3 = new Vector3(a * grid.x + Mathf.Abs(b) % 5 * 0.5f, pos.y, b * grid.z + Mathf.Abs(a) % 3);
            if (hs.Add(v3))
            {
                transform.GetChild(i).position = v3;
            } else
            {
                listOfObjects.Add(transform.GetChild(i).gameObject);
            }
        }
        foreach (GameObject obj in listOfObjects)
        {
            DestroyImmediate(obj);
        }
    }
}
