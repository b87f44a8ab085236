/*
 * Helpers for arranging child objects. Randomize scales each child by defaultScale times a random
 * factor within range. AlignToGrid snaps each child to a staggered grid cell and removes any child
 * whose cell is already taken.
 */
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
        HashSet<Vector3> occupiedCells = new HashSet<Vector3>();
        HashSet<GameObject> duplicates = new HashSet<GameObject>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Vector3 pos = transform.GetChild(i).position;
            int column = Mathf.RoundToInt(pos.x / grid.x);
            int row = Mathf.CeilToInt(pos.z / grid.z);
            // Example: a child at (5.2, 0, 4) gives column round(2.08) = 2 and row ceil(1.33) = 2.
            // Its cell is (5 + 2%5·0.5, 0, 6 + 2%3) = (6, 0, 8). The cell keeps the child's y, so
            // children at different heights never collide.
            Vector3 cellPosition = new Vector3(column * grid.x + Mathf.Abs(row) % 5 * 0.5f, pos.y, row * grid.z + Mathf.Abs(column) % 3);
            if (occupiedCells.Add(cellPosition))
            {
                transform.GetChild(i).position = cellPosition;
            } else
            {
                duplicates.Add(transform.GetChild(i).gameObject);
            }
        }
        // Removal waits until after the index loop, because destroying during it would shift the
        // child indexes.
        foreach (GameObject duplicate in duplicates)
        {
            DestroyImmediate(duplicate);
        }
    }
}
