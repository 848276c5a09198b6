// The host's part, in Unity's place: registers and loads a scene built in code, reads one command
// a line, and after each prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	/// <summary>A command word: the panel that must be shown for it, and what it does with the rest of the line.</summary>
	public static readonly Dictionary<string, (GameObject panel, Action<string> act)> Commands = new Dictionary<string, (GameObject, Action<string>)>();
	public static Func<string> Screen;

	public static void Main(string[] args)
	{
		Console.WriteLine(Start(args));
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Console.WriteLine(Do(line));
		}
	}

	/// <summary>[LevelDesign] [-screen-width W] [-screen-height H]: loads the scene and runs its first frame.</summary>
	public static string Start(params string[] args)
	{
		UnityEngine.Screen.width = 1280;
		UnityEngine.Screen.height = 720;
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "-screen-width")
				UnityEngine.Screen.width = int.Parse(args[i + 1]);
			if (args[i] == "-screen-height")
				UnityEngine.Screen.height = int.Parse(args[i + 1]);
		}
		Time.timeScale = 1;
		Engine.Scenes["Match"] = MatchScene.Build;
		Engine.Scenes["LevelDesign"] = LevelDesignScene.Build;
		Application.LoadLevel(args.Contains("LevelDesign") ? "LevelDesign" : "Match");
		Engine.Step();
		Engine.Step();
		return Screen();
	}

	public static string Do(string line)
	{
		string[] words = line.Trim().Split(' ', 2);
		string rest = words.Length > 1 ? words[1] : "";
		(GameObject panel, Action<string> act) command;
		InputField field;
		if (words[0] == "click")
			Click(rest);
		else if (words[0] == "wait")
			Wait(float.Parse(rest, CultureInfo.InvariantCulture));
		else if (words[0] == "type" && (field = Find<InputField>(rest.Split(' ')[0])) != null)
			field.text = rest.Contains(' ') ? rest.Split(' ', 2)[1] : "";
		else if (Commands.TryGetValue(words[0], out command) && command.panel.activeInHierarchy)
			Press(() => command.act(rest));
		else
			Console.WriteLine("nothing to do for: " + line);
		Engine.Step();
		Engine.Step();
		return Screen();
	}

	/// <summary>A button's handler; an exception is logged as Unity's UI does.</summary>
	public static void Press(Action handler)
	{
		try
		{
			handler();
		}
		catch (Exception e)
		{
			Debug.LogError(e.ToString());
		}
	}

	/// <summary>"X Y" in pixels, or the name of an object, where it is drawn.</summary>
	static void Click(string where)
	{
		string[] xy = where.Split(' ');
		Transform target = Find<Transform>(where);
		Vector3 p = target != null ? Camera.main.WorldToScreenPoint(target.position) : new Vector3(float.Parse(xy[0]), float.Parse(xy[1]), 0);
		Input.SetMouse(p, true);
		Engine.Step();
		Input.SetMouse(p, false);
		Engine.Step();
	}

	public static void Wait(float seconds)
	{
		for (int i = 0; i < Math.Round(seconds / Engine.FixedStep); i++)
		{
			Engine.Step();
		}
	}

	/// <summary>The component of the active object of that name.</summary>
	public static T Find<T>(string name)
	{
		GameObject g = Engine.Objects.LastOrDefault(o => o.name == name && o.activeInHierarchy && o.GetComponent<T>() != null);
		return g == null ? default(T) : g.GetComponent<T>();
	}

	public static GameObject Make(string name, Transform parent, Vector3 localPosition, params Type[] components)
	{
		GameObject g = new GameObject(name, components);
		g.transform.SetParent(parent, false);
		g.transform.localPosition = localPosition;
		return g;
	}

	public static string Pixel(Vector3 world)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(world);
		return "(" + Math.Round(p.x) + "," + Math.Round(p.y) + ")";
	}

	/// <summary>Every visible text and input field, by the name of its object; texts of one name run together.</summary>
	public static string Texts()
	{
		StringBuilder sb = new StringBuilder();
		string last = null;
		foreach (GameObject g in Engine.Objects.Where(g => g.activeInHierarchy))
		{
			string text = g.GetComponent<Text>() != null ? g.GetComponent<Text>().text : g.GetComponent<InputField>() != null ? g.GetComponent<InputField>().text : null;
			if (text == null)
				continue;
			sb.Append(g.name == last ? "" : (last == null ? "" : "  ") + g.name + " ").Append(text);
			last = g.name;
		}
		return sb.ToString();
	}
}
