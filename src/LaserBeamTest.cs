/*
 * Pressing the left mouse button starts the beam and releasing it stops it; while IsShooting is
 * true, each frame redraws the beam from the origin to the cursor.
 */
using UnityEngine;

public class LaserBeamTest : MonoBehaviour {
    [SerializeField] private Camera m_camera;
    [SerializeField] private LaserBeam m_laserBeam;

    private void Update() {
        if (Input.GetMouseButtonDown(0)) {
            m_laserBeam.StartLaser();
        }
        if (Input.GetMouseButtonUp(0)) {
            m_laserBeam.StopLaser();
        }
        if (m_laserBeam.IsShooting()) {
            Vector3 mouse2D = m_camera.ScreenToWorldPoint(Input.mousePosition);
            // Both endpoints have z forced to 0.
            m_laserBeam.DrawLaser(new Vector3(0.0f, 0.0f, 0.0f), new Vector3(mouse2D.x, mouse2D.y, 0.0f));
        }
    }
}
