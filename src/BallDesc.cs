using UnityEngine;

/// <summary>One cell of the core's grid: type 0 empty, -1 core or removed, else the ball's colour.</summary>
public class BallDesc
{
    public int type;
    public int row;
    public int col;
    public GameObject go;
    // Flags of the match search (walked, remove) and of the connection search.
    public bool walked;
    public bool remove;
    public bool connected;
    public bool connectSeachWalked;
}
