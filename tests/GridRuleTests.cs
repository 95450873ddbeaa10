using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Rules of the Game scene's grid and win logic, through GameController's public calls in a running level 1
/// (fixed layout, centre row 20; rows 18-22: cols 19-21 / 19-22 / 18-22 / 19-22 / 19-21, the inner ones the core).
/// Level 1 colours by (row, col): 22: 19=3 20=2 21=2; 21: 19=3 22=1; 20: 18=1 22=1; 19: 19=1 22=3; 18: 19=2 20=2 21=3.
/// </summary>
public class GridRuleTests : HostTest
{
    const int C = 20;
    static GameController Gc => GameController.Instance;
    static BallDesc Cell(int row, int col) => Gc.GetBallDescFromPos(new Vector2(row, col));

    // A shot ball of a colour: a copy of the queue's ball, on the core as ShootBall.addBallToGroup puts it.
    static GameObject NewBall(int type)
    {
        var ball = Object.Instantiate(Find("ShootPoint").GetComponentInChildren<ShootBall>().gameObject);
        ball.GetComponent<ShootBall>().type = type;
        ball.GetComponent<BallController>().ColorIndex = type;
        Gc.addBallToGroup(ball);
        return ball;
    }

    static GameObject Insert(int row, int col, DIRECTION dir, int type)
    {
        var ball = NewBall(type);
        Assert.True(Gc.insertBall(Cell(row, col).go, ball, dir));
        return ball;
    }

    // The direction's angle in the core's frame: RIGHT 0, TOPRIGHT 60 ... BOTTOMRIGHT -60.
    static float AngleOf(DIRECTION dir) => dir switch
    {
        DIRECTION.RIGHT => 0, DIRECTION.TOPRIGHT => 60, DIRECTION.TOPLEFT => 120,
        DIRECTION.LEFT => 180, DIRECTION.BOTTOMLEFT => -120, _ => -60,
    };

    static Vector2 Dir(float degrees) => new Vector2(Mathf.Cos(degrees * Mathf.Deg2Rad), Mathf.Sin(degrees * Mathf.Deg2Rad));

    // The ball touches the origin (one diameter apart) at the given angle of the core's frame.
    static void AssertNeighbour(GameObject origin, GameObject ball, float degrees)
    {
        Vector2 d = ball.transform.localPosition - origin.transform.localPosition;
        Assert.True((d - Dir(degrees) * Gc.Ball_diamter).magnitude < 0.02f, $"offset {d}, expected {degrees} degrees");
    }

    static void AssertCell(GameObject ball, int row, int col)
    {
        var desc = Gc.getBallDescFromGo(ball);
        Assert.Equal((row, col), (desc.row, desc.col));
        Assert.Same(desc, Cell(row, col));
    }

    // A contact normal such that SignedAngle(normal, origin.right) is the given angle.
    static Vector2 Normal(GameObject origin, float signedAngle) => Quaternion.Euler(0, 0, -signedAngle) * origin.transform.right;

    static void SavedStars(string json)
    {
        PlayerPrefs.SetString("starNumOfLevels", json);
        ApplicationModel.GetStarNumOfLevels();
    }

    [Theory]
    // Even rows (offset 0 from the centre row): diagonal neighbours at col and col + 1.
    [InlineData(20, 22, DIRECTION.TOPRIGHT, 21, 23)]
    [InlineData(20, 22, DIRECTION.BOTTOMRIGHT, 19, 23)]
    [InlineData(20, 18, DIRECTION.TOPLEFT, 21, 18)]
    [InlineData(20, 18, DIRECTION.BOTTOMLEFT, 19, 18)]
    // Odd rows above and below the centre row: diagonal neighbours at col - 1 and col.
    [InlineData(21, 22, DIRECTION.TOPRIGHT, 22, 22)]
    [InlineData(21, 19, DIRECTION.TOPLEFT, 22, 18)]
    [InlineData(19, 22, DIRECTION.BOTTOMRIGHT, 18, 22)]
    [InlineData(19, 19, DIRECTION.BOTTOMLEFT, 18, 18)]
    [InlineData(20, 22, DIRECTION.RIGHT, 20, 23)]
    [InlineData(21, 19, DIRECTION.LEFT, 21, 18)]
    public void InsertBallTakesTheHexNeighbourCell(int row, int col, DIRECTION dir, int toRow, int toCol)
    {
        StartLevel(1);
        var origin = Cell(row, col).go;
        var ball = Insert(row, col, dir, 5);
        AssertCell(ball, toRow, toCol);
        AssertNeighbour(origin, ball, AngleOf(dir));
    }

    [Theory]
    [InlineData(29f, DIRECTION.RIGHT)]
    [InlineData(31f, DIRECTION.BOTTOMRIGHT)]
    [InlineData(89f, DIRECTION.BOTTOMRIGHT)]
    [InlineData(91f, DIRECTION.BOTTOMLEFT)]
    [InlineData(149f, DIRECTION.BOTTOMLEFT)]
    [InlineData(151f, DIRECTION.LEFT)]
    [InlineData(-29f, DIRECTION.RIGHT)]
    [InlineData(-31f, DIRECTION.TOPRIGHT)]
    [InlineData(-89f, DIRECTION.TOPRIGHT)]
    [InlineData(-91f, DIRECTION.TOPLEFT)]
    [InlineData(-149f, DIRECTION.TOPLEFT)]
    [InlineData(-151f, DIRECTION.LEFT)]
    public void ContactAngleBandsOfShotAndSupplementBallsPickTheDirection(float signedAngle, DIRECTION dir)
    {
        StartLevel(1);
        var origin = Cell(20, 22).go;
        var shot = NewBall(7);
        shot.GetComponent<ShootBall>().OnRayHitBall(origin.GetComponent<Collider2D>(), Normal(origin, signedAngle));
        AssertNeighbour(origin, shot, AngleOf(dir));

        origin = Cell(21, 19).go;
        var supplement = NewBall(8).AddComponent<SupplementBall>();
        supplement.OnRayHitBall(origin.GetComponent<Collider2D>(), Normal(origin, signedAngle), Vector2.zero);
        AssertNeighbour(origin, supplement.gameObject, AngleOf(dir));
    }

    [Theory]
    [InlineData(-134f, 19, 2)]
    [InlineData(-136f, 19, 1)]
    [InlineData(-164f, 19, 1)]
    [InlineData(-166f, 18, 0)]
    [InlineData(140f, 19, -1)]
    [InlineData(170f, 18, 0)]
    public void SupplementBallOnTheDiamondTakesTheNearestSlot(float angle, int col, int rowOffset)
    {
        StartLevel(1);
        var diamond = Gc.center;
        var supplement = NewBall(7).AddComponent<SupplementBall>();
        // The ball arrives at -angle degrees in the diamond's frame (angle = SignedAngle(ballPos, diamond.right)).
        Vector2 ballPos = Quaternion.Euler(0, 0, -angle) * diamond.transform.right;
        supplement.OnRayHitBall(diamond.GetComponent<Collider2D>(), Vector2.zero, ballPos);
        AssertCell(supplement.gameObject, C + rowOffset, col);
        float slot = Vector2.SignedAngle(Dir(-angle), supplement.transform.localPosition);
        Assert.InRange(Mathf.Abs(slot), 0f, 15f);
    }

    [Fact]
    public void ThreeOfAColourAreRemovedTwoStay()
    {
        StartLevel(1);
        int start = Gc.CurrentTotalNumOfBall;
        var a = Insert(20, 22, DIRECTION.RIGHT, 5);
        var b = Insert(20, 22, DIRECTION.TOPRIGHT, 5);
        Run("wait 2");
        Assert.True(a != null && b != null);
        Assert.Equal(5, Cell(21, 23).type);
        Assert.Equal(start + 2, Gc.CurrentTotalNumOfBall);

        // The third touches only a; b joins the group through a.
        var c = Insert(20, 22, DIRECTION.BOTTOMRIGHT, 5);
        Run("wait 3");
        Assert.True(a == null && b == null && c == null);
        Assert.Equal(-1, Cell(21, 23).type);
        Assert.Equal(1, Cell(20, 22).type);
        Assert.Equal(start, Gc.CurrentTotalNumOfBall);
    }

    [Theory]
    [InlineData(false, false)]
    [InlineData(true, false)]
    [InlineData(false, true)]
    public void MatchDropsTheBallsItCutsOffFromTheCore(bool bridged, bool placedEmptyCells)
    {
        StartLevel(1);
        // newSetUp's empty cells carry row 0, col 0, so a flood entering one only reaches the grid's corner;
        // with their own places the connection search must still stop at them.
        if (placedEmptyCells)
            for (int r = 0; r < 41; r++)
                for (int c = 0; c < 41; c++)
                    if (Cell(r, c).type == 0) { Cell(r, c).row = r; Cell(r, c).col = c; }
        // (23,21) hangs from the two 2s at (22,20) and (22,21); a bridge at (23,20) also holds it to the 3 at (22,19).
        var hanging = Insert(22, 21, DIRECTION.TOPLEFT, 5);
        if (bridged) Insert(22, 19, DIRECTION.TOPRIGHT, 6);
        int before = Gc.CurrentTotalNumOfBall;
        Insert(22, 21, DIRECTION.RIGHT, 2);
        Run("wait 3");
        Assert.False(Logged("Error:"), string.Join("\n", Player.Log.Where(l => l.StartsWith("Error:"))));
        Assert.Equal(bridged, hanging != null);
        Assert.Equal(bridged ? 5 : -1, Cell(23, 21).type);
        Assert.Equal(3, Cell(22, 19).type);
        Assert.Equal(before - 2 - (bridged ? 0 : 1), Gc.CurrentTotalNumOfBall);
    }

    [Theory]
    [InlineData(249f, false)]
    [InlineData(253f, true)]
    [InlineData(287f, true)]
    [InlineData(291f, false)]
    public void BallPastTheBottomWallIsFlaggedOverItsWarningArc(float coreAngle, bool dangerous)
    {
        StartLevel(1);
        Gc.center.transform.rotation = Quaternion.Euler(0, 0, coreAngle);
        // A row out to col 31 on the centre row: centre 11.11, edge 11.615 > bottom wall 11.5, so
        // tempAngle = ceil(acos(11.5 / 11.615)) = 9 and, with warningAngle 10, the bottom arc is 251..289.
        GameObject far = null;
        for (int col = 22; col <= 30; col++) far = Insert(C, col, DIRECTION.RIGHT, 5 + col % 2);
        Player.Frame();
        Assert.Equal(dangerous, far.GetComponent<BallController>().Dangerous);
    }

    [Theory]
    [InlineData("[]", 3, "[3]", 1, true)]
    [InlineData("[]", 1, "[1]", 0, false)]
    [InlineData("[]", 2, "[2]", 0, true)]
    [InlineData("[2]", 3, "[3]", 1, true)]
    [InlineData("[3]", 3, "[3]", 0, false)]
    public void WinRewardsOnlyTheImprovement(string stored, int stars, string saved, int items, bool reward)
    {
        SavedStars(stored);
        StartLevel(1);
        // The ball count's setter gives the second star at half the starting balls and the third at none.
        if (stars > 1) Gc.CurrentTotalNumOfBall /= 2;
        if (stars > 2) Gc.CurrentTotalNumOfBall = 0;
        Gc.WinGame();
        Assert.Equal(saved, PlayerPrefs.GetString("starNumOfLevels"));
        Assert.Equal(items, ApplicationModel.itemCount.laserCount + ApplicationModel.itemCount.resurectionCount);
        Assert.Equal(reward, Find("Canvas/GameObject/Windows/WinWindow/Panel/Reward").activeSelf);
    }

    [Theory]
    [InlineData(11, 22, 0)]
    [InlineData(11, 23, 12)]
    [InlineData(22, 49, 0)]
    [InlineData(22, 50, 23)]
    [InlineData(12, 0, 13)]
    public void NextLevelPassesTheStarGates(int level, int stars, int next)
    {
        SavedStars(Stars(stars));
        StartLevel(level);
        Gc.NextLevel();
        Assert.Equal(next == 0, ApplicationModel.remindUserCannotNext);
        Run("wait 3");
        if (next == 0)
            Assert.Equal("COLLECT 1 MORE", Find("Canvas/Remind/Text").GetComponent<UnityEngine.UI.Text>().text);
        else
        {
            Assert.Equal(next, ApplicationModel.currentLevel.levelId);
            Assert.NotNull(Find("GameController"));
            Assert.Null(Find("Canvas/Remind"));
        }
    }
}
