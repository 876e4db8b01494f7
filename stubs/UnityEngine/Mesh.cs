// Stand-in for the Unity engine's Mesh, MeshFilter and MeshRenderer: the mesh keeps the geometry
// it is given; nothing is drawn.
namespace UnityEngine
{
    public class Mesh : Object
    {
        Vector3[] m_vertices = new Vector3[0];
        Vector4[] m_tangents = new Vector4[0];
        int[] m_triangles = new int[0];

        public Vector3[] vertices
        {
            get { return (Vector3[])m_vertices.Clone(); }
            set { m_vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public Vector4[] tangents
        {
            get { return (Vector4[])m_tangents.Clone(); }
            set { m_tangents = value == null ? new Vector4[0] : (Vector4[])value.Clone(); }
        }

        public int[] triangles
        {
            get { return (int[])m_triangles.Clone(); }
            set { m_triangles = value == null ? new int[0] : (int[])value.Clone(); }
        }

        public void Clear()
        {
            m_vertices = new Vector3[0];
            m_tangents = new Vector4[0];
            m_triangles = new int[0];
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class MeshRenderer : Renderer
    {
    }
}
