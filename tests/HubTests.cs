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

		Host.Click(hub.gameButtons[(int)MiniGameType.G3_HG]);
		Assert.True(hub.loadingScreen.loadingScreenUI.activeSelf);
		Assert.False(hub.selectContainer.activeSelf);
		Assert.Equal(TimeCounterType.InGameHG, TimeCounter.Instance.currentType);
		Assert.Equal(1, PlayerPrefs.GetInt("Achieve_Daily_Play4Games_2"));

		Host.Step();
		Assert.NotNull(GameObject.Find("HG"));
		Assert.False(hub.loadingScreen.loadingScreenUI.activeSelf);

		Host.Run(1.2f);
		Assert.True(hub.menuBackground == null);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheLoaderShowsTheLoadsProgressThenTheHubReplacesIt()
	{
		Host.Reset();
		Scenes.RegisterAll();
		SceneManager.LoadScene(LoaderScene.Name);
		Host.Step();
		LoadingScreen loading = LoaderScene.Current.loadingScreen;
		Assert.True(loading.progressPercentLabelUI.gameObject.activeSelf);
		Assert.Equal("0%", loading.progressPercentLabelUI.text);
		Assert.Equal("Loading", loading.loadingLabelUI.text);

		Host.Step();
		Assert.True(loading == null);
		Assert.NotNull(HubScene.Current.ggGame);
		Assert.Same(HubScene.Current.loadingScreen, LoadingScreen.Instance);
		Assert.Empty(Host.Errors);
	}
}
