/*
 * Draws a small blinking green marker under parent at a given local position.
 */
using UnityEngine;

public class TestColor : MonoBehaviour {

    public static TestColor Instance;
    public UIAtlas atlas;
    public Transform parent;
    UISprite sprite;
    TweenAlpha t;

    void Awake()
    {
        Instance = this;
    }

    public void PosColor(Vector2 v)
    {
        // Each call adds a new 1x1 sprite; sprite and t keep only the latest one. Loop style
        // restarts the 0.2 s fade from 1 to 0 without end.
        sprite = NGUITools.AddSprite(parent.gameObject, atlas, "Button",int.MaxValue);
        sprite.width = 1;
        sprite.height = 1;
        sprite.color = Color.green;
        sprite.transform.localPosition = v;
        sprite.transform.localScale = Vector3.one;
        sprite.type = UIBasicSprite.Type.Simple;
        t = sprite.gameObject.AddComponent<TweenAlpha>();
        t.from = 1f;
        t.to = 0f;
        t.duration = 0.2f;
        t.style = UITweener.Style.Loop;
    }


}
