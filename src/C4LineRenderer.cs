/*
 * Builds a flat ribbon mesh through a list of 2D points, each with its own half-width. Init first
 * requires at least two points. It then creates a fresh Mesh and binds it and the material to the
 * MeshFilter and MeshRenderer. The arrays are sized to two vertices per point and six triangle
 * indices per segment, then vertices, UVs and triangles are filled in that order and pushed into
 * the mesh.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class C4LineRenderer : MonoBehaviour
{
    [System.Serializable]
    public struct PointData
    {
        public Vector2 localPos;
        public float width;

        public override bool Equals(object obj)
        {
            return obj is PointData && this == (PointData)obj;
        }
        public override int GetHashCode()
        {
            return localPos.GetHashCode() ^ width.GetHashCode();
        }
        public static bool operator ==(PointData x, PointData y)
        {
            return x.localPos == y.localPos && x.width == y.width;
        }
        public static bool operator !=(PointData x, PointData y)
        {
            return !(x == y);
        }
    }

    [SerializeField]
    public PointData[] pointDatas;
    private PointData[] previousFramePointDatas;
    public Material mat;

    private Mesh lineMesh;
    private Vector3[] vertices;
    private Vector2[] uvs;
    private int[] triangles;

    public void Init()
    {
        // A single point makes no segment, so the mesh is destroyed and left null rather than left
        // showing an older shape. pointDatas must be assigned before this call, because a null
        // array throws here.
        if (pointDatas.Length < 2)
        {
            Destroy(lineMesh);
            lineMesh = null;
            return;
        }

        // The order matters: the arrays must be resized for the current point count before the
        // update methods index into them.
        regenerateWholeMeshFromStarch();
        updateMeshData();
    }

    /// <summary>
    /// Returns false at once on a length mismatch; otherwise the loop visits every pair, and one
    /// unequal pair keeps the result false.
    /// </summary>
    private bool isPointDataArrayValueEqual(ref PointData[] pointDatas, ref PointData[] previousFramePointDatas)
    {
        bool equal = true;
        if (pointDatas.Length != previousFramePointDatas.Length)
        {
            return false;
        }

        for (int i = 0; i < pointDatas.Length; i++)
        {
            equal = equal && (pointDatas[i] == previousFramePointDatas[i]);
        }

        return equal;
    }

    private void regenerateWholeMeshFromStarch()
    {
        Debug.Log("regenerateMesh");
        Destroy(lineMesh);
        lineMesh = null;

        lineMesh = new Mesh();

        GetComponent<MeshFilter>().mesh = lineMesh;
        GetComponent<MeshRenderer>().material = mat;
        GetComponent<MeshRenderer>().sortingOrder = 20;

        createMeshDataArrays();
    }
    private void updateMeshData()
    {
        Debug.Log("updateMeshData");
        updateVertices();
        updateUVs();
        updateTriangles();
        updateMesh();
    }

    private void createMeshDataArrays()
    {
        // Vertices 2*i and 2*i+1 are the two edges at point i. For 4 points that makes 8 vertices,
        // 8 UVs and 3 segments times 6, which is 18 triangle indices.
        vertices = new Vector3[this.pointDatas.Length * 2];
        uvs = new Vector2[vertices.Length];
        triangles = new int[(pointDatas.Length - 1) * 6];
    }

    private void updateVertices()
    {
        for (int i = 0; i < pointDatas.Length; i++)
        {
            Vector3 now = pointDatas[i].localPos;
            float width = pointDatas[i].width;
            // End points have one neighbour, so their one segment is mirrored to the other side,
            // which always gives a straight run with r of 0.4.
            if (i == 0 || i == pointDatas.Length - 1)
            {
                // The first point takes its direction toward point 1, and the last point takes its
                // direction from the point before it.
                Vector3 along = i == 0 ? pointDatas[1].localPos - pointDatas[0].localPos : pointDatas[i].localPos - pointDatas[i - 1].localPos;
                Vector3 previous = now - along;
                Vector3 next = now + along;
                Vector3 left = (previous - now).normalized;
                Vector3 right = (next - now).normalized;

                Vector3 dir = (left + right) / 2;
                // On a straight run left and right cancel and leave no bisector, so the offset is
                // taken square to the line (up for a line running right).
                if (dir.magnitude < 0.01f) {
                    dir = new Vector3(-right.y, right.x, 0f);
                }
                dir.Normalize();
                // r scales the width by how sharply the line bends. The dot of the two unit
                // vectors is -1 on a straight run, which gives 0.4. A right angle gives 0, so r is
                // 0.7. A fold-back approaches 1, so r approaches 1.0.
                float r = 0.7f + 0.3f * Vector3.Dot(left, right);

                // Vertex 2*i always gets whichever offset point lies higher in y. This stops the
                // two edges from swapping when the bisector flips sides, which would twist the
                // triangles.
                if (dir.y > 0)
                {
                    Vector3 up = now + dir * width * r;
                    Vector3 down = now - dir * width * r;
                    vertices[2 * i] = up;
                    vertices[2 * i + 1] = down;
                }
                else
                {
                    Vector3 down = now - dir * width * r;
                    Vector3 up = now + dir * width * r;
                    vertices[2 * i] = down;
                    vertices[2 * i + 1] = up;
                }
                continue;
            }
            else
            {
                // Interior points use both real neighbours, so the bisector points into the bend
                // and the edges are offset along it.
                Vector3 previous = pointDatas[i - 1].localPos;
                Vector3 next = pointDatas[i + 1].localPos;
                Vector3 left = (previous - now).normalized;
                Vector3 right = (next - now).normalized;

                Vector3 dir = (left + right) / 2;
                if (dir.magnitude < 0.01f) {
                    dir = new Vector3(-right.y, right.x, 0f);
                }
                dir.Normalize();

                float r = 0.7f + 0.3f * Vector3.Dot(left, right);

                if (dir.y > 0)
                {
                    Vector3 up = now + dir * width * r;
                    Vector3 down = now - dir * width * r;
                    vertices[2 * i] = up;
                    vertices[2 * i + 1] = down;
                }
                else
                {
                    Vector3 down = now - dir * width * r;
                    Vector3 up = now + dir * width * r;
                    vertices[2 * i] = down;
                    vertices[2 * i + 1] = up;
                }
            }
        }
    }


    private void updateUVs()
    {
        for (int i = 0; i < pointDatas.Length; i++)
        {
            // u runs from 0 at the first point to 1 at the last; with 4 points the values are 0,
            // 1/3, 2/3 and 1.
            float u = (float)i / (pointDatas.Length - 1);
            uvs[2 * i] = new Vector2(u, 0);
            uvs[2 * i + 1] = new Vector2(u, 1);
        }
    }

    private void updateTriangles()
    {
        for (int i = 0; i < pointDatas.Length - 1; i++)
        {
            // Segment i is a quad over vertices 2i, 2i+1, 2i+2 and 2i+3, split into two triangles.
            // For i=0 these are (1,0,2) and (1,2,3).
            triangles[6 * i] = 2 * i + 1;
            triangles[6 * i + 1] = 2 * i;
            triangles[6 * i + 2] = 2 * i + 2;
            triangles[6 * i + 3] = 2 * i + 1;
            triangles[6 * i + 4] = 2 * i + 2;
            triangles[6 * i + 5] = 2 * i + 3;
        }
    }

    private void updateMesh()
    {
        // Vertices are set before triangles, so every triangle index already refers to an existing
        // vertex when the triangles are assigned.
        lineMesh.vertices = vertices;
        lineMesh.uv = uvs;
        lineMesh.triangles = triangles;
    }
}
