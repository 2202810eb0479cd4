/*
 * Checks the spider's movement in the Game scene, including sinking, landing, walking, turning,
 * getting stuck, jumping and climbing, and how the toad's eyes and animations react to it. Land
 * loads the scene, waits 60 frames, lays a floor and drops the spider just above it. Block
 * stretches prefab 0 between two x values. The static spider field is set by each test and read
 * through Anim. Near compares vectors within a distance and is shared with FrogLooksTests.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SpiderTests
{
	static EnemyController spider;
	static Animation Anim { get { return spider.GetComponent<Animation>(); } }

	// A block prefab stretched from x0 to x1, centred at y.
	static GameObject Block(float x0, float x1, float y = -25.5f)
	{
		// The block is centred at the midpoint and scaled in x by the span over 2.8. For example,
		// Block(-14, -2) is centred at -8 with a scale of about 4.29.
		GameObject b = Object.Instantiate(Play.Find<LevelController>("Manager").blockPrefabs[0], new Vector3((x0 + x1) / 2, y, 0), Quaternion.identity);
		b.transform.localScale = new Vector3((x1 - x0) / 2.8f, 1, 1);
		return b;
	}

	// The Game scene 1.2 s in (turns are timed from 0), the spider set down below y -24.5 at x: it lands at -24.5 on a floor.
	static GameObject Land(float x, float x0, float x1)
	{
		Play.Start("Game");
		spider = Play.Find<EnemyController>("Spider(Clone)");
		Play.Frames(60);
		GameObject floor = Block(x0, x1);
		spider.transform.position = new Vector3(x, -24.6f, 0);
		Play.Frames(1);
		return floor;
	}

	internal class Near : System.Collections.Generic.IEqualityComparer<Vector3>
	{
		readonly float d;
		public Near(float d) { this.d = d; }
		public bool Equals(Vector3 a, Vector3 b) { return Vector3.Distance(a, b) <= d; }
		/// <summary>
		/// A constant hash sends every pair to Equals, so distance alone decides whether two
		/// vectors match.
		/// </summary>
		public int GetHashCode(Vector3 v) { return 0; }
	}

	[Fact]
	public void SinksThroughHighBlocksRestsOnALowOneAndPlaysIdleClips()
	{
		Play.Start("Game");
		spider = Play.Find<EnemyController>("Spider(Clone)");
		// After 150 frames the spider rests between y -1.1 and 0. Over the next 250 frames it does
		// not move.
		Play.Frames(150);
		float y = spider.transform.position.y;
		Assert.InRange(y, -1.1f, 0);
		var idles = new[] { "Idle 1", "Idle 2", "Idle 3" };
		string last = null;
		var started = new System.Collections.Generic.List<string>();
		for (int i = 0; i < 250; i++)
		{
			Play.Frames(1);
			string now = idles.FirstOrDefault(Anim.IsPlaying);
			// A clip counts only when it differs from the one playing the frame before, so 4 to 6
			// switches with more than one distinct clip means the idle clips change.
			if (now != null && now != last) started.Add(now);
			last = now;
		}
		Assert.Equal(y, spider.transform.position.y);
		Assert.InRange(started.Count, 4, 6);
		Assert.True(started.Distinct().Count() > 1);
		Assert.Contains("SpiderWalk", Play.Sounds);
		Assert.DoesNotContain("SpiderFall", Play.Sounds);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void LandsOnTheGroundAndWalksWithItsSound()
	{
		Land(-8, -14, -2);
		Play.Frames(50);
		// Fifty frames after landing, the spider is within 1 unit of a point 2 to the right of
		// where it landed, and the walk sound is looping.
		Assert.Equal(new Vector3(-8, -24.5f, 0) + Vector3.right * 2, spider.transform.position, new Near(1));
		Assert.True(Anim.IsPlaying("Walking"));
		AudioSource audio = spider.GetComponent<AudioSource>();
		Assert.True(audio.isPlaying && audio.loop && audio.clip.name == "SpiderWalk");
		Assert.DoesNotContain("SpiderFall", Play.Sounds);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TurnsAtAWallWithItsColliderKeptUpright()
	{
		Land(-8, -14, -2);
		// A block from -4 to -2, placed one unit higher, stands in the spider's path as a wall.
		Block(-4, -2, -24.5f);
		Transform box = spider.transform.Find("SpiderCollider");
		Assert.True(Play.Until(() => spider.direction.x < 0, 3));
		for (int i = 0; i < 10; i++)
		{
			Play.Frames(1);
			// While the spider turns, the collider's forward stays +z every frame.
			Assert.Equal(Vector3.forward, box.forward, new Near(1e-4f));
		}
		// Once facing 270°, the spider walks left past -4.4 by more than a unit in 25 frames and
		// is not stuck.
		Assert.True(Play.Until(() => spider.transform.eulerAngles.y == 270, 1));
		float x = spider.transform.position.x;
		Play.Frames(25);
		Assert.True(x < -4.4f && spider.transform.position.x < x - 1);
		Assert.False(spider.isStuck);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TurnsAtAnEdgeThenIsStuckAtASecondTurnWithin1_2s()
	{
		// On a floor from -9 to -4, the spider turns near the right edge. Within 1.2 s it turns
		// again near the left edge, where it is marked stuck facing right and stops moving.
		Land(-7, -9, -4);
		Assert.True(Play.Until(() => spider.direction.x < 0, 2));
		Assert.False(spider.isStuck);
		Assert.InRange(spider.transform.position.x, -6, -4);
		Assert.True(Play.Until(() => spider.isStuck, 1.2f));
		Assert.True(spider.direction.x > 0);
		Vector3 p = spider.transform.position;
		Assert.InRange(p.x, -9, -7);
		Play.Frames(25);
		Assert.Equal(p, spider.transform.position);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void JumpsAShortGapWithTheFallSound()
	{
		Land(-8, -14, -5);
		Block(-4, 10);
		// With a gap from -5 to -4, the jump is limited to 1 unit of height. The spider crosses
		// and walks on past x 8.
		spider.maxJumpHeight = 1;
		Assert.True(Play.Until(() => spider.transform.position.x > -3, 3));
		Assert.InRange(spider.transform.position.y, -24.5f, -23.5f);
		Assert.True(spider.direction.x > 0 && Anim.IsPlaying("Jump"));
		Assert.Contains("SpiderFall", Play.Sounds);
		// The jump rises no higher than maxJumpHeight above where it started, though the spider fell there.
		Assert.True(Play.Until(() => spider.transform.position.x > 8, 5));
		Assert.InRange(spider.transform.position.y, -24.5f, -23.49f);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void IsStuckInMidAirWhenItsFloorExplodes()
	{
		GameObject floor = Land(-8, -14, -2);
		Play.Frames(30);
		// Thirty frames after landing the floor explodes. Within 0.1 s the spider is stuck in
		// mid-air, playing Jump, with SpiderFall heard.
		floor.GetComponent<BlockController>().Explode();
		Assert.True(Play.Until(() => spider.isStuck, 0.1f));
		Vector3 p = spider.transform.position;
		Play.Frames(25);
		Assert.Equal(p, spider.transform.position);
		Assert.True(Anim.IsPlaying("Jump"));
		Assert.Contains("SpiderFall", Play.Sounds);
		Assert.Empty(Host.errors);
	}

	[Theory]
	[InlineData(10, 1)]
	[InlineData(-10, -1)]
	public void ClimbsAtTheLevelEnds(float x, int side)
	{
		Land(x, -20, 20);
		// For the left end, a block from -8 to -6 is added one unit higher.
		if (side < 0) Block(-8, -6, -24.5f);
		// The spider reaches y -20 within 5 s, between 14.5 and 16 units from the centre on its
		// side, heading straight up.
		Assert.True(Play.Until(() => spider.transform.position.y > -20, 5));
		Assert.InRange(spider.transform.position.x * side, 14.5f, 16);
		Assert.Equal(Vector3.up, spider.direction);
		Assert.Empty(Host.errors);
	}
}

public class FrogLooksTests
{
	static SpiderTests.Near Near(float d) { return new SpiderTests.Near(d); }
	/// <summary>
	/// Ball reads the ball held by the Player, whose stages and endStage are instantiated below.
	/// </summary>
	static BallController Ball { get { return Play.Find<PlayerController>("Player").ball.GetComponent<BallController>(); } }

	[Fact]
	public void EyesFollowTheSpiderAndTurnToTheEdgeOfSightWhenItIsOut()
	{
		Play.Start("Game");
		Play.Frames(5);
		var spider = Play.Find<EnemyController>("Spider(Clone)");
		spider.isActive = false;
		Transform eye = GameObject.Find("Ojo Der").transform, pov = GameObject.Find("PoV").transform;
		spider.transform.position = new Vector3(10, -2, 0);
		Play.Frames(1);
		// With the spider in sight at x 10, the eye looks straight at it. At x -10 the eye points
		// at PoV instead, more than 0.1 away from the spider's direction.
		Assert.Equal((spider.transform.position - eye.position).normalized, eye.forward, Near(1e-3f));
		spider.transform.position = new Vector3(-10, -2, 0);
		Play.Frames(1);
		Assert.Equal((pov.position - eye.position).normalized, eye.forward, Near(1e-3f));
		Assert.NotEqual((spider.transform.position - eye.position).normalized, eye.forward, Near(0.1f));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void EyesTurnByWhereTheSpiderIsFromTheToadWhereverTheToadIs()
	{
		Play.Start("Game");
		Play.Frames(5);
		var spider = Play.Find<EnemyController>("Spider(Clone)");
		spider.isActive = false;
		// A standalone stage-1 toad is moved around with the spider kept at fixed offsets from it.
		Transform toad = Object.Instantiate(Ball.stages[1], Vector3.zero, Quaternion.identity).transform;
		Transform eye = toad.Find("Cuerpo").Find("Ojos").Find("Ojo Der");
		// In sight, at the edge of sight, and behind on either side of a toad that faces +z.
		Vector3 Look(Vector3 at, Vector3 offset)
		{
			toad.position = at;
			spider.transform.position = at + offset;
			Play.Frames(1);
			return eye.forward;
		}
		foreach (Vector3 offset in new[] { new Vector3(1, 1, 5), new Vector3(5, 1, 0.5f), new Vector3(-2, 1, -5), new Vector3(3, 1, -5) })
			Assert.Equal(Look(Vector3.zero, offset), Look(new Vector3(12, -6, -10), offset), Near(1e-3f));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void BitingToadOpensAsTheSpiderNears()
	{
		Play.Start("Game");
		Play.Frames(5);
		var spider = Play.Find<EnemyController>("Spider(Clone)");
		spider.isActive = false;
		GameObject toad = Object.Instantiate(Ball.stages[1], spider.transform.position + Vector3.right * 0.75f, Quaternion.identity);
		Animation anim = toad.GetComponent<Animation>();
		Play.Frames(1);
		Assert.True(anim.IsPlaying("Bite"));
		// At 0.75 units from the spider the bite is at 0.25 of its clip. At 0.3 units it is at
		// 0.4, and at 2 units away it stops.
		Assert.Equal(0.25f, anim["Bite"].normalizedTime, 3);
		toad.transform.position = spider.transform.position + Vector3.up * 0.3f;
		Play.Frames(1);
		Assert.Equal(0.4f, anim["Bite"].normalizedTime, 3);
		toad.transform.position = spider.transform.position + Vector3.right * -2;
		Play.Frames(1);
		Assert.False(anim.IsPlaying("Bite"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void StartingToadSwaysWithTheGnome()
	{
		Play.Start("Game");
		// A slow walk and tilt, so the mushroom eases back upright for longer than a sway lasts.
		PlayerController player = Play.Find<PlayerController>("Player");
		player.tiltSpeed = 20;
		player.speed = 5;
		Play.Frames(5);
		Animation anim = GameObject.Find("Toad0(Clone)").GetComponent<Animation>();
		Assert.True(anim.IsPlaying("Idle"));
		Input.Press("right");
		// Pressing right starts Balanceo at speed 0.5 within 0.1 s, and it ends within 20 frames.
		Assert.True(Play.Until(() => anim.IsPlaying("Balanceo"), 0.1f));
		Assert.Equal(0.5f, anim["Balanceo"].speed);
		Play.Frames(20);
		Assert.False(anim.IsPlaying("Balanceo"));
		Play.Frames(40);
		Input.Release("right");
		// Releasing plays Balanceo backward at -0.5, which ends within 0.35 s. movementTo then
		// reads "forward", and Idle resumes within 1 s.
		Assert.True(Play.Until(() => anim.IsPlaying("Balanceo"), 0.1f));
		Assert.Equal(-0.5f, anim["Balanceo"].speed);
		Assert.True(Play.Until(() => !anim.IsPlaying("Balanceo"), 0.35f));
		Assert.Equal("forward", PlayerController.movementTo);
		Assert.True(Play.Until(() => anim.IsPlaying("Idle"), 1));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ChompingToadChomps()
	{
		Play.Start("Game");
		Animation anim = Object.Instantiate(Ball.endStage, Vector3.zero, Quaternion.identity).GetComponent<Animation>();
		// The end stage's Chomp is halfway through after 50 frames and held at its end 100 frames
		// later.
		Play.Frames(50);
		Assert.True(anim.IsPlaying("Chomp"));
		Assert.Equal(0.5f, anim["Chomp"].normalizedTime, 2);
		Play.Frames(100);
		Assert.True(anim.IsPlaying("Chomp") && anim["Chomp"].normalizedTime >= 1);
		Assert.Empty(Host.errors);
	}
}
