using System;
using System.IO;
using UnityEngine;
using Xunit;

public class TitleTests
{
	[Fact]
	public void BootReachesTheTitleScreen()
	{
		Play.NewGame();
		Assert.True(Play.Shows("TOUCH TO START"));
		Assert.True(Play.Shows("CLASSIC MODE"));
		Assert.True(Play.Shows("OPTIONS"));
		Assert.True(Play.Shows("HELP") && Play.Shows("COSTUME") && Play.Shows("GOOGLE PLAY"));
		Assert.True(ShowsImage("titleLetter1"));
		Assert.True(FSoundManager.IsMusic1Playing);
	}

	[Fact]
	public void OptionsTogglesApplyAndAreSaved()
	{
		Play.NewGame();
		Play.Tap("OPTIONS");
		Play.Tap("MUSIC");
		Play.Tap("SFX");
		Assert.False(FSoundManager.IsMusic1Playing);
		Play.Tap("BACK");
		Assert.True(Play.Shows("TOUCH TO START"));
		Assert.False(FSoundManager.musicOn);
		Assert.False(FSoundManager.soundEffectsOn);
		Assert.True(PData.GetBool("mO") && PData.GetBool("sO"));
	}

	[Fact]
	public void HelpShowsTheCurrentModeAndCloses()
	{
		Play.NewGame();
		Play.Tap("CLASSIC MODE");
		Play.Tap("HELP");
		Assert.True(ShowsImage("challengeMode"));
		Play.Tap("60 SECOND CHALLENGE");
		Assert.True(ShowsImage("classicMode"));
		Play.Tap("OK");
		Assert.False(ShowsImage("classicMode"));
		Assert.True(Play.Shows("HELP"));
	}

	[Fact]
	public void ModeSwitchChangesTheLabelAndIsSavedAtTheNextSave()
	{
		GamePlay game = Play.NewGame();
		Play.Tap("CLASSIC MODE");
		Assert.True(Play.Shows("60 SECOND CHALLENGE"));
		Assert.Equal(GamePlay.gameModes.sixtySecChallenge, game.gameMode);
		Assert.Equal(0, PData.GetInt("mode"));
		Host.Background();
		Assert.Equal(2, PData.GetInt("mode"));
	}

	[Fact]
	public void BackClosesPagesAndTheQuitMenuQuitsOnYes()
	{
		Play.NewGame();
		Play.Tap("OPTIONS");
		Host.Back();
		Host.Wait(1f);
		Assert.True(Play.Shows("TOUCH TO START"));
		Play.Tap("HELP");
		Host.Back();
		Host.Wait(1f);
		Assert.False(Play.Shows("OK"));
		Host.Back();
		Host.Wait(1f);
		Play.Tap("NO");
		Assert.False(Play.Shows("QUIT GAME?"));
		Assert.False(EngineLoop.quitRequested);
		Host.Back();
		Host.Wait(1f);
		Play.Tap("YES");
		Assert.True(EngineLoop.quitRequested);
		Assert.True(File.Exists(Path.Combine(Play.dataPath, "pdata.json")));
	}

	[Fact]
	public void ProgressSurvivesARestart()
	{
		string chill = "1111" + new string('0', 17);
		SaveFromEarlierSession(() =>
		{
			PData.SetInt("s2", 77); PData.SetInt("dor", 450); PData.SetInt("mode", 2);
			PData.SetString("chill", chill); PData.SetInt("cx", 3); PData.SetBool("sO", true);
		});
		Play.NewGame(keepSave: true);
		Host.Back();
		Host.Wait(1f);
		Play.Tap("YES");
		GamePlay game = Play.NewGame(keepSave: true);
		Assert.Equal(450, game.tStars);
		Assert.Equal(GamePlay.costumeTypes.king, game.AccessMoon().costumeType);
		Assert.Equal(chill, PData.GetString("chill"));
		Assert.False(FSoundManager.soundEffectsOn);
		Assert.True(Play.Shows("60 SECOND CHALLENGE"));
		Play.Tap("TOUCH TO START", 4f);
		Assert.True(Play.Shows("BEST: 77"));
	}

	[Fact]
	public void BackgroundPausesSoundAndForegroundResumesIt()
	{
		Play.NewGame();
		Host.Background();
		Assert.False(FSoundManager.IsMusic1Playing);
		Assert.Equal(0f, Time.timeScale);
		Host.Foreground();
		Host.Wait(0.5f);
		Assert.True(FSoundManager.IsMusic1Playing);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void GooglePlaySignInShowsItsButtonsAndSignsOut()
	{
		Play.NewGame();
		Play.Tap("GOOGLE PLAY");
		Assert.True(PlayKit.Authenticated);
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		try
		{
			Play.Tap("PLAY LB");
			Play.Tap("GOOGLE PLAY");
			Play.Tap("PLAY ACH");
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Contains("PlayKit: leaderboards", log.ToString());
		Assert.Contains("PlayKit: achievements", log.ToString());
		Play.Tap("OPTIONS");
		Assert.True(Play.Shows("YOU ARE SIGNED IN"));
		Play.Tap("GOOGLE PLAY");
		Assert.False(PlayKit.Authenticated);
		Assert.True(Play.Shows("NOT SIGNED IN"));
		Play.Tap("GOOGLE PLAY");
		Assert.True(PlayKit.Authenticated);
	}

	// A tap that opens the costume menu also folds the Play Games buttons, but gives the title no touch under the
	// menu: a tap while the menu's own touch is off (its coins counting in) starts no game behind it.
	[Fact]
	public void FoldingThePlayGamesButtonsLeavesTheTitleUnderTheCostumeMenuAlone()
	{
		GamePlay game = Play.NewGame();
		Play.Tap("GOOGLE PLAY");
		Play.Tap("COSTUME");
		Play.Tap("+ 150", 0.5f);
		Host.Tap(0f, -131f);
		Host.Wait(3f);
		Assert.True(game.onTitleScreen && game.onCostumesScreen);
	}

	// The costume string: the current layout with "cx", the older short layout whose first digit is the costume,
	// random (-1), an unknown costume, and no save; each is read and written back in the current layout.
	[Theory]
	[InlineData("111100000000000000000", 3, "111100000000000000000", 3)]
	[InlineData("3111", 0, "111100000000000000000", 3)]
	[InlineData("110000000000000000000", -1, "110000000000000000000", -1)]
	[InlineData("111100000000000000000", 40, "111100000000000000000", 0)]
	[InlineData("", 3, "100000000000000000000", 0)]
	public void CostumeStringIsReadAndWrittenBack(string chill, int cx, string savedChill, int savedCx)
	{
		SaveFromEarlierSession(() => { PData.SetString("chill", chill); PData.SetInt("cx", cx); });
		Play.NewGame(keepSave: true);
		Host.Background();
		Assert.Equal(savedChill, PData.GetString("chill"));
		Assert.Equal(savedCx, PData.GetInt("cx"));
	}

	// Mode 1 or 2, anything else reads as classic; the sound flags are stored inverted, so a missing key means on.
	[Theory]
	[InlineData(0, false, false, "CLASSIC MODE", 1)]
	[InlineData(2, true, false, "60 SECOND CHALLENGE", 2)]
	[InlineData(7, false, true, "CLASSIC MODE", 1)]
	public void ModeAndSoundFlagsAreReadAndWrittenBack(int mode, bool sfxOff, bool musicOff, string label, int savedMode)
	{
		SaveFromEarlierSession(() => { PData.SetInt("mode", mode); PData.SetBool("sO", sfxOff); PData.SetBool("mO", musicOff); });
		Play.NewGame(keepSave: true);
		Assert.True(Play.Shows(label));
		Assert.Equal(!sfxOff, FSoundManager.soundEffectsOn);
		Assert.Equal(!musicOff, FSoundManager.IsMusic1Playing);
		Host.Background();
		Assert.Equal(savedMode, PData.GetInt("mode"));
		Assert.Equal(sfxOff, PData.GetBool("sO"));
		Assert.Equal(musicOff, PData.GetBool("mO"));
	}

	// A sign-in is remembered ("gpO" 0) and starts Play Games at the next launch; without it the game does not sign in.
	[Fact]
	public void GooglePlaySignInIsRememberedForTheNextLaunch()
	{
		Play.NewGame();
		Play.Tap("GOOGLE PLAY");
		Host.Background();
		Assert.Equal(0, PData.GetInt("gpO", 1));
		Play.NewGame(keepSave: true);
		Assert.True(PlayKit.Authenticated);
		Play.NewGame();
		Assert.False(PlayKit.Authenticated);
	}

	// Nothing is written before the title is revealed, so a save made while booting cannot replace the stored costume.
	[Fact]
	public void NothingIsSavedWhileBooting()
	{
		SaveFromEarlierSession(() => { PData.SetString("chill", "111" + new string('0', 18)); PData.SetInt("cx", 2); });
		Host.Start();
		Host.Background();
		GamePlay game = Play.NewGame(keepSave: true);
		Assert.Equal(GamePlay.costumeTypes.cat, game.AccessMoon().costumeType);
	}

	// A save as an earlier session left it: a boot in a fresh folder, then these keys written to its file.
	static void SaveFromEarlierSession(Action store)
	{
		Play.NewGame();
		store();
		PData.Save();
	}

	static bool ShowsImage(string name)
	{
		foreach (FStage stage in Futile.stages)
			if (ShowsImage(stage, name)) return true;
		return false;
	}

	static bool ShowsImage(FNode node, string name)
	{
		if (!node.isVisible || node.alpha <= 0f) return false;
		FSprite sprite = node as FSprite;
		if (sprite != null && sprite.element.name == name) return true;
		FContainer container = node as FContainer;
		if (container != null)
			foreach (FNode child in container.GetAllChildren())
				if (ShowsImage(child, name)) return true;
		return false;
	}
}
