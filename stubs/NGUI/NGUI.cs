// Stand-in for the NGUI library (not NGUI's code): the widgets, buttons and layout parts the game's
// scripts use, keeping their state; nothing is drawn. Global namespace, as NGUI has it.
using System.Collections.Generic;
using UnityEngine;

/// <summary>NGUI's clock that ignores the time scale.</summary>
public static class RealTime
{
	public static float time { get { return Time.unscaledTime; } }
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}

/// <summary>A method to call: a target's method by name, or a delegate.</summary>
[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public MonoBehaviour target;
	public string methodName;
	Callback m_Callback;

	public EventDelegate() { }
	public EventDelegate(Callback call) { m_Callback = call; }
	public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

	public bool Execute()
	{
		if (m_Callback != null) { m_Callback(); return true; }
		if (target == null || string.IsNullOrEmpty(methodName)) return false;
		target.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
		return true;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray()) del.Execute();
	}
	public static void Add(List<EventDelegate> list, Callback callback) { list.Add(new EventDelegate(callback)); }
	public static void Add(List<EventDelegate> list, EventDelegate del) { list.Add(del); }
	public static void Set(List<EventDelegate> list, Callback callback) { list.Clear(); Add(list, callback); }
}

public class UIRect : MonoBehaviour
{
	public virtual float alpha { get; set; } = 1f;
}

public class UIWidget : UIRect
{
	[SerializeField] protected Color mColor = Color.white;
	public int width = 100;
	public int height = 100;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
}

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline, Outline8 }

	public string text = "";
	public Effect effectStyle;
	public Color effectColor = Color.black;
	public Vector2 effectDistance = Vector2.one;
}

public class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }

	public Type type;
	[Range(0f, 1f)] public float fillAmount = 1f;
}

public class UISprite : UIBasicSprite
{
	public string spriteName = "";
}

public class UI2DSprite : UIBasicSprite
{
	public Sprite sprite2D;
	public Color gradientTop = Color.white;
	public Color gradientBottom = Color.white;
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;
}

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
	public string normalSprite = "";
	public Sprite normalSprite2D;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}

public class UIPanel : UIRect
{
	/// <summary>
	/// SetAnchor ignores all its arguments in this stub, unlike NGUI, where it anchors the rect's
	/// edges to the given object with those pixel offsets.
	/// </summary>
	public void SetAnchor(GameObject go, int left, int bottom, int right, int top) { }
}

/// <summary>Keeps its layout settings; nothing is laid out.</summary>
public class UIGrid : MonoBehaviour
{
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
}

public class UIScrollView : MonoBehaviour
{
	/// <summary>
	/// ResetPosition does nothing in this stub, whereas NGUI's moves the scroll view's content back
	/// to its starting position.
	/// </summary>
	public void ResetPosition() { }
}

public class UICenterOnClick : MonoBehaviour
{
	public void Click() { }
}

/// <summary>A value from 0 to 1, snapped to numberOfSteps when it has more than one.</summary>
public class UIProgressBar : MonoBehaviour
{
	public int numberOfSteps;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] float mValue = 1f;

	public float value
	{
		get {
			if (numberOfSteps > 1) return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return mValue;
		}
		set { Set(value, true); }
	}

	public void Set(float val, bool notify)
	{
		float before = this.value;
		mValue = Mathf.Clamp01(val);
		if (notify && before != this.value) EventDelegate.Execute(onChange);
	}
}

public class UISlider : UIProgressBar { }
