// The start program's prefab assets, made once on first use. Art and sound are blank
// placeholders with a name.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using static Scenes;

/// <summary>
/// Every asset is held in a Lazy, so its builder runs on the first read of the matching property,
/// and later reads return that same object. Builders chain: building Map also builds the box-break
/// and pig-die effects, and building Bombs also builds the bomb effect and the path marker, because
/// Box, Pig and Bomb read those Lazy values. Objects come from Scenes.Prefab, so they are templates
/// rather than scene objects.
/// </summary>
public static class Prefabs
{
    static readonly Lazy<GameObject> bombEffect = new Lazy<GameObject>(() => Effect("BombEffect"));
    static readonly Lazy<GameObject> boxBreakEffect = new Lazy<GameObject>(() => Effect("BoxBreakEffect"));
    static readonly Lazy<GameObject> pigDieEffect = new Lazy<GameObject>(() => Effect("PigDieEffect"));
    /// <summary>
    /// One path-marker template is shared by every bomb; it has a SpriteRenderer but no collider,
    /// so Solid is not applied to it.
    /// </summary>
    static readonly Lazy<GameObject> pathMarker = new Lazy<GameObject>(() => WithSprite(Prefab("BombPathCircle", typeof(BombPathCircle), typeof(SpriteRenderer)), "PathCircle"));
    /// <summary>
    /// Keys are the ids handed to PrefabManager through PrefabInfo. Collider sides are 1 for "r"
    /// and 0.9 for "k", "b" and "p", while "fu" gets no collider at all.
    /// </summary>
    static readonly Lazy<Dictionary<string, GameObject>> map = new Lazy<Dictionary<string, GameObject>>(() => new Dictionary<string, GameObject>
    {
        { "k", Box("ItemBox") }, { "b", Box("TutorialBox") }, { "p", Pig() },
        { "r", Solid(WithSprite(Prefab("Rock", typeof(SpriteRenderer), typeof(Collider2D)), "Rock"), 1) },
        { "fu", WithSprite(Prefab("Decoration", typeof(SpriteRenderer)), "Decoration") },
    });
    /// <summary>
    /// Each key is also the bomb's object name, sprite name and BombType. The second argument is
    /// BombRange: 1 for NormalBomb and 4 for the other two.
    /// </summary>
    static readonly Lazy<Dictionary<string, GameObject>> bombs = new Lazy<Dictionary<string, GameObject>>(() => new Dictionary<string, GameObject>
    {
        { "NormalBomb", Bomb("NormalBomb", 1) }, { "VerticalBomb", Bomb("VerticalBomb", 4) }, { "HorizontalBomb", Bomb("HorizontalBomb", 4) },
    });
    /// <summary>
    /// x values of -300, 0 and 300 space the three 200-wide buttons 300 pixels apart around the
    /// bar's centre, so neighbours leave a 100-pixel gap.
    /// </summary>
    static readonly Lazy<Dictionary<string, GameObject>> itemButtons = new Lazy<Dictionary<string, GameObject>>(() => new Dictionary<string, GameObject>
    {
        { "NormalBomb", ItemButton("NormalBomb", -300) }, { "VerticalBomb", ItemButton("VerticalBomb", 0) }, { "HorizontalBomb", ItemButton("HorizontalBomb", 300) },
    });
    static readonly Lazy<GameObject> coinPopup = new Lazy<GameObject>(CoinUIPrefab);
    static readonly Lazy<GameObject> stageSelectRow = new Lazy<GameObject>(() => Prefab("StageSelectRow", typeof(RectTransform)));
    static readonly Lazy<GameObject> stageSelectButton = new Lazy<GameObject>(StageButtonPrefab);

    /// <summary>
    /// These return the same dictionary on every call, so a change made through one caller is seen
    /// by every later reader.
    /// </summary>
    public static Dictionary<string, GameObject> Map => map.Value;
    public static Dictionary<string, GameObject> Bombs => bombs.Value;
    public static Dictionary<string, GameObject> ItemButtons => itemButtons.Value;
    public static GameObject CoinPopup => coinPopup.Value;
    public static GameObject StageSelectRow => stageSelectRow.Value;
    public static GameObject StageSelectButton => stageSelectButton.Value;

    static GameObject Box(string name)
    {
        // The calls run from the inside out. Prefab adds the components, then WithSprite needs the
        // SpriteRenderer and Solid needs the Collider2D, so both must be in the type list.
        var go = Solid(WithSprite(Prefab(name, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(Collider2D), typeof(BoxController)), name), 0.9f);
        go.tag = "Box";
        var box = go.GetComponent<BoxController>();
        // Every box holds the one shared effect template, not a copy of its own.
        box.BoxBreakEffectObj = boxBreakEffect.Value;
        box.WarnColors = new List<Color> { Color.white, new Color(1, 0.3f, 0.3f, 1) };
        box.WarnAnimationCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        return go;
    }

    static GameObject Pig()
    {
        var go = Solid(WithSprite(Prefab("Pig", typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(Collider2D), typeof(PigController)), "Pig"), 0.9f);
        go.tag = "Pig";
        var pig = go.GetComponent<PigController>();
        pig.PigDieEffectObj = pigDieEffect.Value;
        pig.DieForce = 8;
        pig.DieTorque = 5;
        return go;
    }

    static GameObject Bomb(string id, float range)
    {
        var go = Solid(WithSprite(Prefab(id, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(Collider2D), typeof(BombController)), id), 0.8f);
        go.tag = "Bomb";
        var bomb = go.GetComponent<BombController>();
        bomb.BombType = id;
        bomb.BombRange = range;
        bomb.BombEffectTime = 1;
        bomb.BombEffectObj = bombEffect.Value;
        bomb.bombPathIndicatorCirclePrefab = pathMarker.Value;
        return go;
    }

    // An inventory button; x places it along the item bar.
    static GameObject ItemButton(string id, float x)
    {
        var go = Prefab(id, typeof(RectTransform), typeof(Image), typeof(Button));
        var rect = (RectTransform)go.transform;
        rect.position = new Vector3(x, 0, 0);
        rect.sizeDelta = new Vector2(200, 200);
        go.GetComponent<Image>().sprite = Sprite(id);
        Text("ItemNum", go.transform, "");
        Obj("SelectedFrame", go.transform, typeof(Image)).SetActive(false);
        return go;
    }

    static GameObject Effect(string name)
    {
        // Sound names follow the effect name, so BombEffect gets BombEffectSound1 and
        // BombEffectSound2.
        var go = Prefab(name, typeof(VideoPlayer), typeof(ExplosionController), typeof(AudioSource), typeof(RandomizeClipAndPlay));
        go.GetComponent<RandomizeClipAndPlay>().clips = new[] { Clip(name + "Sound1"), Clip(name + "Sound2") };
        return go;
    }

    static GameObject CoinUIPrefab()
    {
        var go = WithSprite(Prefab("CoinPopup", typeof(SpriteRenderer), typeof(CoinUI)), "Coin");
        var coin = go.GetComponent<CoinUI>();
        coin.killAt = 1;
        coin.upSpeed = 0.05f;
        coin.coinSpriteRenderer = go.GetComponent<SpriteRenderer>();
        // The label hangs under a child named Canvas, which has nothing but its Transform, since
        // Obj is given no types.
        coin.coinAmountText = Text("CoinAmountText", Obj("Canvas", go.transform).transform, "");
        return go;
    }

    static GameObject StageButtonPrefab()
    {
        var go = Prefab("StageSelectButtonObject", typeof(RectTransform));
        // The outer object is the part that gets copied. The 200-by-200 button is its child, and
        // the label and the hidden LockedImage hang under the button.
        var button = Ui("StageSelectButton", go.transform, 0, 0, 200, 200, typeof(Button), typeof(Image), typeof(ButtonSound));
        button.GetComponent<ButtonSound>().Clip = Clip("Click");
        Text("StageNameText", button, "");
        Obj("LockedImage", button).SetActive(false);
        return go;
    }

    static GameObject WithSprite(GameObject go, string sprite)
    {
        go.GetComponent<SpriteRenderer>().sprite = Sprite(sprite);
        return go;
    }

    /// <summary>
    /// Gives the collider a square of size by size and returns the same object, so the calls can
    /// nest.
    /// </summary>
    static GameObject Solid(GameObject go, float size)
    {
        go.GetComponent<Collider2D>().size = new Vector2(size, size);
        return go;
    }
}
