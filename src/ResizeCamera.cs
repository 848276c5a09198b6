using UnityEngine;

/// <summary>
/// Keep the objects and any UIs on the screen
/// </summary>
public class ResizeCamera : MonoBehaviour {
	/// <summary>
	/// These design values are taken in Awake from the camera's size in the scene and the design aspect.
	/// </summary>
	private float DesignOrthographicSize;
	private float DesignAspect;
	private float DesignWidth;

	public float DesignAspectHeight;
	public float DesignAspectWidth;

	public void Awake()
	{
		DesignOrthographicSize = Camera.main.orthographicSize;
		DesignAspect = DesignAspectWidth / DesignAspectHeight;
		DesignWidth = DesignOrthographicSize * DesignAspect;
		Resize();
	}
	
	/// <summary>
	/// Change the current size
	/// </summary>
	public void Resize()
	{
			// Orthographic size scales width by the inverse of the aspect, so narrower screens get
			// a larger size and keep the design width visible.
			float width = DesignWidth/Camera.main.aspect;
	        Camera.main.orthographicSize = Mathf.Max(width, DesignOrthographicSize);
	}
}
