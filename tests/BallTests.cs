/*
 * Drives the ball through the Game scene frame by frame and checks its flight, its bounces off
 * walls and the mushroom, its growth stages, block hits, powerups, extra balls, and the level
 * change after the spider is eaten. Most tests start from Released, which loads the scene and
 * moves the spider out of the way. It then frees the ball from its parked state and sets its
 * position and heading through Place. Block instantiates one of the Manager's block prefabs by
 * index. Stage returns the ball's single child, whose name shows which stage model is attached.
 * Each test ends by requiring Host.errors to be empty.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BallTests
{
	/// <summary>
	/// Indexes into the Manager's blockPrefabs array, passed to Block below.
	/// </summary>
	const int Block2 = 2, PBlock1 = 3, Frog = 5;

	// A released ball where it is put, in a level laid with no blocks and with the spider out of the way.
	static BallController Released(float x, float y, Vector3 direction)
	{
		// Play.Start runs the setup after restoring every static and before loading the scene, so
		// horSize is already 0 when the level is laid out.
		Play.Start("Game", RuntimePlatform.LinuxPlayer, () => GUISettingss.horSize = 0);
		// One frame lets the scene spawn the spider and ball clones before they are looked up.
		Play.Frames(1);
		GameObject spider = GameObject.Find("Spider(Clone)");
		// The spider is sent far above the field and deactivated, so it stays out of the ball's
		// path in every test that uses this helper.
		spider.transform.position = new Vector3(0, 300, 0);
		spider.GetComponent<EnemyController>().isActive = false;
		GUISettingss.isStarting = false;
		BallController ball = Play.Find<BallController>("Ball(Clone)");
		// Place runs after this frame, so the position and heading it sets are the ones the ball
		// flies from.
		Play.Frames(1);
		Place(ball, x, y, direction);
		return ball;
	}

	static void Place(BallController ball, float x, float y, Vector3 direction)
	{
		ball.transform.position = new Vector3(x, y, 0);
		// The heading is normalized so callers can pass any direction; (1, 0.1, 0) becomes about
		// (0.995, 0.0995, 0).
		ball.direction = direction.normalized;
	}

	static GameObject Block(int prefab, float x, float y)
	{
		return Object.Instantiate(Play.Find<LevelController>("Manager").blockPrefabs[prefab], new Vector3(x, y, 0), Quaternion.identity);
	}

	/// <summary>
	/// Single throws unless the ball has exactly one child transform, so each call also checks that
	/// only one stage model is attached.
	/// </summary>
	static Transform Stage(BallController ball) { return ball.transform.Cast<Transform>().Single(); }

	[Fact]
	public void FliesAtItsSpeedAndBouncesOffTheWallsWithinItsAngles()
	{
		BallController ball = Released(15, 0, new Vector3(1, 0.1f, 0));
		Play.Frames(1);
		// The expected x is 15 plus one frame's travel at 30 × 1.1 units per second along the
		// heading's x, compared to three decimals.
		Assert.Equal(15 + 30 * 1.1f * Host.FrameTime * ball.direction.x, ball.transform.position.x, 3);

		// The ball arrives at about 5.7° above the horizontal but leaves the right wall near x 19
		// at (-0.866, 0.5), which is 30° above it, so the bounce sets a new angle rather than
		// mirroring the old one.
		Assert.True(Play.Until(() => ball.direction.x < 0, 1));
		Assert.Equal(19, ball.transform.position.x, 1);
		Assert.Equal(-0.866f, ball.direction.x, 3);
		Assert.Equal(0.5f, ball.direction.y, 3);
		Assert.Contains("Bounce", Play.Sounds);

		// Heading up and left, the ball reaches the top wall near y 19 within three more seconds,
		// and its y direction flips there.
		Assert.True(Play.Until(() => ball.direction.y < 0, 3));
		Assert.Equal(19, ball.transform.position.y, 0);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void BouncesOffTheMushroomWhichDipsAndIsLostBelowTheField()
	{
		// The ball starts just above the mushroom and is aimed mostly downward at it.
		BallController ball = Released(0, -5, new Vector3(0.3f, -0.95f, 0));
		Transform mushroom = GameObject.Find("HONGO").transform;
		Assert.True(Play.Until(() => ball.direction.y > 0, 1));
		// After the bounce the sideways part of the heading keeps about 0.3, and a sound whose
		// name starts with Croak plays.
		Assert.Equal(0.3f, ball.direction.x, 1);
		Assert.Contains(Play.Sounds, s => s.StartsWith("Croak"));
		// The mushroom dips below its local origin two frames after the hit and is back at exactly
		// 0 twenty frames later.
		Play.Frames(2);
		Assert.True(mushroom.localPosition.y < 0);
		Play.Frames(20);
		Assert.Equal(0, mushroom.localPosition.y);

		// The ball is dropped straight down from x 10, misses the mushroom, and is gone within 40
		// frames. Unity's overloaded == makes the destroyed component compare equal to null.
		Place(ball, 10, -5, new Vector3(0, -1, 0));
		Play.Frames(40);
		Assert.True(ball == null);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void GrowsThroughItsStagesOnATimer()
	{
		BallController ball = Released(0, 0, Vector3.up);
		// With speed 0 the ball stays put, so only the growth timer acts on it.
		ball.speed = 0;
		Assert.Equal("Toad0(Clone)", Stage(ball).name);
		// 15.1 s is just past the first stage change, which swaps Toad0 for Toad1.
		Host.Run(15.1f);
		Assert.Equal("Toad1(Clone)", Stage(ball).name);

		// Parked again with a stage still to come, then released: the timer starts over, and only once.
		GUISettingss.isStarting = true;
		// Setting isStarting for one frame parks the ball again and puts it back to Toad0.
		Play.Frames(1);
		Assert.Equal("Toad0(Clone)", Stage(ball).name);
		GUISettingss.isStarting = false;
		Host.Run(15.1f);
		Assert.Equal("Toad1(Clone)", Stage(ball).name);
		// This step is exactly 15 s, so the next stage follows 15 s after the previous one and not
		// sooner.
		Host.Run(15);
		Assert.Equal("Toad2(Clone)", Stage(ball).name);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ABlockHitCostsALifeAndScoresThenItExplodes()
	{
		BallController ball = Released(0, 0, Vector3.up);
		// The block sits 4 units straight above the ball, so the ball hits it heading up and comes
		// back down.
		GameObject block = Block(Block2, 0, 4);
		Assert.True(Play.Until(() => ball.direction.y < 0, 1));
		// The first hit takes one life off the block, adds 50 to the score, dims the block's red
		// channel and plays Break.
		Assert.Equal(1, block.GetComponent<BlockController>().lives);
		Assert.Equal(50, GUISettingss.score);
		Assert.True(block.GetComponent<Renderer>().material.color.r < 1);
		Assert.Contains("Break", Play.Sounds);

		// The ball is put back at the start for a second hit. That hit scores another 50, triggers
		// exactly one explosion, and moves the block to y -5000.
		Place(ball, 0, 0, Vector3.up);
		Assert.True(Play.Until(() => ball.direction.y < 0, 1));
		Assert.Equal(100, GUISettingss.score);
		Assert.Equal(1, block.GetComponent<Detonator>().explosions);
		Assert.Equal(-5000, block.transform.position.y);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ACaughtSizePowerupMakesTheBallBigUntilItsTimeEnds()
	{
		// The ball starts at y -9 under a powerup block at y -5 and hits it within five frames.
		// The ball is then stopped so the falling powerup can land on it.
		BallController ball = Released(0, -9, Vector3.up);
		Block(PBlock1, 0, -5);
		Play.Frames(5);
		ball.speed = 0;
		Transform powerup = GameObject.Find("Powerup1(Clone)").transform;
		// The powerup block is worth 150 on its own, because the score starts at 0 in each run.
		Assert.Equal(150, GUISettingss.score);
		Assert.Contains("ReleaseSize", Play.Sounds);
		Play.Frames(5);
		// Five frames later the released powerup has dropped below the block's height and is
		// rotating.
		Assert.True(powerup.position.y < -5);
		Assert.NotEqual(0, powerup.eulerAngles.x);

		// The powerup reaches the stopped ball within 2 s. ballSizeFactor rises above 1 and the
		// powerup object is destroyed.
		Assert.True(Play.Until(() => GUISettingss.ballSizeFactor > 1, 2));
		Assert.True(powerup == null);
		Play.Frames(1);
		Assert.Equal("BigToad(Clone)", Stage(ball).name);
		// The growth shows one frame later as the BigToad model and a scale of 1.6 on the ball's
		// own transform.
		Assert.Equal(1.6f, ball.transform.localScale.x, 3);
		// After 10 s the size factor is back at 1, the stage model is Toad2, and PowerDownSize has
		// played.
		Host.Run(10);
		Assert.Equal(1, GUISettingss.ballSizeFactor);
		Assert.Equal("Toad2(Clone)", Stage(ball).name);
		Assert.Contains("PowerDownSize", Play.Sounds);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheSpeedPowerupSlowsTheBallThenRampsItBack()
	{
		BallController ball = Released(0, 0, Vector3.up);
		ball.speed = 0;
		// The powerup is granted straight to the player, with no block or catch involved.
		Play.Find<PlayerController>("Player").AddPowerup(2);
		// The speed factor holds at 0.5 until about 10 s, sits between 0.5 and 1 at 10.1 s, and is
		// back at 1 by 12.1 s, so the return is gradual.
		Host.Run(9.9f);
		Assert.Equal(0.5f, GUISettingss.ballSpeedFactor);
		Host.Run(0.2f);
		Assert.InRange(GUISettingss.ballSpeedFactor, 0.51f, 0.99f);
		Host.Run(2);
		Assert.Equal(1, GUISettingss.ballSpeedFactor);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AFrogBlockDropsABallWhileFewerThanTheMaximumExist()
	{
		BallController ball = Released(-5, 0, Vector3.up);
		// A frog block above the ball is hit within five frames, and the new ball it drops heads
		// straight down.
		Block(Frog, -5, 4);
		Play.Frames(5);
		GameObject[] balls = GameObject.FindGameObjectsWithTag("Ball");
		Assert.Equal(2, balls.Length);
		// The directions are compared as strings, so tiny float error in the new ball's heading
		// does not fail the check.
		Assert.Equal(new Vector3(0, -1, 0).ToString(), balls[1].GetComponent<BallController>().direction.ToString());

		// A second frog block hit leaves the count at two balls, because that is the maximum here.
		Place(ball, 5, 0, Vector3.up);
		Block(Frog, 5, 4);
		Play.Frames(5);
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("Ball").Length);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void EatingTheSpiderLeadsToALargerNextLevel()
	{
		// This run does not zero horSize, so the level is laid out with blocks. The prefab list is
		// cut to its first entry before the first frame builds the level.
		Play.Start("Game");
		LevelController level = Play.Find<LevelController>("Manager");
		level.blockPrefabs = new[] { level.blockPrefabs[0] };
		Play.Frames(1);
		Transform spider = GameObject.Find("Spider(Clone)").transform;
		BallController ball = Play.Find<BallController>("Ball(Clone)");
		GUISettingss.isStarting = false;
		Play.Frames(1);
		// The ball is placed 3 units below the spider and heads up, so it reaches the spider
		// within three frames.
		Place(ball, spider.position.x, spider.position.y - 3, Vector3.up);
		Play.Frames(3);
		// Eating the spider scores 200, sends the spider to y -300, plays Chomp, swaps in the
		// EndToad model and draws the chomp overlay.
		Assert.Equal(200, GUISettingss.score);
		Assert.Equal(-300, spider.position.y);
		Assert.Contains("Chomp", Play.Sounds);
		Assert.Equal("EndToad(Clone)", Stage(ball).name);
		Assert.Contains("<chomp>", GUI.drawn);

		// Within 3.1 s the next level begins. It is level 2, with 11 × 5 blocks, the spider back
		// at spiderStart and active, and a single ball parked on HONGO.
		Assert.True(Play.Until(() => GUISettingss.isNewLevel, 3.1f));
		Play.Frames(3);
		Assert.Equal(2, GUISettingss.level);
		Assert.Contains("Entering Level 2", GUI.drawn);
		Assert.Equal(11 * 5, GameObject.FindGameObjectsWithTag("Block").Length);
		Assert.Equal(level.spiderStart.y, spider.position.y, 0);
		Assert.True(spider.GetComponent<EnemyController>().isActive);
		Assert.True(GUISettingss.isStarting);
		Assert.Equal("HONGO", ball.transform.parent.name);
		Assert.Single(GameObject.FindGameObjectsWithTag("Ball"));
		// The new-level banner state clears again within 2.1 s.
		Assert.True(Play.Until(() => !GUISettingss.isNewLevel, 2.1f));
		Assert.Empty(Host.errors);
	}
}
