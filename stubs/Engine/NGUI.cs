// Stand-ins for NGUI's widgets: each keeps the state that the code sets and reads, and tells the
// console player's screen what it shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }

	/// <summary>
	/// The body is empty here. NGUI's UIRect updates its anchors every frame.
	/// </summary>
	public void Update() { }
}

public class UIWidget : UIRect
{
	[SerializeField] Color mColor = Color.white;
	[SerializeField] int mDepth;
	[SerializeField] int mWidth = 100;

	public Color color { get { return mColor; } set { mColor = value; } }

	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }

	public int depth { get { return mDepth; } set { mDepth = value; } }

	public int width { get { return mWidth; } set { mWidth = value; } }

	public void UpdateAnchors(bool b) { }

	public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget, IScreenText
{
	[SerializeField] string mText = "";
	[SerializeField] Color mEffectColor = Color.black;

	public string text { get { return mText; } set { mText = value ?? ""; } }

	public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }

	string IScreenText.ScreenText { get { return "label \"" + mText + "\""; } }
}

public class UIAtlas : MonoBehaviour
{
}

public abstract class UIBasicSprite : UIWidget
{
}

public class UISprite : UIBasicSprite, IScreenText
{
	[SerializeField] string mSpriteName = "";
	[NonSerialized] UIAtlas mAtlas;

	/// <summary>An asset, not a part of the sprite's object, so not filled in as one.</summary>
	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? ""; } }

	string IScreenText.ScreenText { get { return "sprite \"" + mSpriteName + "\""; } }
}

public class UIInput : MonoBehaviour, IScreenText
{
	[SerializeField] string mValue = "";

	public string value { get { return mValue; } set { mValue = value ?? ""; } }

	string IScreenText.ScreenText { get { return "input \"" + mValue + "\""; } }
}

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth;
	[SerializeField] Vector2 mClipSoftness;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

	public int depth { get { return mDepth; } set { mDepth = value; } }

	public Vector2 clipSoftness { get { return mClipSoftness; } set { mClipSoftness = value; } }

	/// <summary>
	/// This always gives the screen size, whatever the clipping. A clipping NGUI panel gives the
	/// size of its clip region instead.
	/// </summary>
	public Vector2 GetViewSize() { return new Vector2(Screen.width, Screen.height); }
}

public class UIWidgetContainer : MonoBehaviour
{
}

public class UIButtonColor : UIWidgetContainer
{
}

/// <summary>Delegates are made by the code, not saved in prefabs, so they are not copied by Instantiate.</summary>
public class UIButton : UIButtonColor, IScreenText
{
	[NonSerialized] public List<EventDelegate> onClick = new List<EventDelegate>();
	[SerializeField] bool mEnabled = true;

	/// <summary>
	/// This is a plain flag here. NGUI's button reads and sets the enabled state of its collider as
	/// well as its own.
	/// </summary>
	public bool isEnabled { get { return mEnabled; } set { mEnabled = value; } }

	void OnClick()
	{
		if (isEnabled)
			EventDelegate.Execute(onClick);
	}

	string IScreenText.ScreenText { get { return mEnabled ? "button" : "button (disabled)"; } }
}

/// <summary>Lays its active children out in a row, in their order.</summary>
public class UIGrid : UIWidgetContainer
{
	[SerializeField] float cellWidth = 200f;

	/// <summary>
	/// This makes one row from left to right, with no sorting or wrapping. With the default cell
	/// width, the active children land at 0, 200 and 400, and inactive ones are skipped and left in
	/// place. NGUI's grid can also lay out vertically and wrap at maxPerLine.
	/// </summary>
	public virtual void Reposition()
	{
		int i = 0;
		foreach (Transform child in transform)
			if (child.gameObject.activeSelf)
				child.localPosition = new Vector3(cellWidth * i++, 0f, 0f);
	}
}

public class UIToggle : UIWidgetContainer, IScreenText
{
	[NonSerialized] public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] bool mValue;

	public bool value
	{
		get { return mValue; }
		// Only onChange runs here. NGUI's toggle also turns off the other toggles of its group
		// when one turns on.
		set
		{
			if (mValue == value)
				return;
			mValue = value;
			EventDelegate.Execute(onChange);
		}
	}

	string IScreenText.ScreenText { get { return mValue ? "toggle on" : "toggle off"; } }
}

public class UIProgressBar : UIWidgetContainer, IScreenText
{
	[SerializeField] float mValue = 1f;
	[SerializeField] UISprite mFG = null;

	public UIWidget foregroundWidget { get { return mFG; } }

	/// <summary>
	/// This only clamps, so 1.5 becomes 1. NGUI's bar also runs its onChange delegates and resizes
	/// its foreground widget.
	/// </summary>
	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }

	string IScreenText.ScreenText
	{
		get { return (this is UISlider ? "slider " : "progress ") + mValue.ToString("0.##", CultureInfo.InvariantCulture); }
	}
}

public class UISlider : UIProgressBar
{
}

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state) { go.SetActive(state); }

	public static EventDelegate.Parameter MakeParameter(Object obj, Type type) { return new EventDelegate.Parameter { obj = obj }; }
}

public static class NGUIMath
{
	/// <summary>The box around the widgets at and below the object, each a square of its width.</summary>
	public static Bounds CalculateAbsoluteWidgetBounds2(Transform trans, UIPanel panel)
	{
		// Each widget counts as a square of its width, the panel goes unused, and z keeps the
		// first widget's value with zero depth. A lone widget of width 100 at the origin gives a
		// 100 by 100 by 0 box. NGUI measures each widget's own corners instead.
		UIWidget[] widgets = trans.GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0)
			return new Bounds(trans.position, Vector3.zero);
		Vector3 min = widgets[0].transform.position, max = min;
		foreach (UIWidget w in widgets)
		{
			Vector3 p = w.transform.position;
			min = new Vector3(Math.Min(min.x, p.x - w.width / 2f), Math.Min(min.y, p.y - w.width / 2f), min.z);
			max = new Vector3(Math.Max(max.x, p.x + w.width / 2f), Math.Max(max.y, p.y + w.width / 2f), max.z);
		}
		return new Bounds((min + max) / 2f, max - min);
	}
}

/// <summary>A call of a method by name on a component, with the parameters that it takes.</summary>
public class EventDelegate
{
	readonly MonoBehaviour target;
	readonly string methodName;
	readonly Parameter[] mParameters;

	public class Parameter
	{
		internal Object obj;
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
		int count = Method()?.GetParameters().Length ?? 0;
		mParameters = Enumerable.Range(0, count).Select(i => new Parameter()).ToArray();
	}

	public Parameter[] parameters { get { return mParameters; } }

	MethodInfo Method()
	{
		return target?.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(m => m.Name == methodName);
	}

	/// <summary>Adds the delegate unless the list already has one for the same method of the same target.</summary>
	public static void Add(List<EventDelegate> list, EventDelegate ev)
	{
		if (!list.Any(e => e.target == ev.target && e.methodName == ev.methodName))
			list.Add(ev);
	}

	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate e in list.ToArray())
			e.Execute();
	}

	void Execute()
	{
		MethodInfo method = target ? Method() : null;
		if (method == null)
			return;
		try
		{
			method.Invoke(target, mParameters.Select(p => (object)p.obj).ToArray());
		}
		catch (TargetInvocationException e)
		{
			Debug.LogException(e.InnerException);
		}
	}
}

public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength, bool ignoreTimeScale)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>() ?? go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	/// <summary>
	/// Only the local position eases here. NGUI's SpringPanel also shifts the panel's clip offset
	/// by the same amount.
	/// </summary>
	void Update()
	{
		transform.localPosition = Vector3.Lerp(transform.localPosition, target, strength * Time.deltaTime);
		if ((transform.localPosition - target).magnitude < 0.01f)
		{
			SetEndPosition();
			enabled = false;
		}
	}

	public void SetEndPosition() { transform.localPosition = target; }
}

public class SpringPosition : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;

	public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = go.GetComponent<SpringPosition>() ?? go.AddComponent<SpringPosition>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		transform.localPosition = Vector3.Lerp(transform.localPosition, target, strength * Time.deltaTime);
		if ((transform.localPosition - target).magnitude < 0.01f)
		{
			transform.localPosition = target;
			enabled = false;
		}
	}
}

/// <summary>Moves a value to its end over its duration, then runs onFinished and turns itself off.</summary>
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	[NonSerialized] public List<EventDelegate> onFinished = new List<EventDelegate>();
	float elapsed;

	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T tween = go.GetComponent<T>() ?? go.AddComponent<T>();
		tween.duration = duration;
		tween.elapsed = 0f;
		tween.enabled = true;
		if (duration <= 0f)
			tween.Update();
		return tween;
	}

	protected abstract void OnUpdate(float factor);

	/// <summary>
	/// The factor runs linearly from 0 to 1, once. NGUI's tweener can also delay, loop or
	/// ping-pong, and can shape the factor with an animation curve.
	/// </summary>
	void Update()
	{
		elapsed += Time.deltaTime;
		float factor = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
		OnUpdate(factor);
		if (factor < 1f)
			return;
		enabled = false;
		EventDelegate.Execute(onFinished);
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		UIRect rect = go.GetComponent<UIRect>();
		TweenAlpha tween = go.GetComponent<TweenAlpha>() ?? go.AddComponent<TweenAlpha>();
		tween.from = rect != null ? rect.alpha : tween.to;
		tween.to = alpha;
		return Begin<TweenAlpha>(go, duration);
	}

	protected override void OnUpdate(float factor)
	{
		UIRect rect = GetComponent<UIRect>();
		if (rect != null)
			rect.alpha = Mathf.Lerp(from, to, factor);
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white, to = Color.white;

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		UIWidget widget = go.GetComponent<UIWidget>();
		TweenColor tween = go.GetComponent<TweenColor>() ?? go.AddComponent<TweenColor>();
		tween.from = widget != null ? widget.color : tween.to;
		tween.to = color;
		return Begin<TweenColor>(go, duration);
	}

	protected override void OnUpdate(float factor)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
			widget.color = Color.Lerp(from, to, factor);
	}
}

/// <summary>The console player's tap is over the UI when the tapped object is part of a widget.</summary>
public class UICamera : MonoBehaviour
{
	public static bool isOverUI { get { return Raycast(Input.mousePosition); } }

	/// <summary>
	/// The position is ignored, and the answer rests only on the tapped object. NGUI's UICamera
	/// casts a ray from the given screen position.
	/// </summary>
	public static bool Raycast(Vector3 inPos)
	{
		GameObject go = Input.tapped;
		return go != null && (go.GetComponentInParent<UIRect>() != null || go.GetComponentInParent<UIWidgetContainer>() != null);
	}
}

public class UIPlayAnimation : MonoBehaviour
{
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	[NonSerialized] public VoidDelegate onClick;
	[NonSerialized] public BoolDelegate onHover;

	public static UIEventListener Get(GameObject go) { return go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>(); }

	void OnClick() { onClick?.Invoke(gameObject); }

	void OnHover(bool isOver) { onHover?.Invoke(gameObject, isOver); }
}
