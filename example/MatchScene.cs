// The host's part: the Match scene, built in code with just the objects and inspector values that
// the game's scripts look up.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class MatchScene
{
	/// <summary>
	/// This is where the slider command holds the mouse. With the default 1280x720 screen and this
	/// camera, it lies over world (15.5, 0) on the right cushion, which has no script, so the press
	/// reaches no behaviour.
	/// </summary>
	static readonly Vector3 SliderPixel = new Vector3(1260, 360, 0);

	/// <summary>
	/// Engine.Load runs this with building set, so scripts get Awake only after every field below
	/// is assigned.
	/// </summary>
	public static void Build()
	{
		Program.Commands.Clear();
		// Size 9 over 720 pixels makes 40 pixels a unit, so the 32-unit table spans exactly 1280
		// pixels.
		GameObject camera = Program.Make("camera", null, new Vector3(0, 20, 0), typeof(Camera), typeof(ResizeCamera));
		camera.GetComponent<Camera>().orthographicSize = 9;
		camera.GetComponent<ResizeCamera>().DesignAspectWidth = 16;
		camera.GetComponent<ResizeCamera>().DesignAspectHeight = 9;

		// The table: 28 x 14 units inside four cushions, six pockets, and the balls 1 unit wide on top.
		Transform pool = Program.Make("pool", null, new Vector3(0, 0, 0)).transform;
		// The table's top face is at y = 0, so a ball at y = 0.5 with the default radius 0.5
		// touches it without overlapping.
		Box("table", pool, new Vector3(0, -1, 0), new Vector3(32, 2, 18));
		// Cushions 2 units thick at x = ±15 and z = ±8 leave inner faces at x = ±14 and z = ±7.
		Box("cushion", pool, new Vector3(-15, 0.5f, 0), new Vector3(2, 1, 18));
		Box("cushion", pool, new Vector3(15, 0.5f, 0), new Vector3(2, 1, 18));
		Box("cushion", pool, new Vector3(0, 0.5f, 8), new Vector3(32, 1, 2));
		Box("cushion", pool, new Vector3(0, 0.5f, -8), new Vector3(32, 1, 2));
		// The corner pockets sit on the inner corners, and the middle pockets sit 0.3 beyond the
		// long faces. A ball triggers a pocket once its centre is within 1.5 units: the trigger
		// radius 1 plus the ball radius 0.5. PocketScr then gets OnTriggerEnter with the ball's
		// collider.
		foreach (Vector3 p in new[] { new Vector3(-14, 0.5f, 7), new Vector3(0, 0.5f, 7.3f), new Vector3(14, 0.5f, 7), new Vector3(-14, 0.5f, -7), new Vector3(0, 0.5f, -7.3f), new Vector3(14, 0.5f, -7) })
		{
			SphereCollider pocket = Program.Make("pocket", pool, p, typeof(PocketScr), typeof(SphereCollider)).GetComponent<SphereCollider>();
			pocket.isTrigger = true;
			pocket.radius = 1;
		}
		Transform balls = Program.Make("balls", pool, new Vector3(0, 0, 0)).transform;
		for (int i = 0; i <= 15; i++)
		{
			// All sixteen balls start at the table's centre, pixel (640, 360). Ball "0" is the
			// white ball, taken by name below.
			GameObject ball = Program.Make(i.ToString(), balls, new Vector3(0, 0.5f, 0), typeof(BallScr), typeof(Rigidbody), typeof(SphereCollider), typeof(MeshRenderer));
			ball.tag = "ball";
			// Drag 1 scales speed by 1 - 1*0.02 = 0.98 each physics step.
			ball.GetComponent<Rigidbody>().drag = 1;
		}
		// The root has a collider but no Rigidbody, so the physics never moves it. It sits one
		// radius in from the top-left corner, at pixel (100, 620).
		GameObject ballRoot = Program.Make("ballRoot", balls, new Vector3(-13.5f, 0.5f, 6.5f), typeof(SphereCollider));
		GameObject hint = Program.Make("hint", pool, new Vector3(0, 0.5f, 0), typeof(MeshRenderer));
		GameObject aim = Program.Make("aim", pool, new Vector3(0, 0, 0), typeof(LineRenderer));

		// The screen: texts, hearts, the power slider and cue, the buttons and the panels.
		Transform hud = Program.Make("hud", null, new Vector3(0, 0, 0)).transform;
		Text level = Label("level", hud, "");
		Text turns = Label("turns", hud, "");
		ScoreContainerScr score = Program.Make("scorecontainer", hud, new Vector3(0, 0, 0), typeof(ScoreContainerScr)).GetComponent<ScoreContainerScr>();
		// All four labels are named "score", so Program.Texts runs them together as "score 0000".
		score.txtScore = Enumerable.Range(0, 4).Select(i => Label("score", score.transform, "0")).ToArray();
		HeartContainerScr hearts = Program.Make("hearts", hud, new Vector3(0, 0, 0), typeof(HeartContainerScr)).GetComponent<HeartContainerScr>();
		// Screen tells full hearts from empty by comparing sprites with heartFull by reference, so
		// these must stay two distinct objects.
		hearts.heartFull = new Sprite();
		hearts.heartEmpty = new Sprite();
		hearts.heartList = Enumerable.Range(0, 5).Select(i => Program.Make("heart", hearts.transform, new Vector3(0, 0, 0), typeof(RectTransform), typeof(Image)).GetComponent<Image>()).ToArray();
		hearts.txtHeartBonus = Label("bonus", hearts.transform, "");
		hearts.txtTime = Label("time", hearts.transform, "");
		PowerScr power = Program.Make("power", hud, new Vector3(0, 0, 0), typeof(PowerScr)).GetComponent<PowerScr>();
		power.sliderCue = Program.Make("slider", power.transform, new Vector3(0, 0, 0), typeof(RectTransform), typeof(Slider)).GetComponent<Slider>();
		power.sliderCue.GetComponent<RectTransform>().sizeDelta = new Vector2(40, 280);
		// The new value is ignored; the power script is only told that the value changed.
		power.sliderCue.onValueChanged += v => power.OnSliderPowerValueChange();
		power.cue = Program.Make("cue", power.transform, new Vector3(0, 0, 0), typeof(RectTransform), typeof(Image)).GetComponent<Image>();

		// Three panels start shown and two hidden. A button word works only while its panel is
		// active in the hierarchy.
		GameObject tutorial = Panel("tutorial", hud, true);
		GameObject gameOver = Panel("gameover", hud, true);
		GameObject levelCompleted = Panel("levelcompleted", hud, true);
		GameObject pauseMenu = Panel("pausemenu", hud, false);
		// The component is added to an inactive panel, so it gets no Awake at load. It first gets
		// one when the panel is activated.
		pauseMenu.AddComponent<PauseMenuScr>();
		GameObject noMoreLive = Panel("nomorelive", hud, false);

		MatchManager mm = Program.Make("match", null, new Vector3(0, 0, 0), typeof(MatchManager)).GetComponent<MatchManager>();
		mm.rbWhiteBall = balls.FindChild("0").GetComponent<Rigidbody>();
		mm.lstBall = new List<BallScr>();
		mm.lstBallResource = new List<BallScr>();
		mm.goPoolBalls = balls.gameObject;
		mm.powerScr = power;
		mm.maxPower = 20;
		mm.targetLine = aim.GetComponent<LineRenderer>();
		mm.ballRoot = ballRoot;
		mm.ballHintTarget = hint;
		mm.txtLevelValue = level;
		mm.txtRemainTurnValue = turns;
		mm.goGameOverContainer = gameOver;
		mm.goLevelCompletedContainer = levelCompleted;
		mm.scoreContainer = score;
		mm.heartContainer = hearts;
		mm.goNoMoreLive = noMoreLive;
		// The countdown is a child of the no-more-lives panel, so Texts lists it only while that
		// panel is active.
		mm.txtCountDownNoMoreLive = Label("countdown", noMoreLive.transform, "");
		mm.goTutorial = tutorial;
		mm.goPauseMenu = pauseMenu;
		mm.goPoolContainer = pool.gameObject;

		Button("fire", hud, s => power.OnFireButtonClick());
		Button("power+", hud, s => power.OnIncreasePower());
		Button("power-", hud, s => power.OnDecreasePower());
		Button("menu", hud, s => mm.OnMenuClick());
		Button("test", hud, s => mm.OnTestClick());
		Button("resume", pauseMenu.transform, s => pauseMenu.GetComponent<PauseMenuScr>().OnResumeClick());
		Button("restart", pauseMenu.transform, s => pauseMenu.GetComponent<PauseMenuScr>().OnRestartClick());
		Button("playagain", gameOver.transform, s => mm.OnPlayAgainClick());
		Button("nextlevel", levelCompleted.transform, s => mm.OnNextLevelClick());
		// Dragging the slider: pointer down on it (the mouse is held there), the value, pointer up.
		Program.Commands["slider"] = (power.sliderCue.gameObject, s =>
		{
			if (!power.sliderCue.enabled)
				return;
			// Each Step is a frame. The press is dispatched in the first Step, and the value
			// changes between frames. The release is dispatched by the Step that Program.Do runs
			// after the command.
			Input.SetMouse(SliderPixel, true);
			power.OnPointerDown();
			Engine.Step();
			// The invariant culture makes "0.5" parse under any locale. A non-number throws, which
			// Program.Press logs.
			power.sliderCue.value = float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
			Engine.Step();
			power.OnPointerUp();
			Input.SetMouse(SliderPixel, false);
		});

		Program.Screen = () => Screen(mm, new[] { tutorial, gameOver, levelCompleted, pauseMenu, noMoreLive });
	}

	static void Box(string name, Transform parent, Vector3 position, Vector3 size)
	{
		Program.Make(name, parent, position, typeof(BoxCollider)).GetComponent<BoxCollider>().size = size;
	}

	static Text Label(string name, Transform parent, string text)
	{
		Text t = Program.Make(name, parent, new Vector3(0, 0, 0), typeof(Text)).GetComponent<Text>();
		t.text = text;
		return t;
	}

	static GameObject Panel(string name, Transform parent, bool shown)
	{
		GameObject panel = Program.Make(name, parent, new Vector3(0, 0, 0));
		panel.SetActive(shown);
		return panel;
	}

	/// <summary>
	/// Registering a word again replaces its earlier command.
	/// </summary>
	static void Button(string word, Transform panel, Action<string> handler)
	{
		Program.Commands[word] = (panel.gameObject, handler);
	}

	static string Screen(MatchManager mm, GameObject[] panels)
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendLine(Program.Texts());
		// One character per heart: "H" for full, "-" otherwise, e.g. "HHH--".
		sb.AppendLine("hearts " + string.Concat(mm.heartContainer.heartList.Select(h => h.sprite == mm.heartContainer.heartFull ? "H" : "-")));
		sb.AppendLine("panels: " + string.Join(" ", panels.Where(p => p.activeSelf).Select(p => p.name)));
		sb.AppendLine("power " + mm.powerScr.sliderCue.value + " cue " + mm.powerScr.cue.rectTransform.anchoredPosition.y);
		// Balls are looked up by the names "0" to "15". Inactive ones are skipped, and the rest
		// print as name and pixel, e.g. "0(640,360)".
		sb.AppendLine("balls: " + string.Join(" ", Enumerable.Range(0, 16).Select(i => mm.goPoolBalls.transform.FindChild(i.ToString())).Where(b => b.gameObject.activeSelf).Select(b => b.gameObject.name + Program.Pixel(b.position))));
		// The aim and hint are printed only while the line's object is active.
		if (mm.targetLine.gameObject.activeSelf)
			sb.AppendLine("aim " + Program.Pixel(mm.targetLine.GetPosition(0)) + "-" + Program.Pixel(mm.targetLine.GetPosition(1)) + " hint " + Program.Pixel(mm.ballHintTarget.transform.position));
		sb.Append("camera " + Camera.main.orthographicSize);
		return sb.ToString();
	}
}
