using UnityEngine;
using static SceneKit;

/// <summary>
/// The TowerKnife scene ("ToweKnife_game"), loaded additively by the hub.
/// </summary>
public class TowerKnifeScene
{
	public static TowerKnifeScene Current;

	public static void Build()
	{
		Current = new TowerKnifeScene();
		Obj("ToweKnife_game");
	}

	/// <summary>Plays one level with scripted input and prints what the game shows.</summary>
	public static void Play()
	{
	}
}
