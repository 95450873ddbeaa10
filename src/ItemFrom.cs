/// <summary>Where an item came from, as reported to analytics.</summary>
public static class ItemFrom
{
    public const string TURN_TABLE = "turntable";
}
