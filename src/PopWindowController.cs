/*
 * Static DOTween helpers that slide UI windows and scene transition panels. The window helpers
 * move each direct child of a window sideways by 1080 units by shifting both offsetMin and
 * offsetMax, so the child moves without resizing; positive shifts bring children in and negative
 * shifts send them out. Buttons inside a window are disabled while it animates and are turned back
 * on when an entering sequence completes. The scene helpers expect a panel whose child 0 is scaled
 * and whose child 1 is slid.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class PopWindowController : MonoBehaviour
{
    /// <summary>
    /// Toggles the Button component on each button found under win, including win itself (only
    /// active objects, by default); clicks are blocked without hiding anything.
    /// </summary>
    public static void ButSwitch(Transform win, bool active)
    {
        Button[] buts = win.GetComponentsInChildren<Button>();
        foreach(Button but in buts)
        {
            but.enabled = active;
        }
    }

	#region Normal window transforms between each frame 

    /// <summary>
    /// Fades the mask image to half alpha over 0.2 s, then slides the window's children in; the
    /// buttons stay disabled until that slide finishes.
    /// </summary>
    public static void ShowWins(GameObject mask, Transform win)
    {
        mask.SetActive(true);
        ButSwitch(win, false);

        mask.GetComponent<Image>().DOFade(0.5f, 0.2f)
            .OnComplete(() =>
        {
            ShowWinAnima(win);
        });
    }

    static void ShowWinAnima(Transform win)
    {
        // i staggers the children: child n starts its offsetMin tween after n×0.1 s, so the third
        // child starts after 0.2 s.
        int i = 0;
        Sequence sq = DOTween.Sequence();

        foreach (Transform item in win)
        {
            var maxPos = item.GetComponent<RectTransform>().offsetMin;
            maxPos.x += 1080;
            // Join runs each tween alongside the others, so the sequence ends when the slowest
            // child finishes, and only then does OnComplete re-enable the buttons.
            sq.Join(DOTween.To(() => item.GetComponent<RectTransform>().offsetMin
            , pos => item.GetComponent<RectTransform>().offsetMin = pos, maxPos, 0.25f).SetEase(Ease.OutCubic).SetDelay(i * 0.1f));


            var minPos = item.GetComponent<RectTransform>().offsetMax;
            minPos.x += 1080;
            sq.Join(DOTween.To(() => item.GetComponent<RectTransform>().offsetMax
            , pos => item.GetComponent<RectTransform>().offsetMax = pos, minPos, 0.25f).SetEase(Ease.OutCubic));
            
            i++;
        }

        sq.OnComplete(() =>
        {
            ButSwitch(win, true);
        });
    }

    /// <summary>
    /// Slides children out by -1080 over 0.35 s, staggered by 0.1 s per child, while the mask fades
    /// out over 0.4 s; these are standalone tweens, so nothing waits for the children to finish.
    /// </summary>
    public static void HideWins(GameObject mask, Transform win)
    {

        int i = 0;
        // Buttons are disabled here and not re-enabled; a later ShowWins on the same window turns
        // them back on.
        ButSwitch(win, false);

        foreach (Transform item in win)
        {
            var maxPos = item.GetComponent<RectTransform>().offsetMin;
            maxPos.x -= 1080;
            DOTween.To(() => item.GetComponent<RectTransform>().offsetMin
            , pos => item.GetComponent<RectTransform>().offsetMin = pos, maxPos, 0.35f).SetEase(Ease.InCubic).SetDelay(i * 0.1f);

            var minPos = item.GetComponent<RectTransform>().offsetMax;
            minPos.x -= 1080;
            DOTween.To(() => item.GetComponent<RectTransform>().offsetMax
            , pos => item.GetComponent<RectTransform>().offsetMax = pos, minPos, 0.35f).SetEase(Ease.InCubic).SetDelay(i * 0.1f);

            i++;
        }

       
        // Once the fade ends, the mask is deactivated and, if a GameController exists, its
        // gameOver flag is cleared.
        mask.GetComponent<Image>().DOFade(0.0f, 0.4f)
            .OnComplete(() => {
                mask.SetActive(false);
                if(GameController.Instance != null)
                {
                    GameController.Instance.gameOver = false;
                }
            }).SetEase(Ease.InQuint);

    }

    /// <summary>
    /// Moves preWin's children out and nextWin's children in within one sequence; only nextWin's
    /// buttons are switched on at the end.
    /// </summary>
    public static void ChangeWindow(GameObject mask, Transform nextWin, Transform preWin)
    {
        int i = 0;
        Sequence sq = DOTween.Sequence();
        
        foreach (Transform item in preWin)
        {
            var maxPos = item.GetComponent<RectTransform>().offsetMin;
            maxPos.x -= 1080;
            sq.Join(DOTween.To(() => item.GetComponent<RectTransform>().offsetMin
            , pos => item.GetComponent<RectTransform>().offsetMin = pos, maxPos, 0.35f).SetEase(Ease.InCubic).SetDelay(0.1f));


            var minPos = item.GetComponent<RectTransform>().offsetMax;
            minPos.x -= 1080;
            sq.Join(DOTween.To(() => item.GetComponent<RectTransform>().offsetMax
            , pos => item.GetComponent<RectTransform>().offsetMax = pos, minPos, 0.35f).SetEase(Ease.InCubic));

        }

        foreach (Transform item in nextWin)
        {
            // The first incoming child waits 0.4 s, close to the 0.45 s the outgoing children take
            // (0.1 s delay plus 0.35 s); later incoming children wait only 0.1 s.
            if(i == 0)
            {
                var maxPos = item.GetComponent<RectTransform>().offsetMin;
                maxPos.x += 1080;
                sq.Join(DOTween.To(() => item.GetComponent<RectTransform>().offsetMin
                , pos => item.GetComponent<RectTransform>().offsetMin = pos, maxPos, 0.25f).SetEase(Ease.OutCubic).SetDelay(0.4f));


                var minPos = item.GetComponent<RectTransform>().offsetMax;
                minPos.x += 1080;
                sq.Join(DOTween.To(() => item.GetComponent<RectTransform>().offsetMax
                , pos => item.GetComponent<RectTransform>().offsetMax = pos, minPos, 0.25f).SetEase(Ease.OutCubic));
            }
            else
            {
                var maxPos = item.GetComponent<RectTransform>().offsetMin;
                maxPos.x += 1080;
                sq.Join(DOTween.To(() => item.GetComponent<RectTransform>().offsetMin
                , pos => item.GetComponent<RectTransform>().offsetMin = pos, maxPos, 0.25f).SetEase(Ease.OutCubic).SetDelay(0.1f));


                var minPos = item.GetComponent<RectTransform>().offsetMax;
                minPos.x += 1080;
                sq.Join(DOTween.To(() => item.GetComponent<RectTransform>().offsetMax
                , pos => item.GetComponent<RectTransform>().offsetMax = pos, minPos, 0.25f).SetEase(Ease.OutCubic));
            }
            i++;
        }


        sq.OnComplete(() =>
        {
            ButSwitch(nextWin, true);
        });

    }

	#endregion


	#region scene start transform between each scene

    /// <summary>
    /// Opens a scene: child 1 slides left by 1080 after 0.2 s, then child 0 scales up to 30 after
    /// 0.6 s, and the whole panel is deactivated when that scale finishes.
    /// </summary>
    public static Tweener SceneStartAnima(Transform anima, Action callBack = null)
	{
		Tweener t;

        var minPos = anima.GetChild(1).GetComponent<RectTransform>().offsetMin;
        minPos.x -= 1080;
        DOTween.To(() => anima.GetChild(1).GetComponent<RectTransform>().offsetMin
                       , pos => anima.GetChild(1).GetComponent<RectTransform>().offsetMin = pos
                       , minPos, 0.4f)
                      .SetEase(Ease.InCubic).SetDelay(0.2f);

        var maxPos = anima.GetChild(1).GetComponent<RectTransform>().offsetMax;
        maxPos.x -= 1080;
        DOTween.To(() => anima.GetChild(1).GetComponent<RectTransform>().offsetMax
                       , pos => anima.GetChild(1).GetComponent<RectTransform>().offsetMax = pos
                       , maxPos, 0.4f)
                     .SetEase(Ease.InCubic).SetDelay(0.2f);
                      

        t = anima.GetChild(0)
            .DOScale(30f, 0.6f)
            .OnComplete(() => {
                anima.gameObject.SetActive(false);
            }).SetDelay(0.6f);

		// callBack runs immediately, before any tween has played, rather than when the animation
		// completes.
		if (callBack != null)
		{
			callBack();
		}

        // The returned tweener is the scale tween, which lets callers hook onto its end.
        return t;
	}

    /// <summary>
    /// Reverses SceneStartAnima: activates the panel, scales child 0 back to 1, and slides child 1
    /// right by 1080; callBack runs when the offsetMax slide completes, about 0.55 s later (0.15 s
    /// delay plus 0.4 s).
    /// </summary>
    public static void SceneEndAnima(Transform anima, Action callBack)
    {
        // Activating here covers a panel that SceneStartAnima left inactive.
        anima.gameObject.SetActive(true);

        anima.GetChild(0).DOScale(1, 0.6f);

        var minPos = anima.GetChild(1).GetComponent<RectTransform>().offsetMin;
        minPos.x += 1080;
        DOTween.To(() => anima.GetChild(1).GetComponent<RectTransform>().offsetMin
                       , pos => anima.GetChild(1).GetComponent<RectTransform>().offsetMin = pos
                       , minPos, 0.4f)
                      .SetEase(Ease.OutCubic).SetDelay(0.15f);

        var maxPos = anima.GetChild(1).GetComponent<RectTransform>().offsetMax;
        maxPos.x += 1080;
        DOTween.To(() => anima.GetChild(1).GetComponent<RectTransform>().offsetMax
                       , pos => anima.GetChild(1).GetComponent<RectTransform>().offsetMax = pos
                       , maxPos, 0.4f).SetEase(Ease.OutCubic).SetDelay(0.15f)
                       .OnComplete(() =>{
                            // callBack is invoked with no null check, so unlike in
                            // SceneStartAnima, a callback must be passed here.
                            callBack();
                        });

    }

	#endregion
}
