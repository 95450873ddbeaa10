using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The game's static state. Progress, items, settings and tuning are kept in PlayerPrefs as JSON;
/// each is read on first use, so a scene loaded directly (without SelectLevel) still finds them.
/// </summary>
public static class ApplicationModel
{
    public enum ItemName { Laser, Resurrection }

    [Serializable]
    public class ItemCount
    {
        public int laserCount;
        public int resurectionCount;
        // DateTime ticks of the last prize-wheel spin; 0 means the wheel is ready.
        public long lastGetItemTime;
    }

    [Serializable]
    public class Setting
    {
        public bool musicIsOn = true;
    }

    [Serializable]
    public class CenterInertia
    {
        public float _centerInertia = 75f;
        public float _shooterScale = 18f;
        public float _angleDragingScale = 1.6f;
    }

    const string LevelFile = "levels";
    const string StarKey = "starNumOfLevels", ItemKey = "itemCount", ChallengeKey = "challengeTimesOfLevels";
    const string SettingKey = "mySetting", InertiaKey = "mycenterInertia";

    public static bool debug;
    public static bool remindUserCannotNext;
    public static event Action LaserCountChangedEvent;
    public static event Action ResurrectionCountChangedEvent;

    public static Level currentLevel;
    static List<Level> _levels;
    static List<int> _starNumOfLevels;
    static List<int> _challengeTimesOfLevels;
    static ItemCount _itemCount;
    static Setting _mySetting;
    static CenterInertia _mycenterInertia;
    static AudioSource sfx, hum;

    public static List<Level> levels
    {
        get { return _levels ?? (_levels = JsonConvert.DeserializeObject<List<Level>>(Resources.Load<TextAsset>(LevelFile).text)); }
        set { _levels = value; }
    }

    // Best stars of each cleared level, in level order; its Count is the number of cleared levels.
    public static List<int> starNumOfLevels { get { if (_starNumOfLevels == null) GetStarNumOfLevels(); return _starNumOfLevels; } }
    // Attempts per level, indexed by levelId - 1.
    public static List<int> challengeTimesOfLevels { get { if (_challengeTimesOfLevels == null) GetChallengeTimesOfLevels(); return _challengeTimesOfLevels; } }
    public static ItemCount itemCount { get { if (_itemCount == null) GetItemCount(); return _itemCount; } }
    public static Setting mySetting { get { if (_mySetting == null) GetSettingData(); return _mySetting; } }
    public static CenterInertia mycenterInertia { get { if (_mycenterInertia == null) _mycenterInertia = Load(InertiaKey, new CenterInertia()); return _mycenterInertia; } }

    static T Load<T>(string key, T fallback)
    {
        return PlayerPrefs.HasKey(key) ? JsonConvert.DeserializeObject<T>(PlayerPrefs.GetString(key)) : fallback;
    }

    static void Save(string key, object value)
    {
        PlayerPrefs.SetString(key, JsonConvert.SerializeObject(value));
    }

    public static void GetStarNumOfLevels() { _starNumOfLevels = Load(StarKey, new List<int>()); }
    public static void GetItemCount() { _itemCount = Load(ItemKey, new ItemCount()); }
    public static void GetSettingData() { _mySetting = Load(SettingKey, new Setting()); }

    // Padded with zeros to the number of levels, so every level has an entry to index.
    public static void GetChallengeTimesOfLevels()
    {
        _challengeTimesOfLevels = Load(ChallengeKey, new List<int>());
        while (_challengeTimesOfLevels.Count < levels.Count) _challengeTimesOfLevels.Add(0);
    }

    public static void ReStoreStarNumOfLevels() { Save(StarKey, starNumOfLevels); }
    public static void ReStoreItemCount() { Save(ItemKey, itemCount); }
    public static void RestoreChallengeTimesOfLevels() { Save(ChallengeKey, challengeTimesOfLevels); }
    public static void RestoreSettinData() { Save(SettingKey, mySetting); }
    public static void ReMyCenterInertia() { Save(InertiaKey, mycenterInertia); }

    public static int GetTotalNumOfStar()
    {
        int total = 0;
        foreach (int stars in starNumOfLevels) total += stars;
        return total;
    }

    /// <summary>Awards one random item: returns 1 for a laser, 2 for a resurrection.</summary>
    public static int GetItem(string from)
    {
        ItemName item = UnityEngine.Random.Range(0, 2) == 0 ? ItemName.Laser : ItemName.Resurrection;
        AddItems(item, 1);
        StatisticsController.Instance.GetProp(from, item.ToString(), 1);
        return item == ItemName.Laser ? 1 : 2;
    }

    public static void GetItemsThroughPurchase(string from, int count)
    {
        foreach (ItemName item in new[] { ItemName.Laser, ItemName.Resurrection })
        {
            AddItems(item, count);
            StatisticsController.Instance.GetProp(from, item.ToString(), count);
        }
    }

    public static void UseItem(ItemName item)
    {
        AddItems(item, -1);
        StatisticsController.Instance.UseProp(currentLevel.levelId, item.ToString(), 1);
    }

    // Changes the count, saves it and raises the item's count-changed event.
    static void AddItems(ItemName item, int count)
    {
        if (item == ItemName.Laser) itemCount.laserCount += count;
        else itemCount.resurectionCount += count;
        ReStoreItemCount();
        Action handler = item == ItemName.Laser ? LaserCountChangedEvent : ResurrectionCountChangedEvent;
        if (handler != null) handler();
    }

    /// <summary>Plays Resources/Sound/name while the sound switch is on; the laser hum loops on its own bus.</summary>
    public static void PlaySoundByName(string name)
    {
        if (!mySetting.musicIsOn) return;
        AudioClip clip = Resources.Load<AudioClip>("Sound/" + name);
        if (name != SoundName.LASER_HUM2)
        {
            Source(ref sfx).PlayOneShot(clip);
            return;
        }
        Source(ref hum).clip = clip;
        hum.loop = true;
        hum.Play();
    }

    // The only bus the game stops is the laser hum's.
    public static void StopSoundByBus(string bus)
    {
        if (hum != null) hum.Stop();
    }

    static AudioSource Source(ref AudioSource source)
    {
        if (source == null)
        {
            GameObject go = new GameObject("AudioSource");
            UnityEngine.Object.DontDestroyOnLoad(go);
            source = go.AddComponent<AudioSource>();
        }
        return source;
    }
}
