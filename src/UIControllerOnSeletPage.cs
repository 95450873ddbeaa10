/*
 * Drives the level-select screen. Start fills the star and item counters and the unlock banner,
 * then initPanel sets up each child of this object as a level button: locked, deactivated or
 * playable, depending on total stars and cleared levels. Total stars of 23 and 50 mark the unlock
 * tiers everywhere. Scrolling calls OnScrollViewValueChanged, which stores the content offset and
 * moves the star counter with it. Update reads that offset to spawn a single drifting meteor once
 * the view is scrolled far down.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIControllerOnSeletPage : MonoBehaviour {

	[SerializeField] Sprite btnDeActive;
	[SerializeField] Text totalStarNum;
	[SerializeField] Text laserNum;
	[SerializeField] Text resurrectionNum;
	[SerializeField] Text needMoreStarToUnlockLevels;
	[SerializeField] GameObject dividingPanel;
	[SerializeField] GameObject meteorPrefab;
	[SerializeField] Text remindUserStarNotEnough;

	/// <summary>
	/// Scroll content's offsetMin as of the last scroll event; Update compares its y with -3700.
	/// </summary>
	Vector2 contentOffsetMin;
	/// <summary>
	/// Set once a meteor exists, so at most one is spawned per screen.
	/// </summary>
	bool flying;
	GameObject meteor;
	/// <summary>
	/// Units per second in the parent's local space: leftward and downward.
	/// </summary>
	Vector2 meteorSpeed = new Vector2(-5f ,-2f);

    //初始化UI
    void Start ()
    {
        Debug.Log("loadingTime.uiController.time1: " + Time.realtimeSinceStartup);
        totalStarNum.text = (ApplicationModel.GetTotalNumOfStar()).ToString();
        laserNum.text = (ApplicationModel.itemCount.laserCount).ToString();
        resurrectionNum.text = (ApplicationModel.itemCount.resurectionCount).ToString();
        int dividingUnlockNeedStar = 0;
        // Below 23 stars the banner counts toward 23, below 50 toward 50; e.g. 18 stars gives
        // "COLLECT 5 MORE", 30 gives "COLLECT 20 MORE".
        if (ApplicationModel.GetTotalNumOfStar() < 23)
        {
            dividingUnlockNeedStar = 23 - ApplicationModel.GetTotalNumOfStar();
            dividingPanel.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "COLLECT " + dividingUnlockNeedStar + " MORE";
        }
        else if (ApplicationModel.GetTotalNumOfStar() < 50)
        {
            dividingUnlockNeedStar = 50 - ApplicationModel.GetTotalNumOfStar();
            dividingPanel.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "COLLECT " + dividingUnlockNeedStar + " MORE";
        }
        else
        {
            dividingPanel.transform.GetChild(0).gameObject.SetActive(false);
            dividingPanel.transform.GetChild(1).gameObject.SetActive(true);
        }
        // The reminder plays once and the flag is cleared; at 50 or more stars the count shown
        // stays 0.
        if (ApplicationModel.remindUserCannotNext)
        {
            remindUserStarNotEnough.text = "COLLECT " + dividingUnlockNeedStar + " MORE";
            remindUserStarNotEnough.transform.parent.GetComponent<Animation>().Play();
            ApplicationModel.remindUserCannotNext = false;
        }
        contentOffsetMin = Vector2.zero;
        Debug.Log("loadingTime.uiController.time2: " + Time.realtimeSinceStartup);
        initPanel();
    }

    //根据玩家星星数量决定level是否解锁、展示进度
	void initPanel()
    {
		// Number of levels with a star record; it is also the index of the next level to play.
		int levelNumMark=ApplicationModel.starNumOfLevels.Count;

		for (int i = 0; i < transform.childCount; i++) {
			GameObject btn = transform.GetChild (i).gameObject;
			// Click handlers parse this label back and use label minus one as the level index, so
			// it must stay numeric.
			btn.transform.GetChild (0).GetComponent<Text> ().text = (i+1)+"";

			// Debug makes every button open its level directly, with no lock checks.
			if (ApplicationModel.debug) {
				btn.GetComponent<Button> ().onClick.AddListener (() => {
					ApplicationModel.currentLevel = ApplicationModel.levels[int.Parse(btn.transform.GetChild (0).GetComponent<Text> ().text)-1];
					SceneManager.LoadScene ("Game");
				});
			} else {
				if (ApplicationModel.GetTotalNumOfStar () < 23) {
                    // Content height grows with the tier; at 50 stars or more the height set in
                    // the scene is kept.
                    transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 2034);
                } else if (ApplicationModel.GetTotalNumOfStar() < 50) {
                    transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 3912);
                }

				// Buttons from index 33 are always locked, 22 to 32 need 50 stars and 11 to 21
				// need 23; with 30 stars, index 25 is locked and index 15 is open.
				if (i > 32) {
					InitLockedBut (btn);
				} else if (i > 21 && ApplicationModel.GetTotalNumOfStar () < 50) {
					InitLockedBut (btn);
				} else if (i > 10 && ApplicationModel.GetTotalNumOfStar () < 23) {
					InitLockedBut (btn);
				} else {
					// With 5 cleared levels, buttons 0 to 4 show their stars, button 5 is playable
					// with no stars and buttons 6 and above are deactivated.
					if (i > levelNumMark) {//没通关 deactive,
						InitDeactiveBut (btn);
					} else if (i < levelNumMark) {
						Transform stars = btn.transform.Find ("stars/fills");
						// Turns on as many star images under "stars/fills" as the level earned.
						for (int j = 0; j < ApplicationModel.starNumOfLevels[i]; j++) {
							stars.GetChild (j).gameObject.SetActive (true);
						}
					}

                    btn.GetComponent<Button>().onClick.AddListener(() => {
                        ApplicationModel.currentLevel = ApplicationModel.levels[int.Parse(btn.transform.GetChild (0).GetComponent<Text> ().text) - 1];
                        ApplicationModel.PlaySoundByName(SoundName.CLICK);
                        SelectLevelManager.instance.SecneChangeEndAnima();
                    });
                }
            }
        }
        Debug.Log("loadingTime.uiController.time3: " + Time.realtimeSinceStartup);
    }

	/// <summary>
	/// Keeps the normal sprite and number but hides the second child and drops the label's outline.
	/// </summary>
	void InitDeactiveBut(GameObject btn)
    {
		btn.GetComponent<Button> ().interactable = false;
		btn.transform.GetChild (1).gameObject.SetActive (false);
		btn.transform.GetChild (0).GetComponent<Text> ().color = Color.white;
		btn.transform.GetChild (0).GetComponent<Outline> ().enabled = false;
	}

	/// <summary>
	/// Swaps in the locked sprite and hides both the label and the second child.
	/// </summary>
	void InitLockedBut(GameObject btn)
    {
		btn.GetComponent<Button> ().interactable=false;
		btn.GetComponent<Image> ().sprite = btnDeActive;
		btn.transform.GetChild (0).gameObject.SetActive (false);
		btn.transform.GetChild (1).gameObject.SetActive (false);
	}

	/// <summary>
	/// Only initPanel reads debug, and it runs from Start, so the switch applies when the screen is
	/// built again.
	/// </summary>
	public void VipSwitch(){
		ApplicationModel.debug = true;
	}

	void Update()
    {
        //继续赶路
        if (contentOffsetMin.y < -3700 && !flying)
        {
            meteor = Instantiate(meteorPrefab, transform.parent);
            meteor.transform.localPosition = new Vector3(600, -contentOffsetMin.y + 1500, 0);
            flying = true;
        }

        if (flying)
        {
            // The meteor keeps moving every frame; nothing here stops or destroys it.
            meteor.transform.localPosition += (Vector3)meteorSpeed * Time.deltaTime;
        }
    }

    //scrollview滚到什么位置就将星球放到什么位置
    //将totalstars跟随滚动
	public void OnScrollViewValueChanged(Vector2 pos)
    {
        // Stored before the position check, so Update sees the latest offset even when the counter
        // does not move.
        contentOffsetMin = transform.parent.transform.GetComponent<RectTransform>().offsetMin;

        // The counter moves only while the normalized vertical position is above 1; its offset
        // from the content is (-512, 72), (-512, 1950) or (-512, 4260) by star tier.
        if (pos.y > 1)
        {
            if (ApplicationModel.GetTotalNumOfStar() < 23)
            {
                totalStarNum.transform.parent.localPosition = (Vector3)contentOffsetMin + new Vector3(0, 114, 0) + new Vector3(-512, -42, 0);
            }
            else if (ApplicationModel.GetTotalNumOfStar() < 50)
            {
                totalStarNum.transform.parent.localPosition = (Vector3)contentOffsetMin + new Vector3(0, 1992, 0) + new Vector3(-512, -42, 0);
            }
            else
            {
                totalStarNum.transform.parent.localPosition = (Vector3)contentOffsetMin + new Vector3(0, 4302, 0) + new Vector3(-512, -42, 0);
            }
        }
    }
}
