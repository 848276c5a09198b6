using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts as a new player, with the console (where Debug.LogError goes) captured.</summary>
public abstract class GameTest
{
	protected readonly StringWriter log = new StringWriter();

	protected GameTest()
	{
		File.Delete(PlayerPrefs.FileName);
		Console.SetOut(log);
	}

	protected static MatchManager Match { get { return MatchManager.instance; } }

	/// <summary>Waits until the balls stop and the shot is over.</summary>
	protected static string Settle()
	{
		Program.Wait(10);
		return Program.Do("wait 0");
	}
}
