/*
 * Plays the built game in a child process, with one per Run call. Semicolon-separated commands are
 * fed to it as input lines, and assertions are made on its console output. Run splits that output
 * at each "timeScale ", and the helpers Obj, Saved and Vy pull out an object's line, a saved
 * integer, or a vertical speed. The constant fragments are strung together into scenarios. Each
 * test instance gets its own temp save file through PLAYERPREFS, so Run calls within one test
 * share progress as successive launches.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// Each test plays the game through the start, as a user types it, with a save file of its own; cash
/// comes only from kicks.
/// </summary>
public class Play {
	/// <summary>
	/// Dance picks the Default dancer, then lets two frames pass for it to appear.
	/// </summary>
	const string Dance = "click Default; frames 2;";
	/// <summary>
	/// MenuOpen presses Menu twice one frame apart, then runs two frames.
	/// </summary>
	const string MenuOpen = "key Menu; frames 1; key Menu; frames 2;";
	/// <summary>
	/// Kill kicks at speed 300, then waits 100 frames, which is two seconds at time scale 1.
	/// </summary>
	const string Kill = "hit 300; frames 100;";
	const string Restart = "key Escape; frames 1; key Escape; frames 2;";
	/// <summary>
	/// GetTempFileName creates an empty file. Read as a save, it yields no keys.
	/// </summary>
	readonly string save = Path.GetTempFileName();

	/// <summary>Runs the start on the commands and splits its output at each show's last line: part i holds
	/// show i, and part i+1 begins with its time scale and save.</summary>
	string[] Run(string commands) {
		var start = new ProcessStartInfo("dotnet", "Game.dll") { RedirectStandardInput = true, RedirectStandardOutput = true, WorkingDirectory = AppContext.BaseDirectory };
		start.Environment["PLAYERPREFS"] = save;
		using var game = Process.Start(start);
		// The fragments leave leading spaces after each newline, and the game trims these away.
		game.StandardInput.Write(commands.Replace(";", "\n"));
		// Closing the input ends the game's read loop, so it quits and ReadToEnd can finish.
		game.StandardInput.Close();
		var output = game.StandardOutput.ReadToEnd();
		game.WaitForExit();
		return output.Split("timeScale ");
	}

	static string Repeat(string commands, int times) => string.Concat(Enumerable.Repeat(commands, times));
	/// <summary>
	/// Single requires exactly one matching line. The trailing space keeps one name from matching a
	/// longer one.
	/// </summary>
	static string Obj(string part, string name) => part.Split('\n').Single(l => l.StartsWith("obj " + name + " "));
	/// <summary>
	/// This reads a part's first line, which holds the time scale and the save. For example, from
	/// "1 save Cash=5 Killed=2", the key Cash gives 5.
	/// </summary>
	static int Saved(string part, string key) => int.Parse(part.Split('\n')[0].Split(' ').Single(w => w.StartsWith(key + "=")).Substring(key.Length + 1));
	/// <summary>
	/// This takes the second number after "velocity (". For example, "velocity (0.00, 3.20, 0.00)"
	/// gives 3.20.
	/// </summary>
	static float Vy(string line) => float.Parse(line.Split("velocity (")[1].Split(", ")[1]);

	[Fact]
	public void ChooserShowsCashAndPricesAndDefaultSpawnsTheDancer() {
		var s = Run("frames 1; show;" + Dance + "show");
		foreach (var line in new[] { "Choose Your Dancer! - Cash:$10", "Can Play Your Own Music!", "Default", "[Default]", "Locked - $20,000", "Locked - $100,000", "Locked - $125,000" })
			Assert.Contains("gui " + line + "\n", s[0]);
		Assert.DoesNotContain("gui ", s[1]);
		Assert.Contains("obj Dancer(Clone) ", s[1]);
	}

	[Fact]
	public void LockedDancersNeedTheirPriceAndABoughtOneStaysBought() {
		// Cash 10 plus a 19989 kick gives 19999, which is still below every locked price.
		var s = Run(Dance + "hit 19989; frames 5;" + Restart + "click Ninja; frames 1; click Demon; frames 1; click Chick; frames 2; show");
		Assert.Contains("gui Choose Your Dancer! - Cash:$19999\n", s[0]);
		Assert.DoesNotContain("yaw 180", s[0]);
		s = Run(Dance + "hit 6; frames 5;" + Restart + "click Ninja; frames 2; show");
		Assert.Contains("obj Stickman(Clone) ", s[0]);
		Assert.Equal(5, Saved(s[1], "Cash"));
		// This is a new launch on the same save. Ninja now shows as owned, and the cash is
		// unchanged.
		s = Run("frames 1; show; click Ninja; frames 2; show");
		Assert.Contains("gui Ninja\n", s[0]);
		Assert.Contains("gui Locked - $100,000\n", s[0]);
		Assert.Contains("obj Stickman(Clone) ", s[1]);
		Assert.Equal(5, Saved(s[2], "Cash"));
	}

	[Fact]
	public void CameraMovesATenthOfTheXGapEachStep() {
		var s = Run(Dance + "show; frames 2; show");
		Assert.StartsWith("obj Main Camera (-0.55, 1.00, -16.00) ", Obj(s[0], "Main Camera"));
		Assert.StartsWith("obj Main Camera (-1.49, 1.00, -16.00) ", Obj(s[1], "Main Camera"));
	}

	[Fact]
	public void DancerStartsWithSavedCashColourVibrationAndAds() {
		var s = Run(Dance + "show;" + MenuOpen + "show; click Vibrate Off; frames 2; show");
		Assert.Contains("ads: init", s[0]);
		Assert.EndsWith("text $10", Obj(s[0], "money"));
		Assert.EndsWith("renderer on blue", Obj(s[0], "mesh"));
		Assert.Contains("gui [Vibrate Off]", s[1]);
		Assert.Contains("gui [Vibrate On]", s[2]);
		s = Run(Dance + "hit 12; frames 2;" + MenuOpen + "show");
		Assert.Contains("\nvibrate\n", s[0]);
		Assert.Contains("gui [Vibrate On]", s[0]);
	}

	[Fact]
	public void DancerBouncesAndTiltPastHalfAndClampedDragsPushBodyAndShins() {
		// Touches are never lifted here, so each one keeps acting until replaced.
		var s = Run(Dance + "show; tilt 0.5; frames 5; show; tilt -0.8; frames 5; show; tilt 0; touch 100 200 100 -100; frames 1; show; touch 700 200 100 30; frames 1; show");
		Assert.Contains("velocity (0.00, 3.20, ", Obj(s[0], "Dancer(Clone)"));
		Assert.Contains("velocity (0.00, ", Obj(s[1], "Dancer(Clone)"));
		Assert.Contains("velocity (-6.00, ", Obj(s[2], "Dancer(Clone)"));
		Assert.Contains("velocity (-3.00, ", Obj(s[2], "ShinL"));
		Assert.Contains("velocity (6.60, -9.60, ", Obj(s[3], "ShinL"));
		Assert.Contains("velocity (-3.00, ", Obj(s[3], "ShinR"));
		Assert.Contains("velocity (6.60, 4.80, ", Obj(s[4], "ShinR"));
		Assert.Contains("velocity (6.60, -9.60, ", Obj(s[4], "ShinL"));
	}

	[Fact]
	public void MenuOpensOnQuickDoubleMenuOrTapStopsTimeAndEscapeClosesIt() {
		// Two Menu presses 15 frames (0.3 s) apart must not open the menu. A part starting with "0
		// " means the menu has stopped time.
		var s = Run(Dance + "key Menu; frames 15; key Menu; frames 15; show;" + MenuOpen + "show; click Change Color $500; frames 15; show; key Escape; frames 2; show; tap 650 365; frames 2; show; click Show Me A Free Game!; frames 2; show");
		Assert.DoesNotContain("gui ", s[0]);
		Assert.Contains("gui [Change Color $500]", s[1]);
		Assert.StartsWith("0 ", s[2]);
		Assert.Contains("gui [Change Color $500]", s[2]);
		Assert.DoesNotContain("gui [Red]", s[2]);
		Assert.DoesNotContain("gui ", s[3]);
		Assert.Contains("obj Dancer(Clone) ", s[3]);
		Assert.StartsWith("1 ", s[4]);
		Assert.Contains("gui [Show Me A Free Game!]", s[4]);
		Assert.Contains("ads: interstitial shown", s[5]);
		Assert.DoesNotContain("gui ", s[5]);
		s = Run(Dance + "hit 600; frames 20; tap 650 365; frames 1; show; key Escape; frames 15;" + MenuOpen + "frames 13; click Change Color $500; frames 1; key Escape; frames 110; show");
		Assert.Contains("gui [Change Color $500]", s[0]);
		Assert.EndsWith("text $610", Obj(s[1], "money"));
	}

	[Fact]
	public void EachColourCostsFiveHundredIsSavedAndTintsTheNextLaunchTheChickOnMaterialThree() {
		var picks = new[] { ("Red", "red"), ("Green", "green"), ("White", "white"), ("Black", "black"), ("Magenta", "magenta"), ("Blue", "blue") };
		var before = "blue";
		foreach (var (button, colour) in picks) {
			// Each pick is a fresh launch on the shared save. The variable before holds the colour
			// the previous launch chose.
			var s = Run(Dance + "show; hit 600; frames 20; close ad;" + MenuOpen + "click Change Color $500; frames 1; show; click " + button + "; frames 2; show");
			Assert.EndsWith("renderer on " + before, Obj(s[0], "mesh"));
			Assert.All(picks, p => Assert.Contains("gui [" + p.Item1 + "]\n", s[1]));
			Assert.EndsWith("renderer on " + colour, Obj(s[2], "mesh"));
			Assert.StartsWith("1 ", s[3]);
			before = colour;
		}
		Run(Dance + "hit 125000; frames 2");
		var c = Run("click Chick; frames 2; show");
		// Only the fourth Chick material takes the saved colour; the first three stay white.
		Assert.EndsWith("renderer on white,white,white,blue", Obj(c[0], "mesh"));
		Assert.Contains("velocity (0.00, 3.40, ", Obj(c[0], "Chick(Clone)"));
		Assert.Equal(610, Saved(c[1], "Cash"));
	}

	[Fact]
	public void TwoEscapesWithinAFifthOfASecondRestart() {
		// Escapes 0.3 s apart leave the dancer playing; only the quicker Restart pair ends it.
		var s = Run(Dance + "key Escape; frames 15; key Escape; frames 15; show;" + Restart + "show");
		Assert.Contains("obj Dancer(Clone) ", s[0]);
		Assert.Contains("gui Choose Your Dancer!", s[1]);
		Assert.DoesNotContain("obj Dancer(Clone) ", s[1]);
	}

	[Fact]
	public void CashIsSavedEveryTwoSecondsAndWhenTheDancerGoes() {
		var s = Run(Dance + "hit 12.7; frames 2; show; frames 300; show; hit 8; frames 300; show; hit 6; frames 2");
		Assert.EndsWith("text $10", Obj(s[0], "money"));
		// Right after the kick, the save holds no Cash yet; 300 frames later it holds 22.
		Assert.DoesNotContain("Cash", s[1].Split('\n')[0]);
		Assert.EndsWith("text $22", Obj(s[1], "money"));
		Assert.Equal(22, Saved(s[2], "Cash"));
		Assert.EndsWith("text $30", Obj(s[2], "money"));
		Assert.Contains("Cash:$36\n", Run("frames 1; show")[0]);
	}

	[Fact]
	public void EveryThirdKillAcrossARestartBringsAnAdBreak() {
		var s = Run(Dance + Kill + Kill + "show");
		Assert.DoesNotContain("interstitial", s[0]);
		Assert.Equal(2, Saved(s[1], "Killed"));
		// The same save carries Killed=2 over, so this run's first kill is the third.
		s = Run(Dance + Kill + "show; frames 200; show; click No Ad; frames 2; show;" + Kill + Kill + Kill + "touch 100 100 0 0; frames 2; show; pause");
		Assert.Contains("ads: interstitial shown", s[0]);
		Assert.Contains("gui Check Out This Great Game\n", s[0]);
		Assert.DoesNotContain("No Ad", s[0]);
		Assert.EndsWith("renderer on black", Obj(s[0], "fadeBlack"));
		Assert.Contains("gui [No Ad]", s[1]);
		Assert.EndsWith("renderer on clear", Obj(s[2], "fadeBlack"));
		Assert.DoesNotContain("Check Out", s[2]);
		Assert.Contains("ads: interstitial shown", s[3]);
		Assert.EndsWith("renderer on clear", Obj(s[3], "fadeBlack"));
		Assert.DoesNotContain("Check Out", s[3]);
		Assert.Contains("ads: pause True", s[4]);
	}

	[Fact]
	public void OnlyFastHitsOnTheRivalHurtPayLightSoundAndSlowTime() {
		var s = Run(Dance + "hit 12.7; frames 1; show; frames 40; show; hit 5; frames 10; hit 30 ShinL; frames 10; hit 30 Other; frames 10; show");
		Assert.Contains("sound punch at (7.00, -0.20, -6.40)", s[0]);
		Assert.Contains("health 188", Obj(s[0], "neck"));
		Assert.EndsWith("(7.00, -0.20, -6.40) yaw 0 light white on", Obj(s[0], "punchLight"));
		Assert.DoesNotContain("velocity (0.00, 0.00, ", Obj(s[0], "spine"));
		Assert.StartsWith("0.2 ", s[1]);
		Assert.EndsWith("off", Obj(s[1], "punchLight"));
		// The part after the later hits begins with a time scale between 0.21 and 0.99.
		Assert.InRange(float.Parse(s[2].Split(' ')[0]), 0.21f, 0.99f);
		Assert.Contains("health 158", Obj(s[2], "neck"));
		Assert.Equal(2, s.Sum(p => p.Split("sound punch").Length - 1));
		Assert.DoesNotContain("\nvibrate\n", string.Concat(s));
		Assert.Contains("Cash:$52\n", Run("frames 1; show")[0]);
	}

	[Fact]
	public void RivalBouncesAndIsPushedBackFromBothEdges() {
		// s[1..^1] drops the show before Dance and the trailing part after the last show.
		var s = Run("frames 1; show;" + Dance + "hit 30;" + Repeat("frames 10; show;", 30));
		Assert.Contains("velocity (0.00, 3.20, ", Obj(s[0], "neck"));
		var necks = s[1..^1].Select(p => Obj(p, "neck")).ToList();
		var left = necks.FindIndex(l => l.Contains("velocity (-4.00, "));
		Assert.InRange(left, 0, necks.FindLastIndex(l => l.Contains("velocity (4.00, ")) - 1);
	}

	[Fact]
	public void BeatenRivalIsReplacedByAnotherAndKicksLandOnTheNewOne() {
		var s = Run("frames 1; show;" + Dance + Repeat("hit 300;" + Repeat("frames 1; show;", 30) + "frames 70;", 12) + "hit 30; frames 2; show");
		var shown = new List<string>();
		var lift = new Dictionary<string, float>();
		foreach (var part in s[..^2]) {
			// Each part must hold exactly one clone at the start spot, x 7.00 and y -0.70. That
			// clone is the current rival.
			var rival = part.Split('\n').Single(l => l.StartsWith("obj ") && l.Contains("(Clone) (7.00, -0.70, ")).Split(' ')[1];
			if (shown.LastOrDefault() != rival) shown.Add(rival);
			lift[rival] = Math.Max(lift.GetValueOrDefault(rival), Vy(Obj(part, "neck")));
		}
		Assert.Equal(13, shown.Count);
		// This is each rival's highest neck rise, compared to two decimal places.
		foreach (var (rival, v) in lift) Assert.Equal(rival.StartsWith("suit") ? 3.2f : rival.StartsWith("Chick") ? 6.2f : 4.2f, v, 2);
		Assert.Equal(4, string.Concat(s).Split("ads: interstitial shown").Length - 1);
		Assert.Equal(0, Saved(s[^1], "Killed"));
		Assert.Contains("health 170", Obj(s[^2], "neck"));
	}

	[Fact]
	public void StageLightStepsThroughFiveColoursEveryOneAndAHalfSeconds() {
		var s = Run("frames 40; show;" + Repeat("frames 75; show;", 5));
		// The colour is the second-to-last word, as in "light red on".
		Assert.Equal(new[] { "red", "blue", "green", "yellow", "magenta", "red" }, s[..^1].Select(p => Obj(p, "stageLight").Split(' ')[^2]));
	}

	[Fact]
	public void FloorTurnsToNinetyThenOneEightyThenBackEveryHalfSecond() {
		var s = Run("frames 13; show;" + Repeat("frames 25; show;", 4));
		Assert.Equal(new[] { "0", "90", "180", "0", "90" }, s[..^1].Select(p => Obj(p, "floor").Split(' ')[^1]));
	}

	[Fact]
	public void LaserFlashesForSixTenthsOfASecondEveryOneToFourSeconds() {
		var on = Run(Repeat("frames 5; show;", 200))[..^1].Select(p => Obj(p, "laser").Contains("renderer on")).ToArray();
		// These are the sample indices where the laser turns from off to on.
		var starts = Enumerable.Range(1, on.Length - 1).Where(i => on[i] && !on[i - 1]).ToArray();
		// A sample is 5 frames, or 0.1 s. So 9 to 41 samples means 0.9 to 4.1 s, and a lit run of
		// 5 to 7 samples means 0.5 to 0.7 s.
		Assert.InRange(starts[0], 9, 41);
		foreach (var (a, b) in starts.Zip(starts.Skip(1))) {
			Assert.InRange(b - a, 9, 41);
			Assert.InRange(on.Skip(a).TakeWhile(x => x).Count(), 5, 7);
		}
	}
}
