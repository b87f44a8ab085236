/*
 * Builds a quad mesh and, whenever lineEnd moves relative to this object, reshapes it into a strip
 * 2*halfWidht wide from the local origin to that point, turned toward a fixed view direction.
 */
using UnityEngine;


[RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
public class MeshLineCreator : MonoBehaviour {

    private Vector3 lastLineEnd;
    private Vector3 localLineEnd;
    private Vector3 camVect;
    private Mesh mesh;

    public Vector3 lineEnd = new Vector3(1, 0, 0);
    public float halfWidht = 0.5f;


	// Use this for initialization
	void Start () {
        // The strip's sideways offset is perpendicular to both this direction and the line.
        camVect = Quaternion.Euler(55, 0, 0) * Vector3.forward;
        mesh = GetComponent<MeshFilter>().mesh;
        mesh.Clear();
        mesh.vertices = new Vector3[]
        {
            new Vector3(0,-halfWidht, 0),
            new Vector3(0, halfWidht, 0),
            new Vector3(1, halfWidht, 0),
            new Vector3(1, -halfWidht, 0)
        };

        mesh.uv = new Vector2[]
        {
            new Vector2(0, 0),
            new Vector2(0, 1),
            new Vector2(1, 1),
            new Vector2(1, 0)
        };

        mesh.triangles = new int[] { 0, 1, 2, 2, 3, 0 };
        // Fixed large bounds stop the mesh being culled when its vertices move past the first
        // quad.
        mesh.bounds = new Bounds(Vector3.zero, new Vector3(20, 10, 20));
    }
	
	// Update is called once per frame
	void Update () {
        // lineEnd is a world point; comparing its local form with the last one skips rebuilding
        // when nothing moved.
        localLineEnd = transform.InverseTransformPoint(lineEnd);
        if (localLineEnd == lastLineEnd)
            return;
        lastLineEnd = localLineEnd;

        Vector3[] vertices = mesh.vertices;
        Vector2[] uv = mesh.uv;

        Vector3 sideOffset = Vector3.Cross(localLineEnd, camVect).normalized * halfWidht;
        float lineLength = localLineEnd.magnitude;
        vertices[0] = -sideOffset;
        vertices[1] = sideOffset;

        vertices[2] = localLineEnd + sideOffset;
        vertices[3] = localLineEnd - sideOffset;

        // U runs to the line length so a repeating texture tiles once per unit, e.g. five times on
        // a 5 unit line.
        uv[2] = new Vector2(lineLength, 1);
        uv[3] = new Vector2(lineLength, 0);

        mesh.vertices = vertices;
        mesh.uv = uv;
    }
}
