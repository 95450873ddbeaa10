/// <summary>Sound clips in Resources/Sound (value = file name), and the laser hum's bus.</summary>
public static class SoundName
{
    public const string BUBBLEPOP = "bubblepop";
    public const string CLICK = "click";
    public const string CLICK_PRIZE_WHEEL = "click_prize_wheel";
    public const string COMPLIMENT = "compliment";
    public const string GAMEOVER2 = "gameover2";
    /// <summary>
    /// This constant has the same name as WindowName.GET_ITEM_AFTER_WHEEL but a different value, so
    /// the two classes' constants can't stand in for each other.
    /// </summary>
    public const string GET_ITEM_AFTER_WHEEL = "get_item_after_wheel";
    public const string GLASS_SHATTER = "glass_shatter";
    public const string LASER_ACTIVATE1 = "laser_activate1";
    public const string LASER_HUM2 = "laser_hum2";
    public const string LASER_SHOOT = "laser_shoot";
    public const string LEVEL_COMPLETED2 = "level_completed2";
    public const string POWERUP2 = "powerup2";
    public const string SHOOT = "shoot";
    public const string SHOOTOGG = "shootogg";
    public const string SPIN2 = "spin2";
    public const string THUMP2 = "thump2";
    /// <summary>
    /// Its value matches none of the clip names above; the hum's own clip is LASER_HUM2.
    /// </summary>
    public const string BUS_LASER_HUM = "laser_hum";
}
