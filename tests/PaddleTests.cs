/*
 * Checks how the player walks the gnome, tilts the mushroom and launches the parked ball with
 * keys, mouse and touch on desktop and Android. Gnome and Mushroom look their objects up again on
 * each use, so they always read the current scene. Expected positions and angles follow from
 * pressing or moving an input and counting frames.
 */
using UnityEngine;
using Xunit;

public class PaddleTests
{
	static Transform Gnome { get { return GameObject.Find("Gnome(Clone)").transform; } }
	static Transform Mushroom { get { return GameObject.Find("HONGO").transform; } }

	[Theory]
	[InlineData(RuntimePlatform.LinuxPlayer, false)]
	[InlineData(RuntimePlatform.LinuxPlayer, true)]
	[InlineData(RuntimePlatform.Android, false)]
	public void TheParkedBallIsLaunchedByTheToadsJump(RuntimePlatform platform, bool mouse)
	{
		// The three rows cover the keyboard, a mouse click and an Android touch.
		Play.Start("Game", platform, () => GUISettingss.mouseControl = mouse);
		Play.Frames(10);
		Transform ball = GameObject.Find("Ball(Clone)").transform;
		Assert.True(GUISettingss.isStarting);
		Assert.Equal(Mushroom, ball.parent);

		// Only one input is given per row, but both Release and Lift are called afterwards.
		if (platform == RuntimePlatform.Android) Input.SetTouch(640, 360);
		else if (mouse) Input.Click(640, 100);
		else Input.Press("space");
		Play.Frames(1);
		Input.Release("space");
		Input.Lift();
		Assert.Contains("Jump", Play.Sounds);
		// The jump plays at once, but the ball is still parked 60 frames later. It is released
		// within another 1.5 s.
		Play.Frames(60);
		Assert.True(GUISettingss.isStarting);
		Assert.True(Play.Until(() => !GUISettingss.isStarting, 1.5f));
		float y = ball.position.y;
		Play.Frames(5);
		// Once free, the ball plays PowerUpSize, has no parent and moves upward.
		Assert.Contains("PowerUpSize", Play.Sounds);
		Assert.Null(ball.parent);
		Assert.True(ball.position.y > y);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ArrowsWalkTurnAndTiltUpToTheLimits()
	{
		Play.Start("Game");
		Transform player = GameObject.Find("Player").transform;
		AudioSource sound = player.GetComponent<AudioSource>();
		Input.Press("left");
		// After 25 frames the player is at x -10, the gnome faces 280°, the mushroom leans to
		// 340°, and the walk sound and animation are playing.
		Play.Frames(25);
		Assert.Equal(-10, player.position.x, 1);
		Assert.Equal(player.position.x, Gnome.position.x);
		Assert.Equal(280, Gnome.eulerAngles.y, 1);
		Assert.Equal(340, Mushroom.eulerAngles.x, 1);
		Assert.True(sound.isPlaying);
		Assert.True(Gnome.GetComponent<Animation>().IsPlaying("Walking"));

		Play.Frames(50);
		// Another 50 frames stop the player at the limit of -17.5, and the walk sound stops with
		// it.
		Assert.Equal(-17.5f, player.position.x, 3);
		Assert.False(sound.isPlaying);

		Input.Release("left");
		Input.Press("right");
		// Sixty frames on the right arrow turn the gnome to 80°.
		Play.Frames(60);
		Assert.Equal(80, Gnome.eulerAngles.y, 1);
		Input.Release("right");
		Play.Frames(200);
		// With no input for 200 frames the mushroom is upright again and an idle clip plays.
		Assert.Equal(0, Mushroom.eulerAngles.x, 1);
		Assert.False(sound.isPlaying);
		Animation animation = Gnome.GetComponent<Animation>();
		Assert.True(animation.IsPlaying("Idle 3") || animation.IsPlaying("Idle 4"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void WithMouseControlTheGnomeFollowsThePointer()
	{
		Play.Start("Game", RuntimePlatform.LinuxPlayer, () => GUISettingss.mouseControl = true);
		Play.Frames(1);
		// The pointer is placed at the screen x of world x 10. After 150 frames the player is
		// there and the gnome faces right, between 80° and 100°.
		Input.MoveMouse(Camera.main.WorldToScreenPoint(new Vector3(10, 0, 0)).x, 300);
		Play.Frames(150);
		Assert.Equal(10, GameObject.Find("Player").transform.position.x, 0);
		Assert.InRange(Gnome.eulerAngles.y, 80, 100);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void OnMobileTheTouchAreasWalkTheGnome()
	{
		Play.Start("Game", RuntimePlatform.Android);
		Play.Frames(1);
		// A touch at x 1200 of the 1280-wide screen walks the player to 10 in 25 frames. A touch
		// at x 50 walks it back to 0 and sets movementTo to "back".
		Input.SetTouch(1200, 100);
		Play.Frames(25);
		Assert.Equal(10, GameObject.Find("Player").transform.position.x, 1);
		Input.SetTouch(50, 100);
		Play.Frames(25);
		Assert.Equal(0, GameObject.Find("Player").transform.position.x, 1);
		Assert.Equal("back", PlayerController.movementTo);
		Assert.Empty(Host.errors);
	}
}
