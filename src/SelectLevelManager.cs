/*
 * Runs the level-select screen: it fits the camera and canvas to the screen shape, loads saved
 * game data, and manages the pop-up windows, the sound toggle, store purchases and a prize wheel
 * that can be spun once a day. Awake must run first, because the prize-wheel countdown and the
 * sound icon both read data that Awake loads. Button handlers open and close named children of the
 * windows container through PopWindowController, passing the shared mask as their backdrop. The
 * time of the last spin, saved in ApplicationModel, is the only input to the daily countdown
 * label, the countdown window and the ready check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class SelectLevelManager : MonoBehaviour
{
	/// <summary>
	/// Set only by the first manager to wake, so a later copy never replaces it.
	/// </summary>
	public static SelectLevelManager instance;

	//轮盘是否正在旋转
	bool turnTableIsPlaying = false;

	/// <summary>
	/// Width-to-height ratio used to decide whether a screen is narrower than the 9:16 layout.
	/// </summary>
	float canvesAspect = (float)9 / 16;

	/// <summary>
	/// Half of the world-space width the camera must keep visible on narrow screens.
	/// </summary>
	float standardScreenWidth = 900f / 320f;

	//轮盘当前角度（播放动画过程中获取轮盘角度）
	float turnTableCurrentAngle = 360;

	/// <summary>
	/// Hours between two free spins, used only to build the "N HOURS" label.
	/// </summary>
	private int totalTime = 24;


	//===============这一块是Transform===============//
	//"Canvas"
	[SerializeField]
	GameObject canvas = null;

	//"Windows"
	[SerializeField]
	Transform windows = null;

	//"Mask"
	[SerializeField]
	GameObject mask = null;

	//"SecMask"
	[SerializeField]
	GameObject secMask = null;

	//===============这一块是Image===============//
	//"音乐开关图标"
	[SerializeField]
	Image musicSwitch = null;

	//字符串，用于Log界面
	string label = string.Empty;

	//"Turntable"
	[SerializeField]
	Transform turnTable = null;

	//"GetItemWin/win_icon"
	[SerializeField]
	Image GetItemWinIcon = null;

	//"NextGetItem/Text"
	[SerializeField]
	Text nextGetItemTime = null;

	//"win/NextGetItem2/Text"
	[SerializeField]
	Text nextGetItemTime2 = null;

	//场景开始动画
	[SerializeField]
	Transform SceneChangedAnima = null;

	/// <summary>
	/// Handle of the running countdown-window coroutine, so it can be stopped when that window
	/// closes.
	/// </summary>
	Coroutine currentCoroutine = null;

    private void Awake()
    {

		Debug.Log("loadingTime.selectAwake: "+Time.realtimeSinceStartup);
		//限制代码只保留一份
		if (instance == null)
		{
			instance = this;
		}
		//限制画布比
		if ((float)Screen.width / Screen.height <= canvesAspect)
		{
			Camera.main.orthographicSize = standardScreenWidth / Camera.main.aspect;
			canvas.GetComponent<AspectRatioFitter>().aspectMode = AspectRatioFitter.AspectMode.WidthControlsHeight;
		}
		else
		{
			canvas.GetComponent<AspectRatioFitter>().aspectMode = AspectRatioFitter.AspectMode.HeightControlsWidth;
			canvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 1f;
		}

		Debug.Log("loadingTime.selectAwake1: "+Time.realtimeSinceStartup);

		//初始化游戏数据
		ApplicationModel.GetStarNumOfLevels();
		ApplicationModel.GetItemCount();
		ApplicationModel.GetChallengeTimesOfLevels();
		ApplicationModel.GetSettingData();

		Debug.Log("loadingTime.selectAwake2: "+Time.realtimeSinceStartup);

		//设置声音开关
		if (ApplicationModel.mySetting.musicIsOn)
		{
			musicSwitch.sprite = Resources.Load<Sprite>("Image/UI/PopUps/MusicOn");
		}
		else
		{
			musicSwitch.sprite = Resources.Load<Sprite>("Image/UI/PopUps/MusicOff");
		}

		Debug.Log("loadingTime.select.AwakeEnd: "+Time.realtimeSinceStartup);
    }

	void Start()
    {
		Debug.Log("loadingTime.select.start: "+Time.realtimeSinceStartup);
		UpdateItemCountDown1();

		PopWindowController.SceneStartAnima(SceneChangedAnima, null);

		StatisticsController.Instance.LogEvent("level_page");	
		Debug.Log("loadingTime.select.startEnd: "+Time.realtimeSinceStartup);
	}

	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable means purchase callbacks only reach this
	/// manager while it is active.
	/// </summary>
	void OnEnable()
	{
		IAPManager.PurchaseSuccessEvent += OnPurchaseSuccess;
	}
	void OnDisable()
	{
		IAPManager.PurchaseSuccessEvent -= OnPurchaseSuccess;
	}

    void Update()
    {
        if(turnTableIsPlaying)
		{
			//获取轮盘当前角度
			if (Mathf.Abs(turnTableCurrentAngle - turnTable.localEulerAngles.z) > 45)
			{
				turnTableCurrentAngle = turnTable.localEulerAngles.z;
			}
		}
    }

	//==========================游戏购买item成功之后的回调============================//
	public void OnPurchaseSuccess(int itemCount)
	{
		Debug.Log("OnPurchaseSuccess...");

		Transform getItemWinAfterPurchase = windows.Find("GetItemWindowAfterPurchase");
		Transform store = windows.Find("Store");

		//宝箱购买球球数量设置成宝箱中即时球球数量
		getItemWinAfterPurchase.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text = "+ "+ itemCount;
		getItemWinAfterPurchase.GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>().text = "+ "+ itemCount;

		// Follows the same pattern as ChangeWinFromCountDownToStore, where the first window after
		// the mask is the one opened and the second is the one it comes from.
		PopWindowController.ChangeWindow(mask, getItemWinAfterPurchase, store);
	}


	//============================场景变化动画===========================//
	public void SecneChangeEndAnima()
	{
		PopWindowController.SceneEndAnima(SceneChangedAnima, () =>
        {
            SceneManager.LoadScene("Game");
        });
		
	}

	//============================MassLoading相关代码开始（可以通用）===========================//
	public void OnClickUpdateBut()
	{
		StartCoroutine(loadAdInfoCoroutine());
	}

	/// <summary>
	/// Downloads the level list. On a network error it logs the error and stops without changing
	/// anything. On success it replaces ApplicationModel.levels, waits three seconds and reloads
	/// this scene so the new levels are used.
	/// </summary>
	IEnumerator loadAdInfoCoroutine()
	{
		label = "开始更新";
		WWW www = new WWW("http://levels.example/api/bubble.json");
		Debug.Log(www.url);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogError(www.error);
			yield break;
		}

		string infoStr = www.text;

		Debug.Log(infoStr);

		yield return null;

		//实例化
		ApplicationModel.levels = JsonConvert.DeserializeObject<List<Level>>(infoStr);
		label = "更新完毕! 3秒后重启游戏";
		yield return new WaitForSeconds(3f);
		SceneManager.LoadScene("SelectLevel");
	}

    //============================MassLoading相关代码结束===========================//

    //============================PopWindowsController===========================//
    public void ShowWins(string winName)
	{
		Debug.Log("name : " + winName);
		Transform win = windows.Find(winName);

		PopWindowController.ShowWins(mask, win);
	}

	public void HideWins(string winName)
	{
		Transform win = windows.Find(winName);

		PopWindowController.HideWins(mask, win);
	}
	//============================PopWindowsController===========================//


	//=======================GetItemPressButton==================//
	public void SoundSwitch()
	{
		ClickButSound();
		// The toggled setting is saved at once, and the sprite and the analytics event are then
		// chosen from the new value.
		ApplicationModel.mySetting.musicIsOn = !ApplicationModel.mySetting.musicIsOn;

		ApplicationModel.RestoreSettinData();

		//设置声音开关
		if (ApplicationModel.mySetting.musicIsOn)
		{
			musicSwitch.sprite = Resources.Load<Sprite>("Image/UI/PopUps/MusicOn");
			StatisticsController.Instance.LogEvent("setting_sound_click", "on");
		}
		else
		{
			musicSwitch.sprite = Resources.Load<Sprite>("Image/UI/PopUps/MusicOff");
			StatisticsController.Instance.LogEvent("setting_sound_click", "off");
		}
	}

	//==========================游戏音效===========================//

	//"ClickSound" UI按钮点击音效
	public void ClickButSound()
	{
		Debug.Log("ClickButSound.time: "+ Time.realtimeSinceStartup);
		ApplicationModel.PlaySoundByName(SoundName.CLICK);
	}

	//==========================点击领取宝箱使用===========================//

	//"GetItemWin/GetButton"点击领奖轮盘
	public void OnClickTurnTable()
	{
		//点击后如果轮盘没有开始转动，则播放声音和动画
		if (!turnTableIsPlaying)
		{
			ApplicationModel.PlaySoundByName(SoundName.CLICK_PRIZE_WHEEL);

			// Both arguments are ints, so the integer overload is used and the offset lands
			// between 5 and 39.
			float rotateAngle = UnityEngine.Random.Range(5, 40);
			int item = ApplicationModel.GetItem(ItemFrom.TURN_TABLE);

			// The spin time is saved before the animation plays, so closing the app mid-spin still
			// counts as today's spin.
			ApplicationModel.itemCount.lastGetItemTime = DateTime.Now.Ticks;
			ApplicationModel.ReStoreItemCount();
			nextGetItemTime.transform.parent.GetComponent<Animator>().SetTrigger("ToIdle");

			// Item 1 adds four full turns plus 45 degrees, and any other item adds four turns plus
			// 90. For example, an offset of 20 gives a target of 1505 or 1550 degrees. The
			// rotation is negative, so the wheel turns clockwise.
			if (item == 1)
			{
				rotateAngle += 360 * 4 + 45;
				GetItemWinIcon.sprite = Resources.Load<Sprite>("Image/UI/PopUps/LaserIcon");
			}
			else
			{
				rotateAngle += 360 * 4 + 90;
				GetItemWinIcon.sprite = Resources.Load<Sprite>("Image/UI/PopUps/SpinIcon");
			}

			//转盘动画播放期间设置转盘为旋转状态
			turnTable.DOLocalRotate(new Vector3(0, 0, -rotateAngle), 4, RotateMode.FastBeyond360).SetEase(Ease.OutExpo).OnPlay(() =>
			{
				turnTableIsPlaying = true;				
			}).OnComplete(() =>
			{
				turnTableIsPlaying = false;
				turnTableCurrentAngle = 360;

				//设置得到item界面背景并弹出
				secMask.SetActive(true);
				ApplicationModel.PlaySoundByName(SoundName.GET_ITEM_AFTER_WHEEL);
				ShowWins(WindowName.GET_ITEM_AFTER_WHEEL);
			});

			StatisticsController.Instance.LogEvent("lottery_click");		
		}
	}

	//=======================GetItemCloseButton==================//

	//"GetItemWin/CloseButton" 得到道具界面关闭按钮
	//轮盘中"GetItemWinAfterWheel/CloseButton"和"GetItemWinOnItemCountDown/CloseButton"出发函数相同
	public void OnClickCloseTable()
	{
		HideWins("GetItemWin");
		HideWins("TurnTablePanel");

		//窗口背景变透明，动画结束后Mask取消显示,并将轮盘角度归为0
		secMask.GetComponent<Image>().DOFade(0, 0.5f).OnComplete(() =>
		{
			secMask.SetActive(false);
			secMask.GetComponent<Image>().color = new Color(11f / 255f, 11f / 255f, 11f / 255f, 121f / 255f);
			turnTable.localEulerAngles = new Vector3(0, 0, 0);
			//预留从宝箱界面返回的逻辑
			UpdateItemCountDown1();
		});

		StatisticsController.Instance.LogEvent("lottery_close");
	}

	//==========================点击立刻领取宝箱使用===========================//

	//"ItemCountDown/GetNow"点击后切换到Store界面
	public void ChangeWinFromCountDownToStore()
	{
		//"ItemCountDown"
		Transform itemCountDown = windows.Find(WindowName.ITEM_COUNT_DOWN);
		//"Store"
		Transform store = windows.Find(WindowName.STORE);

		PopWindowController.ChangeWindow(mask, store, itemCountDown);

		//设置返回按钮
		IAPManager.instance.from = "selectpage";
		StatisticsController.Instance.LogEvent("lottery_waiting_store_click");
	}

	//==========================倒计时宝箱显示===========================//
	private long GetNextPrizeWheelTime()
	{
		long currentTime = DateTime.Now.Ticks;

		return currentTime - ApplicationModel.itemCount.lastGetItemTime;
	}

	//控制器，用于控制显示当前道具领取间隔时间还是获得道具倒计时
	private void UpdateItemCountDown1()
	{
		TimeSpan elapsedSpan = new TimeSpan(GetNextPrizeWheelTime());

		if (elapsedSpan.Days >= 1)
		{
			nextGetItemTime.gameObject.SetActive(false);
			nextGetItemTime.transform.parent.GetComponent<Animator>().SetTrigger("ToJump");
		}
		else
		{
			nextGetItemTime.gameObject.SetActive(true);
			nextGetItemTime.text = (totalTime - elapsedSpan.Hours) + " HOURS";
		}
		
	}

	//打开COuntDown界面执行的
	private IEnumerator UpdateItemCountDown2()
	{
		// Works out last spin + 1 day − now, i.e. the time left until the next spin.
		TimeSpan elapsedSpan = new TimeSpan(ApplicationModel.itemCount.lastGetItemTime);
		elapsedSpan = elapsedSpan.Add(new TimeSpan(1, 0, 0, 0));
		elapsedSpan = elapsedSpan.Subtract(new TimeSpan(DateTime.Now.Ticks));

		// Instead of re-reading the clock, it counts down one second per wait, so the label shows
		// hours, minutes and seconds until the remaining time reaches zero.
		while (elapsedSpan.TotalSeconds > 0)
		{
			nextGetItemTime2.text = elapsedSpan.Hours + " : " + elapsedSpan.Minutes + " : " + elapsedSpan.Seconds;
			elapsedSpan = elapsedSpan.Subtract(new TimeSpan(0, 0, 1));
			yield return new WaitForSeconds(1f);
		}

	}
	//==========================界面显示开关===========================//
	public void OnClickSettingBut()
	{
		ShowWins("Setting");
		ClickButSound();
		StatisticsController.Instance.LogEvent("level_setting_click");
	}

	public void OnClickStoreBut()
	{
		ShowWins("Store");
		ClickButSound();
        IAPManager.instance.from = "selectpage";
		StatisticsController.Instance.LogEvent("level_store_click");
	}
	public void OnClickLotteryBut()
	{
		ClickButSound();
		StatisticsController.Instance.LogEvent("level_lottery_click");
	}
	public void OnClickTableIcon()
	{
		ClickButSound();
		// The wheel opens only after a full day since the last spin. Otherwise the countdown
		// window opens, and its coroutine is stored so OnClickCloseOnItemCountDown can stop it.
		if (new TimeSpan(GetNextPrizeWheelTime()).Days >= 1)
		{
			ShowWins(WindowName.TURN_TABLE);
			StatisticsController.Instance.LogEvent("level_lottery_click", "ready");
		}
		else
		{
			currentCoroutine = StartCoroutine(UpdateItemCountDown2());
			ShowWins(WindowName.ITEM_COUNT_DOWN);
			StatisticsController.Instance.LogEvent("level_lottery_click", "unready");
		}
	}
	public void OnClickCloseOnItemCountDown()
	{
		// Needs currentCoroutine to have been set by OnClickTableIcon's waiting branch.
		StopCoroutine(currentCoroutine);
		UpdateItemCountDown1();
		HideWins(WindowName.ITEM_COUNT_DOWN);
	}
	public void OnClickRateBut()
	{
		ClickButSound();
		StatisticsController.Instance.LogEvent("setting_rate_click");
	}
	public void OnClickContactBut()
	{
		ClickButSound();
		StatisticsController.Instance.LogEvent("setting_contact_click");
	}
	public void OnClickSettingCloseBut()
	{
		ClickButSound();
		HideWins("Setting");
		StatisticsController.Instance.LogEvent("setting_close_click");
	}
	public void OnClickStoreCloseBut()
	{
		ClickButSound();
		HideWins("Store");
		StatisticsController.Instance.LogEvent("store_purchase_close_click", "selectpage");
	}
	public void OnClickLotteryWaitingCloseBut()
	{
		HideWins("ItemCountDown");
		StatisticsController.Instance.LogEvent("lottery_waiting_close_click");
	}
}
