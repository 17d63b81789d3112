/*
 * Orbits a garage camera: this object is rotated about the world origin while the child cam sits
 * on its local z axis at -target_CamDistance. In free mode the camera spins slowly on its own.
 * Mouse drags inside a vertical band of the screen spin it faster, and that speed fades after
 * release. SetFreeCam leaves free mode for a fixed view and starts an eased blend that
 * FixPosUpdate moves forward each frame. OnBikePurchased plays an animation while the 2D GUI
 * camera is off, and a click in Update can cut it short.
 */
using UnityEngine;
using System.Collections;

public class GarageCamera : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; if several instances exist, the last one to wake wins.
	/// </summary>
	public static GarageCamera Instance = null;

	private bool isFreeCam = true;
	
	public Camera cam;

	private float targetPos;
	private Quaternion sourceRot;
	private Quaternion targetRot;

	private Quaternion sourceRot2;
	private Quaternion targetRot2;

	public bool Rotate = true;
	private bool isDown = false;
	private Vector3 rotationCenter = Vector3.zero;
	private Vector3 dragStart;
	private float current_CamDistance = 12;
	public float target_CamDistance = 12;

	private float dragVelX = 0.0f;
	private float dragVelY = 0.0f;

	private float lastYrotate = 0f;
	
	private float fixRotateSpeed = 10f;
	private Vector3 currentRot = Vector3.zero;
	private bool stopRot = true;

	public Animation anim;
	public GameObject cameraFade;

	void Awake()
	{
		Instance = this;
	}

	public void SetFreeCam( bool free, Vector4 vector, Vector3 childCamRot )
	{
		// Asking for free mode while already free returns at once, so Init's call does nothing and
		// no blend starts.
		if( isFreeCam && free )
			return;

		// Saves the yaw when leaving free mode; a later switch back to free mode uses it as the
		// target yaw, so the orbit goes on from the same angle.
		if( isFreeCam && !free )
			lastYrotate = transform.localEulerAngles.y;

		this.isFreeCam = free;
		
		// With a zero vector, the earlier targets and blend progress are reused, and FixPosUpdate
		// still runs because stopRot is cleared.
		if( vector != Vector4.zero )
		{
			targetPos = vector.w;

			sourceRot = transform.rotation;
			sourceRot2 = cam.transform.localRotation;

			targetRot = Quaternion.Euler( vector.x, (free)?(lastYrotate):vector.y, vector.z );
			targetRot2 = Quaternion.Euler( childCamRot.x, childCamRot.y, childCamRot.z );

			rotPercent = 0;
		}

		stopRot = false;
	}

	void Start ()
	{
		Init();
	}

	private float rotPercent = 0;

	void Update ()
	{
		if( isFreeCam )
			RotateUpdate();

		FixPosUpdate();

		RotateInputUpdate();

		// Eases toward target_CamDistance at about three times the remaining gap per second.
		current_CamDistance = Mathf.Lerp( current_CamDistance, target_CamDistance, Time.deltaTime*3 );
		
		if( isFreeCam )
			targetPos = -current_CamDistance;

		cam.transform.localPosition = new Vector3(0, 0, -target_CamDistance );

		// A click during the animation stops it; the waiting OnBikePurchased loop then ends and
		// turns the GUI camera back on.
		if ( anim.isPlaying )
		{
			if (Input.GetMouseButtonDown(0))
			{
				anim.Stop();
				anim.transform.localPosition = Vector3.zero;

				cameraFade.SetActive( false );
			}
		}
	}

	void Init()
	{
		transform.eulerAngles = new Vector3(5,245,0);
		cam.transform.localEulerAngles = Vector3.zero;
		cam.transform.localPosition = new Vector3(0, 0, -3);

		// Read once here, so the valid input band does not follow later screen-size changes.
		_screenHeight = Screen.height;

		SetFreeCam( true, Vector4.zero, Vector3.zero );
	}

	/// <summary>
	/// The eased weight is sin(p·π/2): for example p = 0.5 gives about 0.71. At 1.3 per second the
	/// blend takes about 0.76 s, then snaps exactly to the targets.
	/// </summary>
	void FixPosUpdate()
	{
		if( !stopRot )
		{
			rotPercent += Time.deltaTime * 1.3f;

			transform.rotation = Quaternion.Slerp (sourceRot, targetRot, Mathf.Sin( rotPercent*Mathf.PI*0.5f ) );
			cam.transform.localRotation = Quaternion.Slerp (sourceRot2, targetRot2, Mathf.Sin( rotPercent*Mathf.PI*0.5f ) );

			if( rotPercent > 0.99f )
			{
				stopRot = true;
				transform.rotation = targetRot;
				cam.transform.localRotation = targetRot2;
			}
		}
	}

	private float _screenHeight = 768;
	private float _screenHeightMinus = 100;

	/// <summary>
	/// Example: a height of 768 accepts y strictly between 100 and 668.
	/// </summary>
	bool IsValidInputPosition()
	{
		return (_screenHeightMinus < Input.mousePosition.y) && (_screenHeight - _screenHeightMinus > Input.mousePosition.y);
	}

	void RotateInputUpdate()
	{
		if (!isFreeCam) return;

		if (Input.GetMouseButtonDown(0) && IsValidInputPosition())
		{
			if (Input.mousePosition.x < Screen.width)
			{
				isDown = true;
				dragStart = Input.mousePosition;
			}
		}
		
		if (Input.GetMouseButtonUp(0)) isDown = false;
		if (!Rotate) return;
		
		if (isDown)
		{
			// The delta is made a fraction of the screen: a 10 px sideways move on a 1000 px wide
			// screen gives 0.01 × 4000 = 40 degrees per second, limited to ±200.
			Vector3 delta = dragStart - Input.mousePosition;
			
			delta.x /= Screen.width;
			delta.y /= Screen.height;
			
			dragVelX = Mathf.Clamp(delta.x * 4000, -200, 200);
			dragVelY = Mathf.Clamp(delta.y * 2500, -150, 150);
			
			// Resetting the start point each frame makes the speed follow only the latest frame's
			// movement.
			dragStart = Input.mousePosition;
			
			transform.RotateAround(rotationCenter, Vector3.down, dragVelX * Time.deltaTime);
			
			// Pitch is applied only if the new x angle stays strictly between 5 and 13 degrees;
			// otherwise that frame's pitch step is dropped.
			if (transform.localEulerAngles.x + dragVelY * Time.deltaTime > 5f)
				if (transform.localEulerAngles.x + dragVelY * Time.deltaTime < 13f)
					transform.RotateAround(rotationCenter, transform.rotation * Vector3.right, dragVelY * Time.deltaTime);
		}
		else
		if (dragVelX != 0.0f)
		{
			if (dragVelX > 0.0f)
				dragVelX = Mathf.Max(dragVelX * (1.0f - Time.deltaTime * 5), 0.0f);
			else
				dragVelX = Mathf.Min(dragVelX * (1.0f - Time.deltaTime * 5), 0.0f);
			
			if (dragVelY > 0.0f)
				dragVelY = Mathf.Max(dragVelY * (1.0f - Time.deltaTime * 5), 0.0f);
			else
				dragVelY = Mathf.Min(dragVelY * (1.0f - Time.deltaTime * 5), 0.0f);
			
			transform.RotateAround(rotationCenter, Vector3.down, dragVelX * Time.deltaTime);
			
			if (transform.localEulerAngles.x + dragVelY * Time.deltaTime > 5f)
				if (transform.localEulerAngles.x + dragVelY * Time.deltaTime < 13f)
					transform.RotateAround(rotationCenter, transform.rotation * Vector3.right, dragVelY * Time.deltaTime);
		}
	}

	/// <summary>
	/// Coroutine; it must be started with StartCoroutine, and it waits one frame at a time until
	/// the animation stops.
	/// </summary>
	public IEnumerator OnBikePurchased()
	{
		GUI2D.Instance.GetComponent<Camera>().enabled = false;
		
		anim.Play();
		
		while (anim.isPlaying) yield return null;
		
		anim.Stop();
		
		anim.transform.localPosition = Vector3.zero;
		
		GUI2D.Instance.GetComponent<Camera>().enabled = true;
		cameraFade.SetActive( false );
	}
	
	void RotateUpdate()
	{
		// Spins one degree per second about the world origin, only while no drag is active.
		if (isDown == false) transform.RotateAround(Vector3.zero, Vector3.down, 1f * Time.deltaTime);
	}
}
