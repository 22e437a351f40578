using UnityEngine;
using static SceneKit;

/// <summary>
/// The SR scene ("SR"), loaded additively by the hub.
/// </summary>
public class SRScene
{
	public static SRScene Current;

	public static void Build()
	{
		Current = new SRScene();
		Obj("SR");
	}

	/// <summary>Plays one level with scripted input and prints what the game shows.</summary>
	public static void Play()
	{
	}
}
