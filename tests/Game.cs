using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Prototypes;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the start program in this process, as its commands are typed, each game in a fresh data
// folder; the log lines are kept.
public sealed class Game
{
    public readonly string DataDir = Directory.CreateTempSubdirectory("game-tests").FullName;
    public readonly StringWriter Log = new StringWriter();

    public Game(string scene = SceneNames.TitleScene, string testStage = null)
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        Console.SetError(Log);
        if (testStage != null) PlayerPrefs.SetString("test", testStage);
        Runner.Start(scene);
    }

    // Signed up as name and at home.
    public static Game SignedUp(string name = "Alice")
    {
        var game = new Game();
        game.Run("type SignUpNameInput " + name, "click SignUpButton", "wait 0.5");
        return game;
    }

    // Signed up, then in GameScene with the stage, as its stage button opens it.
    public static Game Playing(string stage)
    {
        var game = SignedUp();
        Find<SceneSelectManager>("SceneSelectManager").StartLoadScene(SceneNames.GameScene, stage);
        game.Run("wait 0.5");
        return game;
    }

    public string Run(params string[] commands)
    {
        var output = new StringWriter();
        foreach (string command in commands) Runner.Execute(command, output);
        return output.ToString();
    }

    // Drops the selected bomb into the column from the cell above its top object, and lets it blow.
    public void Drop(int column, float seconds = 3)
    {
        float top = Board.Where(go => go.GetComponent<Collider2D>() is Collider2D c && c.enabled && Math.Abs(go.transform.position.x - column) < 0.3f)
            .Select(go => go.transform.position.y).DefaultIfEmpty(-1).Max();
        Run($"press {column} {Math.Round(top) + 1}", "release", "wait " + seconds);
    }

    public static string Scene => SceneManager.GetActiveScene().name;
    public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
    public static GameManager Manager => Find<GameManager>("GameManager");
    public static PlayfabManager Playfab => Find<PlayfabManager>("PlayfabManager");
    public static bool IsActive(string name) => GameObject.Find(name) != null;
    public static IEnumerable<GameObject> Board => Engine.LiveObjects().Where(go => go.activeSelf && go.transform.parent?.gameObject.name == "BoardOrigin");
    public static IEnumerable<GameObject> Named(string name) => Engine.ActiveObjects().Where(go => go.name == name);
    public static GameObject Item(string id) => Named(id + "(Clone)").Single(go => go.GetComponent<Button>() != null);
    public static (int, int) Cell(GameObject go) => (Vectors.Round(go.transform.position).x, Vectors.Round(go.transform.position).y);
    public static string Text(GameObject go, string child) => go.transform.Find(child).GetComponent<TextMeshProUGUI>().text;

    // Each stage button's label and whether it leads in.
    public static Dictionary<string, bool> StageButtons =>
        Named("StageSelectButton").ToDictionary(go => Text(go, "StageNameText"), go => go.GetComponent<Button>().enabled);

    public JArray Accounts => JArray.Parse(File.ReadAllText(Path.Combine(DataDir, "playfab.json")));
    public JObject Account => (JObject)Accounts.Single(a => (string)a["PlayFabId"] == Playfab.player.PlayfabID);
    public JObject StageStats(string stage) => JObject.Parse((string)Account["Data"][stage]);
}
