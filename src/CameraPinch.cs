/*
 * Lets touch input control an orthographic camera: two moving fingers zoom and one moving finger
 * drags the view. Zoom is limited between MinOrthographicSize and the size the camera had in
 * Awake. SetCameraPosition keeps the view inside the area visible at that largest size around the
 * origin. IsPinching reports whether a gesture was handled this frame and is reset at the start of
 * each Update.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraPinch : MonoBehaviour {
	#region Public properties
	public float MinOrthographicSize = 260f;
	#endregion

	#region Private properties
	private Camera m_Camera;
	private Transform m_CameraTransform;
	private Vector2 m_TargetPosition;
	private float m_MaxOrthographicSize;
	private float m_MinOrthographicSize;

	private Touch m_LastTouch;

	private bool m_IsPinching;

	public bool IsPinching { get { return m_IsPinching; } }
	#endregion

	#region Monobehaviour callbacks
	private void Awake ()
	{
		m_Camera = GetComponent<Camera>();

		if(m_Camera == null) {
			Debug.LogError(("CameraPinch::Awake can not find camera component"));
			return;
		}

		m_CameraTransform = m_Camera.transform;
		// The starting size becomes the largest allowed zoom-out, and it also sets the pan bounds.
		m_MaxOrthographicSize = m_Camera.orthographicSize;
		m_MinOrthographicSize = MinOrthographicSize;
	}
	
	private void Update ()
	{
		// Cleared every frame, so IsPinching is true only for frames in which a gesture below was
		// handled.
		m_IsPinching = false;

		// No camera input is handled while the in-game menu or the tutorial is shown.
		if (IngameMenu.Instance != null && IngameMenu.Instance.MenuVisible) {
			return;
		}

		if (Tutorial.Instance != null && Tutorial.Instance.Shown) {
			return;
		}

		// Handle pinching
		if(Input.touchCount == 2) {
			Touch t1 = Input.GetTouch(0);
			Touch t2 = Input.GetTouch(1);

			if(t1.phase == TouchPhase.Moved && t2.phase == TouchPhase.Moved) {
				Vector2 distanceBeforeFrame = (t1.position)-(t2.position);
				Vector2 distanceCurrentFrame = (t1.position - t1.deltaPosition) - (t2.position - t2.deltaPosition);
				// The first vector uses current positions and the second uses last frame's, so the
				// difference is positive when the fingers spread apart, which shrinks the size and
				// zooms in.
				float distanceDiff = distanceBeforeFrame.magnitude - distanceCurrentFrame.magnitude;
				float screenRatio = 1f;

				// E.g. a height of 1080 at size 540 gives 2, so a 10 pixel spread lowers the size
				// by 20.
				screenRatio = (Screen.height / m_Camera.orthographicSize);

				SetCameraPosition(m_CameraTransform.position, m_Camera.orthographicSize - distanceDiff * screenRatio);
				m_IsPinching = true;
			}
		}

		// Handle going from 2 touches to 1 touch
		if(Input.touchCount == 1) {
			Touch t = Input.GetTouch(0);

			// Handle panning with 1 finger
			if(t.phase == TouchPhase.Moved) {
				// World-space distance the finger moved this frame; it is subtracted below so the
				// view follows the finger.
				Vector2 worldDelta = m_Camera.ScreenToWorldPoint(t.position) - m_Camera.ScreenToWorldPoint(t.position - t.deltaPosition);
				float deltaTime = 1f;
				
				if(t.deltaTime != 0) {
					// Scales the movement by the ratio of the frame time to the touch's own delta
					// time.
					deltaTime = (Time.deltaTime / t.deltaTime);
				}

				SetCameraPosition(new Vector2(m_CameraTransform.position.x - worldDelta.x * deltaTime, m_CameraTransform.position.y - worldDelta.y * deltaTime), m_Camera.orthographicSize);
			}

			// Handle finger lifting
			if(m_LastTouch.phase == TouchPhase.Moved) {
				if(t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) {
					m_IsPinching = true;
				}
			}

			m_LastTouch = t;
		}
	}

	private void SetCameraPosition(Vector2 position, float orthographicSize)
	{
		// Make sure we didn't catch a division by zero
		if(float.IsNaN(orthographicSize) || float.IsNaN(position.x) || float.IsNaN(position.y)) {
			return;
		}

		m_Camera.orthographicSize = Mathf.Clamp(orthographicSize, m_MinOrthographicSize, m_MaxOrthographicSize);

		// Each half-range is (size - max) scaled by aspect, which is zero or negative, so clamping
		// to [c, -c] centres the limits on the origin; e.g. max 540, size 270 and aspect 1.5 allow
		// x within ±405 and y within ±270.
		Vector2 constrains = new Vector2(m_Camera.orthographicSize * m_Camera.aspect - m_MaxOrthographicSize * m_Camera.aspect, m_Camera.orthographicSize - m_MaxOrthographicSize);

		m_CameraTransform.position = new Vector3(Mathf.Clamp(position.x, constrains.x, -constrains.x),
		                                         Mathf.Clamp(position.y, constrains.y, -constrains.y),
		                                         m_CameraTransform.position.z);
	}
	#endregion		
}
