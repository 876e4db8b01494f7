/*
 * Builds and animates a flat laser-beam mesh between two points, using the MeshFilter and
 * MeshRenderer it adds to its own object in Awake. StartLaser and StopLaser run a coroutine that
 * eases m_currentWidth toward the serialized width or toward zero. DrawLaser, which the owner
 * calls each frame, rebuilds eight vertices from that current width, so a width change shows only
 * on the next DrawLaser. Stopping ends with the mesh cleared and the object deactivated, and
 * IsShooting stays true until then so callers keep drawing the shrinking beam.
 */
using System.Collections;
using UnityEngine;

public class LaserBeam : MonoBehaviour {
    [SerializeField] private Space m_space;
    [SerializeField] private Material m_material;
    [SerializeField] private float m_width;
    [SerializeField] private Vector3 m_normal;
    [SerializeField] private float m_animDuration;
    [SerializeField] private string m_sortingLayerName;
    [SerializeField] private int m_orderInLayer;

    private MeshFilter m_meshFilter;
    private Mesh m_mesh;
    private Transform m_transform;
    /// <summary>
    /// Width actually drawn; it starts at zero and only AnimateWidthCoroutine changes it, while
    /// m_width is only the target read by the next StartLaser.
    /// </summary>
    private float m_currentWidth;
    private Coroutine m_animateCoroutine;
    private bool m_shooting;
    private Renderer m_rdr;

    private void Awake() {
        m_transform = transform;
        m_meshFilter = gameObject.AddComponent<MeshFilter>();
        m_rdr = gameObject.AddComponent<MeshRenderer>();
        m_rdr.material = m_material;

        m_rdr.motionVectorGenerationMode = MotionVectorGenerationMode.ForceNoMotion;
        m_rdr.receiveShadows = false;
        m_rdr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        m_rdr.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;
        m_rdr.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
        if (m_sortingLayerName != null) {
            m_rdr.sortingLayerName = m_sortingLayerName;
        }
        m_rdr.sortingOrder = m_orderInLayer;

        // One mesh is reused every frame; DrawLaser clears and refills it instead of allocating a
        // new one.
        m_mesh = new Mesh();
        m_meshFilter.mesh = m_mesh;
        m_shooting = false;
    }
    
    public Material GetMaterial() {
        return m_material;
    }

    public void SetWidth(float value) {
        m_width = value;
    }

    internal void SetMaterial(Material material) {
        m_material = material;
        m_rdr.material = m_material;
    }

    /// <summary>
    /// Rebuilds the whole mesh on each call and relies on m_transform and m_mesh from Awake.
    /// </summary>
    public void DrawLaser(Vector3 pointA, Vector3 pointB) {
        int vertexCount = 8;
        Vector3[] vertices = new Vector3[vertexCount];
        Vector4[] tangents = new Vector4[vertexCount];
        int[] triangles = new int[3 * 6];

        Vector3 A = pointA;
        Vector3 B = pointB;

        // Mesh vertices are in local space, so world-space endpoints are converted here; in
        // Space.Self they are used as given.
        if (m_space == Space.World) {
            A = m_transform.InverseTransformPoint(A);
            B = m_transform.InverseTransformPoint(B);
        }

        Vector3 AB = B - A;
        Vector3 dirAB = AB.normalized;
        // The cross product with m_normal gives the sideways direction in the beam's plane; if AB
        // is parallel to m_normal or of zero length, it becomes zero and the beam has no width.
        Vector3 dirAD = Vector3.Cross(AB, m_normal).normalized;
        float lengthAB = AB.magnitude;

        float halfWidth = m_currentWidth / 2;
        // widthOffsetAD runs along the beam and widthOffsetAB across it, each half the current
        // width long.
        Vector3 widthOffsetAD = dirAB * halfWidth;
        Vector3 widthOffsetAB = dirAD * halfWidth;


        // Vertices 1, 2, 4 and 7 extend half a width past each end to form square caps. Tangent x
        // and z mark the side (0 or 1), and y runs 0, 0.5, 0.5, 1 from the back cap to the front
        // cap. Tangent w is the distance from the back edge: a length of 4 and a width of 1 give w
        // values of 0, 0.5, 4.5 and 5.
        vertices[0] = A + widthOffsetAB;
        tangents[0] = new Vector4(0, 0.5f, 0, halfWidth);

        vertices[1] = A + widthOffsetAB - widthOffsetAD;
        tangents[1] = new Vector4(0, 0, 0, 0);

        vertices[2] = A - widthOffsetAB - widthOffsetAD;
        tangents[2] = new Vector4(1, 0, 1, 0);

        vertices[3] = A - widthOffsetAB;
        tangents[3] = new Vector4(1, 0.5f, 1, halfWidth);


        vertices[4] = B + widthOffsetAB + widthOffsetAD;
        tangents[4] = new Vector4(0, 1, 0, lengthAB + 2 * halfWidth);

        vertices[5] = B + widthOffsetAB;
        tangents[5] = new Vector4(0, 0.5f, 0, lengthAB + halfWidth);

        vertices[6] = B - widthOffsetAB;
        tangents[6] = new Vector4(1, 0.5f, 1, lengthAB + halfWidth);

        vertices[7] = B - widthOffsetAB + widthOffsetAD;
        tangents[7] = new Vector4(1, 1, 1, lengthAB + 2 * halfWidth);

        // Six triangles: vertices 0 to 3 form the cap behind A, vertices 0, 3, 5 and 6 form the
        // body, and vertices 4 to 7 form the cap beyond B.
        triangles[0] = 0; triangles[1] = 2; triangles[2] = 1;
        triangles[3] = 0; triangles[4] = 3; triangles[5] = 2;
        triangles[6] = 5; triangles[7] = 3; triangles[8] = 0;
        triangles[9] = 5; triangles[10] = 6; triangles[11] = 3;
        triangles[12] = 4; triangles[13] = 6; triangles[14] = 5;
        triangles[15] = 4; triangles[16] = 7; triangles[17] = 6;

        // Old data is dropped first, then vertices are assigned before the triangles that index
        // into them.
        m_mesh.Clear();
        m_mesh.vertices = vertices;
        m_mesh.tangents = tangents;
        m_mesh.triangles = triangles;

        m_meshFilter.mesh = m_mesh;
    }

    public void StartLaser() {
        gameObject.SetActive(true);
        m_shooting = true;
        // Restarting cancels a running grow or shrink, and the new grow starts from the current
        // width, so a quick release and press continues smoothly instead of jumping.
        if(m_animateCoroutine != null) {
            StopCoroutine(m_animateCoroutine);
            m_animateCoroutine = null;
        }

        m_animateCoroutine = StartCoroutine(AnimateWidthCoroutine(m_width, m_animDuration, false));
    }

    public void StopLaser() {
        if (m_animateCoroutine != null) {
            StopCoroutine(m_animateCoroutine);
            m_animateCoroutine = null;
        }

        // m_shooting stays true here; only the end of the coroutine resets it.
        m_animateCoroutine = StartCoroutine(AnimateWidthCoroutine(0.0f, m_animDuration, true));
    }

    private IEnumerator AnimateWidthCoroutine(float target, float duration, bool stopLaser) {
        WaitForEndOfFrame wait = new WaitForEndOfFrame();
        float start = m_currentWidth;

        // t advances by frame time divided by duration, and smoothstep 3t²-2t³ eases both ends:
        // for example, t = 0.25 gives 0.15625 and t = 0.5 gives 0.5.
        for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / duration) {
            float smoothT = t * t * (3.0f - 2.0f * t);
            m_currentWidth = Mathf.Lerp(start, target, smoothT);
            yield return wait;
        }
        // The loop can exit with t past 1, so the exact target is set afterwards.
        m_currentWidth = target;
        if (stopLaser) {
            m_shooting = false;
            // The mesh is emptied so a later StartLaser shows no old beam until DrawLaser runs
            // again.
            m_mesh.Clear();
            gameObject.SetActive(false);
        }
        m_animateCoroutine = null;
    }

    public bool IsShooting() {
        return m_shooting;
    }
}
