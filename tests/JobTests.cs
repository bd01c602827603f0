/*
 * Drives the game end to end through the Game helper. Each test builds a Game, which points
 * GAME_DATA_DIR at a fresh temporary folder, sends the stub Debug output into Game.Log and starts
 * a scene. The test then feeds runner commands such as click, type, press, drag, release, key and
 * wait. Assertions read scene state through static lookups on active objects (Find, IsActive,
 * Named, Board, Item), the stored accounts in that folder's playfab.json, and PlayerPrefs. Input,
 * PlayerPrefs and the scene listeners are static, so the tests share that state and run one at a
 * time under the assembly's CollectionBehavior setting.
 */
using System.Linq;
using Prototypes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

// One test a job of the game, played through the start program's scenes.
public class JobTests
{
    /// <summary>
    /// With an empty data folder, the title scene writes exactly one account to playfab.json before
    /// any input and shows the sign-up panel.
    /// </summary>
    [Fact]
    public void FirstLaunchMakesAnAccountAndShowsSignUp()
    {
        var game = new Game();
        Assert.Single(game.Accounts);
        Assert.Equal(SceneNames.TitleScene, Scene);
        Assert.True(IsActive("SignUpPanel"));
    }

    /// <summary>
    /// SignedUp types the name into SignUpNameInput, clicks SignUpButton and waits 0.5 s.
    /// ClearedStages is stored as JSON text with an empty Stages list, and the account's CustomId
    /// and PlayFabId are copied into PlayerPrefs under CustomID and PlayfabID.
    /// </summary>
    [Fact]
    public void SignUpNamesTheAccountWritesItsDataSavesItsIdsAndOpensHome()
    {
        var game = SignedUp("Alice");
        var account = game.Account;
        Assert.Equal(SceneNames.HomeScene, Scene);
        Assert.Equal("Alice", (string)account["DisplayName"]);
        Assert.Equal("1-1", (string)account["Data"]["CurrentStage"]);
        Assert.Equal("", (string)account["Data"]["LastClearedStage"]);
        Assert.Equal("{\"Stages\":[]}", (string)account["Data"]["ClearedStages"]);
        Assert.Equal((string)account["CustomId"], PlayerPrefs.GetString("CustomID"));
        Assert.Equal((string)account["PlayFabId"], PlayerPrefs.GetString("PlayfabID"));
        Assert.Equal("Alice", Playfab.player.DisplayName);
    }

    [Fact]
    public async System.Threading.Tasks.Task ReturningLaunchLogsInWithTheSavedIdAndKeepsPlayerAndCoins()
    {
        var game = SignedUp("Alice");
        await Playfab.GrantVirtualCurrency(50, "CO");
        // Restarting the title scene in the same data folder acts as a second launch: the saved
        // ids show the progress bar instead of the sign-up panel, reach home within 0.5 s and keep
        // the 50 CO granted, with no second account written.
        Runner.Start(SceneNames.TitleScene);
        Assert.True(IsActive("ProgressBar"));
        Assert.False(IsActive("SignUpPanel"));
        game.Run("wait 0.5");
        Assert.Equal(SceneNames.HomeScene, Scene);
        Assert.Equal("Alice", Playfab.player.DisplayName);
        Assert.Equal(50, Playfab.player.Wallet["CO"]);
        Assert.Equal("50", Find<CoinCounter>("CoinCounter").CoinCountText.text);
        Assert.Single(game.Accounts);
        // A saved id that matches no account leaves the game on the title scene after the same
        // wait, and no logged line mentions Exception.
        PlayerPrefs.SetString("CustomID", "unknown");
        Runner.Start(SceneNames.TitleScene);
        game.Run("wait 0.5");
        Assert.Equal(SceneNames.TitleScene, Scene);
        Assert.DoesNotContain("Exception", game.Log.ToString());
    }

    [Fact]
    public void BeforeTheFirstTutorialOnlyTheFirstStageButtonLeadsIn()
    {
        var game = SignedUp();
        // The 26 StageSelectButton objects carry no 1-1 label and all are disabled, and the six
        // StageSelectRow clones hold 4, 4, 4, 4, 4 and 3 children.
        var buttons = StageButtons;
        Assert.Equal(26, buttons.Count);
        Assert.DoesNotContain("1-1", buttons.Keys);
        Assert.All(buttons.Values, Assert.False);
        Assert.Equal(new[] { 4, 4, 4, 4, 4, 3 }, Named("StageSelectRow(Clone)").Select(row => row.transform.childCount));
        // Clicking the disabled 1-2 button leaves the game at home, while 1-1 loads GameScene with
        // that stage within 0.1 s.
        game.Run("click 1-2", "wait 0.1");
        Assert.Equal(SceneNames.HomeScene, Scene);
        game.Run("click 1-1", "wait 0.1");
        Assert.Equal(SceneNames.GameScene, Scene);
        Assert.Equal("1-1", Manager.StageName);
    }

    [Fact]
    public void StageLoadStandsTheSheetOnTheBoardWithInventoryCameraAndAttempt()
    {
        var game = Playing("1-11");
        // Stage 1-11 stands seven collider objects on the board, with pigs at (1, 2) and (3, 1);
        // Cell rounds each position to whole cells.
        Assert.Equal(new[] { (0, 0), (1, 0), (1, 1), (1, 2), (2, 0), (3, 0), (3, 1) },
            Board.Where(go => go.GetComponent<Collider2D>() != null).Select(Cell).OrderBy(c => c));
        Assert.Equal(new[] { (1, 2), (3, 1) }, Manager.enemies.Select(Cell).OrderBy(c => c));
        var decoration = Named("Decoration(Clone)").Single().transform.position;
        // The decoration sits on cell (1, 2) at z -0.01.
        Assert.Equal((1f, 2f, -0.01f), (decoration.x, decoration.y, decoration.z));
        Assert.Equal("2", Text(Item("NormalBomb"), "ItemNum"));
        Assert.True(Item("NormalBomb").transform.Find("SelectedFrame").gameObject.activeSelf);
        Assert.Equal("NormalBomb", Manager.currentItem);
        // Camera x 1.5 is the midpoint of columns 0 and 3, the outermost occupied cells.
        Assert.Equal((1.5f, 8.75f), (Camera.main.transform.position.x, Camera.main.orthographicSize));
        Assert.Equal(2, (int)game.StageStats("1-11")["Attempt"]);
    }

    [Fact]
    public void DraggingMovesTheBombCellByCellAndReleaseDropsOne()
    {
        // Passing "1-3" saves that stage under the test preference before the Test scene starts,
        // so no sign-up is needed; the 1 s wait lets the stage build.
        var game = new Game("Test", "1-3");
        // A press counts from the next frame, and the bomb stands on the rounded point: 1.6 and
        // 4.3 give cell (2, 4), and the drag to 3.3 and 3.2 gives (3, 3).
        game.Run("wait 1", "press 1.6 4.3");
        var bomb = Manager.currentItemObj;
        Assert.Equal(new Vector3Int(2, 4, 0), Vectors.Round(bomb.transform.position));
        game.Run("drag 3.3 3.2");
        Assert.Equal(new Vector3Int(3, 3, 0), Vectors.Round(bomb.transform.position));
        // Releasing spends one of the two bombs, leaving 1, and shows DisableUserInputPanel; 2.6 s
        // later the panel is gone and one pig is dead.
        game.Run("release");
        Assert.Equal(1, Manager.inventory["NormalBomb"]);
        Assert.True(IsActive("DisableUserInputPanel"));
        game.Run("wait 2.6");
        Assert.False(IsActive("DisableUserInputPanel"));
        Assert.Equal(1, Manager.enemies.Count(pig => pig.GetComponent<PigController>().isDead));
    }

    [Fact]
    public void PutBombButtonHidesTheTutorialAndDropsABombAtItsCell()
    {
        // In 1-1 the 1.2_DropNormalBomb tutorial offers PutBombButton. Clicking it removes the
        // TutorialLoader and releases a bomb at cell (1, 5), leaving no NormalBomb.
        var game = Playing("1-1");
        Assert.True(IsActive("1.2_DropNormalBomb"));
        game.Run("click PutBombButton");
        Assert.False(IsActive("TutorialLoader"));
        Assert.Equal(new Vector3Int(1, 5, 0), Vectors.Round(Manager.currentItemObj.transform.position));
        Assert.True(Manager.currentItemObj.GetComponent<BombController>().isReleased);
        Assert.Equal(0, Manager.inventory["NormalBomb"]);
    }

    [Fact]
    public void ExplosionBreaksBoxesAndKillsPigsInRangeForDistanceCoins()
    {
        var game = Playing("1-1");
        var boxes = Board.Where(go => go.CompareTag("Box")).ToList();
        var pig = Manager.enemies.Single();
        float pigY = pig.transform.position.y, pigHighest = pigY;
        bool snapped = false;
        string coins = null;
        // The bomb goes in at (0, 1), and 150 frames of 0.02 s (3 s in all) are stepped one by one
        // to catch passing states: the pig's highest y, whether every box after the first ever
        // stands exactly at y 0, and the first coin popup's text.
        game.Run("press 0 1", "release");
        for (int frame = 0; frame < 150; frame++)
        {
            game.Run("wait 0.02");
            pigHighest = System.Math.Max(pigHighest, pig.transform.position.y);
            // Resting boxes sit just below their cell; only the snap puts them on it.
            snapped |= boxes.Skip(1).All(box => box.transform.position.y == 0);
            coins ??= Popups.FirstOrDefault()?.GetComponent<CoinUI>().coinAmountText.text;
        }
        // The first box is inactive and tinted and the other two remain. The stored CO balance is
        // the popup's 60 plus 200.
        Assert.Equal(new[] { false, true, true }, boxes.Select(box => box.activeSelf));
        Assert.NotEqual(Color.white, boxes[0].GetComponent<SpriteRenderer>().color);
        Assert.True(snapped);
        Assert.True(pig.GetComponent<PigController>().isDead);
        // A peak above pigY + 1 shows the blast threw the pig more than one cell up.
        Assert.True(pigHighest > pigY + 1);
        Assert.Equal("60", coins);
        Assert.Equal(60 + 200, (int)game.Account["VirtualCurrency"]["CO"]);
    }

    /// <summary>
    /// CoinPopup clones among all live objects, active or not, so a popup that has hidden itself is
    /// still found.
    /// </summary>
    static System.Collections.Generic.IEnumerable<GameObject> Popups => Engine.LiveObjects().Where(go => go.name == "CoinPopup(Clone)");

    [Fact]
    public void FirstClearSavesStatsGrantsCoinsSetsTheMilestoneAndStartsTheAdvanceTutorial()
    {
        var game = Playing("1-1");
        game.Run("click NextBtn");
        // NextBtn closes the explanation, then Drop(1) drops into column 1 from the cell above its
        // top object and waits 3 s.
        game.Drop(1);
        Assert.True(IsActive("GameClearPanel"));
        Assert.False(IsActive("GameOverPanel"));
        // After the clear, PigSound is muted, the stats hold one clear and a ClearGameTime between
        // 0.5 and 5 s, ClearedStages gains 1-1, the ClearedFirstStage milestone reads Completed,
        // and the SelectSecondStage tutorial is showing.
        Assert.Equal(0, Find<AudioSource>("PigSound").volume);
        var stats = game.StageStats("1-1");
        Assert.True((bool)stats["Cleared"]);
        Assert.Equal(1, (int)stats["ClearedTime"]);
        Assert.InRange((float)stats["ClearGameTime"], 0.5f, 5f);
        Assert.Equal("{\"Stages\":[\"1-1\"]}", (string)game.Account["Data"]["ClearedStages"]);
        Assert.Equal("1-1", (string)game.Account["Data"]["LastClearedStage"]);
        Assert.Equal(260, Playfab.player.Wallet["CO"]);
        Assert.Equal("Completed", PlayerPrefs.GetString("MileStone_" + MileStones.ClearedFirstStage));
        Assert.True(IsActive(TutorialNames.SelectSecondStage));
        Assert.DoesNotContain("[Error]", game.Log.ToString());
    }

    [Fact]
    public void LastBombUsedWithAPigAliveShowsGameOver()
    {
        var game = new Game("Test", "1-3");
        game.Run("wait 1");
        // Stage 1-3 gives two bombs. After the first drop into column 0 no panel shows; after the
        // second, GameOverPanel shows.
        game.Drop(0);
        Assert.False(IsActive("GameOverPanel"));
        game.Drop(0);
        Assert.True(IsActive("GameOverPanel"));
        Assert.False(IsActive("GameClearPanel"));
    }

    [Fact]
    public void ChoosingABombTypeMovesTheFrameAndAnEmptyTypeGivesWayToTheNext()
    {
        var game = new Game("Test", "1-8");
        // Choosing VerticalBomb in 1-8 moves the SelectedFrame to its item. Once its only bomb is
        // spent, the selection falls back to NormalBomb, its count turns gray, and clicking it
        // again changes nothing.
        game.Run("wait 1", "click VerticalBomb");
        Assert.Equal("VerticalBomb", Manager.currentItem);
        Assert.True(Frame("VerticalBomb"));
        Assert.False(Frame("NormalBomb"));
        game.Drop(0);
        Assert.Equal("NormalBomb", Manager.currentItem);
        Assert.True(Frame("NormalBomb"));
        Assert.False(Frame("VerticalBomb"));
        Assert.Equal(Color.gray, Item("VerticalBomb").transform.Find("ItemNum").GetComponent<TextMeshProUGUI>().color);
        game.Run("click VerticalBomb");
        Assert.Equal("NormalBomb", Manager.currentItem);
    }

    /// <summary>
    /// Whether the item's SelectedFrame child is active; this marks the chosen bomb type.
    /// </summary>
    static bool Frame(string id) => Item(id).transform.Find("SelectedFrame").gameObject.activeSelf;

    [Fact]
    public void ClearAndGameOverPanelsLeadToTheNextStageHomeAndARetry()
    {
        var game = Playing("1-1");
        game.Drop(1);
        // AdvanceToNextStageButton loads 1-2 in GameScene, and Drop(0) there ends in
        // GameOverPanel. RetryButton reloads 1-2 and raises its Attempt count by one, and
        // BackToHomeButton after another drop returns home.
        game.Run("click AdvanceToNextStageButton", "wait 0.5");
        Assert.Equal(SceneNames.GameScene, Scene);
        Assert.Equal("1-2", Manager.StageName);
        game.Drop(0);
        Assert.True(IsActive("GameOverPanel"));
        int attempts = (int)game.StageStats("1-2")["Attempt"];
        game.Run("click RetryButton", "wait 0.5");
        Assert.Equal("1-2", Manager.StageName);
        Assert.Equal(attempts + 1, (int)game.StageStats("1-2")["Attempt"]);
        game.Drop(0);
        game.Run("click BackToHomeButton", "wait 0.5");
        Assert.Equal(SceneNames.HomeScene, Scene);
        Assert.DoesNotContain("[Error]", game.Log.ToString());
    }

    [Fact]
    public void TutorialsRunOnceInTheirSceneAndNextBtnClosesTheExplanation()
    {
        var game = Playing("1-1");
        // The 1-1 explanation shows the NormalBombExplanation sprite and text beginning with
        // Welcome. After NextBtn closes it, loading 1-1 again brings back neither it nor the
        // DropNormalBomb tutorial.
        var background = GameObject.Find("BombExplanation").transform.Find("Background");
        Assert.Equal("NormalBombExplanation", background.Find("ExplanationImage").GetComponent<Image>().sprite.name);
        Assert.StartsWith("Welcome", background.Find("ContentText").Find("Text").GetComponent<TextMeshProUGUI>().text);
        game.Run("click NextBtn");
        Assert.False(IsActive("BombExplanation"));
        Find<SceneSelectManager>("SceneSelectManager").StartLoadScene(SceneNames.GameScene, "1-1");
        game.Run("wait 0.5");
        Assert.False(IsActive("BombExplanation"));
        Assert.False(IsActive(TutorialNames.DropNormalBomb));
    }

    [Fact]
    public void CoinCounterCountsHalfTheGapPlusOneAFrameAndSnapsSmallGaps()
    {
        var game = SignedUp();
        var text = Find<CoinCounter>("CoinCounter").CoinCountText;
        // With the wallet at 100 and the text at 10, each 0.02 s frame adds half the gap plus one:
        // 10 + 45 + 1 = 56, then 56 + 22 + 1 = 79, and the five frames in the next 0.1 s end at
        // exactly 100.
        Playfab.player.Wallet["CO"] = 100;
        text.text = "10";
        game.Run("wait 0.02");
        Assert.Equal("56", text.text);
        game.Run("wait 0.02");
        Assert.Equal("79", text.text);
        game.Run("wait 0.1");
        Assert.Equal("100", text.text);
    }

    [Fact]
    public void PigsOinkUntilTheClearAndButtonsDropsAndEffectsSound()
    {
        var game = Playing("1-1");
        // The stub AudioSource logs "sound: " and the clip name, so sounds are checked in the log.
        // Entering 1-1 plays Click, pigs oink within 6 s, and the drop plays the bomb, blast and
        // pig-death sounds.
        Assert.Contains("sound: Click", game.Log.ToString());
        game.Run("wait 6");
        Assert.Contains("sound: Oink", game.Log.ToString());
        game.Drop(1);
        string log = game.Log.ToString();
        Assert.Contains("sound: DropBomb", log);
        Assert.Contains("sound: BombEffectSound", log);
        Assert.Contains("sound: PigDieEffectSound", log);
        game.Run("wait 12");
        // Substring(log.Length) keeps only the lines logged after the snapshot, so no Oink is
        // written in the 12 s after the clear.
        Assert.DoesNotContain("sound: Oink", game.Log.ToString().Substring(log.Length));
    }

    [Fact]
    public void PathMarkersFollowAHeldBombAndEffectsHideAndCoinPopupsGo()
    {
        var game = new Game("Test", "1-2");
        // Holding a bomb at (1, 4) in 1-2 for 0.5 s shows four to six BombPathCircle markers;
        // after release, up to 250 frames (5 s) are stepped until a coin popup exists.
        game.Run("wait 1", "press 1 4", "wait 0.5");
        Assert.InRange(Named("BombPathCircle(Clone)").Count(), 4, 6);
        game.Run("release");
        for (int frame = 0; frame < 250 && !Popups.Any(); frame++) game.Run("wait 0.02");
        var popup = Popups.First();
        game.Run("wait 5");
        // Five seconds later, three kinds of effect clones remain and all are inactive. The popup
        // tests false, as a destroyed object does in Unity, yet its last state shows it rose above
        // y 1.5 and faded below alpha 0.6.
        var effects = Engine.LiveObjects().Where(go => go.name.EndsWith("Effect(Clone)")).ToList();
        Assert.Equal(3, effects.Select(go => go.name).Distinct().Count());
        Assert.All(effects, effect => Assert.False(effect.activeSelf));
        Assert.False(popup);
        Assert.True(popup.transform.position.y > 1.5f);
        Assert.True(popup.GetComponent<SpriteRenderer>().color.a < 0.6f);
    }

    [Fact]
    public void StageTesterBuildsTheSavedStageAndReloadsWithTheTypedOne()
    {
        var game = new Game("Test");
        // With no saved test stage, Test builds 1-1, which Drop(1) clears. Typing 1-6 saves it
        // under the test preference, and ReloadButton rebuilds Test with 1-6: nine board objects,
        // still one ServerManager, and camera x 2.5.
        Assert.Equal("1-1", Manager.StageName);
        game.Drop(1);
        Assert.True(IsActive("GameClearPanel"));
        Assert.DoesNotContain("Exception", game.Log.ToString());
        game.Run("type StageNameInput 1-6");
        Assert.Equal("1-6", PlayerPrefs.GetString("test"));
        game.Run("click ReloadButton", "wait 0.5");
        Assert.Equal("Test", Scene);
        Assert.Equal("1-6", Manager.StageName);
        Assert.Equal(9, Board.Count());
        Assert.Single(Named("ServerManager"));
        Assert.Equal(2.5f, Camera.main.transform.position.x);
    }

    [Fact]
    public void DemoBarsStartAtFiftyAndFollowTheKeysWithinRange()
    {
        var game = new Game("Demo");
        var bar = Find<ProgressBar>("ProgressBar");
        var ring = Find<ProgressBarCircle>("ProgressBarCircle");
        // In Demo both bars start at 50. Holding KeypadPlus for 0.2 s (ten frames) adds 10, and
        // fillAmount is 60 / 100 = 0.6. Holding it 2 s more stops at 100, and 0.1 s of KeypadMinus
        // (five frames) takes 5 away.
        Assert.Equal((50f, 50f), (bar.BarValue, ring.BarValue));
        game.Run("key KeypadPlus 0.2");
        Assert.Equal((60f, 60f, 0.6f), (bar.BarValue, ring.BarValue, bar.Bar.fillAmount));
        game.Run("key KeypadPlus 2");
        Assert.Equal((100f, 100f), (bar.BarValue, ring.BarValue));
        game.Run("key KeypadMinus 0.1");
        Assert.Equal((95f, 95f), (bar.BarValue, ring.BarValue));
    }

    [Fact]
    public void AspectRatioSizesTheLogoAndTheBackgroundLandsBetweenItsBounds()
    {
        var game = new Game();
        var logo = (RectTransform)GameObject.Find("Logo").transform;
        // The Logo starts at 800 by 400, and after one frame a ManualWidth of 100 keeps the 2:1
        // ratio at 100 by 50. The Background lands within the stub screen's 1080 width but off its
        // centre, 540.
        Assert.Equal((800f, 400f), (logo.sizeDelta.x, logo.sizeDelta.y));
        logo.GetComponent<AspectRatio>().ManualWidth = 100;
        game.Run("wait 0.02");
        Assert.Equal((100f, 50f), (logo.sizeDelta.x, logo.sizeDelta.y));
        float x = GameObject.Find("Background").transform.position.x;
        Assert.InRange(x, 0f, 1080f);
        Assert.NotEqual(540f, x);
    }
}
