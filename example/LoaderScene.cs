using UnityEngine;
using static SceneKit;

/// <summary>
/// The loader scene ("Loader"): a loading screen and LoadSceneGame, which loads the hub and shows
/// the load's progress meanwhile.
/// </summary>
public class LoaderScene
{
	public const string Name = "Loader";

	public static LoaderScene Current;

	public LoadingScreen loadingScreen;

	public static void Build()
	{
		var s = Current = new LoaderScene();
		s.loadingScreen = Add<LoadingScreen>("LoadingScreen");
		s.loadingScreen.loadingScreenUI = Obj("LoadingScreenUI", s.loadingScreen.transform);
		s.loadingScreen.loadingLabelUI = Add<UILabel>("LoadingLabel", s.loadingScreen.loadingScreenUI.transform);
		s.loadingScreen.progressPercentLabelUI = Add<UILabel>("ProgressLabel", s.loadingScreen.loadingScreenUI.transform, false);
		Add<LoadSceneGame>("LoadSceneGame").levelName = Scenes.Hub;
	}
}
