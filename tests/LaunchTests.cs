using UnityEngine;
using Xunit;

public class LaunchTests
{
	[Fact]
	public void SpaceMakesTheToadJumpAndReleasesTheParkedBall()
	{
		Play.Start("Game");
		Play.Frames(10);
		Transform ball = GameObject.Find("Ball(Clone)").transform;
		Assert.True(GUISettingss.isStarting);
		Assert.Equal("HONGO", ball.parent.gameObject.name);

		Input.Press("space");
		Play.Frames(1);
		Input.Release("space");
		Assert.Contains("Jump", Play.Sounds);
		Assert.True(Play.Until(() => !GUISettingss.isStarting, 3));
		float y = ball.position.y;
		Play.Frames(5);
		Assert.Null(ball.parent);
		Assert.True(ball.position.y > y);
		Assert.Empty(Host.errors);
	}
}
