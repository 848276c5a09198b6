using UnityEngine;

/// <summary>
/// Keep the objects and any UIs on the screen
/// </summary>
public class ResizeCamera : MonoBehaviour {
	/// <summary>
	/// These design values are never assigned here, so they start at zero.
	/// </summary>
	private float DesignOrthographicSize;
	private float DesignAspect;
	private float DesignWidth;

	public float DesignAspectHeight;
	public float DesignAspectWidth;

	public ResizeCamera()
	{
	}

	public void Awake()
	{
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
