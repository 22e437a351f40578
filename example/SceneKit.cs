using UnityEngine;

/// <summary>
/// What the scene files use to create the objects a scene would hold.
/// </summary>
public static class SceneKit
{
	public static GameObject Obj(string name, Transform parent = null, bool active = true)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		if (!active) go.SetActive(false);
		return go;
	}

	public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
	{
		return Obj(name, parent, active).AddComponent<T>();
	}

	/// <summary>A UI label inside a parent object that the code may hide (as label.transform.parent).</summary>
	public static UILabel LabelInBox(string name, Transform parent)
	{
		return Add<UILabel>(name, Obj(name + "Box", parent).transform);
	}

	/// <summary>A button that runs the calls in order when clicked.</summary>
	public static UIButton Button(string name, Transform parent, params EventDelegate.Callback[] onClick)
	{
		UIButton button = Add<UIButton>(name, parent);
		foreach (EventDelegate.Callback call in onClick) EventDelegate.Add(button.onClick, call);
		return button;
	}

	/// <summary>A prefab: held by the build, not in the scene, no callbacks until instantiated.</summary>
	public static GameObject Prefab(string name, Transform parent = null)
	{
		return Host.Prefab(name, parent);
	}

	public static AudioSource Audio(GameObject go, string clipName, float length = 0.5f)
	{
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = AudioClip.Create(clipName, length);
		return source;
	}
}
