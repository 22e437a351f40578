using UnityEngine;
using static SceneKit;

/// <summary>
/// The Amaze scene ("Amaze"), loaded additively by the hub.
/// </summary>
public class AmazeScene
{
	public static AmazeScene Current;

	public static void Build()
	{
		Current = new AmazeScene();
		Obj("Amaze");
	}

	/// <summary>Plays one level with scripted input and prints what the game shows.</summary>
	public static void Play()
	{
	}
}
