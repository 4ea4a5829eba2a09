using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

// Game over, costumes, share, the win and ads, played through the host. Private state is read, and set only
// where a test says so, to stand for play the game itself would have reached.
public class EndTests
{
	static MemberInfo Member(object o, string name)
	{
		for (Type t = o.GetType(); t != null; t = t.BaseType)
		{
			MemberInfo[] m = t.GetMember(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			if (m.Length > 0) return m[0];
		}
		throw new ArgumentException(name);
	}

	static object Get(object o, string name)
	{
		MemberInfo m = Member(o, name);
		return m is FieldInfo ? ((FieldInfo)m).GetValue(o) : ((PropertyInfo)m).GetValue(o);
	}

	static void Set(object o, string name, object value)
	{
		MemberInfo m = Member(o, name);
		if (m is FieldInfo) ((FieldInfo)m).SetValue(o, value); else ((PropertyInfo)m).SetValue(o, value);
	}

	static void Until(Func<bool> done, float seconds)
	{
		bool ok = done();
		for (int f = 0; f < seconds * 60f && !ok; f++)
		{
			EngineLoop.Step(Host.FrameTime);
			ok = done();
		}
		Assert.True(ok);
	}

	static void StartGame(GamePlay game)
	{
		Play.Tap("TOUCH TO START", 0.5f);
		Until(() => game.canShoot, 10f);
	}

	// Waits for a frame where a shot from below meets the moon on its straight path, then taps there.
	static void Shoot(GamePlay game)
	{
		EnemyMoon moon = game.AccessMoon();
		float top = game.playfieldHeight + game.playfieldYOffset - 36f;
		Until(() =>
		{
			if (!game.canShoot || !(bool)Get(moon, "updateMovementActive")) return false;
			Vector2 v = (Vector2)Get(moon, "enemyVel");
			for (int k = 1; k < 40; k++)
			{
				Vector2 at = moon.GetPosition() + v * ((k + 1) / 60f);
				if (Mathf.Abs(game.playfieldYOffset + 20f * k - at.y) < 10f && Mathf.Abs(at.x) < Futile.screen.halfWidth - 40f && at.y < top)
				{
					Host.Tap(at.x, -250f);
					return true;
				}
			}
			return false;
		}, 20f);
	}

	// A shot on the far side from the moon: in classic mode, with one life, the game is over.
	static void Miss(GamePlay game)
	{
		EnemyMoon moon = game.AccessMoon();
		Until(() => game.canShoot && Mathf.Abs(moon.x) > 30f, 20f);
		Host.Tap(moon.x > 0f ? -140f : 140f, -250f);
		Until(() => Play.Shows("SHARE"), 20f);
		Host.Wait(1.5f);
	}

	static void LoseAGame(GamePlay game)
	{
		StartGame(game);
		Miss(game);
	}

	// The song one level below the last with the anger above it, as many hits leave it; then the final hit.
	static void WinTheFinalHit(GamePlay game)
	{
		StartGame(game);
		EnemyMoon moon = game.AccessMoon();
		Set(moon, "songLevel", 18);
		Set(moon, "angerLevel", 22);
		Until(() => (int)Get(moon, "reachedFinalAngerLevel") == 1, 15f);
		Shoot(game);
		Until(() => Play.Shows("SKIP >"), 10f);
	}

	[Fact]
	public void GameOverAddsTheAverageAndCoinsKeepsTheBestAndBackGoesToTheTitle()
	{
		GamePlay game = Play.NewGame();
		StartGame(game);
		Shoot(game);
		Until(() => game.canShoot, 10f);
		Miss(game);
		int score = (int)Get(game, "playerScore");
		int final = score + score / game.totalHits;
		Assert.True(score > 0 && Play.Shows("HIGH SCORE!") && Play.Shows("AVERAGE HIT POINTS"));
		Assert.Contains(final.ToString(), Play.Texts());
		Assert.Equal(final / 10, game.tStars);
		Assert.Contains((final / 10).ToString(), Play.Texts());
		Host.Back();
		Host.Wait(2f);
		Assert.True(Play.Shows("TOUCH TO START"));
		Assert.Equal(final, PData.GetInt("s1"));
		Assert.Equal(final / 10, PData.GetInt("dor"));
	}

	[Fact]
	public void GameOverSumsTheBonusKeepsOnlyABetterBestAndAsksForARatingOnANewBest()
	{
		GamePlay game = Play.NewGame();
		StartGame(game);
		Set(game, "playerScore", 300);
		Set(game, "totalHits", 7);
		Miss(game);
		Assert.True(Play.Shows("HIGH SCORE!"));
		Assert.Contains("342", Play.Texts());
		Assert.Equal(34, game.tStars);
		Play.Tap("PLEASE TAP ME TO RATE IT!");
		Assert.True(game.ratingPressed);
		Play.Tap("BACK", 2f);
		StartGame(game);
		Set(game, "playerScore", 40);
		Set(game, "totalHits", 4);
		Miss(game);
		Assert.True(Play.Shows("YOUR SCORE") && Play.Shows("TIP: CLASSIC MODE"));
		Assert.Contains("50", Play.Texts());
		Assert.Equal(39, game.tStars);
		Play.Tap("BACK", 2f);
		Assert.Equal(342, PData.GetInt("s1"));
		Assert.True(PData.GetBool("RR"));
	}

	[Fact]
	public void CostumeUnlockRules()
	{
		GamePlay game = Play.NewGame();
		List<int> states = game.GetArray();
		Assert.False(game.CheckNewCostumeUnlocks(149, true));
		Assert.Equal(20, game.totalLockedCostumes);
		// Classic scores unlock villain (150) and king (350); cat needs the challenge, cool the king worn, saturn a win.
		Assert.True(game.CheckNewCostumeUnlocks(700, false));
		Assert.Equal(new List<int> { 1, 2, 0, 2, 0, 0, 0, 0 }, states.GetRange(0, 8));
		Assert.Equal(0, states[(int)GamePlay.costumeTypes.saturn]);
		Assert.Equal(18, game.totalLockedCostumes);
		// A new costume keeps the badge on until seen; lifetime hits unlock cat in any mode; a classic win saturn.
		game.AccessMoon().hitTally = 500;
		Assert.True(game.CheckNewCostumeUnlocks(700, true));
		Assert.Equal(2, states[(int)GamePlay.costumeTypes.cat]);
		Assert.Equal(2, states[(int)GamePlay.costumeTypes.saturn]);
		Assert.Equal(0, states[(int)GamePlay.costumeTypes.octopus]);
		// Wolf needs the villain worn in a run that never opened the costume menu.
		game.ChangeCostume(GamePlay.costumeTypes.villain);
		Set(game, "costumeMenuAccessed", true);
		game.CheckNewCostumeUnlocks(350, false);
		Assert.Equal(0, states[(int)GamePlay.costumeTypes.wolf]);
		Set(game, "costumeMenuAccessed", false);
		game.CheckNewCostumeUnlocks(350, false);
		Assert.Equal(2, states[(int)GamePlay.costumeTypes.wolf]);
	}

	[Fact]
	public void CostumeBoughtFromGameOverIsWornAndSaved()
	{
		GamePlay game = Play.NewGame();
		LoseAGame(game);
		Play.Tap("COSTUME");
		Play.Tap("+ 150", 4f);
		Assert.Equal(150, game.tStars);
		Host.Drag(100f, 40f, -10f, 40f);
		Host.Wait(1.5f);
		Assert.True(Play.Shows("VILLAIN"));
		game.tStars = 230; // coins from more play
		Play.Tap("UNLOCK NOW");
		Assert.True(Play.Shows("UNLOCKED!"));
		Assert.Equal(30, PData.GetInt("dor"));
		Host.Tap(0f, 30f);
		Host.Wait(1.5f);
		Assert.Equal(GamePlay.costumeTypes.villain, game.AccessMoon().costumeType);
		Assert.True(Play.Shows("SHARE"));
		Assert.Contains("30", Play.Texts());
		Host.Back();
		Host.Wait(2f);
		Assert.True(Play.Shows("TOUCH TO START"));
		Assert.Equal(1, PData.GetInt("cx"));
		Assert.StartsWith("11", PData.GetString("chill"));
	}

	[Fact]
	public void CostumeMenuRefusesShortCoinsCancelsALockedOneOnBackAndOffersRandom()
	{
		GamePlay game = Play.NewGame();
		Play.Tap("COSTUME");
		Play.Tap("+ 150", 4f);
		Host.Drag(100f, 40f, -10f, 40f);
		Host.Wait(1.5f);
		Play.Tap("UNLOCK NOW");
		Assert.True(Play.Shows("NOT ENOUGH") && Play.Shows("COINS!"));
		Assert.Equal(150, game.tStars);
		Assert.Equal(0, game.GetArray()[(int)GamePlay.costumeTypes.villain]);
		Host.Back();
		Host.Wait(1f);
		Assert.Equal(GamePlay.costumeTypes.noCostume, game.AccessMoon().costumeType);
		Assert.True(Play.Shows("TOUCH TO START"));
		game.CheckNewCostumeUnlocks(150, false); // a villain unlocked by play: random is offered
		Play.Tap("COSTUME");
		Host.Drag(-10f, 40f, 100f, 40f);
		Host.Wait(1.5f);
		Assert.True(Play.Shows("RANDOM"));
		Host.Tap(0f, 30f);
		Host.Wait(1.5f);
		Assert.True(game.randomCostumeOn);
		Assert.Equal(GamePlay.costumeTypes.villain, game.AccessMoon().costumeType);
		Assert.Equal(-1, PData.GetInt("cx"));
	}

	// Parts of the costume menu: the random preview, which has no "new" badge, is revealed without one; a button
	// pushed again during its push springs back to its own size.
	[Fact]
	public void TheRandomPreviewRevealsAndAButtonPushedTwiceKeepsItsSize()
	{
		Play.NewGame();
		CostumePreview random = new CostumePreview(GamePlay.costumeTypes.randomCostume);
		Futile.stage.AddChild(random);
		random.RevealCostume(0f, 1f);
		GUIPanel button = new GUIPanel(new Vector2(100f, 40f), Color.white);
		button.scale = 0.7f;
		button.ClickAnimWithSpeed(0.1f);
		Host.Wait(0.05f);
		button.ClickAnimWithSpeed(0.1f);
		Host.Wait(0.5f);
		Assert.Equal(0.7f, button.scale);
	}

	[Fact]
	public void ShareWritesAPngAndComesBackToGameOver()
	{
		GamePlay game = Play.NewGame();
		LoseAGame(game);
		Play.Tap("SHARE", 0.8f);
		Assert.False(Play.Shows("BACK"));
		byte[] png = File.ReadAllBytes(Path.Combine(Play.dataPath, "scoreshare1.png"));
		Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, png.Take(4).ToArray());
		Host.Wait(1.5f);
		Assert.True(Play.Shows("BACK") && Play.Shows("SHARE"));
		Assert.False(Futile.gamePaused);
		Host.Back();
		Host.Wait(2f);
		Assert.True(Play.Shows("TOUCH TO START"));
	}

	[Fact]
	public void FinalHitExplodesTheMoonThenEndingDreamAndAWonGameOverWithTheTimeBonus()
	{
		GamePlay game = Play.NewGame();
		Play.Tap("CLASSIC MODE");
		WinTheFinalHit(game);
		Until(() => Play.Shows("WIN!"), 15f);
		Assert.False(game.AccessMoon().isVisible);
		Until(() => Play.Shows("WEIRD DREAM"), 20f);
		Until(() => Play.Shows("YOU BEAT THE MOON!"), 20f);
		int score = (int)Get(game, "playerScore");
		int left = game.AccessTopPanel().timeRemaining;
		Assert.True(left > 0 && Play.Shows("TIME BONUS: " + left + "s x 5 ="));
		Assert.Contains((score + score / game.totalHits + left * 5).ToString(), Play.Texts());
		Assert.Equal(1, game.AccessMoon().winTally);
	}

	// The final hit lands as the challenge clock runs out: a time bonus of 0, and the coins are still paid.
	[Fact]
	public void AChallengeWonAsTheClockRunsOutStillPaysTheCoins()
	{
		GamePlay game = Play.NewGame();
		Play.Tap("CLASSIC MODE");
		StartGame(game);
		EnemyMoon moon = game.AccessMoon();
		Set(moon, "songLevel", 18);
		Set(moon, "angerLevel", 22);
		Until(() => (int)Get(moon, "reachedFinalAngerLevel") == 1, 15f);
		Shoot(game);
		Set(game.AccessTopPanel(), "timeLeft", 0f);
		Until(() => Play.Shows("YOU BEAT THE MOON!"), 60f);
		Until(() => Play.Shows("TIME BONUS: 0s x 5 =") && Play.Shows("BACK"), 20f);
		int score = (int)Get(game, "playerScore");
		Assert.Equal((score + score / game.totalHits) / 10, game.tStars);
	}

	[Fact]
	public void SkipGoesStraightToTheDream()
	{
		GamePlay game = Play.NewGame();
		WinTheFinalHit(game);
		Play.Tap("SKIP >", 0.5f);
		Until(() => Play.Shows("WEIRD DREAM"), 5f);
		Assert.False(Play.Shows("WIN!"));
		Until(() => Play.Shows("YOU BEAT THE MOON!"), 8f);
	}

	[Fact]
	public void BannerAfterTheSkippedGameOversInterstitialOnLeavingAndVideoCoinsInCostumes()
	{
		GamePlay game = Play.NewGame(); // a fresh save owes the coin bonus: the banner skips 2 game overs
		BannerView banner = (BannerView)Get(game.AccessAM(), "amBanner");
		for (int i = 0; i < 3; i++)
		{
			if (i > 0) Play.Tap("BACK", 2f);
			LoseAGame(game);
			Assert.Equal(i == 2, banner.isShowing);
		}
		Assert.True(game.AccessAM().lIntTime < 1f);
		Host.Wait(231f - Time.time); // the first interstitial waits 230 s
		Play.Tap("BACK", 2f);
		Assert.False(banner.isShowing);
		Assert.True(game.AccessAM().lIntTime > 230f);
		Play.Tap("COSTUME");
		Play.Tap("+ 150", 4f);
		Host.Back();
		Host.Wait(1f);
		Play.Tap("COSTUME");
		Play.Tap("+ 40", 0f);
		Host.Back(); // ignored while the video starts
		Host.Wait(3f);
		Assert.Equal(190, game.tStars);
	}
}
