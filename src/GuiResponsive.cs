/*
 * Places the object at one of nine anchor points of an orthographic camera's view, shifted by an
 * offset. With Bounds on, it is pulled inward by its renderer's half-extents so its edge meets the
 * view edge. Setting Anchor, Offset, Bounds or CameraTag repositions the object at once, and Awake
 * re-applies the serialized values to resolve the camera and place the object.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GuiResponsive : MonoBehaviour
{
	// which of the nine places in viewport the object should lie
	public enum GuiAnchor
	{
		UpperLeft
		,UpperCenter
		,UpperRight
		,MiddleLeft
		,MiddleCenter
		,MiddleRight
		,LowerLeft
		,LowerCenter
		,LowerRight
	}
	
	[SerializeField]
	GuiAnchor mAnchor = GuiAnchor.MiddleCenter;
	
	[SerializeField]
	Vector2 mOffset = new Vector2(0,0);
	
	[SerializeField]
	bool mBounds = true;
	
	[SerializeField]
	string mCameraTag = "MainCamera";
	
	Camera mCamera;
	
	// set
	public GuiAnchor Anchor { get { return mAnchor; } set { mAnchor = value; Set(); } }
	public Vector2 Offset   { get { return mOffset; } set { mOffset = value; Set(); } }
	public bool Bounds      { get { return mBounds; } set { mBounds = value; Set(); } }
	
	public float HalfViewWidth  { get { return Camera.aspect * Camera.orthographicSize; } }
	public float HalfViewHeight { get { return Camera.orthographicSize; } }
	public Camera Camera {
		get {
			return mCamera != null ? mCamera : Camera.main;
		}
	}
	
	public string CameraTag
	{
		get {
			return mCameraTag;
		}
		
		set {
			mCameraTag = value;
			// If no object has the tag, the previous camera is kept; Camera.main is used only when
			// no camera is found at all.
			GameObject cameraObject = GameObject.FindWithTag(mCameraTag);
			if (cameraObject != null) {
				mCamera = cameraObject.camera;
			}
			if (mCamera == null) {
				mCamera = Camera.main;
			}
			Set();
		}
	}
	
	public void Awake()
	{
		CameraTag = mCameraTag;
		Anchor = mAnchor;
	}
	
	public void Set()
	{
		Camera camera = Camera;
		Vector2 p; p = new Vector2();
		Vector2 c = new Vector2(mOffset.x + camera.transform.position.x,
		                        mOffset.y + camera.transform.position.y);
		
		// move
		if (renderer == null) {
			// With no renderer, Bounds is switched off and stays off.
			mBounds = false;
		}
		Vector2 b = new Vector2(mBounds ? renderer.bounds.extents.x : 0.0f,
		                        mBounds ? renderer.bounds.extents.y : 0.0f);
		
		// update
		float minx = -HalfViewWidth;
		float maxx = HalfViewWidth;
		float maxy = HalfViewHeight;
		float miny = -HalfViewHeight;
		
		switch (mAnchor)
		{
		case GuiAnchor.UpperLeft:
			// For example, with a half-view of 8 by 5, extents of 1 by 0.5, zero offset and the
			// camera at the origin, UpperLeft gives (-7, 4.5).
			p = new Vector2(minx + c.x + b.x, maxy + c.y - b.y);
			break;
			
		case GuiAnchor.UpperCenter:
			p = new Vector2(c.x,              maxy + c.y - b.y);
			break;
			
		case GuiAnchor.UpperRight:
			p = new Vector2(maxx + c.x - b.x, maxy + c.y - b.y);
			break;
			
		case GuiAnchor.MiddleLeft:
			p = new Vector2(minx + c.x + b.x, c.y);
			break;
			
		case GuiAnchor.MiddleCenter:
			p = c;
			break;
			
		case GuiAnchor.MiddleRight:
			p = new Vector2(maxx + c.x - b.x, c.y);
			break;
			
		case GuiAnchor.LowerLeft:
			p = new Vector2(minx + c.x + b.x, miny + c.y + b.y);
			break;
			
		case GuiAnchor.LowerCenter:
			p = new Vector2(c.x,              miny + c.y + b.y);
			break;
			
		case GuiAnchor.LowerRight:
			p = new Vector2(maxx + c.x - b.x, miny + c.y + b.y);
			break;
		}
		
		// The Vector2 converts with z set to 0, so any depth the object had is lost.
		transform.position = p;
	}
}
