using UnityEngine;
using static SceneKit;

/// <summary>
/// The Helix scene ("Helix"), loaded additively by the hub.
/// </summary>
public class HelixScene
{
	public static HelixScene Current;

	public static void Build()
	{
		Current = new HelixScene();
		Obj("Helix");
	}

	/// <summary>Plays one level with scripted input and prints what the game shows.</summary>
	public static void Play()
	{
	}
}
