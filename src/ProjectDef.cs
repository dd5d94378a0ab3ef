/*
 * Global configuration singleton: visitor login, carousel scales, sound and download switches,
 * camera timings, resource path prefixes, role and dialog layout values. It also derives a
 * fixed-length device code, used by PlayerInfo.SaveDataToLocal as its encryption key, and converts
 * rotation matrices to Euler angles or quaternions.
 */
using UnityEngine;

public class ProjectDef : Singleton<ProjectDef>
{
	public string VisitorID="10000000000";
	public string VisitorPwd="123456";
	//首页轮播
	public UnityEngine.Vector3 TopModelIMGMaxScale	=new Vector3(1f,1f,1f);//选中时最大尺寸
	public UnityEngine.Vector3 TopModelIMGMinScale=new Vector3(0.7f,0.7f,0.7f);//选中时是最小尺寸

	public int TopModelMaxID=1;
	public int RecommendShowCount=4;//最大显示个数

	public float VoiceValue=1.0f;//音效大小
	public bool WIFIDown=true;//是否开启WIFI预加载
    public bool ChildLock = true;  //防沉迷
    public bool MoreScreen = true; //多屏
	
	//支付时用到的变量
	public PayType DefPayType=PayType.Alipay;

    #region 账号管理数据

	private string DeviceUniqueIdentifierinfo;

	/// <summary>
	/// Cached after the first call. The platform identifier's first character is replaced by 'L',
	/// then the result is padded with '0' or cut to exactly 16 characters. Example: a 40-character
	/// id becomes 'L' plus its characters 2 to 16.
	/// </summary>
	public string GetDeviceUniqueIdentifier()
	{
		if(DeviceUniqueIdentifierinfo!=null)
			return DeviceUniqueIdentifierinfo;

		string DeviceCode=SystemInfo.deviceUniqueIdentifier;

		if(DeviceCode.Length>1)
			DeviceCode="L"+DeviceCode.Substring(1,DeviceCode.Length-1);

		if(DeviceCode.Length<16)
			{
			string addstr=string.Empty;
			for(int i=1;i<=(16-DeviceCode.Length);i++)
				{
				addstr+="0";
				}

			DeviceCode+=addstr;
			}else
			if(DeviceCode.Length>16)
				DeviceCode=DeviceCode.Substring(0,16);

		DeviceUniqueIdentifierinfo=DeviceCode;
		return DeviceCode;
	}//获取设备编码


	public string AesMobilePhoneKeyEndPassword="00000";//手机端密钥结尾，服务端对应为AES_MOBILE_KEY_END_PASSWORD

    #endregion
	#region 镜头与资源路径
	public float Cam_NormalSize=1f;
	public float Cam_NearSize=1.8f;
	public float Cam_ChangeTime=0.5f;
	public float Cam_MaskChangeTime=0.7f;

	public string IconsPath="Icons/";
	public string ThemeTexturePath="Icons/Theme/";
	public string CourseTexturePath="Icons/Course/";
	public string configPath="config/";
	public string CourseAudioPath="audio/";
	public string CourseShowStepName="DetailStep";
	public string CourseknowledgeName="knowledge";
	public string BabyCourse_ModelName="Baby";
	public string CoursePublickAssetName="publickAsset";

	public UnityEngine.Vector3 ModelCameraRot=new Vector3(0f,290f,0f);
	public UnityEngine.Vector3 ModelCameraScale=new Vector3(0.01f,0.01f,0.01f);
	public UnityEngine.Vector3[] ModelCameraPos={new Vector3(-13f,-9f,30f),new Vector3(-6f,-9f,30f),new Vector3(0f,-9f,30f),new Vector3(6f,-9f,30f)};

	public int[] ChooseErrDiaLogIDs={531,532,533,534,535};
	public string[] LevelName={"0","学龄","学前"};

	public int[] RoleID={1,2,3,4};
	public string[] RoleControllerName={"jimmy","jimmy","xiaomei","henzai","xiaonuo"};
	public string[] RoleAnimName={"blink","StartAnim","hello","presentation","smile"};
	public UnityEngine.Vector3 RoleLeftPos=new Vector3(-460f,-64f,0f);
	public UnityEngine.Vector3 RoleRightPos=new Vector3(560f,-64f,0f);
	public UnityEngine.Vector3 DialogPos=new Vector3(0f,-200f,0f);
	public float RoleMoveInTime=0.3f;
	public float RoleMoveOutTime=0.15f;
	public float KnowlegeBGChangeTime=1f;

	public float ModelScaleAbsoluteValue=1f;
	public float ModelScaleAbsoluteYPos=-8.1f;
	#endregion
	#region  精密计算工具

	public int PreciseLength=3;
	public int RotateMatrixLength=9;
	/// <summary>
	/// Tolerance around ±1 for m[6]; within it the matrix is treated as gimbal-locked.
	/// </summary>
	private float ErrValue=0.05f;


	/// <summary>
	/// Reads a 4x4 matrix flattened row by row into 16 floats. Outside the lock case, B and A = 180
	/// - B are the two candidate middle angles, each paired with its own outer angles.
	/// </summary>
	public UnityEngine.Vector3 GetRotateByMatrix(float[] m)
	{
//		:        m[0] m[1] m[2] m[3]
//		m[4] m[5] m[6] m[7]
//		m[8] m[9] m[10] m[11]
//		m[12] m[13] m[14] m[15]
		
	  //由公式 R3,* 得出 
		float x=0,y=0,B=0,A=0,Final_x=0,Final_y=0,Final_z=0;
		if(m[6]<1.0f-ErrValue && m[6]>-1.0f+ErrValue)
		{
			//转换源算法sin
			B=  -Mathf.Asin(m[6])*Mathf.Rad2Deg; //这里很诡异 用面板上的值要加-  不然的话算出就是反的
			A=  180.0f-B;
			
			// B and A are in degrees; Mathf.Cos takes radians.
			x=	Mathf.Atan2(m[7]/Mathf.Cos(B/Mathf.Rad2Deg),m[8]/Mathf.Cos(B/Mathf.Rad2Deg))*Mathf.Rad2Deg;
			y=	Mathf.Atan2(m[7]/Mathf.Cos(A/Mathf.Rad2Deg),m[8]/Mathf.Cos(A/Mathf.Rad2Deg))*Mathf.Rad2Deg;
			
			Final_x=	Mathf.Atan2(m[3]/Mathf.Cos(B/Mathf.Rad2Deg),m[0]/Mathf.Cos(B/Mathf.Rad2Deg))*Mathf.Rad2Deg;
			Final_z=	Mathf.Atan2(m[3]/Mathf.Cos(A/Mathf.Rad2Deg),m[0]/Mathf.Cos(A/Mathf.Rad2Deg))*Mathf.Rad2Deg;
		}else
		{
			// Lock case: the middle angle is fixed at ±90 and one outer angle carries the whole
			// turn while the other stays 0.
			Final_x=0;
			Final_y= Mathf.Atan2(m[1],m[2])*Mathf.Rad2Deg;
			if(m[6]<-1.0f+ErrValue)
			{
				A=90;
				y=Final_y;
			}else
			{
				A=-90;
				y=-180+Final_y;
			}
		}

		// B stays 0 in the lock case, so that case returns (y, A, 0); m[6] = -1 gives (atan2(m[1],
		// m[2]) in degrees, 90, 0). Otherwise a non-negative B returns the A solution, a negative
		// B the B solution.
		if(B>=0)
			return  new Vector3(y,A,Final_z);
		return  new Vector3(x,B,Final_x);

	}

	public Quaternion GetRotate( Matrix4x4 m)
	{
		float trace =	m.m00+m.m11+m.m22;

		float[] s={0,0,0,0};
		int i,j, k;

		float x;
		float y;
		float z;
		float K;
		int[] nxt = {1, 2, 0};

		float _s;
		
		// trace 必须大于0
		if( trace> 0 ) 
		{
			// Positive trace: w comes from the trace, x, y and z from off-diagonal differences.
			// Example: the identity has trace 3, so _s is 2, w is 1 and x, y, z are 0.
			_s = Mathf.Sqrt( trace + 1 );
			K = _s * 0.5f;
			_s = 0.5f / _s;
			x = (m.m21 - m.m12) *_s ;
			y = (m.m02 - m.m20 ) *_s;
			z = (m.m10 - m.m01 ) * _s;
		}
		else 
		{			
			// 找到大的数
			i =0;
			// Otherwise the largest diagonal element picks the component taken from the diagonal,
			// which keeps the square root off small or negative values; nxt gives the next two
			// axes cyclically.
			if(m.m11>m.m00) 
			{
				i = 1;
			}
			if(m.m22>GetMatix(m,i,i)) 
			{
				i = 2;
			}
			
			// 重新创建对角矩阵
			j = nxt[i];
			k = nxt[j];
			// Example: a 180° turn about X has diagonal 1, -1, -1, so i = 0, _s = 2 and the result
			// is (1, 0, 0, 0).
			_s = Mathf.Sqrt( GetMatix(m,i,i) - GetMatix(m,j,j) - GetMatix(m,k,k) + 1);
			
			s[i] = _s * 0.5f;
			
			// A zero root leaves _s at 0, so the other components come out 0 instead of dividing
			// by zero.
			if(_s != 0) 
				_s = 0.5f / _s;
			
			s[3 ] = (GetMatix(m,k,j) - GetMatix(m,j,k)) * _s;
			s[j]=(GetMatix(m,i,j) + GetMatix(m,j,i)) *_s;
			s[k]=(GetMatix(m,i,k) + GetMatix(m,k,i)) * _s;
			
			x = s[0];
			y = s[1];
			z = s[2];
			K = s[3];
		}
		
		return new Quaternion(x, y, z, K);

	}

	/// <summary>
	/// Row or column outside 0 to 3 returns 0.
	/// </summary>
	private float GetMatix(Matrix4x4 m, int row, int cor)
	{
		if (row == 0)
		{
			switch (cor)
			{
			case 0:  
				return  m.m00;
			case 1:
				return m.m01;
			case 2:
				 return m.m02;
			case 3:
				return m.m03;
			}
		}
		
		if (row == 1)
		{
			switch (cor)
			{
			case 0:
				return m.m10;
			case 1:
				return m.m11;
			case 2:
				return m.m12;
			case 3:
				return m.m13;
			}
		}
		
		if (row == 2)
		{
			switch (cor)
			{
			case 0:
				return m.m20;
			case 1:
				return m.m21;
			case 2:
				 return m.m22;
			case 3:
				return m.m23;
			}
		}
		
		if (row == 3)
		{
			switch (cor)
			{
			case 0:
				return  m.m30;
			case 1:
				return m.m31;
			case 2:
				return m.m32;
			case 3:
				return m.m33;
			}
		}

		return 0.0f;
	}


	//老的方法
	private Quaternion GetRotation(Matrix4x4 m)
	{
		// Uses all four diagonal elements, m33 included. Example: the identity gives divider 1 and
		// returns (0, 0, 0, -1), the negated form, which is the same rotation as (0, 0, 0, 1).
		float divider = 0.5f * Mathf.Pow(m.m00 + m.m11 + m.m22 + m.m33 , 0.5f); //若此项为0
		
		if(divider==0)//那么 后面全部为0
		{
			return default(Quaternion);
		}
		
		float q0 = divider;
		float q0_ = -q0;
		
		float q1 = (m.m21 - m.m12) / (4 * q0);
		float q2 = (m.m02 - m.m20) / (4 * q0);
		float q3 = (m.m10 - m.m01) / (4 * q0);
		
		float q1_ = (m.m21 - m.m12) / (4 * q0_);
		float q2_ = (m.m02 - m.m20) / (4 * q0_);
		float q3_ = (m.m10 - m.m01) / (4 * q0_);
		
		return new Quaternion(q1_,q2_,q3_,q0_);
	}


	#endregion
}
