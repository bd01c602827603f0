/*
 * Exercises the shared helper code the game scripts call: vector rounding and random directions,
 * random picks and ids, pointer hit tests, spring smoothing, bounds lookup, colour conversion, a
 * configuration builder and logging. It also covers a few scene behaviours, such as a tutorial
 * panel, a moving square and cells falling on the board. Tests that touch scene objects first
 * construct a Game for a named scene, and some then advance it with Run commands before inspecting
 * the objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prototypes;
using Seldario.Utils;
using UnityEngine;
using Xunit;
using static Game;

// The helpers the scripts call, and the rules they keep.
public class LibraryTests
{
    [Fact]
    public void VectorsRoundMidpointsAwayFromZeroAndSlideAsAnExtension()
    {
        // Midpoints round away from zero, so 2.5 becomes 3 and -2.5 becomes -3, while 0.49 falls
        // to 0.
        Assert.Equal(new Vector3Int(3, -3, 0), Vectors.Round(new Vector3(2.5f, -2.5f, 0.49f)));
        // Naming only z in Slide offsets that one component, so 3 plus -0.5 gives 2.5 and x and y
        // stay as they were.
        var slid = new Vector3(1, 2, 3).Slide(z: -0.5f);
        Assert.Equal((1f, 2f, 2.5f), (slid.x, slid.y, slid.z));
    }

    /// <summary>
    /// Each quadrant maps to the signs it allows; for example, quadrant 2 gives an x no greater
    /// than 0 and a y no less than 0.
    /// </summary>
    [Theory]
    [InlineData(1, 1, 1)]
    [InlineData(2, -1, 1)]
    [InlineData(3, -1, -1)]
    [InlineData(4, 1, -1)]
    public void RandomNormalizedVectorStaysInTheAllowedQuadrant(int quadrant, int signX, int signY)
    {
        // The vector is random, so it is drawn twenty times per quadrant. A zero component passes
        // because only the opposite sign is rejected, and the length must be 1 to three places.
        for (int i = 0; i < 20; i++)
        {
            var v = Vectors.GetRandomNormalizedVector2(new List<int> { quadrant });
            Assert.True(Math.Sign(v.x) != -signX && Math.Sign(v.y) != -signY);
            Assert.Equal(1, v.magnitude, 3);
        }
    }

    [Fact]
    public void RandomValueLiesBetweenTheBoundsEitherWayRoundAndUuidsHaveTheirLength()
    {
        // The bounds may come in either order, and both calls must land within 2 to 5.
        Assert.InRange(Functions.GetRandomValueBtw(5, 2), 2, 5);
        Assert.InRange(Functions.GetRandomValueBtw(2, 5), 2, 5);
        Assert.Matches("^[0-9a-f]{32}$", Functions.GenerateUUID(32));
        // A hundred draws from 4 and 5 must produce both values and nothing else, which shows that
        // the upper bound can be reached.
        var picks = Enumerable.Range(0, 100).Select(_ => Functions.GetRandom(4, 5)).ToList();
        Assert.Equal(new[] { 4, 5 }, picks.Distinct().OrderBy(n => n));
        Assert.Contains(7, Enumerable.Range(0, 100).Select(_ => Functions.GetRandom(new List<int> { 6, 7 })));
    }

    [Fact]
    public void PointerCheckTakesTheTopmostHitOrAnyHit()
    {
        // The button lies over the touch area at the button's position. Asking for the topmost hit
        // finds only the button, while the any-hit check also accepts the area.
        new Game("Test");
        var area = GameObject.Find("BombTouchArea");
        var button = GameObject.Find("PutBombButton");
        Assert.True(Functions.CheckPointerOnGameObject(button.transform.position, button, true));
        Assert.False(Functions.CheckPointerOnGameObject(button.transform.position, area, true));
        Assert.True(Functions.CheckPointerOnGameObject(button.transform.position, area, false));
    }

    [Fact]
    public void SpringStepsAsTheWorkedExample()
    {
        float x = 0, v = 0;
        // Starting at rest at 0 and moving toward 1 with a step of 0.1, one call moves x to 0.198
        // and v to 1.975.
        new GameObjectUtils().Spring(ref x, ref v, 1, 1, 8, 0.1f);
        Assert.Equal(0.198, x, 3);
        Assert.Equal(1.975, v, 3);
    }

    // One frame (Time.deltaTime 0.02) from 0 toward 1 in each mode, for each spring type.
    [Theory]
    [InlineData(Springs.ParameterMode.Exponential, 0.1294)]
    [InlineData(Springs.ParameterMode.OscillationByHalfLife, 0.4417)]
    [InlineData(Springs.ParameterMode.OscillationByDampingRatio, 0.0190)]
    public void UpdateSpringTracksWithEachSpringType(Springs.ParameterMode mode, double expected)
    {
        var springs = new Springs { type = mode };
        var f = new FloatSpring();
        var v2 = new Vector2Spring();
        var v3 = new Vector3Spring();
        var v4 = new Vector4Spring();
        // Every spring type moves the same fraction toward its target in one frame. The float, the
        // y of the Vector2, the z of the Vector3 and the w of the Vector4 must therefore all equal
        // the expected value.
        Assert.Equal(expected, springs.UpdateSpring(ref f, 1), 4);
        Assert.Equal(expected, f.Value, 4);
        Assert.Equal(expected, springs.UpdateSpring(ref v2, new Vector2(0, 1)).y, 4);
        Assert.Equal(expected, springs.UpdateSpring(ref v3, new Vector3(0, 0, 1)).z, 4);
        Assert.Equal(expected, springs.UpdateSpring(ref v4, new Vector4(0, 0, 0, 1)).w, 4);
        var q = new QuaternionSpring();
        // The quaternion starts at identity and heads for a half turn about x. After normalising,
        // the length must be 1 and x over w must equal e over 1 minus e; for Exponential that is
        // 0.1294 over 0.8706, about 0.1486.
        q.Spring.W.Value = 1;
        var turned = springs.UpdateSpring(ref q, new Quaternion(1, 0, 0, 0));
        Assert.Equal(1, new Vector4(turned.x, turned.y, turned.z, turned.w).magnitude, 4);
        Assert.Equal(expected / (1 - expected), turned.x / turned.w, 3);
    }

    [Fact]
    public void Object3DRectPrefersTheRendererThenAChildCollider()
    {
        new Game("Demo");
        // An object with both a SpriteRenderer and a Collider gets a size of 1 by 1 by 0. A parent
        // with neither takes its child's collider, centred at the child's 4,0,0, and an object
        // with nothing gives an empty Bounds.
        var both = new GameObject("both", typeof(SpriteRenderer), typeof(Collider));
        both.transform.position = new Vector3(1, 2, 0);
        Assert.Equal(new Vector3(1, 1, 0), GameObjectUtils.GetObject3DRect(both).size);
        var parent = new GameObject("parent");
        var child = new GameObject("child", typeof(Collider));
        child.transform.SetParent(parent.transform, false);
        child.transform.position = new Vector3(4, 0, 0);
        Assert.Equal(new Vector3(4, 0, 0), GameObjectUtils.GetObject3DRect(parent).center);
        Assert.Equal(new Bounds(), GameObjectUtils.GetObject3DRect(new GameObject("none")));
    }

    [Fact]
    public void ColorsRoundTripThroughVector4()
    {
        var color = new Color(0.1f, 0.2f, 0.3f, 0.4f);
        Assert.Equal(new Vector4(0.1f, 0.2f, 0.3f, 0.4f), color.ToVector4());
        Assert.Equal(color, color.ToVector4().ToColor());
    }

    [Fact]
    public void WaterfallBuilderKeepsWhatIsSetAndEmptyIsNaN()
    {
        // Fields left unset stay null, while Empty sets both to NaN.
        var configuration = WaterfallConfiguration.Builder().SetCeiling(10).Build();
        Assert.Equal((10.0, (double?)null), (configuration.Ceiling, configuration.Floor));
        Assert.Equal(-1.0, WaterfallConfiguration.Builder().SetFloor(-1).Build().Floor);
        Assert.True(double.IsNaN(WaterfallConfiguration.Empty().Ceiling.Value) && double.IsNaN(WaterfallConfiguration.Empty().Floor.Value));
    }

    [Fact]
    public void MyLogPrintsTheCallersMethodAndLine()
    {
        var game = new Game("Demo");
        MyLog.Print("hello");
        // The log entry names the calling test method and carries a Line field ahead of the
        // message.
        Assert.Contains("Method:MyLogPrintsTheCallersMethodAndLine|Line:", game.Log.ToString());
        Assert.Contains("Message:hello", game.Log.ToString());
    }

    [Fact]
    public void SayHelloShowsThePanel()
    {
        new Game("Demo");
        var panel = new GameObject("panel");
        panel.SetActive(false);
        var hello = new GameObject("hello").AddComponent<TutorialMessageManager>();
        hello.panel = panel;
        // SayHello activates the panel assigned to it, which starts out inactive.
        hello.SayHello();
        Assert.True(panel.activeSelf);
    }

    [Fact]
    public void SquareChangeMovesRightAtItsHp()
    {
        var game = new Game("Demo");
        var square = new GameObject("square", typeof(Rigidbody2D), typeof(SquareChange));
        // After 0.04 seconds of running, the square's Rigidbody2D moves right at 5 on x.
        game.Run("wait 0.04");
        Assert.Equal(5, square.GetComponent<Rigidbody2D>().velocity.x);
    }

    [Fact]
    public void UpdateBoardLetsAnEmptyCellTakeTheCellAbove()
    {
        // The first index is the row, and a higher row lies above. Emptying [1][1] lets the pig
        // from [2][1] drop into it and leaves [2][1] empty.
        var game = new Game("Test", "1-3");
        game.Run("wait 1");
        var board = Find<BoardManager>("BoardManager");
        var pig = board.board[2][1].Single();
        board.board[1][1] = new List<GameObject>();
        board.UpdateBoard();
        Assert.Equal(pig, board.board[1][1].Single());
        Assert.Empty(board.board[2][1]);
    }
}
