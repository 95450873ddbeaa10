/// <summary>Names of the pop-up windows under each scene's "Windows" object.</summary>
public static class WindowName
{
    public const string STORE = "Store";
    public const string TURN_TABLE = "TurnTablePanel";
    public const string GET_ITEM_AFTER_WHEEL = "GetItemWin";
    public const string ITEM_COUNT_DOWN = "ItemCountDown";
    public const string FAIL = "FailWindow";
}
