// Stand-in for 2D Toolkit (tk2d): the camera wrapper, which hands its field of view to the Camera beside it, and the anchor.
using UnityEngine;

[System.Serializable]
public class tk2dCameraSettings
{
	public float fieldOfView = 60f;
}

[RequireComponent(typeof(Camera))]
public class tk2dCamera : MonoBehaviour
{
	public tk2dCameraSettings CameraSettings = new tk2dCameraSettings();

	void LateUpdate() { GetComponent<Camera>().fieldOfView = CameraSettings.fieldOfView; }
}

public class tk2dCameraAnchor : MonoBehaviour
{
	public Vector2 AnchorOffsetPixels;
	public Camera AnchorCamera;
}
