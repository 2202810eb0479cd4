// The scenes, built in code as the scene files would build them. The art is a blank placeholder: empty textures,
// silent clips with a length, animation states with the names that the scripts play.
using System.Linq;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// Only Splash, Settings and Game build anything; any other name adds no objects, so that scene
	/// holds just the earlier objects marked kept, which Host.LoadScene spares.
	/// </summary>
	public static void Build(string name)
	{
		if (name == "Splash") Splash();
		if (name == "Settings") Settings();
		if (name == "Game") Game();
	}

	/// <summary>
	/// The position is set after parenting and as localPosition, so x, y, z are offsets from the
	/// parent: Cube0 at x = -1 under Cubes at (0, 1.48, 0) sits at (-1, 1.48, 0).
	/// </summary>
	static GameObject Obj(string name, float x = 0, float y = 0, float z = 0, GameObject parent = null)
	{
		var o = new GameObject(name);
		if (parent != null) o.transform.parent = parent.transform;
		o.transform.localPosition = new Vector3(x, y, z);
		return o;
	}

	/// <summary>
	/// A mono clip at 44100 samples a second, so its length is the seconds asked: 0.5 s gives 22050
	/// samples, the 150 s music 6615000; the cast drops any fraction of a sample.
	/// </summary>
	static AudioClip Clip(string name, float seconds = 0.5f) { return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false); }
	static AudioClip[] Clips(params string[] names) { return names.Select(n => Clip(n)).ToArray(); }
	static Texture2D Image(string name) { return new Texture2D(1, 1) { name = name }; }
	static GUISkin Skin(string name) { return new GUISkin { name = name }; }

	static Animation Animate(GameObject o, params string[] states)
	{
		var animation = o.AddComponent<Animation>();
		foreach (string state in states) animation.AddClip(new AnimationClip(), state);
		return animation;
	}

	static BoxCollider Box(GameObject o, float x, float y, float z)
	{
		BoxCollider box = o.AddComponent<BoxCollider>();
		box.size = new Vector3(x, y, z);
		return box;
	}

	/// <summary>
	/// Tagged MainCamera, the tag by which Unity's Camera.main finds a camera; an orthographic size
	/// of 26 shows 26 units above and below the centre, which takes in the game scene's walls at
	/// ±22.
	/// </summary>
	static GameObject Camera(float x, float y, float z)
	{
		GameObject camera = Obj("Main Camera", x, y, z);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>().orthographicSize = 26;
		return camera;
	}

	static void Splash()
	{
		GameObject target = Obj("Target"), studioLogo = Obj("StudioLogo", 0, 1.48f), gameLogo = Obj("GameLogo", 0, 0.48f);
		GameObject cubes = Obj("Cubes", 0, 1.48f), games = Obj("Games", 0, 0.48f);
		for (int i = 0; i < 3; i++)
		{
			// Three cubes and three letters at x = -1, 0 and 1 inside their groups; their
			// rigidbodies are kinematic, so physics does not move them.
			Obj("Cube" + i, i - 1, 0, 0, cubes).AddComponent<Rigidbody>().isKinematic = true;
			Obj("Letter" + i, i - 1, 0, 0, games).AddComponent<Rigidbody>().isKinematic = true;
		}
		var randomCamera = Camera(0, 1.48f, -1).AddComponent<RandomCamera>();
		randomCamera._target = target.transform;
		randomCamera.quabetixLogo = randomCamera.quabetix = studioLogo.transform;
		randomCamera.gameLogo = gameLogo.transform;
		randomCamera.cubes = cubes.transform;
		randomCamera.games = games.transform;

		GameObject music = Obj("Music");
		music.AddComponent<AudioSource>().clip = Clip("Music", 150);
		music.AddComponent<bw>();
	}

	static void Settings()
	{
		var settings = Obj("Settings").AddComponent<GUISettingss>();
		settings.skintop = Skin("top");
		settings.skinmiddle = Skin("middle");
		settings.skinbottom = Skin("bottom");
		settings.skinrest = Skin("rest");
		// Twelve skins, flag0 to flag11; GUI.SelectionGrid prints the current skin's name for an
		// entry with empty text, so these names are what a printed screen shows there.
		settings.skinFlags = Enumerable.Range(0, 12).Select(i => Skin("flag" + i)).ToArray();
	}

	static void Game()
	{
		Camera(0, 0, -50).AddComponent<CameraFix>();
		// Each wall is 2 thick and centred 22 out, so its inner face is at 21: play runs over x =
		// -21..21 below y = 21, and the depth of 10 spans z = -5..5 around the ball's plane.
		Box(Obj("LeftWall", -22), 2, 60, 10);
		Box(Obj("RightWall", 22), 2, 60, 10);
		Box(Obj("TopWall", 0, 22), 60, 2, 10);
		Obj("Analytiks").AddComponent<Analytiks>();

		GameObject ball = Ball();
		var level = Obj("Manager").AddComponent<LevelController>();
		// One entry is picked uniformly per cell: a one-life Block_1 with chance 2/6, a two-life
		// Block_2 1/6, each powerup block 1/6; PBlock3 releases the ball prefab itself, the same
		// object that controller.ball gets.
		level.blockPrefabs = new[] { Block("Block_1", 1), Block("Block_1", 1), Block("Block_2", 2), PBlock("PBlock1", Powerup(1)), PBlock("PBlock2", Powerup(2)), PBlock("PBlock3", ball) };
		level.spiderPrefab = Spider();
		level.spiderStart = new Vector3(0.75f, 15, 0);
		// Cells are 3 by 2 and blocks 2.8 by 1.8, leaving 0.2 gaps; with topRow 4 the rows fall at
		// y = 4, 2, 0 and down, and three columns centre at x = -3, 0, 3.
		level.blockWidth = 3;
		level.blockHeight = 2;
		level.topRow = 4;

		GameObject player = Obj("Player", 0, -10);
		player.AddComponent<AudioSource>();
		player.AddComponent<GnomeAudioController>().walkSound = Clip("GnomeWalk", 1);
		var controller = player.AddComponent<PlayerController>();
		controller.playerBlock = Gnome();
		controller.ball = ball;
		controller.limit = 18;
		controller.speed = 20;
		controller.rotSpeed = 200;
		controller.maxRotAngle = 80;
		controller.tiltSpeed = 60;
		controller.maxTiltAngle = 20;
		controller.walkAnimationSpeed = controller.idleAnimationSpeed = controller.bounceAnimationSpeed = 1;
		controller.bounceSpeed = 4;
		controller.bounceLimit = 0.4f;
		controller.ballSpeedIncFactor = 0.0005f;
		controller.maxBallSize = 1.6f;
		controller.powerupTimeLimit = 10;
		controller.fastRunPitch = 1.3f;
		controller.slowRunPitch = 1;

		GameObject gui = Obj("GUI");
		gui.AddComponent<AudioSource>();
		var hud = gui.AddComponent<GameGUI>();
		hud.bannerStyle = new GUIStyle();
		hud.levelStyle = new GUIStyle();
		hud.scoreStyle = new GUIStyle();
		hud.bt_leftButton = Image("leftButton");
		hud.bt_rightButton = Image("rightButton");
		hud.chompImg = Image("chomp");
		hud.heroImg = Image("hero");
		hud.instructionsTexture = Image("instructions");
		hud.Koin = Clip("Koin");
		hud.fontGameOver = new Font();
		hud.skinRest = Skin("rest");
		hud.skinInst = Skin("instructions");
		hud.skinGameOver = Skin("gameover");
	}

	static GameObject Gnome()
	{
		GameObject gnome = Obj("Gnome");
		Animate(gnome, "Walking", "Idle 1 (principal)", "Idle 2", "Idle 3", "Idle 4", "Boing");
		Box(Obj("HONGO", 0, 0, 0, gnome), 5, 1, 4).center = new Vector3(0, 2, 0);
		// Prefab takes the object out of the scene list before LoadScene sends Awake to the new
		// objects, so prefabs get no Awake, Update or Find; only clones of them live in the scene.
		return Host.Prefab(gnome);
	}

	static GameObject Ball()
	{
		GameObject ball = Obj("Ball");
		ball.AddComponent<AudioSource>();
		ball.AddComponent<SphereCollider>().radius = 1.5f;
		ball.AddComponent<Rigidbody>();
		var sounds = ball.AddComponent<BallAudioController>();
		sounds.croakSounds = Clips("Croak1", "Croak2");
		sounds.powerUpSounds = Clips("PowerUpSize", "PowerUpSpeed");
		sounds.powerDownSounds = Clips("PowerDownSize", "PowerDownSpeed");
		sounds.powerUpReleaseSounds = Clips("ReleaseSize", "ReleaseSpeed");
		sounds.bounceSound = Clip("Bounce");
		sounds.breakSound = Clip("Break");
		sounds.chompSound = Clip("Chomp");
		sounds.jumpSound = Clip("Jump");
		var controller = ball.AddComponent<BallController>();
		// Only the first stage is the starting frog; each stage has its own eye path, and Toad
		// builds exactly that chain of bones.
		controller.stages = new[] { Toad("Toad0", "Cuerpo/ROOT/Hombros/Ojos", true), Toad("Toad1", "Cuerpo/Ojos"), Toad("Toad2", "ROOT/Hombros/Ojos") };
		controller.bigOne = Toad("BigToad", "Cuerpo/Ojos");
		GameObject end = Obj("EndToad");
		Animate(end, "Chomp");
		end.AddComponent<FrogAnimController>().isChomp = true;
		// The end stage is not built by Toad: it has one Chomp state and isChomp set, but no eyes
		// or FrogController.
		controller.endStage = Host.Prefab(end);
		controller.SpeedIncPerLevel = 0.1f;
		controller.rotSpeed = 90;
		controller.changeTime = 15;
		return Host.Prefab(ball);
	}

	// A toad stage: its skeleton down to the eyes, which FrogController finds by name.
	static GameObject Toad(string name, string eyesPath, bool starting = false)
	{
		// bone starts at the toad and steps down one new child per path part, each 0.5 above its
		// parent: Cuerpo/Ojos gives toad, Cuerpo, Ojos, and the three eyes go under Ojos.
		GameObject toad = Obj(name), bone = toad;
		foreach (string part in eyesPath.Split('/')) bone = Obj(part, 0, 0.5f, 0, bone);
		foreach (string eye in new[] { "PoV", "Ojo Der", "Ojo Izq" }) Obj(eye, 0, 0, 0.5f, bone);
		toad.AddComponent<FrogController>().isStartingFrog = starting;
		if (starting) Animate(toad, "Balanceo", "Idle", "Salto");
		else Animate(toad, "Bite", "Idle");
		toad.AddComponent<FrogAnimController>().isStartingFrog = starting;
		return Host.Prefab(toad);
	}

	// A block prefab: what it looks like, its explosion and its box, with the controller given.
	static GameObject Block<T>(string name, System.Action<T> setup) where T : Component, new()
	{
		GameObject block = Obj(name);
		block.AddComponent<Renderer>();
		block.AddComponent<Detonator>();
		Box(block, 2.8f, 1.8f, 2);
		// setup configures the controller before Prefab, so every clone copies the values it set.
		setup(block.AddComponent<T>());
		return Host.Prefab(block);
	}

	static GameObject Block(string name, int lives) { return Block<BlockController>(name, b => b.lives = lives); }

	static GameObject PBlock(string name, GameObject powerup)
	{
		// isFrog holds only for the block carrying the ball prefab, found by its name, still Ball
		// because Prefab does not rename it; only Host.Clone appends (Clone).
		return Block<BlockPController>(name, b => { b.powerup = powerup; b.isFrog = powerup.name == "Ball"; });
	}

	static GameObject Powerup(int type)
	{
		GameObject powerup = Obj("Powerup" + type);
		powerup.AddComponent<Rigidbody>().isKinematic = true;
		Box(powerup, 1.5f, 1.5f, 1.5f).isTrigger = true;
		powerup.AddComponent<PowerupController>().powerupType = type;
		return Host.Prefab(powerup);
	}

	static GameObject Spider()
	{
		GameObject spider = Obj("Spider");
		spider.AddComponent<AudioSource>();
		var sounds = spider.AddComponent<EnemyAudioController>();
		sounds.walkSound = Clip("SpiderWalk", 1);
		sounds.fallSound = Clip("SpiderFall");
		Animate(spider, "Walking", "Jump", "Idle 1", "Idle 2", "Idle 3");
		var controller = spider.AddComponent<EnemyController>();
		controller.direction = Vector3.right;
		controller.speed = 1;
		controller.rotSpeed = 360;
		GameObject collider = Obj("SpiderCollider", 0, 0, 0, spider);
		Box(collider, 1.6f, 1, 2);
		collider.AddComponent<SpiderColliderController>();
		return Host.Prefab(spider);
	}
}
