/*
 * Provides static shortcuts to Resources.Load for sprites, materials and prefabs. The path is
 * relative to a Resources folder and has no extension, and a missing asset or a wrong type returns
 * null.
 */
using UnityEngine;

public class ResourcesLoader : MonoBehaviour 
{
	//-----------------------------------------------------
	//Sprites
	//-----------------------------------------------------
	public static Sprite LoadSprite(string path)
	{
		return Resources.Load<Sprite> (path);
	}

	//-----------------------------------------------------
	//Materials
	//-----------------------------------------------------
	public static Material LoadMaterial(string path)
	{
		return Resources.Load<Material> (path);
	}
	//-----------------------------------------------------
	//Prefabs
	//-----------------------------------------------------
	public static GameObject LoadGameObject(string path)
	{
		return Resources.Load<GameObject> (path);
	}
}
