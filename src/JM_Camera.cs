/*
 * Orbits the camera around a pivot point and zooms by moving it along its view axis.
 * SetRotationpoint sets the pivot, aims the camera at it and turns on CanMove. FixedUpdate then
 * sends drags to Android (one-finger touch, also used on iPhone) or Window (left mouse). It
 * handles the scroll wheel even while movement is off. Pinch and wheel both go through
 * CameraChange, which checks the distance to the pivot against MinDistance and MaxDistance.
 */
using DG.Tweening;
using UnityEngine;

public class JM_Camera : MonoBehaviour
{
	public GameObject ShowModel;
	
	private bool CanMove;
	
	private Vector3 RotateAroundPoint;
	
	private RuntimePlatform Platfrom;
	
	public float MaxDistance = 1000f;
	
	public float MinDistance = 50f;
	
	/// <summary>
	/// Finger spacing from the previous pinch frame. A value of 0 means no pinch is in progress.
	/// </summary>
	private float TouchDistance;
	
	private float CameraMovieSpeed_Y = 1.5f;
	
	/// <summary>
	/// Blocks one-finger rotation after a pinch until every finger is lifted, so releasing one
	/// finger of a pinch does not spin the camera.
	/// </summary>
	private bool CamCanRot;
	
	private float axisx;
	
	private float axisy;
	
	private float S_axisx;
	
	private float S_axisy;
	
	private bool MouseUp;
	
	public static JM_Camera instance = null;
	
	private void Awake()
	{
		JM_Camera.instance = this;
	}
	
	private void Start()
	{
		// Only these four platforms are stored. On any other platform the field keeps its default,
		// which no FixedUpdate case matches, so dragging does nothing there while the wheel still
		// zooms.
		switch (Application.platform)
		{
		case RuntimePlatform.Android:
			this.Platfrom = RuntimePlatform.Android;
			break;
		case RuntimePlatform.WindowsPlayer:
			this.Platfrom = RuntimePlatform.WindowsPlayer;
			break;
		case RuntimePlatform.WindowsEditor:
			this.Platfrom = RuntimePlatform.WindowsEditor;
			break;
		case RuntimePlatform.IPhonePlayer:
			this.Platfrom = RuntimePlatform.IPhonePlayer;
			break;
		}
		Input.multiTouchEnabled = true;
	}
	
	public void SetRotationpoint(Vector3 v, bool UseDoTween = false)
	{
		this.RotateAroundPoint = v;
		if (UseDoTween)
		{
			// SetUpdate(true) runs the turn on unscaled time, so it still plays when
			// Time.timeScale is 0.
			Tweener tweener = base.transform.DOLookAt(v, 0.5f);
			tweener.SetUpdate(true);
			tweener.SetEase(Ease.Unset);
			tweener.SetAutoKill(true);
		}
		else
		{
			base.transform.LookAt(v);
		}
		this.CanMove = true;
	}
	
	private void FixedUpdate()
	{
		if (Input.GetMouseButtonUp(0))
		{
			this.MouseUp = true;
		}
		if (this.CanMove)
		{
			switch (this.Platfrom)
			{
			case RuntimePlatform.Android:
				this.Android();
				break;
			case RuntimePlatform.WindowsPlayer:
				this.Window();
				break;
			case RuntimePlatform.WindowsEditor:
				this.Window();
				break;
			case RuntimePlatform.IPhonePlayer:
				this.Android();
				break;
			}
		}
		float axis = Input.GetAxis("Mouse ScrollWheel");
		if (axis != 0f)
		{
			this.CameraChange(axis, 200);
		}
	}
	
	private void S_Rotate()
	{
		if (!this.MouseUp)
		{
			return;
		}
		if (this.S_axisx != 0f)
		{
			base.transform.RotateAround(this.RotateAroundPoint, base.transform.up, this.S_axisx);
		}
		if (this.S_axisy != 0f)
		{
			base.transform.RotateAround(this.RotateAroundPoint, base.transform.right, this.S_axisy);
		}
	}
	
	private void Android()
	{
		if (Input.touchCount == 1 && this.CamCanRot)
		{
			Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Ended)
			{
				this.axisx = Input.GetAxis("Mouse X");
				this.axisy = -Input.GetAxis("Mouse Y");
				this.S_axisx = this.axisx;
				this.S_axisy = this.axisy;
				if (this.axisx != 0f)
				{
					base.transform.RotateAround(this.RotateAroundPoint, base.transform.up, this.axisx * 1f);
				}
				if (this.axisy != 0f)
				{
					// Euler x runs from 0 to 360, so this band is pitch between -12 and 60
					// degrees, where either direction moves a fixed 1.5 degrees whatever the drag
					// size. Outside the band, only the step back toward it is allowed. At 65 only
					// a negative drag acts, lowering x to 63.5. At 340 only a positive drag acts,
					// raising x to 341.5.
					if (base.transform.rotation.eulerAngles.x > 348f || base.transform.rotation.eulerAngles.x < 60f)
					{
						if (this.axisy > 0f)
						{
							base.transform.RotateAround(this.RotateAroundPoint, base.transform.right, this.CameraMovieSpeed_Y);
						}
						else
						{
							base.transform.RotateAround(this.RotateAroundPoint, base.transform.right, -this.CameraMovieSpeed_Y);
						}
					}
					else
					{
						if (base.transform.rotation.eulerAngles.x > 200f && base.transform.rotation.eulerAngles.x < 348f && this.axisy > 0f)
						{
							base.transform.RotateAround(this.RotateAroundPoint, base.transform.right, this.CameraMovieSpeed_Y);
						}
						if (base.transform.rotation.eulerAngles.x < 200f && this.axisy < 0f)
						{
							base.transform.RotateAround(this.RotateAroundPoint, base.transform.right, -this.CameraMovieSpeed_Y);
						}
					}
				}
			}
			// RotateAround about the camera's own axes can add roll, so z is reset to keep the
			// horizon level.
			Vector3 eulerAngles = base.transform.localRotation.eulerAngles;
			base.transform.localRotation = Quaternion.Euler(eulerAngles.x, eulerAngles.y, 0f);
		}
		if (Input.touchCount == 2)
		{
			this.CamCanRot = false;
			Touch firstTouch = Input.GetTouch(0);
			Touch secondTouch = Input.GetTouch(1);
			float pinchDistance = Vector2.Distance(firstTouch.position, secondTouch.position);
			// On the first pinch frame the delta is 0, so CameraChange does nothing until the
			// fingers move.
			if (this.TouchDistance == 0f)
			{
				this.TouchDistance = pinchDistance;
			}
			// Spreading the fingers gives a positive delta and moves the camera 10 units toward
			// the pivot.
			this.CameraChange(pinchDistance - this.TouchDistance, 10);
			this.TouchDistance = pinchDistance;
		}
		else
		{
			this.TouchDistance = 0f;
			if (Input.touchCount <= 0)
			{
				this.CamCanRot = true;
			}
		}
	}
	
	private void Window()
	{
		if (Input.GetMouseButton(0))
		{
			this.axisx = Input.GetAxis("Mouse X");
			this.axisy = -Input.GetAxis("Mouse Y");
			this.S_axisx = this.axisx;
			this.S_axisy = this.axisy;
			if (this.axisx != 0f)
			{
				base.transform.RotateAround(this.RotateAroundPoint, base.transform.up, this.axisx * 5f);
			}
			if (this.axisy != 0f)
			{
				// Same pitch band as in Android. Only the yaw factor differs: 5 per axis unit
				// here, against 1 for touch.
				if (base.transform.rotation.eulerAngles.x > 348f || base.transform.rotation.eulerAngles.x < 60f)
				{
					if (this.axisy > 0f)
					{
						base.transform.RotateAround(this.RotateAroundPoint, base.transform.right, this.CameraMovieSpeed_Y);
					}
					else
					{
						base.transform.RotateAround(this.RotateAroundPoint, base.transform.right, -this.CameraMovieSpeed_Y);
					}
				}
				else
				{
					if (base.transform.rotation.eulerAngles.x > 200f && base.transform.rotation.eulerAngles.x < 348f && this.axisy > 0f)
					{
						base.transform.RotateAround(this.RotateAroundPoint, base.transform.right, this.CameraMovieSpeed_Y);
					}
					if (base.transform.rotation.eulerAngles.x < 200f && this.axisy < 0f)
					{
						base.transform.RotateAround(this.RotateAroundPoint, base.transform.right, -this.CameraMovieSpeed_Y);
					}
				}
			}
			Vector3 eulerAngles = base.transform.localRotation.eulerAngles;
			base.transform.localRotation = Quaternion.Euler(eulerAngles.x, eulerAngles.y, 0f);
		}
	}
	
	/// <summary>
	/// Only the sign of ScrollWheel matters, and each call moves severalfold units along the local
	/// view axis. Limits are checked before the move, so one step can pass them. At distance 990
	/// with MaxDistance 1000, a backward wheel step of 200 can end about 1190 away.
	/// </summary>
	private void CameraChange(float ScrollWheel, int severalfold)
	{
		if (ScrollWheel == 0f)
		{
			return;
		}
		float distance = Vector3.Distance(base.transform.position, this.RotateAroundPoint);
		if (distance < this.MaxDistance && ScrollWheel < 0f)
		{
			base.transform.Translate(Vector3.back * severalfold);
		}
		if (distance > this.MinDistance && ScrollWheel > 0f)
		{
			base.transform.Translate(Vector3.forward * severalfold);
		}
	}
	
	/// <summary>
	/// Also clears the saved drag deltas and MouseUp, so no stored motion carries over when
	/// movement is switched.
	/// </summary>
	public void SetCameraCanMove(bool canMove)
	{
		this.S_axisx = 0f;
		this.S_axisy = 0f;
		this.axisx = 0f;
		this.axisy = 0f;
		this.MouseUp = false;
		this.CanMove = canMove;
	}
	
	public void SetAutoRotationStop()
	{
		this.S_axisx = 0f;
		this.S_axisy = 0f;
	}
	
	/// <summary>
	/// Values not above MinDistance are ignored, so this method cannot invert the range.
	/// </summary>
	public void SetCameraMaxDis(float Dis)
	{
		if (Dis > this.MinDistance)
		{
			this.MaxDistance = Dis;
		}
	}
}
