/*
 * Drives the in-game HUD and pop-up windows: it copies item counts from ApplicationModel into text
 * fields, slides the top and bottom banners in and out, and opens or closes named children of the
 * windows container, mostly through PopWindowController. Static events from ApplicationModel,
 * GameController and IAPManager are subscribed in OnEnable and removed in OnDisable, so the
 * handlers run only while this component is enabled. A failed game hides the banners and opens
 * ResurrectionWin; from there the player resurrects (panels slide out, the mask fades,
 * GameController resumes), opens Store, or is moved on to the fail window.
 * resurrectionWindowsHavsHided and tweenInShowResurrectionWin carry state between these steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.SceneManagement;


/*
	游戏界面UI控制器
 */
public class UIController : MonoBehaviour 
{
	/// <summary>
	/// Assigned in Awake only while no live instance is held, so the first UIController to wake
	/// stays the shared one and a second one does not replace it.
	/// </summary>
	public static UIController instance;
	/*
	Resurrection窗口是否已经隐藏
	   当打开商店窗口后，游戏会认为商店是从Resurrection窗口打开的，或者是从Fail窗口打开的，如果是因购买取消返回到时
	会判断此变量再决定时返回Resurrection窗口还是Fail窗口
	 */
	public bool resurrectionWindowsHavsHided = false;
	[SerializeField]
	private Text laserCountButtom;
	[SerializeField]
	private Text resurrectionCountButtom;
	[SerializeField]
	private Text levelTextOnWin;
	[SerializeField]
	private Text resurrectionTextOnFailPage;
	[SerializeField]
	private Transform topBanner;
	[SerializeField]
	private Transform bottomBanner;
	[SerializeField]
	private Text currentLevelId;
	[SerializeField]
	private Transform windows;
	[SerializeField]
	private GameObject mask;
	[SerializeField]
	private Image iconOnWinReward;
	[SerializeField]
	private Transform sceneChangePanel;
	/// <summary>
	/// Built in ShowResurrectionWin and killed with completion when the resurrection button is
	/// clicked.
	/// </summary>
	private Sequence tweenInShowResurrectionWin;

	private void Awake()
	{
		if(instance == null)
			instance = this;
	}

	void OnEnable()
	{
		// Every subscription here has a matching removal in OnDisable; without it the static
		// events would keep calling this component after it is disabled or destroyed.
		ApplicationModel.LaserCountChangedEvent += OnLaserCountChanged;
		ApplicationModel.ResurrectionCountChangedEvent += OnResurrectionCountChanged;
		GameController.GameWinEvent += OnWin;
		GameController.GameFailEvent += OnFail;
		IAPManager.PurchaseSuccessEvent += OnPurchaseSuccess;
	}

	void Start()
	{
		// GameController's start animation and the banner slide-in begin only after the scene
		// intro animation on sceneChangePanel completes.
		PopWindowController.SceneStartAnima(sceneChangePanel,()=>{ GameController.Instance.SceneAnimaOnStart();BannerAnima(true);});// 场景加载动画
		// Called directly so the texts show the current counts before any change event arrives.
		OnLaserCountChanged();
		OnResurrectionCountChanged();
		currentLevelId.text = "Lv " + ApplicationModel.currentLevel.levelId;
		levelTextOnWin.text = "LEVEL " + ApplicationModel.currentLevel.levelId + " PASSED!";
	}

	void OnDisable()
	{
		IAPManager.PurchaseSuccessEvent -= OnPurchaseSuccess;
		ApplicationModel.LaserCountChangedEvent -= OnLaserCountChanged;
		ApplicationModel.ResurrectionCountChangedEvent -= OnResurrectionCountChanged;
		GameController.GameWinEvent -= OnWin;
		GameController.GameFailEvent -= OnFail;	
	}

	IEnumerator DelayToActiveSceneChangeAnimaPanel()
	{
		yield return new WaitForSeconds(0.1f);
		sceneChangePanel.gameObject.SetActive(true);
	}

	// 更换场景
	public void ChangeScene(string sceneName)
	{
		// The scene is loaded only after the end animation on sceneChangePanel completes.
		PopWindowController.SceneEndAnima(sceneChangePanel,()=>{ SceneManager.LoadScene(sceneName);});
	}

	// banner上下滑入滑出动画
	public void BannerAnima(bool show)
	{
		// Each banner moves by shifting offsetMin and offsetMax by the same amount, so its size
		// stays fixed: the top banner uses y offsets (-228, 0) when shown and (0, 228) when
		// hidden, and the bottom banner uses (0, 247) shown and (-247, 0) hidden. Showing waits
		// 0.7 s, while hiding starts at once.
		if(show)
		{
			DOTween.To(()=>{return topBanner.GetComponent<RectTransform>().offsetMin;},
						vector=>{topBanner.GetComponent<RectTransform>().offsetMin = vector;},new Vector2(0f,-228f), 0.5f).SetDelay(0.7f);	// topBanner显示
			DOTween.To(()=>{return topBanner.GetComponent<RectTransform>().offsetMax;},
						vector=>{topBanner.GetComponent<RectTransform>().offsetMax = vector;},new Vector2(0f,0f), 0.5f).SetDelay(0.7f);	// topBanner显示
			DOTween.To(()=>{return bottomBanner.GetComponent<RectTransform>().offsetMin;},
						vector=>{bottomBanner.GetComponent<RectTransform>().offsetMin = vector;},new Vector2(0f,0f), 0.5f).SetDelay(0.7f);	// bottomBanner显示
			DOTween.To(()=>{return bottomBanner.GetComponent<RectTransform>().offsetMax;},
						vector=>{bottomBanner.GetComponent<RectTransform>().offsetMax = vector;},new Vector2(0f,247f), 0.5f).SetDelay(0.7f);	// bottomBanner显示
		}
		else
		{
			DOTween.To(()=>{return topBanner.GetComponent<RectTransform>().offsetMin;},
						vector=>{topBanner.GetComponent<RectTransform>().offsetMin = vector;},new Vector2(0f, 0f), 0.5f); // topBanner隐藏
			DOTween.To(()=>{return topBanner.GetComponent<RectTransform>().offsetMax;},
						vector=>{topBanner.GetComponent<RectTransform>().offsetMax = vector;},new Vector2(0f, 228f), 0.5f); // topBanner隐藏
			DOTween.To(()=>{return bottomBanner.GetComponent<RectTransform>().offsetMin;},
						vector=>{bottomBanner.GetComponent<RectTransform>().offsetMin = vector;},new Vector2(0f,-247f), 0.5f); // bottomBanner隐藏
			DOTween.To(()=>{return bottomBanner.GetComponent<RectTransform>().offsetMax;},
						vector=>{bottomBanner.GetComponent<RectTransform>().offsetMax = vector;},new Vector2(0f, 0f), 0.5f); // bottomBanner隐藏
		}
	}

	//如果游戏成功
	void OnWin()
	{
        // Only the banners are hidden here; no window is opened.
        BannerAnima(false);
	}

	//游戏失败
	void OnFail()
	{
		BannerAnima(false);
		// Cleared so the store flow treats ResurrectionWin as still open.
		resurrectionWindowsHavsHided = false;
		ShowWins("ResurrectionWin");
	}
		
	// 支付成功回调
	public void OnPurchaseSuccess(int itemCount)
	{
		Debug.Log("OnPurchaseSuccess...");
		// The success window's two texts are found by fixed child indices, so its hierarchy must
		// keep this shape; an itemCount of 3 shows "+ 3" in both.
		Transform loadResOnPurchaseSuccessWin = windows.Find("GetItemWindowAfterPurchase");
		Transform store = windows.Find("Store");
		loadResOnPurchaseSuccessWin.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text = "+ " + itemCount;
		loadResOnPurchaseSuccessWin.GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>().text = "+ " + itemCount;
		PopWindowController.ChangeWindow(mask,loadResOnPurchaseSuccessWin,store);
	}

	void OnLaserCountChanged()
	{
		laserCountButtom.text = ApplicationModel.itemCount.laserCount.ToString();
	}

	void OnResurrectionCountChanged()
	{
		resurrectionCountButtom.text = ApplicationModel.itemCount.resurectionCount.ToString();
		// A count of 2 shows "2 LEFT" on the fail page.
		resurrectionTextOnFailPage.text = ApplicationModel.itemCount.resurectionCount.ToString() + " LEFT";
	}
		
	public void RewardOnWin(int star,int laser,int resu)
	{
		Debug.Log("RewardOnWin...");
		iconOnWinReward.transform.parent.gameObject.SetActive(true);
		// Ties go to the rotate icon: laser 1 and resu 1 load RotateSmall.
		if(laser>resu)
		{
			iconOnWinReward.sprite = Resources.Load<Sprite>("Image/UI/PopUps/LaserSmall");
		}else
		{
			iconOnWinReward.sprite = Resources.Load<Sprite>("Image/UI/PopUps/RotateSmall");
		}
	}

	//显示窗口
	public void ShowWins(string winName)
	{
		Debug.Log("name : " + winName);
		// Opening any window through this method, Pause included, sets gameOver; in this class it
		// is cleared again only after a resurrection in ResurretionOnFail.
		GameController.Instance.gameOver = true;
		Transform win  =  windows.Find( winName );
		// ResurrectionWin skips PopWindowController: the mask fades to 0.5 alpha over 0.25 s, and
		// then the custom slide-in runs.
		if( winName != "ResurrectionWin" )
		{
			PopWindowController.ShowWins( mask,win );
		
		}else
		{
			mask.SetActive(true);
			mask.GetComponent<Image>().DOFade( 0.5f,0.25f ).OnComplete(()=>{ShowResurrectionWin(win);});
		}

	}

	// 复活窗口第一次出现的动画
	private void ShowResurrectionWin(Transform win) 
	{
		// Children 0, 1 and 2 each slide 1080 units right by moving both offsets, for example an
		// offsetMin.x of -1080 ends at 0. Every tween is joined, so they start together and take
		// only their own delays.
		tweenInShowResurrectionWin = DOTween.Sequence();
		Vector2 posMin = win.GetChild(0).GetComponent<RectTransform>().offsetMin;
		posMin.x += 1080;
		// 选择窗口
		tweenInShowResurrectionWin.Join(
		DOTween.To(()=>{return win.GetChild(0).GetComponent<RectTransform>().offsetMin;},
					pos=>{win.GetChild(0).GetComponent<RectTransform>().offsetMin = pos;},posMin, 0.4f).SetEase(Ease.OutCubic));

		Vector2 posMax = win.GetChild(0).GetComponent<RectTransform>().offsetMax;
		posMax.x += 1080;
		tweenInShowResurrectionWin.Join(
		DOTween.To(()=>{return win.GetChild(0).GetComponent<RectTransform>().offsetMax;},
					pos=>{win.GetChild(0).GetComponent<RectTransform>().offsetMax = pos;},posMax, 0.4f).SetEase(Ease.OutCubic));

		// 倒计时窗口
		Vector2 pos1 = win.GetChild(1).GetComponent<RectTransform>().offsetMin;
		pos1.x += 1080;
		tweenInShowResurrectionWin.Join(
		DOTween.To(()=>{return win.GetChild(1).GetComponent<RectTransform>().offsetMin;},
					pos=>{win.GetChild(1).GetComponent<RectTransform>().offsetMin = pos;},pos1, 0.4f).SetEase(Ease.OutCubic).SetDelay(0.1f));

		Vector2 pos1Max = win.GetChild(1).GetComponent<RectTransform>().offsetMax;
		pos1Max.x += 1080;
		tweenInShowResurrectionWin.Join(
		DOTween.To(()=>{return win.GetChild(1).GetComponent<RectTransform>().offsetMax;},
					pos=>{win.GetChild(1).GetComponent<RectTransform>().offsetMax = pos;},pos1Max, 0.4f).SetEase(Ease.OutCubic).OnComplete(()=>{win.GetChild(1).GetChild(0).GetComponent<Animator>().SetTrigger("countDownBegin");PopWindowController.ButSwitch(win.GetChild(1),true);}));
			
		// 商店开始按钮
		Vector2 pos2 = win.GetChild(2).GetComponent<RectTransform>().offsetMin;
		pos2.x += 1080;
		tweenInShowResurrectionWin.Join(
		DOTween.To(()=>{return win.GetChild(2).GetComponent<RectTransform>().offsetMin;},
					pos=>{win.GetChild(2).GetComponent<RectTransform>().offsetMin = pos;},pos2, 0.4f).SetEase(Ease.OutCubic).SetDelay(2f));

		Vector2 pos2Max = win.GetChild(2).GetComponent<RectTransform>().offsetMax;
		pos2Max.x += 1080;
		tweenInShowResurrectionWin.Join(
		DOTween.To(()=>{return win.GetChild(2).GetComponent<RectTransform>().offsetMax;},
					pos=>{win.GetChild(2).GetComponent<RectTransform>().offsetMax = pos;},pos2Max, 0.4f).SetEase(Ease.OutCubic).OnComplete(()=>{PopWindowController.ButSwitch(win.GetChild(2),true);}));

	}

	public void HideWins(string winName)
	{
		Debug.Log("hideWins.." + winName);
		Transform win  =  windows.Find( winName );
		Transform failWin  =  windows.Find(WindowName.FAIL );
		// Any other window is hidden normally; leaving ResurrectionWin replaces it with the fail
		// window and records that it has been left.
		if( winName != "ResurrectionWin" )
		{
			PopWindowController.HideWins( mask,win );
		}else
		{
			resurrectionWindowsHavsHided = true;
			PopWindowController.ChangeWindow( mask,failWin,win );
		}
	}

	// 失败界面复活按钮点击函数
	public void OnClickResurretionButWhenFail()
	{
		resurrectionWindowsHavsHided = true;
		// The entry sequence is completed as it is killed, so every panel, the delayed store button
		// too, is in place before the slide-out tweens started next move it back off the screen.
		tweenInShowResurrectionWin.Kill(true);
		// With a resurrection in stock, the panels slide out and play resumes; otherwise Store
		// replaces ResurrectionWin.
		if(ApplicationModel.itemCount.resurectionCount>0)
		{
			StartCoroutine(ResurretionOnFail());
			StatisticsController.Instance.LogEvent("resurrectionwindow_resur_click","ready");
		}
		else
		{
			Transform store = windows.Find("Store");
			Transform ResurrectionWin  =  windows.Find("ResurrectionWin");
			PopWindowController.ChangeWindow( mask,store,ResurrectionWin );
			StatisticsController.Instance.LogEvent("resurrectionwindow_resur_click","unready");
		}

	}

	// 复活：失败界面点击复活按钮
	IEnumerator ResurretionOnFail()
	{
		Transform win  =  windows.Find("ResurrectionWin");
		// Children slide 1080 units left, each starting 0.1 s after the previous one. With the
		// three children that ShowResurrectionWin animates, the last starts at 0.2 s and ends at
		// 0.6 s, and the mask fade starts after the third wait, at 0.3 s.
		foreach (Transform item in win) 
		{
			Vector2 posMin = item.GetComponent<RectTransform>().offsetMin;
			posMin.x -= 1080;
			DOTween.To(()=>{return item.GetComponent<RectTransform>().offsetMin;},pos=>{item.GetComponent<RectTransform>().offsetMin = pos;},
			posMin, 0.4f).SetEase(Ease.InCubic);

			Vector2 posMax = item.GetComponent<RectTransform>().offsetMax;
			posMax.x -= 1080;
			DOTween.To(()=>{return item.GetComponent<RectTransform>().offsetMax;},pos=>{item.GetComponent<RectTransform>().offsetMax = pos;},
		    posMax, 0.4f).SetEase(Ease.InCubic);

			yield return new WaitForSeconds(0.1f);
		}
		// Only after the mask is fully clear is it disabled, gameOver cleared and the resurrection
		// handed to GameController.
		mask.GetComponent<Image>().DOFade(0f,0.25f).OnComplete(()=>{mask.SetActive(false);GameController.Instance.gameOver=false;GameController.Instance.OnResurection();});// 遮罩
	}

	public void ClickButSound()
	{
		ApplicationModel.PlaySoundByName(SoundName.CLICK);
	}

	//游戏界面点击pause按钮
	public void OnClickPauseBut()
	{
		ShowWins("Pause");
		ClickButSound();
		StatisticsController.Instance.LogEvent("game_pause_click",ApplicationModel.currentLevel.levelId);
			
	}
	// 游戏界面点击resurection按钮
	public void OnClickResurrectionBut()
	{
		// From the HUD, a count of zero or less opens Store; otherwise GameController resurrects
		// directly, without showing ResurrectionWin.
		if(ApplicationModel.itemCount.resurectionCount<=0)
		{
			ShowWins(WindowName.STORE);
			StatisticsController.Instance.LogEvent("game_resurrection_click",ApplicationModel.currentLevel.levelId,"unready");
		}
		else
		{
			GameController.Instance.OnResurection();
			StatisticsController.Instance.LogEvent("game_resurrection_click",ApplicationModel.currentLevel.levelId,"ready");
		}
	}

	//游戏界面点击激光棒按钮
	public void OnClickLaserBut()
	{
		// ApplicationModel.debug lets the laser toggle even when laserCount is zero.
		if(ApplicationModel.itemCount.laserCount>0||ApplicationModel.debug)
		{
			GameController.Instance.LaserSwitch();

			StatisticsController.Instance.LogEvent("game_laser_click",ApplicationModel.currentLevel.levelId,"ready");
		}
		else
		{
			ShowWins(WindowName.STORE);
			StatisticsController.Instance.LogEvent("game_laser_click",ApplicationModel.currentLevel.levelId,"unready");
		}
	}
	// 商店窗口点击关闭按钮
	public void OnClickStoreCloseBut()
	{
		HideWins("Store");
		ClickButSound();
		StatisticsController.Instance.LogEvent("store_purchase_close_click","gamepage");
	}
	// 暂停窗口点击home按钮
	public void OnClickHomeButInPause()
	{
		ClickButSound();
		// The pause-related log is written before the scene is left or replayed.
		GameController.Instance.LogEventOnPause();
		StatisticsController.Instance.LogEvent("pause_selectpage_click");
		GameController.Instance.BackToSelectPage();
	}
	// 暂停窗口点击restart按钮
	public void OnClickRestartInPause()
	{
		ClickButSound();
		GameController.Instance.LogEventOnPause();
		StatisticsController.Instance.LogEvent("pause_replay_click");
		GameController.Instance.RePlay();
	}

	public void LogEvent(string eventName)
	{
		StatisticsController.Instance.LogEvent(eventName);
	}
}
