using UnityEngine;
using static SceneKit;

/// <summary>
/// The PaintPop scene ("PaintPop"), loaded additively by the hub.
/// </summary>
public class PaintPopScene
{
	public static PaintPopScene Current;

	public static void Build()
	{
		Current = new PaintPopScene();
		Obj("PaintPop");
	}

	/// <summary>Plays one level with scripted input and prints what the game shows.</summary>
	public static void Play()
	{
	}
}
