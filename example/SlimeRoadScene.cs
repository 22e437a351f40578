using UnityEngine;
using static SceneKit;

/// <summary>
/// The SlimeRoad scene ("SlimeRoad"), loaded additively by the hub.
/// </summary>
public class SlimeRoadScene
{
	public static SlimeRoadScene Current;

	public static void Build()
	{
		Current = new SlimeRoadScene();
		Obj("SlimeRoad");
	}

	/// <summary>Plays one level with scripted input and prints what the game shows.</summary>
	public static void Play()
	{
	}
}
