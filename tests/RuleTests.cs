/*
 * Checks gameplay rules through whole scenes: sign-up name checks, how many stages open, the cells
 * each bomb type reaches, coin rewards, how board columns fall, dragging and using up bombs, item
 * consumption at zero, milestone tutorials, and reading stage data. Each test builds a Game for a
 * scene and stage and drives it with Run or Drop. It then reads scene objects through helpers such
 * as Find, IsActive, Named and Manager.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

// The rules the jobs rest on.
public class RuleTests
{
    [Fact]
    public void SignUpRefusesBlankSpacedAndTakenNamesAndFreesInput()
    {
        var game = SignedUp("Alice");
        // Clearing PlayerPrefs and restarting the title scene brings the sign-up panel back, even
        // though the account Alice already exists.
        PlayerPrefs.DeleteAll();
        Runner.Start(SceneNames.TitleScene);
        // A blank name, a name made of ideographic and normal spaces, and the taken name must each
        // leave the title scene showing with the panel open and the input-blocking panel hidden.
        // Afterwards only one account named Alice may exist.
        foreach (string name in new[] { "   ", "\u3000 \u3000", "Alice" })
        {
            game.Run("type SignUpNameInput " + name, "click SignUpButton", "wait 0.2");
            Assert.Equal(SceneNames.TitleScene, Scene);
            Assert.True(IsActive("SignUpPanel"));
            Assert.False(IsActive("DisableUserInputPanel"));
        }
        Assert.Single(game.Accounts, account => (string)account["DisplayName"] == "Alice");
    }

    [Fact]
    public void StagesOpenUpToOnePastTheLastClearedOnceTheFirstTutorialIsDone()
    {
        var game = SignedUp();
        // With no cleared stage only stage 1 opens, while clearing 1-3 opens the first 4 of the 27
        // buttons.
        foreach (var (lastCleared, open) in new[] { ("", 1), ("1-3", 4) })
        {
            Playfab.player.LastClearedStage = lastCleared;
            Find<SceneSelectManager>("SceneSelectManager").StartLoadScene(SceneNames.HomeScene);
            game.Run("wait 0.1");
            Assert.False(IsActive("FirstStageSelectButtonObject"));
            Assert.Equal(Enumerable.Range(1, 27).Select(i => i <= open), StageButtons.Values);
        }
    }

    // Boxes broken and pigs killed, by the cell they stood in, for a bomb dropped into a column.
    [Theory]
    [InlineData("1-4", 0, "0,1 0,2", "0,0")]
    [InlineData("1-6", 2, "1,1 3,1", "0,1 4,1")]
    public void EachBombTypeReachesItsShape(string stage, int column, string broken, string killed)
    {
        var game = new Game("Test", stage);
        game.Run("wait 1");
        // Each board object's cell is recorded before the drop, because objects and their places
        // change during the explosion.
        var cells = Board.ToDictionary(go => go, Cell);
        game.Drop(column);
        // Sorting the cell strings keeps the comparison independent of board order.
        Assert.Equal(broken, string.Join(" ", cells.Where(c => c.Key.CompareTag("Box") && !c.Key.activeSelf).Select(c => $"{c.Value.Item1},{c.Value.Item2}").OrderBy(c => c)));
        Assert.Equal(killed, string.Join(" ", cells.Where(c => c.Key.CompareTag("Pig") && c.Key.GetComponent<PigController>().isDead).Select(c => $"{c.Value.Item1},{c.Value.Item2}").OrderBy(c => c)));
    }

    [Fact]
    public void APigInTheBombsOwnCellDiesForTheNearestReward()
    {
        var game = new Game("Test", "1-1");
        game.Run("wait 1");
        var pig = Manager.enemies.Single();
        var bomb = Find<PrefabManager>("PrefabManager").BombPrefabs["NormalBomb"].GetComponent<BombController>();
        // The explosion starts at the pig's own position with the NormalBomb prefab, and the coin
        // popup must then show 60.
        Manager.boardManager.StartCoroutine(Manager.boardManager.ExplodeBomb(pig.transform.position, bomb));
        game.Run("wait 1");
        Assert.True(pig.GetComponent<PigController>().isDead);
        Assert.Equal("60", Named("CoinPopup(Clone)").Single().GetComponent<CoinUI>().coinAmountText.text);
    }

    [Fact]
    public void UpdateBoardLetsEachColumnFallIntoItsEmptyCells()
    {
        var game = new Game("Test", "1-11");
        var board = Manager.boardManager.board;
        var (middle, top) = (board[1][1], board[2][1]);
        // Emptying the bottom cell of column 1 moves the middle and top cells down one place each
        // and leaves the top cell empty.
        board[0][1] = new List<GameObject>();
        Manager.boardManager.UpdateBoard();
        Assert.Equal((middle, top, 0), (board[0][1], board[1][1], board[2][1].Count));
    }

    [Fact]
    public void DraggingOffTheAreaDestroysTheBombAndNoneComesWithTheTypeUsedUp()
    {
        var game = new Game("Test", "1-3");
        // Pressing inside the area, dragging 30 down off it and releasing destroys the bomb
        // without dropping it, leaving 2 NormalBombs.
        game.Run("wait 1", "press 1 4", "drag 1 -30", "release", "wait 0.1");
        Assert.Empty(Bombs);
        Assert.Equal(2, Manager.inventory["NormalBomb"]);
        // Two drops use those up. A further press and release adds no bomb, so only the two
        // dropped bombs stay live.
        game.Drop(0);
        game.Drop(0);
        game.Run("press 1 4", "release", "wait 0.1");
        Assert.Equal(2, Bombs.Count());
    }

    /// <summary>
    /// Every live object carrying a BombController counts as a bomb.
    /// </summary>
    static IEnumerable<GameObject> Bombs => Engine.LiveObjects().Where(go => go.GetComponent<BombController>() != null);

    [Fact]
    public void ConsumingAnItemAtZeroIsOnlyLogged()
    {
        var game = new Game("Test", "1-2");
        game.Run("wait 1");
        game.Drop(0);
        // After one drop the stock is already 0, so consuming again keeps it at 0 and only writes
        // a log line.
        Manager.ConsumeCurrentItem();
        Assert.Equal(0, Manager.inventory["NormalBomb"]);
        Assert.Contains("is already zero", game.Log.ToString());
    }

    [Fact]
    public void MilestoneTutorialsWaitForTheirMilestoneAndNullCountsAsNotDone()
    {
        var game = Playing("1-4");
        // At stage 1-4 the vertical-bomb tutorial stays hidden until its milestone is set.
        Assert.False(IsActive(TutorialNames.DropVerticalBomb));
        var tutorials = Find<TutorialManager>("TutorialManager");
        tutorials.SetMileStoneAsCompleted(MileStones.UnlockedStageOfVerticalBomb);
        // A stored text of "null" is read as not completed.
        PlayerPrefs.SetString("Tutorial_" + TutorialNames.DropNormalBomb, "null");
        Assert.False(tutorials.HasCompletedTutorial(TutorialNames.DropNormalBomb));
        Find<SceneSelectManager>("SceneSelectManager").StartLoadScene(SceneNames.GameScene, "1-4");
        game.Run("wait 0.5");
        // Reloading the stage shows the tutorial with its own explanation image, and from then on
        // the normal-bomb tutorial counts as completed.
        Assert.True(IsActive(TutorialNames.DropVerticalBomb));
        var image = GameObject.Find("ExplanationImage").GetComponent<UnityEngine.UI.Image>();
        Assert.Equal("VerticalBombExplanation", image.sprite.name);
        Assert.True(tutorials.HasCompletedTutorial(TutorialNames.DropNormalBomb));
    }

    [Fact]
    public void GetStageInfosReadsMapRowsStockInOrderNextStageAndMilestone()
    {
        var game = new Game("Test", "1-1");
        var server = Find<ServerManager>("ServerManager");
        var info = server.GetStageInfos("1-8");
        // Map rows come back as lists of cell codes and the inventory keys keep their stock order.
        // Stage 1-8 leads to 1-9 with no milestone and 5 rows by 5 columns, 1-7 carries a
        // milestone, and D-7 has no next stage.
        Assert.Equal(new[] { "k n n p", "k n k k", "p k k k" }, ((List<List<string>>)info["map"]).Select(row => string.Join(" ", row)));
        Assert.Equal(new[] { "NormalBomb", "VerticalBomb" }, ((Dictionary<string, int>)info["inventory"]).Keys);
        Assert.Equal(("1-9", "", 5, 5), ((string)info["nextStage"], (string)info["mileStone"], (int)info["rowNum"], (int)info["columnNum"]));
        Assert.Equal("UnlockedStageOfChooseBombInInventory", server.GetStageInfos("1-7")["mileStone"]);
        Assert.Equal("", server.GetStageInfos("D-7")["nextStage"]);
    }
}
