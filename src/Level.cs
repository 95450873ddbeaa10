using System.Collections.Generic;

/// <summary>
/// One level of the level file (Resources/levels.json, the same form the level server sends).
/// Rows are listed bottom to top and centred on centerRow in the 41x41 grid; row i holds
/// rowBallCnts[i] balls. Colours are 1..12; in fixed levels desp[i][j] gives the colour of the
/// j-th ball of row i (0 for a random level colour, 200 and up for an ice ball of colour n % 200).
/// </summary>
public class Level
{
    public int levelId;
    public int centerRow;
    public int suppCnt;
    public int startCnt;
    public bool fix;
    public List<int> rowBallCnts;
    public List<int> colorTypes;
    public List<List<int>> desp;

    public List<int> getRowBallCnts() { return rowBallCnts; }
    public List<int> getColorTypes() { return colorTypes; }
    public List<List<int>> getDesp() { return desp; }
}
