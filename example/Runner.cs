// The start program's commands: it loads a scene, runs frames, and feeds the pointer, taps, text
// and keys that a player would, printing the screen on request.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Runner
{
    /// <summary>
    /// Order matters here: the engine is reset before scenes are registered into it, and one frame
    /// runs after loading so the scene has run before the first command arrives.
    /// </summary>
    public static void Start(string scene)
    {
        Engine.Reset();
        Scenes.Register();
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    public static void Execute(string line, TextWriter output)
    {
        // Splitting drops empty pieces, so a blank line does nothing. rest rejoins the words after
        // the command with single spaces, so "click  Start   Game" gives "Start Game". A missing
        // argument makes words[1] or words[2] throw.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        string rest = string.Join(" ", words.Skip(1));
        switch (words[0])
        {
            case "wait": Engine.Run(Number(words[1])); break;
            // press and drag take a world x and y, which are turned into screen pixels through
            // Camera.main. Each pointer command then runs a single frame.
            case "press": Input.PointerDown(ToScreen(words)); Engine.Frame(); break;
            case "drag": Input.PointerMove(ToScreen(words)); Engine.Frame(); break;
            case "release": Input.PointerUp(); Engine.Frame(); break;
            case "click": Click(rest, output); break;
            // The text is everything after the second word, with inner spaces kept: "type
            // StageNameInput 1 2" sets "1 2". With no text given, the field is set to empty.
            case "type": Type(words[1], line.TrimStart().Split(' ', 3).ElementAtOrDefault(2) ?? "", output); break;
            case "key":
                // Enum.Parse throws on a name that is not a KeyCode. The key stays held for the
                // whole Engine.Run call and is released after it.
                var key = Enum.Parse<KeyCode>(words[1]);
                Input.SetKey(key, true);
                Engine.Run(Number(words[2]));
                Input.SetKey(key, false);
                break;
            case "show": Show(output); break;
            default: output.WriteLine("unknown command: " + words[0]); break;
        }
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static Vector2 ToScreen(string[] words) => Camera.main.WorldToScreenPoint(new Vector3(Number(words[1]), Number(words[2]), 0));

    // The active button whose object is NAME (or its copy) or whose label reads NAME.
    static void Click(string name, TextWriter output)
    {
        // The first match in Engine.ActiveObjects order wins, so when two buttons match, the
        // earlier one is clicked.
        var button = Engine.ActiveObjects()
            .Where(go => go.GetComponent<Button>() != null)
            .FirstOrDefault(go => go.name == name || go.name == name + "(Clone)" || go.GetComponentInChildren<TextMeshProUGUI>()?.text == name);
        if (button == null)
        {
            output.WriteLine("no button " + name);
            return;
        }
        // The pointer moves to the button first, and the click itself runs inside the next frame.
        // A disabled or non-interactable button is still selected but not clicked, and no message
        // is printed.
        Input.PointerMove(button.transform.position);
        Engine.Frame(() =>
        {
            EventSystem.current?.SetSelectedGameObject(button);
            var b = button.GetComponent<Button>();
            if (b.enabled && b.interactable) b.onClick.Invoke();
        });
    }

    static void Type(string name, string text, TextWriter output)
    {
        // An InputField is preferred over a TMP_InputField on the same object.
        var field = GameObject.Find(name);
        if (field?.GetComponent<InputField>() is InputField input) input.text = text;
        else if (field?.GetComponent<TMP_InputField>() is TMP_InputField tmpInput) tmpInput.text = text;
        else output.WriteLine("no input field " + name);
    }

    static void Show(TextWriter output)
    {
        output.WriteLine("scene " + SceneManager.GetActiveScene().name);
        foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects()) Show(root, 0, output);
    }

    static void Show(GameObject go, int depth, TextWriter output)
    {
        // activeSelf is checked before recursing, so an inactive object hides its whole subtree.
        if (!go.activeSelf) return;
        string line = new string(' ', depth * 2) + go.name;
        var sprite = go.GetComponent<SpriteRenderer>();
        // A position is printed only for objects with a SpriteRenderer or Collider2D, to at most
        // two decimals, for example "Rock at (1.5, 0)".
        if (sprite != null || go.GetComponent<Collider2D>() != null)
            line += string.Format(CultureInfo.InvariantCulture, " at ({0:0.##}, {1:0.##})", go.transform.position.x, go.transform.position.y);
        string text = go.GetComponent<TextMeshProUGUI>()?.text ?? go.GetComponent<TMP_InputField>()?.text ?? go.GetComponent<InputField>()?.text;
        if (!string.IsNullOrEmpty(text)) line += " \"" + text.Replace("\n", "\\n") + "\"";
        var image = go.GetComponent<Image>();
        var spriteName = sprite?.sprite?.name ?? image?.sprite?.name;
        if (spriteName != null) line += " sprite " + spriteName;
        // GetComponentInParent also checks the object itself, so an Image on a ProgressBar or
        // beneath one gets its fill printed.
        if (image != null && image.GetComponentInParent<ProgressBar>() != null) line += string.Format(CultureInfo.InvariantCulture, " fill {0:0.##}", image.fillAmount);
        var button = go.GetComponent<Button>();
        if (button != null) line += button.enabled && button.interactable ? " [button]" : " [button off]";
        output.WriteLine(line);
        for (int i = 0; i < go.transform.childCount; i++) Show(go.transform.GetChild(i).gameObject, depth + 1, output);
    }
}
