/*
 * Checks hub behaviour: loading a mini-game behind the loading screen, the ball controller pushing
 * the same at different frame rates and from its buttons, and the start-up loader scene handing
 * over to the hub. The assembly attribute turns off xUnit's parallel runs, since the tests share
 * static state such as Host, PlayerPrefs and the Instance singletons.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class HubTests
{
	[Fact]
	public void OpeningAMiniGameLoadsItsSceneBehindTheLoadingScreen()
	{
		HubScene hub = Scenes.StartHub();

		// Clicking G3 switches the time counter to the in-game HG type and counts toward the daily
		// achievement, before the scene has loaded.
		Host.Click(hub.gameButtons[(int)MiniGameType.G3_HG]);
		Assert.True(hub.loadingScreen.loadingScreenUI.activeSelf);
		Assert.False(hub.selectContainer.activeSelf);
		Assert.Equal(TimeCounterType.InGameHG, TimeCounter.Instance.currentType);
		Assert.Equal(1, PlayerPrefs.GetInt("Achieve_Daily_Play4Games_2"));

		// One step later the scene is in place and the loading screen is hidden.
		Host.Step();
		Assert.NotNull(GameObject.Find("HG"));
		Assert.False(hub.loadingScreen.loadingScreenUI.activeSelf);

		Host.Run(1.2f);
		Assert.True(hub.menuBackground == null);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheBallIsPushedAlikeAtAnyFrameRateAndByItsButtons()
	{
		Scenes.StartHub();
		// Each call builds a new controller and ball body, so every run starts from rest.
		Rigidbody Ball(out BallControll control)
		{
			control = SceneKit.Add<BallControll>("BallControll");
			return (control.ballCont = SceneKit.Add<Rigidbody>("Ball").gameObject).GetComponent<Rigidbody>();
		}

		// Held right for a second at 30 and at 120 frames a second.
		Host.SetAxis("Horizontal", 1f);
		Rigidbody ball = Ball(out _);
		// The same second of input, run at 1/30 s and at 1/120 s steps, must give x velocities
		// within 1 unit of each other.
		Host.Run(1f, 1f / 30f);
		float slow = ball.velocity.x;
		ball = Ball(out _);
		Host.Run(1f, 1f / 120f);
		Assert.InRange(ball.velocity.x, slow - 1f, slow + 1f);

		// A move button gives one step's push.
		Host.SetAxis("Horizontal", 0f);
		ball = Ball(out BallControll buttons);
		// With the axis back at zero, MovR alone gives exactly one unit of x velocity.
		Host.Click(SceneKit.Button("Right", null, buttons.MovR));
		Host.Run(0.1f);
		Assert.Equal(1f, ball.velocity.x, 3);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheLoaderShowsTheLoadsProgressThenTheHubReplacesIt()
	{
		// Resets Host and registers all scenes so that the loader scene starts on its own.
		Host.Reset();
		Scenes.RegisterAll();
		SceneManager.LoadScene(LoaderScene.Name);
		Host.Step();
		LoadingScreen loading = LoaderScene.Current.loadingScreen;
		Assert.True(loading.progressPercentLabelUI.gameObject.activeSelf);
		Assert.Equal("0%", loading.progressPercentLabelUI.text);
		Assert.Equal("Loading", loading.loadingLabelUI.text);

		// One more step destroys the loader's screen, and the hub's loading screen becomes
		// LoadingScreen.Instance.
		Host.Step();
		Assert.True(loading == null);
		Assert.NotNull(HubScene.Current.ggGame);
		Assert.Same(HubScene.Current.loadingScreen, LoadingScreen.Instance);
		Assert.Empty(Host.Errors);
	}
}
