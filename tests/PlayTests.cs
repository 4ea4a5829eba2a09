using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The play jobs, run from the title through the host's taps, back key and waits. The game's objects are read only to
// aim (where the moon and the red things will be) and for values no label shows.
public class PlayTests
{
	GamePlay game;

	[Fact]
	public void StartingAGameShowsTheScoreTheBestAndTheGoal()
	{
		Start();
		Assert.Equal("0", Text(game, "scoreLabel"));
		Assert.True(Play.Shows("BEST: 0"));
		// The goal label rides on the goal line, 770 points above the baseline: it scrolls in as the score nears 70.
		Assert.Equal("GOAL: 70", Text(game, "nextGoalLabel"));
	}

	[Fact]
	public void HitsScoreByHeightCountUpAndThreeTensTurnOnX2UntilALowerHit()
	{
		Start();
		Shoot(10);
		List<string> counted = new List<string>();
		WaitFor(() => { counted.Add(Text(game, "scoreLabel")); return Armed; }, 5f);
		Assert.Equal(new[] { "0", "10" }, new[] { counted.First(), counted.Last() });
		Assert.Contains(counted, s => s != "0" && s != "10");
		Shoot(10);
		Shoot(10);
		Assert.True(WaitFor(() => Play.Shows("x2"), 3f));
		Shoot(10);
		Assert.True(WaitFor(() => Armed, 5f));
		Assert.Equal(50, Score);
		Shoot(1, 5);
		Assert.True(WaitFor(() => Armed, 5f));
		Assert.InRange(Score, 52, 60);
		Assert.False(Play.Shows("x2") || game.AccessRocket().feverMode);
	}

	[Fact]
	public void TheBestShowsAsALineAndTheFirstGoalGivesASecondChance()
	{
		Start();
		Shoot();
		Miss();
		Host.Wait(8f);
		Host.Back();
		Host.Wait(3f);
		Play.Tap("TOUCH TO START", 2f);
		string best = "BEST: " + Get<int>(game, "prevBest");
		Assert.Equal(2, Play.Texts().Count(t => t == best));
		Assert.True(PlayUntil(() => Play.Shows("NEW BEST!")));
		Assert.True(PlayUntil(() => Play.Shows("GOAL: 70")));
		Assert.True(PlayUntil(() => game.goalBonus == GamePlay.bonusTypes.standardGoal));
		Assert.True(WaitFor(() => Play.Shows("SECOND CHANCE!"), 1f));
		Assert.True(WaitFor(() => Armed, 5f));
		Assert.Equal(2, Lives);
		int score = Score;
		Shoot();
		Assert.True(WaitFor(() => Armed && Score > score, 5f));
	}

	[Fact]
	public void EveryFifthHitSpawnsARedThingAndHittingItCostsTheLastLife()
	{
		Start();
		for (int i = 0; i < 4; i++) Shoot();
		Assert.True(WaitFor(() => Armed, 5f));
		Assert.Empty(Reds());
		Shoot();
		Assert.True(WaitFor(() => Armed, 5f));
		Assert.Single(Reds());
		ShootRed();
		Assert.True(WaitFor(() => Over, 5f));
		Assert.Equal(0, Lives);
		Host.Wait(5f);
		Assert.True(Play.Shows("AVERAGE HIT POINTS"));
	}

	// A shot passing 20 points outside the moon's hit range swings the wiggy costume's wig on that side.
	[Fact]
	public void ANearMissSwingsTheWigOnItsSide()
	{
		Play.NewGame();
		PData.SetString("chill", "1" + new string('0', 14) + "1" + new string('0', 5));
		PData.SetInt("cx", (int)GamePlay.costumeTypes.wiggy);
		PData.Save();
		Start(challenge: true, keepSave: true);
		foreach (float side in new[] { 1f, -1f })
		{
			FSprite bangs = Get<FSprite>(game.AccessMoon(), side > 0f ? "auxSpr1R" : "auxSpr1L");
			float rest = bangs.rotation;
			Shoot(1, 10, side * 74f);
			Assert.True(WaitFor(() => (bangs.rotation - rest) * side < -5f, 1f));
			Assert.True(WaitFor(() => Armed, 5f));
		}
	}

	// The saturn costume's ring swings while a red thing comes out: one cycle of its two chains at a time, each cycle
	// started by the one before.
	[Fact]
	public void TheSaturnRingSwingsOneCycleAtATime()
	{
		Play.NewGame();
		PData.SetString("chill", "1" + new string('0', 11) + "1" + new string('0', 8));
		PData.SetInt("cx", (int)GamePlay.costumeTypes.saturn);
		PData.Save();
		Start(keepSave: true);
		for (int i = 0; i < 5; i++) Shoot();
		Assert.True(WaitFor(() => Reds().Count == 1, 3f));
		FContainer ring = Get<FContainer>(game.AccessMoon(), "ringHolder");
		List<AbstractGoTween> tweens = (List<AbstractGoTween>)typeof(Go).GetField("_tweens", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		MethodInfo hasTarget = typeof(AbstractGoTween).GetMethod("HasTarget", BindingFlags.NonPublic | BindingFlags.Instance);
		int most = 0;
		Host.Wait(0.5f);
		WaitFor(() => { most = Math.Max(most, tweens.Count(t => (bool)hasTarget.Invoke(t, new object[] { ring }))); return false; }, 1f);
		Assert.Equal(2, most);
	}

	// A background object's elastic fade that reaches its target within one frame still fades back to where it
	// started, and ends.
	[Fact]
	public void AnElasticFadeWithinOneFrameStillReturns()
	{
		Play.NewGame();
		AnimObject cloud = new AnimObject("dust1");
		cloud.StoreInitialShapeAndPos();
		Futile.stage.AddChild(cloud);
		cloud.ChangeOpacityTo(0.2f, 0.005f);
		Host.Wait(0.5f);
		Assert.Equal(1f, cloud.AccessMainSprite().alpha);
		Assert.False(Get<bool>(cloud, "isFading"));
	}

	[Fact]
	public void TheChallengeClockEndsTheGameAndTheNextGameStartsFull()
	{
		Start(challenge: true);
		Assert.Equal("60", Text(game.AccessTopPanel(), "timerLabel"));
		Host.Wait(10f);
		Assert.InRange(int.Parse(Text(game.AccessTopPanel(), "timerLabel")), 49, 51);
		Assert.True(WaitFor(() => Over, 52f));
		Assert.Equal("0", Text(game.AccessTopPanel(), "timerLabel"));
		Host.Wait(6f);
		Assert.True(Play.Shows("60 SECOND CHALLENGE") && Play.Shows("BACK"));
		Host.Back();
		Host.Wait(3f);
		Play.Tap("TOUCH TO START", 2f);
		Assert.True(WaitFor(() => Armed, 2f));
		Assert.Equal("60", Text(game.AccessTopPanel(), "timerLabel"));
		Host.Wait(3f);
		Assert.False(Over);
	}

	// The clock stands still while a red thing comes out of the moon, and a goal (x4 with the challenge's 2 lives)
	// stops it and adds 10 seconds.
	[Fact]
	public void TheChallengeClockStopsForASpawnAndGainsTenSecondsOnX4()
	{
		Start(challenge: true);
		for (int i = 0; i < 5; i++) Shoot();
		Assert.True(WaitFor(() => Reds().Count == 1, 2f));
		float left = Get<float>(game.AccessTopPanel(), "timeLeft");
		Assert.True(WaitFor(() => Armed, 5f));
		Assert.Equal(left, Get<float>(game.AccessTopPanel(), "timeLeft"));
		Assert.True(PlayUntil(() => { left = Get<float>(game.AccessTopPanel(), "timeLeft"); return game.goalBonus == GamePlay.bonusTypes.x4BonusGoal; }));
		Assert.True(WaitFor(() => Play.Shows("x4 BONUS! +10 SECONDS"), 1f));
		Assert.True(WaitFor(() => Armed, 5f));
		Assert.InRange(Get<float>(game.AccessTopPanel(), "timeLeft") - left, 9.5f, 10f);
	}

	[Fact]
	public void PauseFromTheCornerTheBackKeyOrTheBackgroundThenResumeRestartAndQuit()
	{
		Start();
		Play.Tap("II");
		Assert.True(Play.Shows("PAUSED"));
		float now = Time.time;
		Host.Wait(1f);
		Assert.Equal(now, Time.time);
		Play.Tap("RESUME");
		Assert.False(Play.Shows("PAUSED"));
		Assert.True(Time.time > now);
		Host.Back();
		Host.Wait(1f);
		Assert.True(Play.Shows("PAUSED"));
		Host.Back();
		Host.Wait(1f);
		Assert.False(Play.Shows("PAUSED"));
		Shoot();
		Assert.True(WaitFor(() => Armed, 5f));
		Host.Background();
		Host.Foreground();
		Host.Wait(1f);
		Assert.True(Play.Shows("PAUSED"));
		Play.Tap("RESTART");
		Assert.Equal("0", Text(game, "scoreLabel"));
		Assert.True(WaitFor(() => Armed, 2f));
		Play.Tap("II");
		Play.Tap("QUIT");
		Assert.True(Play.Shows("TOUCH TO START"));
	}

	// MoveGoal: with 1 life a goal lights the heart (2 lives); with 2 the hit counts four times; a second goal in that
	// count zaps the oldest red thing, or gives 50 points when there is none. Only an x2 hit counts far enough (4 x 20
	// against a 70 step), so the challenge, with no x2, never gets there. In classic, unbroken tens make every 4th hit a
	// double goal while every 5th spawns a red thing, so the zaps use them up: the 29th ten gives the 50.
	[Fact]
	public void GoalBonusesFollowTheLivesBanked()
	{
		Start();
		Assert.True(PlayUntil(() => game.goalBonus == GamePlay.bonusTypes.standardGoal, 10));
		Assert.True(WaitFor(() => Armed, 5f));
		Assert.Equal(2, Lives);
		int before = Score;
		Assert.True(PlayUntil(() => { if (Armed) before = Score; return game.goalBonus == GamePlay.bonusTypes.x4BonusGoal; }, 10));
		int increase = Get<int>(game, "scoreIncrease");
		Assert.True(WaitFor(() => Armed, 5f));
		Assert.Equal(before + 4 * increase, Score);
		int reds = 0;
		Assert.True(PlayUntil(() => { reds = Reds().Count; return game.goalBonus == GamePlay.bonusTypes.doubleGoal; }, 10));
		Assert.True(WaitFor(() => Armed, 5f));
		Assert.Equal(reds - 1, Reds().Count);
		Assert.True(PlayUntil(() => game.goalBonus == GamePlay.bonusTypes.doubleGoal2, 10));
		Assert.Equal(new[] { 29, 0 }, new[] { game.totalHits, Reds().Count });
		before = Score + Get<int>(game, "scoreIncrease");
		Assert.True(WaitFor(() => Armed, 5f));
		Assert.Equal(before + 50, Score);
	}

	// Classic: a miss costs a life and pops the oldest red thing, and losing the last life ends the game. The challenge
	// loses none.
	[Fact]
	public void AMissCostsALifeInClassicOnly()
	{
		Start();
		Assert.True(PlayUntil(() => Lives == 2 && Reds().Count > 0 && Armed));
		int reds = Reds().Count;
		Miss();
		Assert.True(WaitFor(() => Armed, 5f));
		Assert.Equal(new[] { 1, reds - 1 }, new[] { Lives, Reds().Count });
		Miss();
		Assert.True(WaitFor(() => Over, 5f));
		Assert.Equal(0, Lives);
		Start(challenge: true);
		Miss();
		Assert.True(WaitFor(() => Armed, 5f));
		Assert.Equal(2, Lives);
	}

	// Only a tap at or below the line and 6 points in from the sides fires, and a tap while the rocket flies does not.
	[Fact]
	public void EachShotHasOneOutcome()
	{
		Start();
		Host.Tap(0f, game.playfieldYOffset + 20f);
		Host.Tap(-Futile.screen.halfWidth + 4f, game.playfieldYOffset - 40f);
		Assert.True(game.canShoot);
		Shoot();
		Host.Tap(0f, game.playfieldYOffset - 40f);
		Assert.True(WaitFor(() => Armed, 5f));
		Assert.Equal(1, game.totalHits);
		Assert.Equal(new[] { 1, 1 }, new[] { game.AccessMoon().hitTally, Lives });
	}

	// ---- starting, aiming and reading

	// A pause asked for while the moon changes expression waits for the change; coming back from the background pauses
	// at once and drops that wait, and a restart ends the change, so neither holds up a later pause or resume.
	[Fact]
	public void APauseDuringAnExpressionChangeIsNotLeftWaiting()
	{
		Start();
		EnemyMoon moon = game.AccessMoon();
		Shoot();
		Assert.True(WaitFor(() => moon.changingExpression, 3f));
		Play.Tap("II", 0f);
		Host.Background();
		Host.Foreground();
		Host.Wait(1f);
		Play.Tap("RESUME", 3f);
		Assert.False(Play.Shows("PAUSED"));
		Shoot();
		Assert.True(WaitFor(() => moon.changingExpression, 3f));
		Host.Background();
		Host.Foreground();
		Host.Wait(1f);
		Play.Tap("RESTART");
		Assert.True(WaitFor(() => Armed, 2f));
		Play.Tap("II");
		Assert.True(Play.Shows("PAUSED"));
	}

	void Start(bool challenge = false, bool keepSave = false)
	{
		game = Play.NewGame(keepSave);
		if (challenge) Play.Tap("CLASSIC MODE", 1f);
		Play.Tap("TOUCH TO START", 0f);
		Assert.True(WaitFor(() => Armed, 3f));
	}

	bool Armed { get { return game.canShoot && !Over; } }
	bool Over { get { return Get<bool>(game, "gameOver"); } }
	int Lives { get { return Get<int>(game, "lives"); } }
	int Score { get { return Get<int>(game, "playerScore"); } }
	List<EnemyBase> Reds() { return Get<List<EnemyBase>>(game.AccessRocket(), "enemiesArray").Where(e => !(e is EnemyMoon)).ToList(); }

	static bool WaitFor(Func<bool> done, float seconds)
	{
		for (int i = 0; i < seconds * 60f; i++)
		{
			if (done()) return true;
			Host.Wait(Host.FrameTime);
		}
		return done();
	}

	void Fire(float x) { Host.Tap(x, game.playfieldYOffset - 40f); }

	// Fires at the moon once a shot would meet it where its height scores minPoints to maxPoints; xOffset aims beside it.
	void Shoot(int minPoints = 1, int maxPoints = 10, float xOffset = 0f)
	{
		float x = 0f;
		Assert.True(WaitFor(() => MoonShot(minPoints, maxPoints, xOffset, out x), 30f));
		Fire(x);
	}

	// Shoots at the moon until `seen` holds at some frame.
	bool PlayUntil(Func<bool> seen, int minPoints = 1)
	{
		for (int shot = 0; shot < 100 && !Over; shot++)
		{
			float x = 0f;
			if (!WaitFor(() => seen() || MoonShot(minPoints, 10, 0f, out x), 30f) || seen()) return seen();
			Fire(x);
			if (WaitFor(() => seen() || Armed || Over, 30f) && seen()) return true;
		}
		return false;
	}

	bool MoonShot(int minPoints, int maxPoints, float xOffset, out float x)
	{
		EnemyMoon moon = game.AccessMoon();
		float[] lines = Get<float[]>(moon, "scoringLines");
		Vector2 at = Meet(moon);
		x = at.x + xOffset;
		// 6 points inside the band, so that a small error in the aim still scores in it.
		bool inBand = at.y >= lines[minPoints - 1] + 6f && (maxPoints == 10 || at.y < lines[maxPoints] - 6f);
		return Armed && inBand && Math.Abs(x) < Futile.screen.halfWidth - 8f && Clear(x, at.y);
	}

	// A shot at one side, well away from the moon and from any red thing.
	void Miss()
	{
		float x = 0f;
		Assert.True(WaitFor(() =>
		{
			x = game.AccessMoon().x > 0f ? -130f : 130f;
			return Armed && Math.Abs(Meet(game.AccessMoon()).x - x) > 90f && Clear(x, 1000f);
		}, 30f));
		Fire(x);
	}

	// A shot at the oldest red thing, with the moon out of the way.
	void ShootRed()
	{
		float x = 0f;
		Assert.True(WaitFor(() =>
		{
			EnemyBase red = Reds()[0];
			Vector2 at = Meet(red), moon = Meet(game.AccessMoon());
			x = at.x;
			return Armed && red.isVisible && (Math.Abs(moon.x - x) > 80f || moon.y > at.y + 80f) && Math.Abs(x) < Futile.screen.halfWidth - 8f;
		}, 30f));
		Fire(x);
	}

	// No red thing in the way of a shot at x below the height y (a hidden one, still in the crater, may pop out).
	bool Clear(float x, float y)
	{
		foreach (EnemyBase red in Reds())
		{
			Vector2 at = Meet(red);
			if (Math.Abs(at.x - x) < (red.isVisible ? Mathf.Sqrt(red.collisionDistSQ) + 10f : 80f) && at.y < y + 40f) return false;
		}
		return true;
	}

	// Where an enemy will be when a rocket fired now comes within its reach: the rocket climbs 20 points a frame from
	// the frame after the tap; the enemy moves and bounces inside its limits as EnemyBase.UpdateMovement does.
	Vector2 Meet(EnemyBase enemy)
	{
		Vector2 at = enemy.GetPosition(), v = Get<Vector2>(enemy, "enemyVel");
		float edge = Get<float>(enemy, "minEdgeDist"), side = Futile.screen.halfWidth - edge;
		float low = Get<float>(enemy, "lowerLimit") + edge, high = Get<float>(enemy, "upperLimit") - edge;
		float rocketY = game.playfieldYOffset + Mathf.Sqrt(enemy.collisionDistSQ) - 5f;
		for (int frame = 1; frame < 60 && rocketY < at.y; frame++)
		{
			at += v / 60f;
			if (Math.Abs(at.x) > side) { v.x = -Math.Sign(at.x) * Math.Abs(v.x); at.x = Math.Sign(at.x) * side; }
			if (at.y < low) { v.y = Math.Abs(v.y); at.y = low; }
			if (at.y > high) { v.y = -Math.Abs(v.y); at.y = high; }
			if (frame > 1) rocketY += 20f;
		}
		return at;
	}

	static string Text(object owner, string label) { return Get<FLabel>(owner, label).text; }

	static T Get<T>(object owner, string name)
	{
		for (Type type = owner.GetType(); type != null; type = type.BaseType)
		{
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			FieldInfo field = type.GetField(name, all);
			if (field != null) return (T)field.GetValue(owner);
			PropertyInfo property = type.GetProperty(name, all);
			if (property != null) return (T)property.GetValue(owner);
		}
		throw new MissingMemberException(owner.GetType().Name, name);
	}
}
