// The host's part: the LevelDesign scene (the level editor), built in code with just the objects
// and inspector values that the editor's scripts look up.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using jalnoRia.Pool.LevelDesign;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the level editor's objects for the console host, sets the inspector fields its scripts
/// read, and registers its text commands and screen printer.
/// </summary>
public static class LevelDesignScene
{
	/// <summary>
	/// Engine.Load runs this with Engine.building set, so no Awake runs while objects are made
	/// here. Every field assigned below is therefore in place before the scripts' Awake and Start.
	/// </summary>
	public static void Build()
	{
		// Commands is static and outlives scenes, so the last scene's words are dropped first.
		Program.Commands.Clear();
		// Orthographic size 80 on a 720-pixel-high screen gives 2*80/720, about 0.222 units per
		// pixel.
		Program.Make("camera", null, new Vector3(0, 100, 0), typeof(Camera)).GetComponent<Camera>().orthographicSize = 80;

		// The grid's top-left cell, 8 units wide, with its border and number.
		Transform poolArea = Program.Make("poolarea", null, new Vector3(0, 0, 0)).transform;
		// With that camera, (-108, 56) is drawn at pixel (154, 612) on a 1280x720 screen:
		// -108/0.222 + 640 and 56/0.222 + 360.
		BallOnPoolLevelDesignScr ballRoot = Program.Make("ballRoot", poolArea, new Vector3(-108, 0, 56), typeof(BallOnPoolLevelDesignScr), typeof(MeshRenderer), typeof(SphereCollider)).GetComponent<BallOnPoolLevelDesignScr>();
		// Radius 4 fills the 8-unit cell, so a click anywhere in the cell hits this collider when
		// the host raycasts straight down.
		ballRoot.GetComponent<SphereCollider>().radius = 4;
		ballRoot.border = Program.Make("border", ballRoot.transform, new Vector3(0, 0, 0));
		ballRoot.txtBallNumber = Program.Make("number", ballRoot.transform, new Vector3(0, 0, 0), typeof(TextMesh)).GetComponent<TextMesh>();

		// The palette: balls 0 to 15; ball 0's border and number are copied to the others.
		Transform poolSelection = Program.Make("poolselection", null, new Vector3(0, 0, 0)).transform;
		for (int i = 0; i <= 15; i++)
		{
			// Every palette ball starts at the same spot, pixel (100, 684), and is named "0" to
			// "15" so "click" can find it by name.
			BallSelectionLevelDesignScr ball = Program.Make(i.ToString(), poolSelection, new Vector3(-120, 0, 72), typeof(BallSelectionLevelDesignScr), typeof(MeshRenderer), typeof(SphereCollider)).GetComponent<BallSelectionLevelDesignScr>();
			ball.GetComponent<SphereCollider>().radius = 4;
			if (i == 0)
			{
				ball.border = Program.Make("border", ball.transform, new Vector3(0, 0, 0));
				ball.txtBallNumber = Program.Make("number", ball.transform, new Vector3(0, 0, 0), typeof(TextMesh)).GetComponent<TextMesh>();
			}
		}

		Transform canvas = Program.Make("canvas", null, new Vector3(0, 0, 0)).transform;
		MatchLevelDesignScr editor = Program.Make("leveldesign", null, new Vector3(0, 0, 0), typeof(MatchLevelDesignScr)).GetComponent<MatchLevelDesignScr>();
		editor.rtPoolArea = poolArea;
		editor.rtPoolSelection = poolSelection;
		editor.ballRoot = ballRoot;
		// Screen walks these lists, so grid and palette print nothing while they stay empty.
		editor.lstBall = new List<BallOnPoolLevelDesignScr>();
		editor.lstBallSelection = new List<BallSelectionLevelDesignScr>();
		editor.inputLevel = Field("level", canvas);
		editor.txtTotalTurn = Field("turns", canvas);
		editor.rtSelectedBallEditor = Program.Make("balleditor", canvas, new Vector3(0, 0, 0), typeof(RectTransform)).GetComponent<RectTransform>();
		// This number is a UI Text, so Program.Texts prints it under "number". The grid and
		// palette numbers are TextMesh, which Texts skips, so Screen prints those itself.
		editor.selectedBallEditor_txtBallNumber = Program.Make("number", editor.rtSelectedBallEditor, new Vector3(0, 0, 0), typeof(Text)).GetComponent<Text>();
		editor.selectedBallEditor_inputRowPadding = Field("rowpadding", editor.rtSelectedBallEditor);
		editor.selectedBallEditor_inputCollPadding = Field("colpadding", editor.rtSelectedBallEditor);

		// A command runs only while its object is active in the hierarchy, so "apply" and
		// "unselect" work only while the ball editor shows. The rest of the line is ignored.
		Program.Commands["save"] = (canvas.gameObject, s => editor.OnSaveLevelClick());
		Program.Commands["load"] = (canvas.gameObject, s => editor.OnLoadLevelClick());
		Program.Commands["apply"] = (editor.rtSelectedBallEditor.gameObject, s => editor.OnApplySelectedBallEditorClick());
		Program.Commands["unselect"] = (editor.rtSelectedBallEditor.gameObject, s => editor.OnUnSelectMeClick());
		Program.Screen = () => Screen(editor);
	}

	static InputField Field(string name, Transform parent)
	{
		return Program.Make(name, parent, new Vector3(0, 0, 0), typeof(InputField)).GetComponent<InputField>();
	}

	/// <summary>The grid a row a line, the palette (the selected ball in brackets), the fields, and where the placed balls are drawn.</summary>
	static string Screen(MatchLevelDesignScr editor)
	{
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < editor.lstBall.Count; i++)
		{
			string number = editor.lstBall[i].txtBallNumber.text;
			// Each cell is padded to three characters and a newline follows every 28th, so "12"
			// prints as " 12" and an empty cell as "  .".
			sb.Append((number == "" ? "." : number).PadLeft(3)).Append(i % 28 == 27 ? "\n" : "");
		}
		// Balls whose renderer is off are left out, and the one with an active border is
		// bracketed, as in "1 [2] 3".
		sb.AppendLine("palette: " + string.Join(" ", editor.lstBallSelection.Where(b => b.ballMeshRenderer.enabled).Select(b => b.border.activeSelf ? "[" + b.txtBallNumber.text + "]" : b.txtBallNumber.text)));
		sb.AppendLine(Program.Texts());
		// Each ball that HasBall prints as its number followed by its pixel, e.g. "5(154,612)".
		sb.Append("placed: " + string.Join(" ", editor.lstBall.Where(b => b.HasBall()).Select(b => b.bi.ballNumber + Program.Pixel(b.transform.position))));
		return sb.ToString();
	}
}
