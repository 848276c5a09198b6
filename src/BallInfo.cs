using UnityEngine;

public class BallInfo
{
	public int row; // row trong luoi bi
	public float rowPadding; // padding giua cac hang
	public int col; // col trong luoi bi
	public float colPadding; // padding giu cac cot
	/// <summary>
	/// A negative ballNumber marks an empty grid cell; the editor uses -1.
	/// </summary>
	public int ballNumber; // so hien thi tren ban bi, 0 mean cue ball
}
