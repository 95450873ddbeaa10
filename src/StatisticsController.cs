/*
 * Sends game, ad and store analytics to Firebase Analytics and starts the Facebook SDK from a
 * single persistent instance reached through Instance. Awake keeps the first copy, loads the
 * per-event first-occurrence times from PlayerPrefs and creates the in-memory last-show table for
 * ads. Most public methods build a parameter list and call FirebaseAnalytics.LogEvent directly.
 * The generic loggers share one conversion rule: any string value that parses as a number is sent
 * as a double, and ids shaped like "laps_mode_name" are split into gametype and gamemode
 * parameters plus a shorter event name.
 */
using UnityEngine;
using System.Collections.Generic;
using Firebase.Analytics;
using System;
using Newtonsoft.Json;
using Facebook.Unity;
public class StatisticsController : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake and never cleared here; callers reach the logger through it.
    /// </summary>
    public static StatisticsController Instance;
    /// <summary>
    /// Event id to Unix time in whole seconds of its first occurrence, saved as JSON under the
    /// PlayerPrefs key "first_happen_time" so it survives restarts.
    /// </summary>
    Dictionary<string, int> first_happen_time;

    #region init

    private void Awake()
    {
        // Only the first instance is kept: it sets Instance and creates the two dictionaries, and
        // a later copy is destroyed before it logs or reports anything.
        if (Instance == null)
        {
            Instance = this;
            mLastShowTime = new Dictionary<string, double>();
            if (PlayerPrefs.HasKey("first_happen_time"))
            {
                string first_happen_time_str = PlayerPrefs.GetString("first_happen_time");
                first_happen_time = JsonConvert.DeserializeObject<Dictionary<string, int>>(first_happen_time_str);
            }
            else
            {
                first_happen_time = new Dictionary<string, int>();
            }
        }
        else
        {
            Destroy(gameObject);
            return;
        }
        // Reached only by the surviving instance, which keeps it across scene loads.
        DontDestroyOnLoad(this);
        // Init runs once per process; if a previous scene already initialised the SDK, only the
        // activation is repeated.
        if (!FB.IsInitialized)
        {
            FB.Init(InitCallback, OnHideUnity);
        }
        else
        {
            FB.ActivateApp();
        }
    }

    /// <summary>
    /// Facebook calls this after Init; the "start" app event is logged only when initialisation
    /// succeeded, and a failure is just written to the console.
    /// </summary>
    private void InitCallback()
    {
        Debug.Log("FB to InitCallback the Facebook SDK");
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
            FB.LogAppEvent("start");
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    /// <summary>
    /// Facebook calls this when its own UI covers or uncovers the game; resuming always sets the
    /// time scale to 1, not to any earlier value.
    /// </summary>
    private void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }
    #endregion

    #region firebase

    /// <summary>
    /// Sends a "calculation" event with value as a parameter; for example "laps_easy_win_level" is
    /// logged as "win_level" with gametype "laps" and gamemode "easy".
    /// </summary>
    public void LogEventCalculate(string eventId, int value)
    {
        Debug.Log("LogEventCalculate envent id is :" + eventId);
        Dictionary<string, string> attributes = new Dictionary<string,string>();
        attributes["event_aggregate_type"] = "calculation";
        attributes["value"] = value.ToString();
        List<Parameter> paramList = new List<Parameter>();
        foreach (var param in attributes)
        {
            double doubleValue;
            // Invariant culture makes "3.5" parse the same on every device locale; the "value"
            // text parses and goes out as a double, while "calculation" does not and stays a
            // string.
            bool isValue = double.TryParse(param.Value, System.Globalization.NumberStyles.Integer | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowExponent, System.Globalization.NumberFormatInfo.InvariantInfo, out doubleValue);
            if (isValue)
            {
                paramList.Add(new Parameter(param.Key, doubleValue));
            }
            else
            {
                paramList.Add(new Parameter(param.Key, param.Value));
            }
        }

        string[] itemArray = eventId.Split('_');
        // Ids with two or fewer parts, or with any other first part, are logged unchanged.
        if (itemArray.Length > 2)
        {
            if (itemArray[0] == "laps" || itemArray[0] == "rings" || itemArray[0] == "cubes")
            {
                paramList.Add(new Parameter("gametype", itemArray[0]));
                paramList.Add(new Parameter("gamemode", itemArray[1]));
                string fireBaseEventId = string.Empty;
                for (int i = 2; i < itemArray.Length; i++)
                {
                    fireBaseEventId = fireBaseEventId + "_" + itemArray[i];
                }
                // Each part was prefixed with "_", so the first character is dropped; "_win_level"
                // becomes "win_level".
                fireBaseEventId = fireBaseEventId.Remove(0, 1);
                Debug.Log("firebase envent id is :" + fireBaseEventId);
                FirebaseAnalytics.LogEvent(fireBaseEventId, paramList.ToArray());
            }
            else
            {
                FirebaseAnalytics.LogEvent(eventId, paramList.ToArray());
            }
        }
        else
        {
            FirebaseAnalytics.LogEvent(eventId, paramList.ToArray());
        }
    }

    /// <summary>
    /// Returns the stored first time for the key, or records the current time as the first time and
    /// writes the whole table back to PlayerPrefs before returning it.
    /// </summary>
    int GetFirstHappenTime(string key)
    {
        if (first_happen_time.ContainsKey(key))
        {
            return first_happen_time[key];
        }
        else
        {
            // Seconds since the Unix epoch, truncated by the int cast.
            int currentTime = (int)GetUTCCurrentTimeStamp(false);
            first_happen_time[key] = currentTime;
            string first_happen_time_str = JsonConvert.SerializeObject(first_happen_time);
            PlayerPrefs.SetString("first_happen_time", first_happen_time_str);
            return currentTime;
        }
    }

    /// <summary>
    /// Like LogEventCalculate but tagged "count" and carrying when this event id was first seen on
    /// this device.
    /// </summary>
    public void LogEventWithFirebaseRetention(string eventId)
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        attributes["event_aggregate_type"] = "count";
        List<Parameter> paramList = new List<Parameter>();
        foreach (var param in attributes)
        {
            double doubleValue;
            bool isValue = double.TryParse(param.Value, System.Globalization.NumberStyles.Integer | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowExponent, System.Globalization.NumberFormatInfo.InvariantInfo, out doubleValue);
            if (isValue)
            {
                paramList.Add(new Parameter(param.Key, doubleValue));
            }
            else
            {
                paramList.Add(new Parameter(param.Key, param.Value));
            }
        }
        int happenTime = GetFirstHappenTime(eventId);
        // Six zeros turn seconds into a microsecond-scaled string, e.g. 12345 becomes
        // "12345000000"; it is added after the parsing loop, so it is sent as text.
        paramList.Add(new Parameter("first_happen_time", happenTime + "000000"));
        string[] itemArray = eventId.Split('_');
        if (itemArray.Length > 2)
        {
            if (itemArray[0] == "laps" || itemArray[0] == "rings" || itemArray[0] == "cubes")
            {
                paramList.Add(new Parameter("gametype", itemArray[0]));
                paramList.Add(new Parameter("gamemode", itemArray[1]));
                string fireBaseEventId = string.Empty;
                for (int i = 2; i < itemArray.Length; i++)
                {
                    fireBaseEventId = fireBaseEventId + "_" + itemArray[i];
                }
                fireBaseEventId = fireBaseEventId.Remove(0, 1);
                Debug.Log("fireBaseEventId envent id is :" + fireBaseEventId);
                FirebaseAnalytics.LogEvent(fireBaseEventId, paramList.ToArray());
            }
            else
            {
                FirebaseAnalytics.LogEvent(eventId, paramList.ToArray());
            }
        }
        else
        {
            FirebaseAnalytics.LogEvent(eventId, paramList.ToArray());
        }
    }

    //点击广告离开应用
    public void LogAdLeavingApplication(string adtype, string unitid)
    {
        // Fixed parameter set; both strings are sent as given.
        Parameter[] parameters =
        {
            new Parameter("event_aggregate_type", "count"),
            new Parameter("ad_type", adtype),
            new Parameter("unit_id", unitid),
        };
        FirebaseAnalytics.LogEvent("click_ad_leave_app", parameters);
    }

    //广告展示异常 加载完成广告了才会调用
    public void LogShowADExpection(string adtype, string expection)
    {
        Parameter[] parameters =
        {
            new Parameter("event_aggregate_type", "count"),
            new Parameter("ad_type", adtype),
            new Parameter("expection", expection),
        };
        FirebaseAnalytics.LogEvent("showad_expection", parameters);
    }
    //广告展示失败 没加载完成不会调用这个
    public void LogShowAdFailed(string adtype)
    {
        // Getting the interval also stores now as the last time for this ad type, so failures and
        // successes share one timeline per type.
        List<Parameter> list = new List<Parameter>();
        list.Add(new Parameter("event_aggregate_type", "count"));
        list.Add(new Parameter("ad_type", adtype));
        double interval = GetShowAdInterVal(adtype);
        list.Add(new Parameter("interval", interval));
        // An interval of 0 means this is the first show attempt for the type in this session, so
        // seconds since startup are added instead.
        if (interval == 0)
        {
            list.Add(new Parameter("first_time", Time.realtimeSinceStartup));
        }
        FirebaseAnalytics.LogEvent("showad_fail", list.ToArray());
    }
    /// <summary>
    /// Ad type to the time of its last show attempt in epoch milliseconds; kept in memory only.
    /// </summary>
    Dictionary<string, double> mLastShowTime;
    /// <summary>
    /// Returns milliseconds since the previous call for the same ad type and records now; first
    /// call at 1000 ms returns 0, a call at 4500 ms then returns 3500.
    /// </summary>
    public double GetShowAdInterVal(string adtype)
    {
        double curTime = GetUTCCurrentTimeStamp(true);
        double value = 0;
        if (mLastShowTime.ContainsKey(adtype))
        {
            value = curTime - mLastShowTime[adtype];
        }
        else
        {
            value = 0;
        }
        mLastShowTime[adtype] = curTime;
        return value;
    }

    /// <summary>
    /// Same parameters as LogShowAdFailed, under the "showad_success" event.
    /// </summary>
    public void LogShowAdSuccess(string adtype)
    {
        List<Parameter> list = new List<Parameter>();
        list.Add(new Parameter("event_aggregate_type", "count"));
        list.Add(new Parameter("ad_type", adtype));
        double interval = GetShowAdInterVal(adtype );
        list.Add(new Parameter("interval", interval));
        if (interval == 0)
        {
            list.Add(new Parameter("first_time", Time.realtimeSinceStartup));
        }
        FirebaseAnalytics.LogEvent("showad_success", list.ToArray());
    }


    //广告点击延时分布
    public void LogAdShow(string adtype, double delay)
    {
        List<Parameter> list = new List<Parameter>();
        list.Add(new Parameter("value", (delay)));
        list.Add(new Parameter("ad_type", adtype));
        FirebaseAnalytics.LogEvent("ad_show", list.ToArray());
    }
    /// <summary>
    /// The flag is sent as the text "True" or "False", not as a number.
    /// </summary>
    public void LogAdFailureTime(string adtype, double duration, bool first)
    {
        List<Parameter> list = new List<Parameter>();
        list.Add(new Parameter("value", duration));
        list.Add(new Parameter("ad_type", adtype));
        list.Add(new Parameter("first", first.ToString()));
        FirebaseAnalytics.LogEvent("ad_failure_time", list.ToArray());
    }

    //广告请求网络质量
    public void LogAdNetstate(string state, double delay)
    {
        List<Parameter> list = new List<Parameter>();
        list.Add(new Parameter("value", delay));
        list.Add(new Parameter("ad_state", state));
        FirebaseAnalytics.LogEvent("ad_netstate", list.ToArray());
    }

    /// <summary>
    /// Adds or overwrites "event_aggregate_type" in the caller's dictionary, so the caller sees
    /// that entry afterwards; numeric strings are sent as doubles.
    /// </summary>
    public void LogEventWithParamCount(string eventId, Dictionary<string, string> attributes)
    {
        attributes["event_aggregate_type"] = "count";
        List<Parameter> paramList = new List<Parameter>();
        foreach (var param in attributes)
        {
            double doubleValue;
            bool isValue = double.TryParse(param.Value, System.Globalization.NumberStyles.Integer | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowExponent, System.Globalization.NumberFormatInfo.InvariantInfo, out doubleValue);
            if (isValue)
            {
                paramList.Add(new Parameter(param.Key, doubleValue));
            }
            else
            {
                paramList.Add(new Parameter(param.Key, param.Value));
            }
        }
        FirebaseAnalytics.LogEvent(eventId, paramList.ToArray());
    }

    /// <summary>
    /// Same as LogEventWithParamCount except the aggregate type is "calculation".
    /// </summary>
    public void LogEventWithParamListCalculation(string eventId, Dictionary<string, string> attributes)
    {
        attributes["event_aggregate_type"] = "calculation";
        List<Parameter> paramList = new List<Parameter>();
        foreach (var param in attributes)
        {
            double doubleValue;
            bool isValue = double.TryParse(param.Value, System.Globalization.NumberStyles.Integer | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowExponent, System.Globalization.NumberFormatInfo.InvariantInfo, out doubleValue);
            if (isValue)
            {
                paramList.Add(new Parameter(param.Key, doubleValue));
            }
            else
            {
                paramList.Add(new Parameter(param.Key, param.Value));
            }
        }
        FirebaseAnalytics.LogEvent(eventId, paramList.ToArray());
    }

    //记录登陆事件
    private void Start()
    {
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLogin);
    }

    //获取Unix时间戳
    public static long UTCCurrent()
    {
        DateTime dateStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        long timeStamp = System.Convert.ToInt64((DateTime.UtcNow - dateStart).TotalSeconds);
        return timeStamp;
    }

    #endregion
    #region performance
    /// <summary>
    /// Time since the Unix epoch in UTC, with fractions: milliseconds when mill is true, seconds
    /// otherwise.
    /// </summary>
    public static double GetUTCCurrentTimeStamp(bool mill)
    {

        TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        double interval;
        if (mill)
        {
            interval = ts.TotalMilliseconds;
        }
        else
        {
            interval = ts.TotalSeconds;
        }
        return interval;
    }

    //开始关卡
    public void StartLevel(long stage, long count)
    {
        List<Parameter> list = new List<Parameter>();
        list.Add(new Parameter("stage", stage));
        list.Add(new Parameter("count", count));
        FirebaseAnalytics.LogEvent("start_stage", list.ToArray());
    }

    public void LogEvent(string eventName)
    {
        FirebaseAnalytics.LogEvent(eventName);
    }

    /// <summary>
    /// The long argument is always sent under the "stage" key, whatever the event.
    /// </summary>
    public void LogEvent(string eventName, long state)
    {
        List<Parameter> list = new List<Parameter>();
        list.Add(new Parameter("stage", state));
        FirebaseAnalytics.LogEvent(eventName, list.ToArray());
    }


    public void LogEvent(string eventName, long state, string status)
    {
        List<Parameter> list = new List<Parameter>();
        list.Add(new Parameter("stage", state));
        list.Add(new Parameter("status", status));
        FirebaseAnalytics.LogEvent(eventName, list.ToArray());
    }

    public void LogEvent(string eventName, string status)
    {
        List<Parameter> list = new List<Parameter>();
        list.Add(new Parameter("status", status));
        FirebaseAnalytics.LogEvent(eventName, list.ToArray());
    }

    //暂停关卡
    public void PauseStage(long stage, double time, long count)
    {
        List<Parameter> list = new List<Parameter>();
        list.Add(new Parameter("stage", stage));
        list.Add(new Parameter("time", time));
        list.Add(new Parameter("count", count));
        FirebaseAnalytics.LogEvent("pause_stage", list.ToArray());
    }

    //完成关卡
    public void FinishStage(long stage, double time,long startCount, long shoot_ball_quantity, long supplement_count, long count)
    {
        List<Parameter> list = new List<Parameter>();
        list.Add(new Parameter("stage", stage));
        list.Add(new Parameter("time", time));
        list.Add(new Parameter("start_count", startCount));
        list.Add(new Parameter("shoot_ball_quantity", shoot_ball_quantity));
        list.Add(new Parameter("supplement_count", supplement_count));
        list.Add(new Parameter("count", count));
        FirebaseAnalytics.LogEvent("finish_stage", list.ToArray());
    }

    public void UseProp(long stage, string itemName, long itemCount)
    {
        List<Parameter> list = new List<Parameter>();
        list.Add(new Parameter("stage", stage));
        list.Add(new Parameter("name", itemName));
        list.Add(new Parameter("quantity", itemCount));
        FirebaseAnalytics.LogEvent("use_prop", list.ToArray());
    }

    /// <summary>
    /// The source text is sent under the "stage" key, the same key that UseProp fills with a level
    /// number.
    /// </summary>
    public void GetProp(string from, string itemName, long itemCount)
    {
        List<Parameter> list = new List<Parameter>();
        list.Add(new Parameter("stage", from));
        list.Add(new Parameter("name", itemName));
        list.Add(new Parameter("quantity", itemCount));
        FirebaseAnalytics.LogEvent("obtain_prop", list.ToArray());
    }

    public void ClickPurchaseBut(string from, string productName)
    {
        List<Parameter> list = new List<Parameter>();
        list.Add(new Parameter("from", from));
        list.Add(new Parameter("name", productName));
        FirebaseAnalytics.LogEvent("store_purchase_click", list.ToArray());
    }

    public void PurchaseResultEvent(string from, string status)
    {
        List<Parameter> list = new List<Parameter>();
        list.Add(new Parameter("from", from));
        list.Add(new Parameter("status", status));
        FirebaseAnalytics.LogEvent("store_purchase_result", list.ToArray());
    }



    #endregion
}
