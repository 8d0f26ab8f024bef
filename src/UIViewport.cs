using UnityEngine;

/// <summary>
/// This script makes it possible for a camera to only render to the specified region of the screen.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	/// <summary>
	/// This is the camera that will be used to determine the corners of the clipped area.
	/// Usually the parent camera should be used.
	/// </summary>

    public Camera sourceCamera;

	/// <summary>
	/// If set, the viewport camera will be clamped to always fit within the bounds of the specified transform.
	/// You should specify the top left and bottom right corners of a rectangle.
	/// </summary>

    public Transform topLeft;

    /// <summary>
    /// If set, the viewport camera will be clamped to always fit within the bounds of the specified transform.
    /// You should specify the top left and bottom right corners of a rectangle.
    /// </summary>

    public Transform bottomRight;

    /// <summary>
    /// How much the UI behind this viewport should be visible (from 0 to 1).
    /// </summary>

    public float fullSize = 1f;

    Camera mCam;

    void Start ()
    {
        mCam = GetComponent<Camera>();
        // Falls back to the main camera when none is assigned in the Inspector.
        if (sourceCamera == null) sourceCamera = Camera.main;
    }
    /// <summary>
    /// Runs in LateUpdate so the corner transforms have already moved this frame before their
    /// screen positions are read.
    /// </summary>
    void LateUpdate ()
    {
        // Without both corners the camera keeps whatever rect and enabled state it already had.
        if (topLeft != null && bottomRight != null)
        {
            // Only the top-left corner's active state decides visibility, and an inactive corner
            // stops this camera rendering.
            if (topLeft.gameObject.activeInHierarchy)
            {
                // Screen y grows upward, so the bottom-right corner gives the lower edge. On a
                // 1000x500 screen with a=(100,400) and b=(300,150), rect is x 0.1, y 0.3, w 0.2, h
                // 0.5.
                Vector3 a = sourceCamera.WorldToScreenPoint(topLeft.position);
                Vector3 b = sourceCamera.WorldToScreenPoint(bottomRight.position);

                // Grab the viewport rect from the corners
                Rect rect = new Rect(a.x / Screen.width,
                  b.y / Screen.height,
                  (b.x - a.x) / Screen.width,
                  (a.y - b.y) / Screen.height);

                // Scale that y rect because the camera is vertically adjusted by that much
                float fullHeight = fullSize * rect.height;

                // Assigns only on change, so an unchanged rect is not written back every frame.
                if (rect != mCam.rect) mCam.rect = rect;
                if (mCam.orthographicSize != fullHeight)
                    mCam.orthographicSize = fullHeight;

                mCam.enabled = true;
            }
            else
            {
                mCam.enabled = false;
            }
        }
    }
}
