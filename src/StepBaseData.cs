/*
 * Holds one part read from a "1" row of the step table: data type, colour ID, end position, end
 * rotation, model name and build direction, each taken by Init from fixed columns.
 */
using System.Globalization;
using UnityEngine;

/// <summary>
/// 纯数据模型步骤基础数据
/// </summary>
public class StepBaseData
{
    /// <summary>
    /// 详细步骤ID
    /// </summary>
    public int DetailStepID;
    /// <summary>
    /// 数据类型0特效（没用到）1模型2字符
    /// </summary>
    public int DataType;
    /// <summary>
    /// 模型在模块中的颜色ID值
    /// </summary>
    public int ColorID;
    /// <summary>
    /// 模型最终的位置
    /// </summary>
    public Vector3 EndPos;
    /// <summary>
    /// 模型最终的角度
    /// </summary>
    public Vector3 EndRotate;
    /// <summary>
    /// 模型名称
    /// </summary>
    public string ModelName;
    /// <summary>
    /// 模型加载的方向 上，下，左，右
    /// </summary>
    public Vector3 Direction;

	/// <summary>
	/// Columns: 0 type, 1 colour, 2 to 4 position, then RotateMatrixLength matrix values from
	/// column 5, then the model file name cut at its first '.'; the direction always comes from
	/// column 15. A negative ColorID stops reading after the colour, leaving the rest at defaults.
	/// </summary>
	public void Init(TableFile _tab, int Row, int _ID = 0)
	{
		DetailStepID = _ID;
		DataType = _tab.GetInt(Row, 0, 0);
		ColorID = _tab.GetInt(Row, 1, 0);
		if(ColorID  < 0)
		{
			return;
		}
		// Every axis is negated from the table. Cells containing "e" or "E" (exponent form) read as 0.
		EndPos = new Vector3(-GetFloatvalue(_tab.GetString(Row, 2, string.Empty)), -GetFloatvalue(_tab.GetString(Row, 3, string.Empty)), -GetFloatvalue(_tab.GetString(Row, 4, string.Empty)));
		int length = ProjectDef.Instance.RotateMatrixLength;
		float[] data = new float[length];
		for(int i = 0; i < length;i++)
		{
			data[i] = _tab.GetFloat(Row, 5 + i, 0);
		}
		ModelName = _tab.GetString(Row, 5 + length, string.Empty).Split('.')[0];
		EndRotate = ProjectDef.Instance.GetRotateByMatrix(data);
		Direction = GetDirection(_tab.GetString(Row, 15, "0"));
	}

    /// <summary>
    /// 适应精度以后小数点后面的值
    /// </summary>
    /// <param name="Content">传入的字符串</param>
    /// <returns></returns>
    public float GetFloatvalue(string Content)
    {
        // Cuts the fraction to at most PreciseLength - 1 digits without rounding: with
        // PreciseLength 4, "1.23456" gives 1.234 and "1.5" stays 1.5.
        if (Content.ToLower().IndexOf("e") > 0)
        {
            return 0;
        }
        string[] Tem_con = Content.Split('.');
        string Tem_str = string.Empty;
        if (Tem_con.Length > 1)
        {
            for (int i = 1; i < ProjectDef.Instance.PreciseLength; i++)
            {
                if (Tem_con[1].Length >= i)
                {

                    Tem_str = "." + Tem_con[1].Substring(0, i);

                }
            }
        }
        // The part before '.' must be a number, since float.Parse throws on an empty cell.
        return float.Parse(Tem_con[0] + Tem_str, CultureInfo.InvariantCulture);
    }
    /// <summary>
    /// Axis names map to unit vectors and "-1" also gives down; anything else, including the
    /// default "0", gives up.
    /// </summary>
    private Vector3 GetDirection(string con)
    {
        con = con.ToLower().Replace(" ", string.Empty);
        switch (con)
        {
            case "x":
                return Vector3.right;
            case "y":
                return Vector3.up;
            case "z":
                return Vector3.forward;
            case "-x":
                return Vector3.left;
            case "-y":
                return Vector3.down;
            case "-z":
                return Vector3.back;
            case "-1":
                return Vector3.down;
            default:
                return Vector3.up;
        }
    }
}
