using UnityEngine;
using static SceneKit;

/// <summary>
/// The HG scene ("HG"), loaded additively by the hub.
/// </summary>
public class HGScene
{
	public static HGScene Current;

	public static void Build()
	{
		Current = new HGScene();
		Obj("HG");
	}

	/// <summary>Plays one level with scripted input and prints what the game shows.</summary>
	public static void Play()
	{
	}
}
