/*
 * Drives the level editor scene by typed commands and checks the text screen it prints: grid rows,
 * the palette of unused ball numbers, placed balls with pixel positions, and the files that save
 * writes under Assets/Resources/Level. Clicking a palette number selects it, and clicking a grid
 * cell then places it there. A cell is 36 pixels (8 units at 4.5 pixels), so column 4 is at x 298
 * and column 13 at 622, and each row down lowers y by 36: row 2 is at 540 and row 3 at 504.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The LevelDesign scene as the example builds it (cells 8 units wide, 4.5 pixels a unit).</summary>
public class LevelDesignTests : GameTest
{
	static string Row(string screen, int row)
	{
		return screen.Split('\n')[row];
	}

	[Fact]
	public void TheEditorOpensWithThePaletteInARowAndAnEmptyGrid()
	{
		string screen = Program.Start("LevelDesign");
		Assert.Contains("palette: 0 1 2 3 4 5 6 7 8 9 10 11 12 13 14 15\n", screen);
		// An empty grid prints 14 rows of 28 dot cells.
		Assert.Equal(14, screen.Split('\n').Count(l => l == string.Concat(Enumerable.Repeat("  .", 28))));
	}

	[Fact]
	public void APlacedBallLeavesThePaletteAndAnEmptyCellNeedsASelection()
	{
		Program.Start("LevelDesign");
		Assert.Contains("palette: 0 1 2 [3] 4", Program.Do("click 3"));
		// Clicking the selected number again clears the selection.
		Assert.Contains("palette: 0 1 2 3 4", Program.Do("click 3"));
		Program.Do("click 3");
		string screen = Program.Do("click ball_2_4");
		Assert.StartsWith("  .  .  .  .  3  .", Row(screen, 2));
		Assert.Contains("palette: 0 1 2 4 5", screen);
		// Ball 3 has left the palette and nothing is selected, so both clicks leave the screen
		// unchanged.
		Assert.Equal(screen, Program.Do("click 3"));
		Assert.Equal(screen, Program.Do("click ball_5_5"));
		Assert.Contains("Phải chọn bi cần set", log.ToString());
	}

	[Fact]
	public void APlacedBallIsMovedByItsPaddingOrTakenBackToThePalette()
	{
		Program.Start("LevelDesign");
		Program.Do("click 3");
		Assert.Contains("placed: 3(298,540)", Program.Do("click ball_2_4"));
		Assert.Contains("number 3  rowpadding 0  colpadding 0", Program.Do("click ball_2_4"));
		Program.Do("type colpadding 1");
		// A column padding of 1 shifts x by half a cell: 298 + 18 = 316.
		Assert.Contains("placed: 3(316,540)", Program.Do("apply"));
		string screen = Program.Do("unselect");
		Assert.StartsWith("  .  .  .  .  .  .", Row(screen, 2));
		Assert.Contains("palette: 0 1 2 3 4", screen);
		Assert.DoesNotContain("rowpadding", screen);
	}

	[Fact]
	public void SaveWritesTheTurnsAndBallsAndSaveOrLoadNeedsALevel()
	{
		Program.Start("LevelDesign");
		Program.Do("save");
		Program.Do("load");
		Assert.Equal(2, Regex.Matches(log.ToString(), "Phải nhập level").Count);
		Program.Do("click 1");
		Program.Do("click ball_3_13");
		Program.Do("click 0");
		Program.Do("click ball_12_13");
		Program.Do("type level 90");
		File.Delete("Assets/Resources/Level/90.txt");
		Program.Do("save");
		Assert.False(File.Exists("Assets/Resources/Level/90.txt"));
		Assert.Contains("Phải nhập số lượt", log.ToString());
		Program.Do("type turns 4");
		Program.Do("save");
		// After the turn count, each ball reads number_row-rowPadding_col-colPadding; ball 0 comes
		// before ball 1 although 1 was placed first.
		Assert.Equal("4|0_12-0_13-0|1_3-0_13-0\n", File.ReadAllText("Assets/Resources/Level/90.txt"));
	}

	[Fact]
	public void LoadFillsTheTurnsAndGridAndHidesThoseBalls()
	{
		Program.Start("LevelDesign");
		foreach (string command in new[] { "click 5", "click ball_0_0", "type level 92", "type turns 2", "save" })
		{
			Program.Do(command);
		}
		Program.Do("type level 1");
		string screen = Program.Do("load");
		Assert.Contains("turns 3", screen);
		Assert.StartsWith(string.Concat(Enumerable.Repeat("  .", 13)) + "  1", Row(screen, 3));
		Assert.Contains("palette: 2 3", screen);
		// Ball 1 is drawn in column 13 yet sits at x 640, half a cell right of 622.
		Assert.Contains("placed: 1(640,504) 0(640,180)", screen);

		// The padded cells of level 1 are empty in level 92: a ball placed there sits on the grid.
		Program.Do("type level 92");
		Program.Do("load");
		Program.Do("click 2");
		Assert.Contains(" 2(622,504)", Program.Do("click ball_3_13"));
	}

	[Fact]
	public void ASavedLevelWithPaddingLoadsBackTheSameAndTheMatchPlaysIt()
	{
		Program.Start("LevelDesign");
		// The second click on the placed ball 0 opens its padding fields.
		foreach (string command in new[] { "click 0", "click ball_12_13", "click ball_12_13", "type colpadding 1", "apply", "click 5", "click ball_3_13", "type level 91", "type turns 2", "save" })
		{
			Program.Do(command);
		}
		Program.Start("LevelDesign");
		Program.Do("type level 91");
		string screen = Program.Do("load");
		Assert.Contains("turns 2", screen);
		Assert.Contains("placed: 5(622,504) 0(640,180)", screen);

		PlayerPrefs.SetInt("__currentLevel__", 91);
		screen = Program.Start();
		Assert.Contains("level 91  turns 2", screen);
		// The match draws at 40 pixels a unit, so the same balls show at other positions than in
		// the editor.
		Assert.Contains("balls: 0(640,140) 5(620,500)", screen);
	}
}
