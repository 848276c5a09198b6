/*
 * Stores and places level layouts. A level is text: the turn count, then one "|" separated entry
 * per ball in the form number_row-padding_col-padding. ParseLevelData and ParseBall read that form
 * and BallToData writes it. SaveLevelToFile writes into the project's Resources/Level folder and
 * LoadLevelFromFile reads it back through Resources. GetBallPos maps a cell and its paddings to a
 * position.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
using System.Globalization;

public class LevelData
{
	public string level;
	public int totalTurn;
	public List<BallInfo> lstBall;

	public void ParseLevelData(string data)
	{
		lstBall = new List<BallInfo>();
		string[] s = data.Split('|');
		totalTurn = int.Parse(s[0]);
		for (int i = 1; i < s.Length; i++) 
		{
			BallInfo bi = new BallInfo();
			ParseBall(ref bi, s[i]); 
			lstBall.Add(bi);
		}
	}

	static void GetRowColData(string data, ref int rowOrCol, ref float padding)
	{
		string[] s1 = data.Split('-');
		rowOrCol = int.Parse(s1[0]);
		padding = float.Parse(s1[1], CultureInfo.InvariantCulture);
	}

	public static void ParseBall(ref BallInfo bi, string data)
	{
		// A malformed entry is logged rather than thrown, so ParseLevelData still adds a BallInfo
		// that holds just the fields parsed before the error.
		try
		{
			string[] s = data.Split('_');
			bi.ballNumber = int.Parse(s[0]);
			GetRowColData(s[1], ref bi.row, ref bi.rowPadding);
			GetRowColData(s[2], ref bi.col, ref bi.colPadding);
		}
		catch(Exception e)
		{
			Debug.LogError("ParseFromLevelData error:" + e.ToString() + " [data:" + data + "]");
		}
	}

	public static string BallToData(BallInfo bi)
	{
		string data = string.Empty;
		data = bi.ballNumber.ToString();
		// Padding is written, and read in GetRowColData, with the invariant culture's "." so a level
		// file loads the same under any device culture.
		data += "_" + bi.row.ToString() + "-" + bi.rowPadding.ToString(CultureInfo.InvariantCulture);
		data += "_" + bi.col.ToString() + "-" + bi.colPadding.ToString(CultureInfo.InvariantCulture);
		return data;
	}

	public static void SaveLevelToFile(string level, string levelData)
	{
		string path = "Assets/Resources/Level/" + level + ".txt";
		using (StreamWriter writer = new StreamWriter(path, false))
		{
			writer.WriteLine(levelData);
		}
	}

	public static LevelData LoadLevelFromFile(string level)
	{
		string path = "Level/" + level;
		TextAsset ta = (TextAsset)Resources.Load(path);
		string allData = ta.text;


		LevelData ld = new LevelData();
		ld.ParseLevelData(allData);

		return ld;
	}

	public static Vector3 GetBallPos(Vector3 ballRootPos, SphereCollider ballRootSphereCollider, BallInfo bi)
	{
		// Cells are one diameter apart and paddings are measured in radii, with column padding
		// shifting x and row padding shifting z. Example: radius 1, col 3, colPadding 0.5, row 2
		// and rowPadding 1 give x = root x + 6.5 and z = root z - 5.
		float rowDis = ballRootSphereCollider.radius * 2;
		float rowExtraPadding = ballRootSphereCollider.radius * bi.colPadding;
		float colDis = ballRootSphereCollider.radius * 2;
		float colExtraPadding = ballRootSphereCollider.radius * bi.rowPadding;

		float newX = (ballRootPos.x + rowDis * bi.col) + (rowExtraPadding);
		float newZ = (ballRootPos.z - colDis * bi.row) - (colExtraPadding);

		return new Vector3(newX, ballRootPos.y, newZ);
	}
}
