// Stand-in for the NGUI library: widgets (labels, sprites, textures, inputs, sliders, buttons),
// grids, centring, event listeners, EventDelegate lists, tweens that run over game time, the
// localisation table and NGUITools. Global namespace, as in NGUI.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    Callback callback;

    public EventDelegate(Callback call) { callback = call; }

    public bool Execute()
    {
        if (callback == null) return false;
        callback();
        return true;
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        foreach (EventDelegate d in list)
        {
            if (d.callback == callback) return d;
        }
        EventDelegate added = new EventDelegate(callback);
        list.Add(added);
        return added;
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        return list.RemoveAll(d => d.callback == callback) > 0;
    }

    /// <summary>Runs each delegate of the list; the list may change while it runs.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; i++) list[i]?.Execute();
    }
}

/// <summary>NGUI's localisation: Resources/Localization.txt, lines of KEY,Text; a missing key gives the key.</summary>
public static class Localization
{
    static Dictionary<string, string> table;

    public static string Get(string key)
    {
        if (table == null) table = Load(Path.Combine(AppContext.BaseDirectory, "Resources", "Localization.txt"));
        return table.TryGetValue(key, out string value) ? value : key;
    }

    static Dictionary<string, string> Load(string file)
    {
        Dictionary<string, string> result = new Dictionary<string, string>();
        if (!File.Exists(file)) return result;
        string[] lines = File.ReadAllLines(file);
        for (int i = 1; i < lines.Length; i++)
        {
            int comma = lines[i].IndexOf(',');
            if (comma <= 0) continue;
            // The whole rest of the line after the first comma is one value, unlike NGUI, whose
            // Localization.txt holds one column per language and gives the current language's
            // column.
            string value = lines[i].Substring(comma + 1);
            if (value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"') value = value.Substring(1, value.Length - 2).Replace("\"\"", "\"");
            result[lines[i].Substring(0, comma)] = value.Replace("\\n", "\n");
        }
        return result;
    }
}

public class UIWidget : MonoBehaviour
{
    public float alpha = 1f;
    public Color color = Color.white;
    public int width = 100;
    public int height = 100;
    public int depth;
}

public class UIAtlas : MonoBehaviour { }

public abstract class UIBasicSprite : UIWidget
{
    public enum Type { Simple }

    public Type type { get; set; }
}

public class UISprite : UIBasicSprite
{
    public string spriteName { get; set; }
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture { get; set; }
}

public class UILabel : UIWidget
{
    public string text { get; set; } = "";
}

/// <summary>Runs its onClick list on NGUI's OnClick message while it is enabled.</summary>
public class UIButton : MonoBehaviour
{
    public Color defaultColor { get; set; } = Color.white;
    public List<EventDelegate> onClick = new List<EventDelegate>();
    bool isEnabledValue = true;

    public bool isEnabled
    {
        get { return enabled && isEnabledValue; }
        // Setting only stores a flag in this stub, unlike NGUI, which also enables or disables the
        // button's collider and switches its disabled colour state.
        set { isEnabledValue = value; }
    }

    void OnClick()
    {
        if (isEnabled) EventDelegate.Execute(onClick);
    }
}

public class UIInput : MonoBehaviour
{
    public List<EventDelegate> onChange = new List<EventDelegate>();
    string valueText = "";

    public string value
    {
        get { return valueText; }
        set
        {
            if (valueText == (value ?? "")) return;
            valueText = value ?? "";
            EventDelegate.Execute(onChange);
        }
    }
}

public class UISlider : MonoBehaviour
{
    float valueAmount;

    public float value
    {
        get { return valueAmount; }
        set { valueAmount = Math.Clamp(value, 0f, 1f); }
    }
}

/// <summary>Lays its children out in a row (or column) of cells, in child order.</summary>
public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public int maxPerLine;
    bool reposition;

    public bool repositionNow { set { reposition = value; } }

    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++) list.Add(transform.GetChild(i));
        return list;
    }

    public void Reposition()
    {
        reposition = false;
        List<Transform> list = GetChildList();
        for (int i = 0; i < list.Count; i++)
        {
            int line = maxPerLine > 0 ? i / maxPerLine : 0;
            int cell = maxPerLine > 0 ? i % maxPerLine : i;
            list[i].localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cell * cellWidth, -line * cellHeight, 0)
                : new Vector3(line * cellWidth, -cell * cellHeight, 0);
        }
    }

    void Update()
    {
        if (reposition) Reposition();
    }
}

/// <summary>Pages a scroll view: the centred child is the page shown.</summary>
public class UICenterOnChild : MonoBehaviour
{
    GameObject centered;

    public GameObject centeredObject
    {
        get
        {
            // Before any CenterOn call this stub treats the first child as centred, unlike NGUI,
            // which centres on the child nearest the panel centre.
            if (centered == null && transform.childCount > 0) centered = transform.GetChild(0).gameObject;
            return centered;
        }
    }

    public void CenterOn(Transform target)
    {
        centered = target.gameObject;
        Transform view = transform.parent;
        // The parent jumps into place at once, unlike NGUI, which springs the scroll view there
        // over several frames.
        if (view != null) view.localPosition = -target.localPosition;
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);

    public VoidDelegate onClick;
    public BoolDelegate onPress;
    public VectorDelegate onDrag;
    public VoidDelegate onDragStart;
    public VoidDelegate onDragEnd;

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        return listener != null ? listener : go.AddComponent<UIEventListener>();
    }

    void OnClick() { onClick?.Invoke(gameObject); }
    void OnPress(bool isPressed) { onPress?.Invoke(gameObject, isPressed); }
    void OnDrag(Vector2 delta) { onDrag?.Invoke(gameObject, delta); }
    void OnDragStart() { onDragStart?.Invoke(gameObject); }
    void OnDragEnd() { onDragEnd?.Invoke(gameObject); }
}

/// <summary>The UI camera: the one the touches come through.</summary>
public class UICamera : MonoBehaviour
{
    public static Camera currentCamera;
}

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop }

    /// <summary>The tweener whose onFinished list is running.</summary>
    public static UITweener current;

    public Style style = Style.Once;
    public float duration = 1f;
    public float delay;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    float factor;
    float delayLeft;
    bool delayCounting;

    public void PlayForward()
    {
        delayCounting = false;
        enabled = true;
    }

    public void ResetToBeginning()
    {
        factor = 0f;
        delayCounting = false;
        Sample(factor);
    }

    void Start() { Sample(factor); }

    /// <summary>Once goes from 0 to 1 and finishes; Loop starts again from 0 each time it reaches 1.</summary>
    void Update()
    {
        if (!delayCounting)
        {
            delayCounting = true;
            delayLeft = delay;
        }
        if (delayLeft > 0f)
        {
            delayLeft -= Time.deltaTime;
            return;
        }
        // The factor advances linearly in game time, unlike NGUI tweens, which by default ignore
        // Time.timeScale and pass the factor through an animation curve.
        factor += duration > 0f ? Time.deltaTime / duration : 1f;
        bool finished = factor >= 1f && style == Style.Once;
        if (factor >= 1f) factor = finished ? 1f : factor - 1f;
        Sample(factor);
        if (finished)
        {
            enabled = false;
            current = this;
            EventDelegate.Execute(onFinished);
            current = null;
        }
    }

    protected abstract void Sample(float t);
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(float t) { transform.localPosition = from + (to - from) * t; }
}

/// <summary>Grows (or shrinks) from its from scale to its own size, one.</summary>
public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;

    protected override void Sample(float t) { transform.localScale = Vector3.Lerp(from, Vector3.one, t); }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void Sample(float t)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null) widget.alpha = from + (to - from) * t;
    }
}

/// <summary>Moves and scales from where it is towards its to transform.</summary>
public class TweenTransform : UITweener
{
    public Transform to;

    protected override void Sample(float t)
    {
        if (to == null) return;
        // Each frame lerps from the current position and scale rather than from fixed start values
        // as in NGUI, so the motion is not linear in t, though t = 1 still lands on the target;
        // rotation is not tweened here.
        transform.position = Vector3.Lerp(transform.position, to.position, t);
        transform.localScale = Vector3.Lerp(transform.localScale, to.localScale, t);
    }
}

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = UnityEngine.Object.Instantiate(prefab);
        go.name = prefab.name;
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
            go.layer = parent.layer;
        }
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        return go;
    }

    /// <summary>
    /// The atlas argument is ignored in this stub, unlike NGUI, which assigns it to the new sprite.
    /// </summary>
    public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName, int depth)
    {
        GameObject child = new GameObject("Sprite");
        child.transform.SetParent(go.transform, false);
        UISprite sprite = child.AddComponent<UISprite>();
        sprite.spriteName = spriteName;
        sprite.depth = depth;
        return sprite;
    }

    public static void Destroy(UnityEngine.Object obj)
    {
        if (obj is GameObject go) go.transform.SetParent(null, false);
        UnityEngine.Object.Destroy(obj);
    }
}
