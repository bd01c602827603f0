// The start program's part of what Unity's scene files and prefab assets hold: one builder per
// scene, making the objects, names, fields and prefabs that the scripts look up.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Seldario.TutorialEngine;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Each builder creates a scene's objects in order, then wires them together by assigning fields,
/// adding listeners, or using Set for private fields. Positions and sizes are screen pixels on a
/// 1080-by-1920 canvas centred at (540, 960).
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Keys are the names SceneManager.LoadScene is given. GameScene and Test share one builder and
    /// differ only by its flag.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene(SceneNames.TitleScene, Title);
        Engine.RegisterScene(SceneNames.HomeScene, Home);
        Engine.RegisterScene(SceneNames.GameScene, () => Play(false));
        Engine.RegisterScene("Test", () => Play(true));
        Engine.RegisterScene("Demo", DemoScene);
    }

    /// <summary>
    /// This is the only builder that adds PlayfabManager, SceneSelectManager and TutorialManager;
    /// Test adds PrefabManager and ServerManager itself.
    /// </summary>
    static void Title()
    {
        Add<PlayfabManager>("PlayfabManager");
        Add<ServerManager>("ServerManager");
        Add<SceneSelectManager>("SceneSelectManager").ScenesNames = new List<string> { SceneNames.TitleScene, SceneNames.HomeScene, SceneNames.GameScene };
        AddPrefabManager();
        Add<TutorialManager>("TutorialManager").bombExplanationImages = new[] { Sprite("NormalBombExplanation"), Sprite("HorizontalBombExplanation"), Sprite("VerticalBombExplanation") };
        Obj("UIAudioSource", null, typeof(AudioSource), typeof(UIAudioSource));

        var canvas = Ui("Canvas", null, 540, 960, 1080, 1920);
        // The background is twice the canvas width, and MinX and MaxX bound where
        // RandomizeBackgroundPos may place it.
        var background = Ui("Background", canvas, 540, 960, 2160, 1920, typeof(RandomizeBackgroundPos)).GetComponent<RandomizeBackgroundPos>();
        background.MinX = 0;
        background.MaxX = 1080;
        var logo = Ui("Logo", canvas, 540, 1400, 800, 300, typeof(AspectRatio)).GetComponent<AspectRatio>();
        logo.TargetRatio = 0.5f;
        var progressBar = Bar<ProgressBar>("ProgressBar", canvas, 500);
        // The bar stays hidden until EnableProgressBar activates it.
        progressBar.gameObject.SetActive(false);
        var signUpPanel = Ui("SignUpPanel", canvas, 540, 960, 1080, 1920).gameObject;
        Ui("SignUpNameInput", signUpPanel.transform, 540, 1000, 800, 120, typeof(TMP_InputField));
        var signUpButton = Ui("SignUpButton", signUpPanel.transform, 540, 800, 400, 120, typeof(Image), typeof(Button), typeof(ButtonSound));
        signUpButton.GetComponent<ButtonSound>().Clip = Clip("Click");
        signUpPanel.SetActive(false);
        var disablePanel = Panel("DisableUserInputPanel", canvas);

        Add<PanelManager>("PanelManager").PanelInfos = new[] { PanelInfo("SignUpPanel", signUpPanel), PanelInfo("DisableUserInputPanel", disablePanel) };
        var title = Add<TitleManager>("TitleManager");
        title.progressBar = progressBar;
        // The listener is added only once TitleManager exists, because it binds to that instance's
        // method.
        signUpButton.GetComponent<Button>().onClick.AddListener(title.OnSignUpButtonClicked);
    }

    static void Home()
    {
        var canvas = Ui("Canvas", null, 540, 960, 1080, 1920);
        var rows = Ui("StageSelectRowOrigin", canvas, 540, 1100, 1000, 1200);
        // The tutorial's way into 1-1: a row holding the first stage's button.
        var firstRow = Ui("FirstStageSelectButtonObject", rows, 540, 1600, 1000, 200);
        // The button sits at x 180, left of the row's centre. Its label reads 1-1, so Runner's
        // "click 1-1" finds it by label text.
        var firstButton = Ui("FirstStageSelectButton", firstRow, 180, 1600, 200, 200, typeof(Image), typeof(Button));
        Text("StageNameText", firstButton, "1-1");

        var select = Add<StageSelectManger>("StageSelectManger");
        select.StageSelectRowOrigin = rows.gameObject;
        // Reading these properties builds the two templates, unless an earlier scene has already
        // read them.
        select.ButtonOriginPrefab = Prefabs.StageSelectRow;
        select.StageSelectButtonObjPrefab = Prefabs.StageSelectButton;
        select.ClearedStageSprite = Sprite("ClearedStage");
        select.CurrentStageSprite = Sprite("CurrentStage");
        select.LockedStageSprite = Sprite("LockedStage");
        firstButton.GetComponent<Button>().onClick.AddListener(() => select.OnSelectStageButtonClicked("1-1"));

        AddCoinCounter(canvas);
        AddTutorialLoader();
        // Home and Play each add an EventSystem; Title and Demo do not.
        Add<EventSystem>("EventSystem");
    }

    // GameScene, or the stage tester with what TitleScene would have given.
    static void Play(bool testMode)
    {
        var gameManager = Add<GameManager>("GameManager");
        gameManager.IsTestMode = testMode;
        gameManager.TestStageName = "1-1";
        var board = Add<BoardManager>("BoardManager");
        board.gameManager = gameManager;
        board.BoardOriginTr = Obj("BoardOrigin", null).transform;
        var floor = Obj("Floor", null, typeof(Collider2D));
        floor.transform.position = new Vector3(0, -1, 0);
        // With centre -1 and height 1, the floor collider's top edge lies at y -0.5, and it spans
        // 100 units wide.
        floor.GetComponent<Collider2D>().size = new Vector2(100, 1);
        board.FloorTr = floor.transform;
        gameManager.boardManager = board;
        var coins = Add<CoinManager>("CoinManager");
        coins.CoinUIPrefab = Prefabs.CoinPopup;
        coins.waitSec = 0.5f;
        var pigSound = Obj("PigSound", null, typeof(AudioSource), typeof(PigSound)).GetComponent<PigSound>();
        pigSound.AverageSoundSpan = 4;
        pigSound.PigSoundClips = new List<AudioClip> { Clip("Oink1"), Clip("Oink2") };
        var camera = Obj("Main Camera", null, typeof(Camera), typeof(CameraPositionController));
        // Camera.main finds the camera by this tag, and Runner's press and drag rely on it to turn
        // world points into screen points.
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 3, -10);
        camera.GetComponent<CameraPositionController>().mainCamera = camera.GetComponent<Camera>();
        var eventSystem = Add<EventSystem>("EventSystem");
        if (testMode)
        {
            // Test mode supplies the managers Title would have created, since Test can be loaded
            // directly from the command line.
            AddPrefabManager();
            Add<ServerManager>("ServerManager");
        }
        AddTutorialLoader();

        var canvas = Ui("Canvas", null, 540, 960, 1080, 1920);
        var area = Ui("BombTouchArea", canvas, 540, 960, 1080, 1920, typeof(Image), typeof(AudioSource), typeof(BombTouchArea)).GetComponent<BombTouchArea>();
        area.gameManager = gameManager;
        area.dropBombClip = Clip("DropBomb");
        area.DisableUserInputSec = 2.5f;
        // Over the middle column of 1-1, five cells up.
        var putBomb = Ui("PutBombButton", area.transform, 478, 1208, 120, 120, typeof(Image), typeof(Button), typeof(AudioSource), typeof(PutBombButton));
        putBomb.GetComponent<PutBombButton>().dropBombClip = Clip("DropBomb");
        var itemSprites = Ui("ItemSprites", canvas, 540, 160, 1000, 200);
        var inventory = Add<InventoryManager>("InventoryManager");
        // The eventSystem field is non-public, so it is set by reflection; if the name stops
        // matching, GetField gives null and Set throws.
        Set(inventory, "eventSystem", eventSystem);
        inventory.ItemSpritesOriginTr = itemSprites;
        gameManager.inventoryManager = inventory;

        // Test gets a stage-name box and a reload button, while GameScene gets the bomb
        // explanation window and the coin counter instead.
        if (testMode)
        {
            Ui("StageNameInput", canvas, 540, 1800, 600, 100, typeof(InputField));
            var reload = Ui("ReloadButton", canvas, 900, 1800, 200, 100, typeof(Image), typeof(Button), typeof(ReloadButton));
            reload.GetComponent<Button>().onClick.AddListener(gameManager.OnReloadButtonClicked);
        }
        else
        {
            var explanation = Ui("BombExplanation", canvas, 540, 1400, 900, 600);
            var background = Ui("Background", explanation, 540, 1400, 900, 600);
            Ui("ExplanationImage", background, 540, 1500, 400, 300, typeof(Image));
            Text("Text", Ui("ContentText", background, 540, 1300, 800, 200), "");
            Ui("NextBtn", Ui("Buttons", background, 540, 1150, 800, 100), 540, 1150, 200, 100, typeof(AnimatedButton));
            AddCoinCounter(canvas);
        }

        var clearPanel = Ui("GameClearPanel", canvas, 540, 960, 1080, 1920).gameObject;
        var next = Ui("AdvanceToNextStageButton", clearPanel.transform, 540, 1000, 400, 120, typeof(Button), typeof(AdvanceToNextStageButto), typeof(ButtonSound));
        next.GetComponent<ButtonSound>().Clip = Clip("Click");
        Ui("BackToHomeButton", clearPanel.transform, 540, 800, 400, 120, typeof(Button), typeof(BackToHomeButton));
        // Both end panels start hidden, and each holds its own object named BackToHomeButton.
        clearPanel.SetActive(false);
        var overPanel = Ui("GameOverPanel", canvas, 540, 960, 1080, 1920).gameObject;
        var retry = Ui("RetryButton", overPanel.transform, 540, 1000, 400, 120, typeof(Button));
        // Retry reuses the same reload handler that Test's ReloadButton calls.
        retry.GetComponent<Button>().onClick.AddListener(gameManager.OnReloadButtonClicked);
        Ui("BackToHomeButton", overPanel.transform, 540, 800, 400, 120, typeof(Button), typeof(BackToHomeButton));
        overPanel.SetActive(false);
        var disablePanel = Panel("DisableUserInputPanel", canvas);

        Add<PanelManager>("PanelManager").PanelInfos = new[]
        {
            PanelInfo("DisableUserInputPanel", disablePanel), PanelInfo("GameClearPanel", clearPanel), PanelInfo("GameOverPanel", overPanel),
        };
    }

    static void DemoScene()
    {
        var canvas = Ui("Canvas", null, 540, 960, 1080, 1920);
        var demo = Add<Demo>("Demo");
        demo.Pb = Bar<ProgressBar>("ProgressBar", canvas, 1200);
        demo.PbC = Bar<ProgressBarCircle>("ProgressBarCircle", canvas, 700);
    }

    /// <summary>
    /// This is called from Title and Test. Its first call builds the prefab templates through
    /// Prefabs, and later calls hand out the same objects again.
    /// </summary>
    static void AddPrefabManager()
    {
        var prefabs = Add<PrefabManager>("PrefabManager");
        Set(prefabs, "MapPrefabsInfo", Prefabs.Map.Select(p => PrefabInfo(p.Key, p.Value)).ToArray());
        Set(prefabs, "BombPrefabsInfo", Prefabs.Bombs.Select(p => PrefabInfo(p.Key, p.Value)).ToArray());
        Set(prefabs, "ItemSpritePrefabsInfo", Prefabs.ItemButtons.Select(p => PrefabInfo(p.Key, p.Value)).ToArray());
    }

    static void AddCoinCounter(Transform canvas)
    {
        Add<CoinCounter>("CoinCounter").CoinCountText = Text("CoinCountText", Ui("Coins", canvas, 900, 1850, 300, 100), "");
    }

    static void AddTutorialLoader()
    {
        var loader = Add<TutorialLoader>("TutorialLoader");
        // One hidden child is made per tutorial name; TutorialLoader.Load later activates the
        // child whose name matches.
        foreach (string tutorialName in TutorialNames.AllTutorialNames) Obj(tutorialName, loader.transform).SetActive(false);
    }

    static T Bar<T>(string name, Transform parent, float y) where T : ProgressBar
    {
        var rect = Ui(name, parent, 540, y, 800, 80, typeof(T));
        var bar = rect.GetComponent<T>();
        // The Fill child has the bar's own centre and size. Its Image becomes Bar, whose
        // fillAmount the BarValue setter drives, so BarValue 50 gives 0.5.
        bar.Bar = Ui("Fill", rect, 540, y, 800, 80, typeof(Image)).GetComponent<Image>();
        return bar;
    }

    // A full-screen Image that lies over everything before it; starts hidden.
    static GameObject Panel(string name, Transform canvas)
    {
        var panel = Ui(name, canvas, 540, 960, 1080, 1920, typeof(Image)).gameObject;
        panel.SetActive(false);
        return panel;
    }

    static PrefabInfo PrefabInfo(string id, GameObject prefab) => new PrefabInfo { id = id, gameObject = prefab };
    static PanelInfo PanelInfo(string id, GameObject panel) => new PanelInfo { id = id, gameObject = panel };

    /// <summary>
    /// Each call makes a new object, so sprites and clips are told apart only by their names, which
    /// is what Show prints.
    /// </summary>
    internal static Sprite Sprite(string name) => new Sprite { name = name };
    internal static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>
    /// With the default null parent, the object is created at the scene root.
    /// </summary>
    internal static T Add<T>(string name, Transform parent = null) where T : Component => Obj(name, parent, typeof(T)).GetComponent<T>();

    internal static GameObject Obj(string name, Transform parent, params Type[] types) => Make(name, parent, false, types);

    // A template: no messages, not found by Find, not unloaded.
    internal static GameObject Prefab(string name, params Type[] types) => Make(name, null, true, types);

    static GameObject Make(string name, Transform parent, bool asset, Type[] types)
    {
        // A RectTransform has to go to the GameObject constructor so it replaces the plain
        // Transform. Every other type is added after parenting.
        var go = new GameObject(name, types.Where(t => t == typeof(RectTransform)).ToArray());
        // Marking comes before parenting, and Prefab always passes a null parent.
        if (asset) Engine.MakeAsset(go);
        // Passing false keeps the new object's local values under the parent.
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (var type in types.Where(t => t != typeof(RectTransform))) go.AddComponent(type);
        return go;
    }

    // A UI object: centre and size in screen pixels.
    internal static RectTransform Ui(string name, Transform parent, float x, float y, float width, float height, params Type[] types)
    {
        // Position is set after parenting and in world space, so x and y are absolute screen
        // pixels whatever the parent: Logo's centre is (540, 1400) although the canvas is its
        // parent.
        var rect = (RectTransform)Obj(name, parent, types.Prepend(typeof(RectTransform)).ToArray()).transform;
        rect.position = new Vector3(x, y, 0);
        rect.sizeDelta = new Vector2(width, height);
        return rect;
    }

    internal static TextMeshProUGUI Text(string name, Transform parent, string text)
    {
        var label = Obj(name, parent, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    // A serialized private field, as the Inspector sets it.
    internal static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
}
