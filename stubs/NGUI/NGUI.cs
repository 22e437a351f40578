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
	public bool oneShot;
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
		foreach (EventDelegate del in list.ToArray()) {
			del.Execute();
			if (del.oneShot) list.Remove(del);
		}
	}
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot = false)
	{
		var del = new EventDelegate(callback) { oneShot = oneShot };
		list.Add(del);
		return del;
	}
	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot = false) { ev.oneShot = oneShot; list.Add(ev); }
	public static EventDelegate Set(List<EventDelegate> list, Callback callback) { list.Clear(); return Add(list, callback); }
	public static void Set(List<EventDelegate> list, EventDelegate del) { list.Clear(); list.Add(del); }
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
	public int depth;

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

public class UIButtonColor : UIWidgetContainer { }
public class UIWidgetContainer : MonoBehaviour { }

public class UIButton : UIButtonColor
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
	public GameObject anchorTarget;
	public void SetAnchor(GameObject go, int left, int bottom, int right, int top) { anchorTarget = go; }
}

/// <summary>Lays its active children out in rows of maxPerLine.</summary>
public class UIGrid : UIWidgetContainer
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	public void Reposition()
	{
		int i = 0;
		foreach (Transform child in transform) {
			if (!child.gameObject.activeSelf) continue;
			int line = maxPerLine > 0 ? i / maxPerLine : 0, pos = maxPerLine > 0 ? i % maxPerLine : i;
			child.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(pos * cellWidth, -line * cellHeight, 0f)
				: new Vector3(line * cellWidth, -pos * cellHeight, 0f);
			i++;
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	public bool wasReset { get; private set; }
	public void ResetPosition() { wasReset = true; }
}

public class UICenterOnClick : MonoBehaviour
{
	public bool clicked { get; private set; }
	public void Click() { clicked = true; }
}

/// <summary>A value from 0 to 1, snapped to numberOfSteps when it has more than one.</summary>
public class UIProgressBar : UIWidgetContainer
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
