/*
 * Spins the object about its local up axis: while the curve's key span lasts, the speed in degrees
 * per second is read from the curve, then it turns at m_FinallySpeed; on destroy the rotation
 * resets to identity.
 */
using UnityEngine;

public class Rotation : MonoBehaviour 
{


	public float m_FinallySpeed;//最后的速度
	public AnimationCurve m_TimeSpeedCurve;//动画曲线

	private float m_MainTimeStart;
	private float m_MainTimeEnd;
	private float m_SecondTimeStart;
	private float m_SecondTimeEnd;
	private float m_SecondTimeDistance;

	void Start () {

		m_SecondTimeStart = m_TimeSpeedCurve[0].time;
		m_SecondTimeEnd = m_TimeSpeedCurve[m_TimeSpeedCurve.length - 1].time;
		m_SecondTimeDistance = m_SecondTimeEnd - m_SecondTimeStart;

		m_MainTimeStart = Time.time;
		m_MainTimeEnd = m_MainTimeStart + m_SecondTimeDistance;

	}

	void Update () {
		if (Time.time <= m_MainTimeEnd)
		{
			//旋转加速
			float m_Time = Time.time - m_MainTimeStart;
			// Example: keys at 1 s and 3 s read the curve from 1 to 3 over the first two seconds.
			float m_SecondTime = m_SecondTimeStart + m_Time;
			transform.Rotate(Vector3.up, m_TimeSpeedCurve.Evaluate(m_SecondTime) * Time.deltaTime, Space.Self);
		}
		else
		{
			transform.Rotate(Vector3.up, m_FinallySpeed * Time.deltaTime, Space.Self);//恒速
		}
	}

	void OnDestroy()
	{
		transform.rotation = Quaternion.Euler (Vector3.zero);
	}

}
