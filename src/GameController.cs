/*
 * Runs one level of a bubble shooter whose balls sit on a hexagonal grid that spins around a
 * central body. Start reads the level, fills the 41×41 balldesc grid with balls parented to that
 * center, and loads a waiting queue of shots under shootPoint. Each frame, touch input drives
 * either a drag arrow or, once the laser item is switched on, a reflected laser preview; lifting
 * the finger fires waitingList[0]. insertBall snaps a hit ball into a neighbouring cell, collects
 * same-coloured neighbours, pops groups of three or more, then drops balls no longer linked to the
 * core. Ball-count changes drive stars, the progress bar and praise text, and shootLock blocks
 * firing while animations run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;



/// <summary>
/// The first instance to wake becomes the static Instance, which other classes and
/// SupplementBallOnNoWaitBall read; later instances leave it unchanged.
/// </summary>
public class GameController : MonoBehaviour
{
    //paraments
    private float hexagon_h = 1.86f;		
    private float ball_diamter = 1.01f;	
	/// <summary>
	/// Half of the visible world width kept on narrow screens: Awake sets orthographicSize to this
	/// divided by the camera aspect, so size × aspect is always 8.71 units on each side of the
	/// middle.
	/// </summary>
	private readonly float standardScreenWidth = 8.71f;
    /// <summary>
    /// Width-over-height threshold. Screens at or below it take the narrow branch in Awake; wider
    /// screens use it to work out where the left wall falls in pixels.
    /// </summary>
    private readonly float canvesAspect = 0.5652f; //16 : 9
    private EncourageWord myEncourageWord = new EncourageWord();
    /// <summary>
    /// Stars earned in this attempt, starting at 1. The CurrentTotalNumOfBall setter adds one when
    /// the count first drops to half and one when it reaches zero, so it can reach 3. WinGame
    /// stores it and picks the win animation from it.
    /// </summary>
    private long starCount = 1;
    private float sin30 = 0.5f;
    /// <summary>
    /// Row pitch factor: getLocalPosFromColAndRow spaces rows by diameter × 0.866, the vertical gap
    /// between two rows of touching circles.
    /// </summary>
    private float sin60 = 0.866f;
    private float pi = 3.14f;
    /// <summary>
    /// Delay before each removal tween starts. doRemoveBallNotConnected multiplies it by the ball's
    /// order, so the fallen balls drop one after another.
    /// </summary>
    private float deltaTimeBetweenTwoTween = 0.03f;
    /// <summary>
    /// While true, touch release does not fire. It is set on start, on each shot, on win and on
    /// fail, and cleared by the opening animation, refreshWaitBallPos, removal tweens and
    /// UnlockShoot.
    /// </summary>
    private bool shootLock = true;
    private readonly int TotalColorNum = 12;
    private string itemName;
    private long itemCount;
    /// <summary>
    /// Shots fired and supplement rounds run in this attempt, reported by LogEventOnWin and
    /// LogEventOnFail.
    /// </summary>
    private long shoot_ball_quantity = 0;
    private long supplement_count = 0;
    private GameObject Laser1;
    private GameObject Laser2;
    private GameObject Laser3;
    private GameObject Laser4;
    private GameObject _arraw;
    private GameObject directionArraw;

    [SerializeField] private GameObject laserBG;
    [SerializeField] private GameObject point;
    [SerializeField] private GameObject progressBar;
    [SerializeField] private Transform progressBarPos;
    [SerializeField] private Text levelPassedText;
    [SerializeField] private GameObject shootBallTrail;
    [SerializeField] private UIController myUIController;
    [SerializeField] private Text encourageText;

    private float holdTime;
    /// <summary>
    /// True once the current laser hold has lasted past 0.2 s and the hum sound started. It also
    /// picks the laser shot sound in shootAt and silences the thump in insertBall.
    /// </summary>
    private bool laserOn;
    /// <summary>
    /// Pixels per canvas unit. Awake sets it to screen width over 1080 on narrow screens and screen
    /// height over 1920 otherwise, and the arrow and laser code divide pixel lengths by it.
    /// </summary>
    private float screenToViewportScaleFator;
    /// <summary>
    /// Breadth-first queue for FindAndMarkRemoveBall. insertBall seeds it with the new ball, and
    /// the search runs until it is empty, so nothing carries over between shots.
    /// </summary>
    private Queue waitToCheck = new Queue();
    /// <summary>
    /// Balls near enough to a wall that some rotation of the center could push them past it, with
    /// the angle windows where that happens. Update only rechecks them while this list is not
    /// empty.
    /// </summary>
    private List<DangerousAngle> _dangerousAngles;
    public WallDistance _wallDistance;
    /// <summary>
    /// Last center rotation seen by Update, so warnings are recomputed only when the center has
    /// actually turned.
    /// </summary>
    private float centerCurrentAngle;
    /// <summary>
    /// Candidate launch angles, in degrees, for the current supplement round. Each chosen angle is
    /// removed, so no two supplement balls in a round share one.
    /// </summary>
    private List<int> supplementBallAngles;
    /// <summary>
    /// Indexes in supplementBallAngles whose supplement ball's cast first hit an object tagged
    /// diamond; SupplementBallOnDiamondTooClose compares new picks against them.
    /// </summary>
    private List<int> anglesOfSupplementToDiamond;
    private GameObject greenBar;
    /// <summary>
    /// Public flag raised while resurrection clears outer balls, cleared when the removal sequence
    /// completes.
    /// </summary>
    [HideInInspector] public bool resurecting = false;
    /// <summary>
    /// Switches Update from drag-arrow aiming to laser aiming. LaserSwitch sets it and Init clears
    /// it.
    /// </summary>
    private bool laserOrNot = false;
    /// <summary>
    /// Grid of cell descriptors indexed [row, col]. Static initializers run before any instance
    /// field initializer, so maxC and maxR are already 41 here even though they are declared below;
    /// newSetUp then puts an object in every cell.
    /// </summary>
    private BallDesc[,] balldesc = new BallDesc[maxC, maxR];
    private static int maxC = 41;
    private static int maxR = 41;
    /// <summary>
    /// Colour ids the level allows, used when a ball is created with colour 0 or the layout is
    /// random.
    /// </summary>
    private int[] ballTypes;

    public delegate void ItemCountHandler();
    public static event ItemCountHandler TatolStarNumChangedEvent;
    public static event ItemCountHandler GameWinEvent;
    public static event ItemCountHandler GameFailEvent;


    /// <summary>
    /// Total balls on the grid. Assigning it also awards stars, shows praise text and updates the
    /// progress bar, so callers should assign it once per change rather than step by step.
    /// </summary>
    public int CurrentTotalNumOfBall
    {
        get
        {
            return currentTotalNumOfBall;
        }
        set
        {
            // Half-way star: fires only when the assignment crosses from above half to at or below
            // half, and only once per attempt. With 100 starting balls, going from 52 to 48 awards
            // it.
            if (currentTotalNumOfBall > totalNumOfBallOnStart * 0.5f && value <= totalNumOfBallOnStart * 0.5f && !firstHasFalled)
            {
                firstHasFalled = true;
                starCount++;
                ApplicationModel.PlaySoundByName(SoundName.POWERUP2);
                GetStarAnima(1);
            }

            // Clear-board star: fires when the count goes from non-zero to zero.
            if (currentTotalNumOfBall != 0 && value == 0)
            {
                ApplicationModel.PlaySoundByName(SoundName.POWERUP2);
                starCount++;
                GetStarAnima(2);
            }

            // Size of this drop picks the praise tier: 10–14 balls give tier 1, 15–19 tier 2, 20
            // or more tier 3. Smaller drops and increases show nothing.
            int tempChanged = currentTotalNumOfBall - value;
            if (tempChanged >= 10 && tempChanged < 15)
            {
                ShowEncourageWord(1);
            }
            else if (tempChanged >= 15 && tempChanged < 20)
            {
                ShowEncourageWord(2);
            }
            else if (tempChanged >= 20)
            {
                ShowEncourageWord(3);
            }

            currentTotalNumOfBall = value;
            // Remaining share, capped at 1. With 100 at start and 30 left, the bar's x scale
            // becomes 0.7, so it fills as balls are cleared.
            float remainingFraction = (float)CurrentTotalNumOfBall / totalNumOfBallOnStart > 1 ? 1 : (float)CurrentTotalNumOfBall / totalNumOfBallOnStart;
            greenBar.transform.localScale = new Vector2(1 - remainingFraction, 1);
        }
    }

    [SerializeField] private GameObject ball;

    [SerializeField] public GameObject center;
    private Transform centerTrans;
    [SerializeField] private Transform shootPoint;
    [SerializeField] private GameObject arrawOrigin;
    [SerializeField] private GameObject mask;
    [SerializeField] private Camera mainCamera;
    [SerializeField] private float warningAngle;
    [SerializeField] private Effects effects;
    [SerializeField] private GameObject Stars;
    [SerializeField] private SpriteRenderer BG;
    [SerializeField] private GameObject canvasAspect;
    [SerializeField] private Transform starsOnWin;
    public static GameController Instance;
    private float dangerousDisOnResurection;
    public bool gameOver = false;
    private bool gameStar = false;
    /// <summary>
    /// Backing value for CurrentTotalNumOfBall; write it only through the property so the star and
    /// bar logic runs.
    /// </summary>
    private int currentTotalNumOfBall = 0;
    /// <summary>
    /// Balls placed by newSetUp; the half-way star and the progress bar are measured against it.
    /// </summary>
    private int totalNumOfBallOnStart = 0;
    /// <summary>
    /// Ball count per layout row, bottom row first, from the level data.
    /// </summary>
    private int[] rowBallCnt;
    private int suppCnt;
    private List<List<int>> desp;
    /// <summary>
    /// Size of the next batch fetchBalls adds when the queue runs out. It drops by one after each
    /// batch and is reset to the level's startCnt when it reaches zero.
    /// </summary>
    private int startWaitBallCut;
    private List<GameObject> waitingList;
    /// <summary>
    /// Colour presence table: entry type−1 holds type while a ball of that colour is on the grid
    /// and 0 otherwise, with 200 slots.
    /// </summary>
    private int[] currentColors;
    private Vector2 insertPos = new Vector2();
    /// <summary>
    /// Per queue slot: x is the local x offset from shootPoint and y is the scale. Slot 0 is the
    /// ball about to be fired.
    /// </summary>
    private Vector2[] waitBallPosAndScale = new Vector2[20];
    /// <summary>
    /// Makes sure the half-way star is given only once per attempt.
    /// </summary>
    private bool firstHasFalled = false;
    private GameObject laserRing;
    private float levelStartTime;

    /// <summary>
    /// Preset colours for the first six waiting balls of level 1, and of level 2 on its first fetch
    /// only.
    /// </summary>
    private int[] waitBallForLevel1 = new int[] { 1, 2, 3, 1, 2, 3 };
    private int[] waitBallForLevel2 = new int[] { 1, 1, 2, 2, 3, 3 };
    private bool firstFecthBallInLevel2 = true;
    /// <summary>
    /// Sum of squared distances of grid balls from the center, with no mass factor.
    /// UpdateCurrentTotalNumOfBall rebuilds it, and single inserts and removals adjust it.
    /// </summary>
    private float momentOfInertia;
    /// <summary>
    /// Grid row that lies at y = 0; Start overwrites it with the level's centerRow. Rows are
    /// classed even or odd relative to it.
    /// </summary>
    public int centerLine = 20;
    private List<BallDesc> BallToBeDeleted = new List<BallDesc>();
    [SerializeField] private Scrollbar centerInertia;
    [SerializeField] private Scrollbar shooterScale;
    [SerializeField] private Scrollbar angularDrag;
    /// <summary>
    /// True while a star's flight to the top is still running; GetStarAnima uses it to keep two
    /// arriving stars apart.
    /// </summary>
    private bool firstStarIsMoving = false;
    private bool secondStarIsMoving = false;
    /// <summary>
    /// Index in supplementBallAngles of the last angle picked, or −1 after
    /// InitSupplementAnglesOnSupplement.
    /// </summary>
    private int indexInSupplementBallAngles;
    /// <summary>
    /// Counts calls to doRemoveBallNotConnected. Only the second call runs the removal, so the drop
    /// waits for both the connection search and the pop sequence.
    /// </summary>
    private int callDoRemoveBallNotCounnected = 0;
    /// <summary>
    /// 17 points on the horizontal line y = 3, spaced 0.5 apart; index 8 is x = 0. The win whirl
    /// zigzags between them.
    /// </summary>
    private Vector3[] starPosOnWin = new Vector3[17];
    private Sequence tweenSeq;
    /// <summary>
    /// Pops played in the current removal, used by both pop-sound coroutines to thin out sounds in
    /// large clears.
    /// </summary>
    private int playBubbllePopSoundCountOnRemove = 0;

    private int circle = 4;//center每转一圈时间
    private float totalTime = 5;//总共时间
    private float firstTime = 2.5f;//中心第一次转动的时间
    //所有转过角度
    // firstAngle = 360 * circle * firstTime/totalTime
    // ((totalTime - firstTime)/totalTime)*ax + 360 * circle * firstTime/totalTime = (RoundingToCount -1) * 360 + ax
    //反三角曲线
    // x = Mathf.Sin(time / firstTime * Mathf.PI * .5f)


    public List<BallDesc> waitToCheck1;
    public List<BallDesc> waitToCheck2;

    public float Ball_diamter
    {
        get
        {
            return ball_diamter;
        }

        set
        {
            ball_diamter = value;
        }
    }

    /// <summary>
    /// Negative values are ignored, so the total never goes below zero through this setter;
    /// subtractions that would make it negative leave it unchanged.
    /// </summary>
    public float MomentOfInertia
    {
        get
        {
            return momentOfInertia;
        }

        set
        {
            if (value >= 0)
            {
                momentOfInertia = value;
            }
        }
    }

    private float leftWallPosInScreen;
    private int laserAnimaCount = 0;

    /// <summary>
    /// Sets the singleton and fits camera and canvas to the screen before any other setup runs.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        //在iPhone x 
        //如果设备比例大于等于标准比例，可以确保填满屏幕，不需要调适摄像机大小，
        //但要调整canvas的match属性设置为1（match on height）
        //如果小于标准比例，就要调整摄像机orthographicSize
        if ((float)Screen.width / Screen.height <= canvesAspect)
        {
            // Narrow screen: widen the camera so 8.71 units stay visible each side of the middle.
            // Example: 1080×2400 has aspect 0.45, so orthographicSize becomes 19.36 and the UI is
            // scaled by width.
            Camera.main.orthographicSize = standardScreenWidth / Camera.main.aspect;
            canvasAspect.GetComponent<AspectRatioFitter>().aspectMode = AspectRatioFitter.AspectMode.WidthControlsHeight;
            screenToViewportScaleFator = Screen.width / 1080f;
            // The left wall is taken to be half the screen width from the middle, in pixels;
            // CheckPC clamps the aim arrow to it.
            leftWallPosInScreen = 0.5f * Screen.width;
        }
        else
        {
            // Wider screen: the canvas matches height and the play area keeps 0.5652 of the height
            // as its width.
            canvasAspect.GetComponent<AspectRatioFitter>().aspectMode = AspectRatioFitter.AspectMode.HeightControlsWidth;
            canvasAspect.GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
            screenToViewportScaleFator = Screen.height / 1920f;
            // Example: 1536×2048 gives a scale factor of 2048/1920 ≈ 1.067 and a wall 0.5 × 2048 ×
            // 0.5652 ≈ 579 px from the middle.
            leftWallPosInScreen = 0.5f * Screen.height * canvesAspect;
        }
    }

    /// <summary>
    /// Runs on every enable, which on first load is before Start, so the flags Init resets are in
    /// place before the level is built.
    /// </summary>
    private void OnEnable()
    {

        Init();
    }

    /// <summary>
    /// Order matters here: the ball diameter and centerLine must be set before any grid position is
    /// computed, the grid must exist before fetchBalls picks colours from currentColors, and InitUI
    /// must find the progress bar before newSetUp assigns the ball count.
    /// </summary>
    void Start()
    {
        levelStartTime = Time.realtimeSinceStartup;
        shootLock = true;

        centerTrans = center.transform;
        // Diameter is measured from the prefab's rendered width, replacing the 1.01 default used
        // before Start.
        Ball_diamter = ball.GetComponent<SpriteRenderer>().bounds.size.x;
        centerLine = ApplicationModel.currentLevel.centerRow;
        rowBallCnt = ApplicationModel.currentLevel.getRowBallCnts().ToArray();
        ballTypes = ApplicationModel.currentLevel.getColorTypes().ToArray();
        suppCnt = ApplicationModel.currentLevel.suppCnt;
        desp = ApplicationModel.currentLevel.getDesp();
        startWaitBallCut = ApplicationModel.currentLevel.startCnt;
        // Starts with no colours marked; newSetUp fills it through UpdateCurrentTotalNumOfBall.
        currentColors = new int[200];
        supplementBallAngles = new List<int>();
        InitWaitBallPosAndScaleArraw();
        waitingList = new List<GameObject>();
        _dangerousAngles = new List<DangerousAngle>();
        // Threshold for resurrection: the cell 7 columns right of the middle on the center row,
        // plus 0.5. With a diameter of 1.01 this is 7.07 + 0.5 = 7.57.
        dangerousDisOnResurection = getLocalPosFromColAndRow(27, centerLine).magnitude + 0.5f;
        InitUI();
        InitScrollBar();
        newSetUp();
        fectchBalls(startWaitBallCut);
        // Counts this attempt for the level before play starts.
        StartStageEvent();
    }


    /// <summary>
    /// Reads input every frame, then recolours wall-danger warnings only when the center's rotation
    /// has changed and there are dangerous balls to check.
    /// </summary>
    void Update()
    {
        if (!laserOrNot)
        {
            CheckPC();
        }
        else
        {
            CheckInputOnLaser();
        }


        if (centerCurrentAngle != center.transform.rotation.eulerAngles.z && _dangerousAngles.Count > 0)
        {
            centerCurrentAngle = center.transform.rotation.eulerAngles.z;
            ShowWarningOrNotOnRotation();
        }
    }

    private void OnDisable()
    {
        shootLock = true;
    }

    /// <summary>
    /// Picks a random phrase from the tier's word list, then plays the text animation and the
    /// compliment sound. An unknown tier leaves the old text but still animates it.
    /// </summary>
    private void ShowEncourageWord(int i)
    {
        int index = 0;
        switch (i)
        {
            case 1:
                index = Random.Range(0, myEncourageWord.word1.Length);
                encourageText.text = myEncourageWord.word1[index];
                break;
            case 2:
                index = Random.Range(0, myEncourageWord.word2.Length);
                encourageText.text = myEncourageWord.word2[index];
                break;
            case 3:
                index = Random.Range(0, myEncourageWord.word3.Length);
                encourageText.text = myEncourageWord.word3[index];
                break;
            default:
                break;
        }
        encourageText.GetComponent<Animation>().Play();
        ApplicationModel.PlaySoundByName(SoundName.COMPLIMENT);
    }

    /// <summary>
    /// Counts this attempt for the level and reports it, unless in debug mode. Levels are 1-based
    /// and the list is 0-based, so level N uses entry N−1.
    /// </summary>
    private void StartStageEvent()
    {

        if (!ApplicationModel.debug)
        {
            if (ApplicationModel.currentLevel.levelId <= ApplicationModel.challengeTimesOfLevels.Count)
            {
                // Known level: increment its entry. With 5 entries and level 3, entry 2 goes up by
                // one.
                ApplicationModel.challengeTimesOfLevels[ApplicationModel.currentLevel.levelId - 1]++;
                StatisticsController.Instance.StartLevel(ApplicationModel.currentLevel.levelId, ApplicationModel.challengeTimesOfLevels[ApplicationModel.currentLevel.levelId - 1]);
            }
            else
            {
                // Level beyond the list: pad with 1s up to and including it. With 3 entries and
                // level 5, entries 3 and 4 are added as 1.
                for (int i = ApplicationModel.challengeTimesOfLevels.Count; i < ApplicationModel.currentLevel.levelId; i++)
                {
                    ApplicationModel.challengeTimesOfLevels.Add(1);
                }

                StatisticsController.Instance.StartLevel(ApplicationModel.currentLevel.levelId, ApplicationModel.challengeTimesOfLevels[ApplicationModel.currentLevel.levelId - 1]);
            }
            ApplicationModel.RestoreChallengeTimesOfLevels();
        }
    }

    /// <summary>
    /// Editor and test helper: forces a supplement round and gives the center a spin.
    /// </summary>
    public void SupplementBallOnEditor()
    {
        SupplementBallOnNoWaitBall();
        AddCenterTorque(600);
    }

    public void WinGame2StarsOnEditor()
    {
        // Sets the count to 40% of the start, which crosses the half-way mark and awards that star
        // if the count was above half.
        CurrentTotalNumOfBall = Mathf.FloorToInt(totalNumOfBallOnStart * 0.4f);
    }

    public void GetStarsOnEditor()
    {
        StarWhirlAnimaOnWin(3);
    }
    public void GetStarsOnEditor2()
    {
        GetStarAnima(2);
    }

    public void WinGame3StarsOnEditor()
    {
        // Raises GameFailEvent directly.
        GameFailEvent();
    }

    /// <summary>
    /// Slider handlers map a 0–1 slider to physics settings: inertia × 150, shot mass × 36, drag ×
    /// 3.2. Each one writes ApplicationModel.mycenterInertia, shows the value and calls
    /// ReMyCenterInertia.
    /// </summary>
    public void OnCenterInertiaChanged()
    {
        ApplicationModel.mycenterInertia._centerInertia = 150 * centerInertia.value;
        centerInertia.transform.GetChild(1).GetComponent<Text>().text = "中心惯量：" + centerInertia.value;
        ApplicationModel.ReMyCenterInertia();
    }


    public void OnShooterMChanged()
    {
        ApplicationModel.mycenterInertia._shooterScale = 36 * shooterScale.value;
        shooterScale.transform.GetChild(1).GetComponent<Text>().text = "子弹质量：" + shooterScale.value;
        ApplicationModel.ReMyCenterInertia();
    }

    public void OnAngelDragChanged()
    {
        center.GetComponent<Rigidbody2D>().angularDrag = 3.2f * angularDrag.value;
        ApplicationModel.mycenterInertia._angleDragingScale = 3.2f * angularDrag.value;
        angularDrag.transform.GetChild(1).GetComponent<Text>().text = "阻尼：" + angularDrag.value;
        ApplicationModel.ReMyCenterInertia();
    }

    void InitScrollBar()
    {
        // Inverse of the slider handlers: stored values are divided by the same 150, 36 and 3.2 to
        // set the sliders, and the stored drag is also applied to the center's Rigidbody2D.
        centerInertia.value = ApplicationModel.mycenterInertia._centerInertia / 150;
        shooterScale.value = ApplicationModel.mycenterInertia._shooterScale / 36;
        center.GetComponent<Rigidbody2D>().angularDrag = ApplicationModel.mycenterInertia._angleDragingScale;
        angularDrag.value = center.GetComponent<Rigidbody2D>().angularDrag / 3.2f;
        centerInertia.transform.GetChild(1).GetComponent<Text>().text = "中心惯量：" + centerInertia.value;
        shooterScale.transform.GetChild(1).GetComponent<Text>().text = "子弹质量：" + shooterScale.value;
        angularDrag.transform.GetChild(1).GetComponent<Text>().text = "阻尼：" + angularDrag.value;
    }

    #region functions of life cycle

    /// <summary>
    /// Resets per-attempt flags on enable. firstStarIsMoving starts true and is only cleared when
    /// the first star's flight ends.
    /// </summary>
    private void Init()
    {

        ApplicationModel.remindUserCannotNext = false;
        firstStarIsMoving = true;
        secondStarIsMoving = false;
        laserOn = false;
        laserOrNot = false;
        gameOver = false;
        firstHasFalled = false;
        if (ApplicationModel.currentLevel.levelId <= 22)
        {
            BG.sprite = Resources.Load<Sprite>("Image/BG/bg");
        }
        else
        {
            BG.sprite = Resources.Load<Sprite>("Image/BG/bg");
        }
        // Fixed world size of the background sprite.
        BG.size = new Vector2(17.4f, 31f);
    }

    /// <summary>
    /// Opening animation: the center grows to full size and spins over 4 s after 0.5 s, the shooter
    /// slides in, and shooting is only enabled when the growth tween completes.
    /// </summary>
    public void SceneAnimaOnStart()
    {
        // gameStar becomes true here, and refreshWaitBallPos will not unlock shooting before it
        // does.
        center.transform.DOScale(1, 4f).SetDelay(0.5f).SetEase(Ease.OutCubic).OnComplete(() => { shootLock = false; gameStar = true; });
        GameObject star = Stars.transform.Find("Star").gameObject;
        star.transform.DOScale(2.5f, 4).SetDelay(0.5f).SetEase(Ease.OutCubic);
        // FastBeyond360 keeps the full −940° turn, more than two and a half turns, instead of the
        // shortest path.
        center.transform.DORotate(new Vector3(0, 0, -940), 4, RotateMode.FastBeyond360).SetDelay(0.5f).SetEase(Ease.OutCubic);
        shootPoint.transform.DOMoveY(-10.5f, 0.8f).SetDelay(0.5f);
    }

    /// <summary>
    /// Hides the laser visuals, caches child objects by path, and lays out the win-star points.
    /// </summary>
    private void InitUI()
    {
        laserBG.SetActive(false);
        mask.SetActive(false);

        laserRing = shootPoint.GetChild(0).gameObject;
        Laser1 = arrawOrigin.transform.Find("Laser/Laser1").gameObject;
        Laser2 = arrawOrigin.transform.Find("Laser/Laser2").gameObject;
        Laser3 = arrawOrigin.transform.Find("Laser/Laser3").gameObject;
        Laser4 = arrawOrigin.transform.Find("Laser/Laser4").gameObject;
        _arraw = arrawOrigin.transform.Find("Arraw").gameObject;
        directionArraw = arrawOrigin.transform.Find("Arraw/DirectionArraw").gameObject;
        greenBar = progressBar.transform.Find("Blue").gameObject;
        for (int i = 0; i < starPosOnWin.Length; i++)
        {
            // i = 0 gives x = −4, i = 8 gives 0, i = 16 gives 4, all at y = 3.
            starPosOnWin[i].x = (-8 + i) * 0.5f;
            starPosOnWin[i].y = 3;
        }
    }
    #endregion

    public Vector3 getCenterPos()
    {
        return centerTrans.position;
    }

    #region function of star anima

    /// <summary>
    /// Flies an earned star from the progress bar to the star cluster. Index 1 is the half-way
    /// star, anything else the clear-board star; each uses a random curved LeanTween path and a
    /// star-fall burst.
    /// </summary>
    private void GetStarAnima(int index)
    {
        LTDescr starUp = new LTDescr();
        Transform _star0 = Stars.transform.Find("Star");
        Transform _star1 = Stars.transform.Find("Star1");
        Transform _star2 = Stars.transform.Find("Star2");
        Transform _starAndDot = Stars.transform.Find("StarAndDotOnStarFall");

        if (index == 1)
        {
            progressBarPos.Find("StillStar1").gameObject.SetActive(false);
            _star1.GetComponent<SpriteRenderer>().sortingOrder = 2;
            //1、fallep  2、center scale and up  2、point scale and move
            ShowStarFallAnima(5, _star1.position);

            _star0.DOLocalMoveY(-0.4f, 0.5f);
            _star0.DOScale(1.8f, 0.5f);
            _star1.DOScale(1.8f, 2);

            // Random.Range(1, 3) on ints yields 1 or 2, so the curve bulges right (2) or left (1)
            // with even odds.
            int moveDir = Random.Range(1, 3);
            if (moveDir % 2 == 0)
            {
                moveDir = 1;
            }
            else
            {
                moveDir = -1;
            }
            List<Vector3> path = new List<Vector3>();
            path.Add(_star1.position);
            path.Add(new Vector3(moveDir, 3, 0));
            // Middle waypoint: two thirds of the way toward the cluster, pushed 3 units to the
            // chosen side.
            path.Add(_star1.position + (Stars.transform.position - _star1.position) / 1.5f + Vector3.right * 3 * moveDir);
            path.Add(new Vector3(Stars.transform.position.x, Stars.transform.position.y + 0.4f, 0));

            _starAndDot.transform.position = _star1.transform.position;
            _starAndDot.GetComponent<ParticleSystem>().Play();

            // When the first star lands while the second is still flying, the first shifts left
            // and up so the second can settle beside it.
            starUp = LeanTween.move(_star1.gameObject, path.ToArray(), 2f).setOnComplete(() => { firstStarIsMoving = false; if (secondStarIsMoving) { _star1.DOScale(1.5f, 0.1f); _star1.DOLocalMoveY(0.3f, 0.1f); _star1.DOLocalMoveX(-0.3f, 0.1f); } }).setEase(LeanTweenType.easeOutCubic);
        }
        else
        {
            secondStarIsMoving = true;
            progressBarPos.Find("StillStar2").gameObject.SetActive(false);
            _star2.GetComponent<SpriteRenderer>().sortingOrder = 2;
            ShowStarFallAnima(7, _star2.position);

            _star0.DOScale(1.5f, 0.5f);
            _star0.DOLocalMoveY(-0.3f, 0.5f);
            _star2.DOScale(1.5f, 2);
            List<Vector3> path = new List<Vector3>();
            path.Add(_star2.position);

            // First star still flying: the second takes a fixed path to the upper right of the
            // cluster.
            if (firstStarIsMoving)
            {
                path.Add(new Vector3(-1, 4.5f, 0));
                path.Add(_star2.position + (Stars.transform.position - _star2.position) / 1.5f + Vector3.left * 2);
                path.Add(new Vector3(Stars.transform.position.x + 0.3f, Stars.transform.position.y + 0.3f, 0));
            }
            else
            {
                _star1.DOScale(1.5f, 0.5f);
                _star1.DOLocalMoveY(0.3f, 0.5f);
                // First star already landed: it moves aside and the second takes one of three
                // random paths, ending on the side the first vacated.
                int i = Random.Range(1, 4);
                switch (i)
                {
                    case 1:
                        _star1.DOLocalMoveX(-0.3f, 0.5f);
                        path.Add(new Vector3(1f, 3, 0));
                        path.Add(_star2.position + (Stars.transform.position - _star2.position) / 1.5f + Vector3.right * 6);
                        path.Add(new Vector3(Stars.transform.position.x + 0.3f, Stars.transform.position.y + 0.3f, 0));
                        break;
                    case 2:
                        _star1.DOLocalMoveX(0.3f, 0.5f);
                        path.Add(new Vector3(-1, 3, 0));
                        path.Add(_star2.position + (Stars.transform.position - _star2.position) / 1.5f + Vector3.left * 8);
                        path.Add(new Vector3(Stars.transform.position.x - 0.3f, Stars.transform.position.y + 0.3f, 0));
                        break;
                    case 3:
                        _star1.DOLocalMoveX(0.3f, 0.5f);
                        path.Add(new Vector3(-1, 1, 0));
                        path.Add(_star2.position + (Stars.transform.position - _star2.position) * 1.5f + Vector3.left * 10);
                        path.Add(new Vector3(Stars.transform.position.x - 0.3f, Stars.transform.position.y + 0.3f, 0));
                        break;
                    default:
                        break;
                }
            }

            _starAndDot.transform.position = _star2.transform.position;
            _starAndDot.GetComponent<ParticleSystem>().Play();

            LeanTween.move(_star2.gameObject, path.ToArray(), 2f).setOnComplete(() => { secondStarIsMoving = false; }).setEase(LeanTweenType.easeOutCubic);
        }
    }

    /// <summary>
    /// Spawns num copies of the star-fall effect at pos, each started by its BubblePopEffect.
    /// </summary>
    private void ShowStarFallAnima(int num, Vector2 pos)
    {
        for (int i = 0; i < num; i++)
        {
            GameObject obj = GameObject.Instantiate(effects.StarFallEffect);
            obj.transform.position = pos;
            obj.GetComponent<BubblePopEffect>().ShowStarFallEffect();
        }
    }

    /// <summary>
    /// Grows the win star to 60× scale while fading it to transparent over 0.5 s.
    /// </summary>
    void StarBiggerAndFadeAnima()
    {
        effects.StarToBiggerAndFadeOnWin.SetActive(true);
        effects.StarToBiggerAndFadeOnWin.transform.DOScale(60f, 0.5f);
        effects.StarToBiggerAndFadeOnWin.GetComponent<SpriteRenderer>().DOFade(0, 0.5f);
    }

    /// <summary>
    /// Alternative win animation that sends 1–3 stars in a widening zigzag along starPosOnWin.
    /// LeanTween reads each group of four points as one Bezier segment: start, end-side control,
    /// start-side control, end. With one star, only path is filled and path1 and path2 stay empty.
    /// </summary>
    private void StarWhirlAnimaOnWin(int count)
    {
        Transform _star0 = Stars.transform.Find("Star");
        Transform _star1;
        Transform _star2;
        // The star further left always becomes _star1, whichever child it is.
        if (Stars.transform.Find("Star1").position.x < Stars.transform.Find("Star2").position.x)
        {
            _star1 = Stars.transform.Find("Star1");
            _star2 = Stars.transform.Find("Star2");
        }
        else
        {
            _star1 = Stars.transform.Find("Star2");
            _star2 = Stars.transform.Find("Star1");
        }

        Vector3 down = new Vector3(0, -0.4f, 0);
        Vector3 up = new Vector3(0, 0.4f, 0);
        int slope = 1;
        List<Vector3> path = new List<Vector3>();
        List<Vector3> path1 = new List<Vector3>();
        List<Vector3> path2 = new List<Vector3>();
        //第一部分 移动至中心
        path.Add(_star0.position);
        // Segment 1: from the cluster to point 9. Each later segment hops across the middle
        // (9→6→11→4→13→2→15→0) with control offsets of slope × 0.4, and slope grows 1, 3, …, 15,
        // so the swings widen.
        path.Add(starPosOnWin[9] + down * slope);
        path.Add(_star0.position + down * slope);
        path.Add(starPosOnWin[9]);
        //第二部份
        slope = 3;
        path.Add(starPosOnWin[9]);
        path.Add(starPosOnWin[6] + up * slope);
        path.Add(starPosOnWin[9] + up * slope);
        path.Add(starPosOnWin[6]);
        //第三部份
        slope = 5;
        path.Add(starPosOnWin[6]);
        path.Add(starPosOnWin[11] + down * slope);
        path.Add(starPosOnWin[6] + down * slope);
        path.Add(starPosOnWin[11]);
        //第四部份
        slope = 7;
        path.Add(starPosOnWin[11]);
        path.Add(starPosOnWin[4] + up * slope);
        path.Add(starPosOnWin[11] + up * slope);
        path.Add(starPosOnWin[4]);
        //第五部份
        slope = 9;
        path.Add(starPosOnWin[4]);
        path.Add(starPosOnWin[13] + down * slope);
        path.Add(starPosOnWin[4] + down * slope);
        path.Add(starPosOnWin[13]);
        //第六部份
        slope = 11;
        path.Add(starPosOnWin[13]);
        path.Add(starPosOnWin[2] + up * slope);
        path.Add(starPosOnWin[13] + up * slope);
        path.Add(starPosOnWin[2]);
        //第七部份
        slope = 13;
        path.Add(starPosOnWin[2]);
        path.Add(starPosOnWin[15] + down * slope);
        path.Add(starPosOnWin[2] + down * slope);
        path.Add(starPosOnWin[15]);
        //第八部份
        slope = 15;
        path.Add(starPosOnWin[15]);
        path.Add(starPosOnWin[0] + up * slope);
        path.Add(starPosOnWin[15] + up * slope);
        path.Add(starPosOnWin[0]);
        // Count 1: the last segment ends directly above (0, 3), at a distance equal to point 16's
        // vector length, and its control point path[29] sits one unit to the right of that end.
        if (count == 1)
        {
            Vector3 unitV0ftPos1ToCenter = new Vector3(Mathf.Cos(90 * Mathf.Deg2Rad), Mathf.Sin(90 * Mathf.Deg2Rad), 0);
            path[31] = new Vector3(0, 3, 0) + unitV0ftPos1ToCenter * starPosOnWin[16].magnitude;
            path[29] = path[31] + new Vector3(Mathf.Cos(0), Mathf.Sin(0) * 2);
        }
        if (count == 2)
        {
            // Count 2: path1 mirrors path through (0, 3), because (0, 6) − p reflects p about that
            // point, and both paths end on rays 110° and 70° around (0, 3).
            path[2] = _star0.position + Vector3.right;
            foreach (var item in path)
            {
                path1.Add(new Vector3(0, 6, 0) - item);
            }
            Vector3 posOnWinToCenter = new Vector3(Mathf.Cos(110 * Mathf.Deg2Rad), Mathf.Sin(110 * Mathf.Deg2Rad), 0);
            Vector3 unitV0ftPos1ToCenter = new Vector3(Mathf.Cos(70 * Mathf.Deg2Rad), Mathf.Sin(70 * Mathf.Deg2Rad), 0);
            path[31] = new Vector3(0, 3, 0) + posOnWinToCenter * starPosOnWin[16].magnitude;
            path[29] = path[31] + new Vector3(Mathf.Cos(30 * Mathf.Deg2Rad), Mathf.Sin(30 * Mathf.Deg2Rad) * 4);

            Vector3 point = path1[31];
            // Adds a ninth segment to path1. Index 33 is stored as a direction and then turned
            // into an offset from the segment's end point.
            path1.Add(point);
            path1.Add(new Vector3(Mathf.Cos(-30 * Mathf.Deg2Rad), Mathf.Sin(-30 * Mathf.Deg2Rad), 0));
            path1.Add(point + new Vector3(Mathf.Cos(90 * Mathf.Deg2Rad), Mathf.Sin(90 * Mathf.Deg2Rad), 0));
            path1.Add(new Vector3(0, 3, 0) + unitV0ftPos1ToCenter * starPosOnWin[16].magnitude);
            path1[33] = path1[35] + path1[33];
        }
        //3 star count = 3
        else if (count == 3)
        {
            // Count 3: two extra lines of points rotated about (0, 3) by roughly ±120°. With point
            // 9 at x = 0.5, gap0 ≈ (−0.75, 0.433), so starPos0[9] = (0.5, 3) + gap0 ≈ (−0.25,
            // 3.43).
            Vector3[] starPos0 = (Vector3[])starPosOnWin.Clone();
            Vector3[] starPos1 = (Vector3[])starPosOnWin.Clone();

            Vector3 gap0 = new Vector3(-(starPosOnWin[9].x * (1 + Mathf.Cos(pi / 3))), starPosOnWin[9].x * Mathf.Sin(pi / 3), 0);
            Vector3 gap1 = new Vector3(-(starPosOnWin[9].x * (1 + Mathf.Cos(pi / 3))), -starPosOnWin[9].x * Mathf.Sin(pi / 3), 0);

            for (int i = 0; i < starPosOnWin.Length; i++)
            {
                starPos0[i] += (i - 8) * gap0;
                starPos1[i] += (i - 8) * gap1;
            }
            // path1 and path2 zigzag along the rotated lines and start from the actual star
            // positions.
            CreatStarPathOnWin(path1, starPos0, 1, _star2.position);
            CreatStarPathOnWin(path2, starPos1, -1, _star1.position);
            path1[0] = _star2.position;
            path2[0] = _star1.position;

            Vector3 posOnWinToCenter = new Vector3(Mathf.Cos(150 * Mathf.Deg2Rad), Mathf.Sin(150 * Mathf.Deg2Rad), 0);
            Vector3 unitV0ftPos1ToCenter = new Vector3(Mathf.Cos(30 * Mathf.Deg2Rad), Mathf.Sin(30 * Mathf.Deg2Rad), 0);
            Vector3 unitV0ftPos2ToCenter = new Vector3(Mathf.Cos(90 * Mathf.Deg2Rad), Mathf.Sin(90 * Mathf.Deg2Rad), 0);
            path[31] = new Vector3(0, 3, 0) + posOnWinToCenter * starPosOnWin[16].magnitude;
            path[29] = path[31] + new Vector3(Mathf.Cos(60 * Mathf.Deg2Rad), Mathf.Sin(60 * Mathf.Deg2Rad));

            Vector3 point = path1[31];
            path1.Add(point);
            path1.Add(new Vector3(Mathf.Cos(-60 * Mathf.Deg2Rad), Mathf.Sin(-60 * Mathf.Deg2Rad), 0));
            path1.Add(point + new Vector3(Mathf.Cos(60 * Mathf.Deg2Rad), Mathf.Sin(60 * Mathf.Deg2Rad), 0));
            path1.Add(new Vector3(0, 3, 0) + unitV0ftPos1ToCenter * starPosOnWin[16].magnitude);
            path1[33] = path1[35] + path1[33];


            // path2's last end is nudged 0.7 along 60° before its extra segment is added; index 33
            // again becomes an offset from the new end.
            path2[31] = path2[31] + new Vector3(Mathf.Cos(60 * Mathf.Deg2Rad), Mathf.Sin(60 * Mathf.Deg2Rad), 0) * 0.7f;
            Vector3 point1 = path2[31];
            path2.Add(point1);
            path2.Add(new Vector3(Mathf.Cos(0), Mathf.Sin(0), 0));
            path2.Add(point1 + new Vector3(Mathf.Cos(120 * Mathf.Deg2Rad), Mathf.Sin(120 * Mathf.Deg2Rad), 0));
            path2.Add(new Vector3(0, 3, 0) + unitV0ftPos2ToCenter * starPosOnWin[16].magnitude);
            path2[33] = path2[35] + path2[33];
        }
        // Only the center star's completion opens the win window.
        LeanTween.move(_star0.gameObject, path.ToArray(), 3).setEase(LeanTweenType.easeOutCubic).setOnComplete(() => { Debug.Log("star0 anima on win finished!!"); GameObject.Instantiate(effects.starAndDotOnWinEffect, _star0.transform); UIController.instance.ShowWins("WinWindow"); });
        LeanTween.scale(_star0.gameObject, new Vector3(4, 4, 0), 3).setEase(LeanTweenType.easeOutExpo);
        if (path1.Count != 0)
        {
            LeanTween.move(_star1.gameObject, path1.ToArray(), 3.3f).setEase(LeanTweenType.easeOutCubic).setOnComplete(() => { GameObject.Instantiate(effects.starAndDotOnWinEffect, _star1.transform); Debug.Log("star1 anima on win finished!!"); });
            LeanTween.scale(_star1.gameObject, new Vector3(4, 4, 0), 3.3f).setEase(LeanTweenType.easeOutExpo);

        }
        if (path2.Count != 0)
        {
            LeanTween.move(_star2.gameObject, path2.ToArray(), 3.3f).setEase(LeanTweenType.easeOutCubic).setOnComplete(() => { GameObject.Instantiate(effects.starAndDotOnWinEffect, _star2.transform); Debug.Log("star1 anima on win finished!!"); });
            LeanTween.scale(_star2.gameObject, new Vector3(4, 4, 0), 3.3f).setEase(LeanTweenType.easeOutExpo);
        }
    }


    /// <summary>
    /// Launches a win star upward with an ease-in over time, then enables its Animator, punches its
    /// scale and spawns the star effect. Only calls with showWinWindow open the window.
    /// </summary>
    private void StarAnimaBeforeStopOnWin(Transform star, float time, bool showWinWindow = false)
    {
        star.DOLocalMoveY(600, time).SetEase(Ease.InCubic).OnComplete(() =>
        {
            star.GetComponent<Animator>().enabled = true;
            star.DOPunchScale(new Vector3(1.1f, 1.1f, 0), 1, 1, 0);
            GameObject.Instantiate(effects.starAndDotOnWinEffect, star);
            if (showWinWindow == true)
            {
                UIController.instance.ShowWins("WinWindow");
            }
        });
        // The scale-up runs over totalTime − 1 = 4 s, so it finishes before the 5.3–5.7 s climb
        // ends.
        star.DOScale(4, totalTime - 1).SetEase(Ease.InSine);
    }

    /// <summary>
    /// Win animation actually used by WinGame: hides the play stars and spins 1, 2 or 3 prepared
    /// stars under starsOnWin. Each star's parent turns one way and the star itself turns the
    /// other, over totalTime.
    /// </summary>
    private void StarAnimaOnWin(int starCount)
    {
        Debug.Log("starAnimaOnWin...");
        Stars.SetActive(false);
        Vector3[] path1 = new Vector3[4];
        Vector3[] path2 = new Vector3[4];
        switch (starCount)
        {
            case 1:
                starsOnWin.GetChild(0).gameObject.SetActive(true);
                // Rotation targets are whole degrees of turn (1800 is five turns), and each custom
                // ease decides how fast they are covered.
                starsOnWin.GetChild(0).DOLocalRotate(new Vector3(0, 0, 1800), totalTime, RotateMode.FastBeyond360).SetEase(new EaseFunction(MyLinearEase0));
                starsOnWin.GetChild(0).GetChild(0).DOLocalRotate(new Vector3(0, 0, 1800), totalTime, RotateMode.FastBeyond360).SetEase(Ease.OutSine);
                StarAnimaBeforeStopOnWin(starsOnWin.GetChild(0).GetChild(0), 5.3f, true);
                break;
            case 2:
                starsOnWin.GetChild(1).gameObject.SetActive(true);
                starsOnWin.GetChild(1).DOLocalRotate(new Vector3(0, 0, 1820), totalTime, RotateMode.FastBeyond360).SetEase(new EaseFunction(MyLinearEase1));
                starsOnWin.GetChild(1).GetChild(0).DOLocalRotate(new Vector3(0, 0, -1800), totalTime, RotateMode.FastBeyond360).SetEase(new EaseFunction(MyLinearEase1));
                StarAnimaBeforeStopOnWin(starsOnWin.GetChild(1).GetChild(0), 5.3f, true);

                starsOnWin.GetChild(2).gameObject.SetActive(true);
                starsOnWin.GetChild(2).DOLocalRotate(new Vector3(0, 0, 2140), totalTime, RotateMode.FastBeyond360).SetEase(new EaseFunction(MyLinearEase2));
                starsOnWin.GetChild(2).GetChild(0).DOLocalRotate(new Vector3(0, 0, -2160), totalTime, RotateMode.FastBeyond360).SetEase(new EaseFunction(MyLinearEase2));
                StarAnimaBeforeStopOnWin(starsOnWin.GetChild(2).GetChild(0), 5.6f);
                break;
            case 3:
                starsOnWin.GetChild(3).gameObject.SetActive(true);
                starsOnWin.GetChild(4).gameObject.SetActive(true);
                starsOnWin.GetChild(5).gameObject.SetActive(true);
                starsOnWin.GetChild(3).DOLocalRotate(new Vector3(0, 0, 2190), totalTime, RotateMode.FastBeyond360).SetEase(new EaseFunction(MyLinearEase3));
                starsOnWin.GetChild(3).GetChild(0).DOLocalRotate(new Vector3(0, 0, -2160), totalTime, RotateMode.FastBeyond360).SetEase(new EaseFunction(MyLinearEase3));
                StarAnimaBeforeStopOnWin(starsOnWin.GetChild(3).GetChild(0), 5.3f);
                starsOnWin.GetChild(4).DOLocalRotate(new Vector3(0, 0, 2160), totalTime, RotateMode.FastBeyond360).SetEase(new EaseFunction(MyLinearEase4));
                starsOnWin.GetChild(4).GetChild(0).DOLocalRotate(new Vector3(0, 0, -2160), totalTime, RotateMode.FastBeyond360).SetEase(new EaseFunction(MyLinearEase4));
                StarAnimaBeforeStopOnWin(starsOnWin.GetChild(4).GetChild(0), 5.5f);
                starsOnWin.GetChild(5).DOLocalRotate(new Vector3(0, 0, 2130), totalTime, RotateMode.FastBeyond360).SetEase(new EaseFunction(MyLinearEase5));
                starsOnWin.GetChild(5).GetChild(0).DOLocalRotate(new Vector3(0, 0, -2160), totalTime, RotateMode.FastBeyond360).SetEase(new EaseFunction(MyLinearEase5));
                StarAnimaBeforeStopOnWin(starsOnWin.GetChild(5).GetChild(0), 5.7f, true);
                break;
            default:
                Debug.LogWarning("starsOnWin count should be 1,2,3,not " + starCount);
                break;
        }
    }

    //algorithm : (time / firstTime) * circle * 360 / total + ((totalTime - firstTime)/totalTime)*ax + 360 * circle * firstTime/totalTime =  x * 360 + ax

    public float MyLinearEase0(float time, float duration, float overshootOrAmplitude, float period)
    {
        // Two-phase ease. Up to firstTime it speeds up; at t = 2.5, 2.5 × 1 × 4/2.5 × 360/1800 =
        // 0.8, that is 1440° of 1800°. After that it eases from 0.8 to exactly 1 at t = 5, and
        // both phases give 0.8 where they meet.
        if (time <= firstTime)
        {
            return time * Mathf.Sin(time / firstTime * Mathf.PI * .5f) * circle / firstTime * 360 / 1800;
        }
        else
        {
            return (1f - circle * 360 / 1800f) * Mathf.Sin((time - firstTime) / (totalTime - firstTime) * Mathf.PI * .5f) + circle * 360 / 1800f;
        }
    }

    /// <summary>
    /// Same curve as MyLinearEase0 with another divisor. The divisor only sets where the first
    /// phase ends (here 1440/1820 ≈ 0.79); the second phase always reaches 1 at totalTime.
    /// </summary>
    public float MyLinearEase1(float time, float duration, float overshootOrAmplitude, float period)
    {
        if (time <= firstTime)
        {
            return time * Mathf.Sin(time / firstTime * Mathf.PI * .5f) * circle / firstTime * 360 / 1820;
        }
        else
        {
            return (1f - circle * 360 / 1820f) * Mathf.Sin((time - firstTime) / (totalTime - firstTime) * Mathf.PI * .5f) + circle * 360 / 1820f;
        }
    }

    public float MyLinearEase2(float time, float duration, float overshootOrAmplitude, float period)
    {
        if (time <= firstTime)
        {
            return time * Mathf.Sin(time / firstTime * Mathf.PI * .5f) * circle / firstTime * 360 / 1960;
        }
        else
        {
            return (1f - circle * 360 / 1960f) * Mathf.Sin((time - firstTime) / (totalTime - firstTime) * Mathf.PI * .5f) + circle * 360 / 1960f;
        }
    }

    public float MyLinearEase3(float time, float duration, float overshootOrAmplitude, float period)
    {
        if (time <= firstTime)
        {
            return time * Mathf.Sin(time / firstTime * Mathf.PI * .5f) * circle / firstTime * 360 / 1950;
        }
        else
        {
            return (1f - circle * 360 / 1950f) * Mathf.Sin((time - firstTime) / (totalTime - firstTime) * Mathf.PI * .5f) + circle * 360 / 1950f;
        }
    }

    public float MyLinearEase4(float time, float duration, float overshootOrAmplitude, float period)
    {
        if (time <= firstTime)
        {
            return time * Mathf.Sin(time / firstTime * Mathf.PI * .5f) * circle / firstTime * 360 / 2040;
        }
        else
        {
            return (1f - circle * 360 / 2040f) * Mathf.Sin((time - firstTime) / (totalTime - firstTime) * Mathf.PI * .5f) + circle * 360 / 2040f;
        }
    }

    public float MyLinearEase5(float time, float duration, float overshootOrAmplitude, float period)
    {
        if (time <= firstTime)
        {
            return time * Mathf.Sin(time / firstTime * Mathf.PI * .5f) * circle / firstTime * 360 / 2130;
        }
        else
        {
            return (1f - circle * 360 / 2130f) * Mathf.Sin((time - firstTime) / (totalTime - firstTime) * Mathf.PI * .5f) + circle * 360 / 2130f;
        }
    }

    /// <summary>
    /// Fills path with the same eight Bezier segments as StarWhirlAnimaOnWin, but along starPoint
    /// and with offsets tilted ±30°. num &gt; 0 and num ≤ 0 mirror the tilt, so the two extra stars
    /// swing in opposite senses.
    /// </summary>
    private void CreatStarPathOnWin(List<Vector3> path, Vector3[] starPoint, int num, Vector3 originPos)
    {
        Vector3 up = new Vector3();
        Vector3 down = new Vector3();
        if (num > 0)
        {
            up = new Vector3(Mathf.Cos(30 * Mathf.Deg2Rad), Mathf.Sin(30 * Mathf.Deg2Rad)) * 0.4f;
            down = new Vector3(Mathf.Cos(-150 * Mathf.Deg2Rad), Mathf.Sin(-150 * Mathf.Deg2Rad)) * 0.4f;
        }
        else
        {
            up = new Vector3(Mathf.Cos(150 * Mathf.Deg2Rad), Mathf.Sin(150 * Mathf.Deg2Rad)) * 0.4f;
            down = new Vector3(Mathf.Cos(-30 * Mathf.Deg2Rad), Mathf.Sin(-30 * Mathf.Deg2Rad)) * 0.4f;
        }

        int slope = 1;
        path.Add(originPos);
        path.Add(starPoint[9] + up * slope);
        path.Add(originPos + up * slope);
        path.Add(starPoint[9]);
        //第二部份
        slope = 3;
        path.Add(starPoint[9]);
        path.Add(starPoint[6] + down * slope);
        path.Add(starPoint[9] + down * slope);
        path.Add(starPoint[6]);
        //第三部份
        slope = 5;
        path.Add(starPoint[6]);
        path.Add(starPoint[11] + up * slope);
        path.Add(starPoint[6] + up * slope);
        path.Add(starPoint[11]);
        //第四部份
        slope = 7;
        path.Add(starPoint[11]);
        path.Add(starPoint[4] + down * slope);
        path.Add(starPoint[11] + down * slope);
        path.Add(starPoint[4]);
        //第五部份
        slope = 9;
        path.Add(starPoint[4]);
        path.Add(starPoint[13] + up * slope);
        path.Add(starPoint[4] + up * slope);
        path.Add(starPoint[13]);
        //第六部份
        slope = 11;
        path.Add(starPoint[13]);
        path.Add(starPoint[2] + down * slope);
        path.Add(starPoint[13] + down * slope);
        path.Add(starPoint[2]);
        //第七部份
        slope = 13;
        path.Add(starPoint[2]);
        path.Add(starPoint[15] + up * slope);
        path.Add(starPoint[2] + up * slope);
        path.Add(starPoint[15]);
        //第八部份
        slope = 15;
        path.Add(starPoint[15]);
        path.Add(starPoint[0] + down * slope);
        path.Add(starPoint[15] + down * slope);
        path.Add(starPoint[0]);
    }


    #endregion
    #region other functions

    /// <summary>
    /// Rescans the whole grid: counts cells with a positive type, rebuilds the inertia sum from
    /// zero, and marks each colour present. It never clears colours, which UpdateCurrentColorsArraw
    /// does, and it assigns the count through the property so stars and praise may fire.
    /// </summary>
    private void UpdateCurrentTotalNumOfBall()
    {
        int ballCount = 0;
        MomentOfInertia = 0;
        foreach (var temp in balldesc)
        {
            if (temp != null && temp.type > 0)
            {
                ballCount++;
                UpdateInertia(temp, true);
                if (currentColors[temp.type - 1] != temp.type)
                {
                    currentColors[temp.type - 1] = temp.type;
                }
            }
        }
        CurrentTotalNumOfBall = ballCount;
    }

    /// <summary>
    /// Adds or removes one ball's squared distance from the center, using its live local position,
    /// so it must run while the ball is still at its grid spot.
    /// </summary>
    private void UpdateInertia(BallDesc ball, bool toAdd)
    {
        float radis = ball.go.transform.localPosition.magnitude;
        if (toAdd)
        {
            MomentOfInertia += Mathf.Pow(radis, 2);
        }
        else
        {
            MomentOfInertia -= Mathf.Pow(radis, 2);
        }
    }

    /// <summary>
    /// Queue layout: each slot sits further left and smaller, down to 0.3 scale from slot 5 on.
    /// </summary>
    private void InitWaitBallPosAndScaleArraw()
    {
        waitBallPosAndScale[0] = new Vector2(0, 1);
        waitBallPosAndScale[1] = new Vector2(-1 * Ball_diamter, 0.8f);
        waitBallPosAndScale[2] = new Vector2(-1.8f * Ball_diamter, 0.63f);
        waitBallPosAndScale[3] = new Vector2(-2.43f * Ball_diamter, 0.49f);
        waitBallPosAndScale[4] = new Vector2(-2.92f * Ball_diamter, 0.38f);
        waitBallPosAndScale[5] = new Vector2(-3.3f * Ball_diamter, 0.3f);
        for (int i = 6; i < 20; i++)
        {
            // Past slot 5 each ball steps another 0.4 diameters left; slot 7 sits at −(3.3 + 0.8)
            // = −4.1 diameters.
            waitBallPosAndScale[i] = new Vector2((-3.3f - ((i - 5) * 0.4f)) * Ball_diamter, 0.3f);
        }
    }

    #endregion
    #region gameWin and fail

    /// <summary>
    /// Ends the level as won: fires GameWinEvent, logs it, shatters the center, flings any
    /// remaining balls, stores the best star count with a reward, plays the star animation and
    /// hides the shooter.
    /// </summary>
    public void WinGame()
    {
        GameWinEvent();
        LogEventOnWin();
        gameOver = true;
        centerTrans.GetComponent<SpriteRenderer>().DOFade(0, 0.2f);
        centerTrans.parent.Find("eff/ps").GetComponent<ParticleSystem>().Play();
        centerTrans.parent.Find("eff/StarAndDotOnGlassBrocken").GetComponent<ParticleSystem>().Play();
        // Remaining balls are only animated away and marked −1; the count itself is not changed
        // here.
        if (CurrentTotalNumOfBall > 0)
        {
            foreach (var tempBallDesc in balldesc)
            {
                if (tempBallDesc == null)
                {
                    continue;
                }
                if (tempBallDesc.type == -1 || tempBallDesc.go == null)
                {
                    continue;
                }
                Sequence seq = DOTween.Sequence();
                seq.Join(AnimaOnBallRemove(tempBallDesc.go));
                tempBallDesc.type = -1;
            }
        }

        // The level already has a stored record: reward only an improvement. Stored 1 and earned 3
        // passes 2 as the first argument to RewardOnWin.
        if (ApplicationModel.starNumOfLevels.Count > ApplicationModel.currentLevel.levelId - 1)
        {

            if (starCount == 3 && ApplicationModel.starNumOfLevels[ApplicationModel.currentLevel.levelId - 1] < 3)
            {

                // The second and third RewardOnWin arguments depend on whether GetItem for this
                // level id returns 1.
                int ItemCount = ApplicationModel.GetItem(ApplicationModel.currentLevel.levelId.ToString());
                if (ItemCount == 1)
                {
                    myUIController.RewardOnWin(3 - ApplicationModel.starNumOfLevels[ApplicationModel.currentLevel.levelId - 1], 1, 0);
                }
                else
                {
                    myUIController.RewardOnWin(3 - ApplicationModel.starNumOfLevels[ApplicationModel.currentLevel.levelId - 1], 0, 1);
                }

                ApplicationModel.starNumOfLevels[ApplicationModel.currentLevel.levelId - 1] = 3;
                ApplicationModel.ReStoreStarNumOfLevels();
            }
            else if (starCount == 2 && ApplicationModel.starNumOfLevels[ApplicationModel.currentLevel.levelId - 1] < 2)
            {
                myUIController.RewardOnWin(2 - ApplicationModel.starNumOfLevels[ApplicationModel.currentLevel.levelId - 1], 0, 0);
                ApplicationModel.starNumOfLevels[ApplicationModel.currentLevel.levelId - 1] = 2;
                ApplicationModel.ReStoreStarNumOfLevels();
            }
        }
        else
        {
            // First record for the level: append the star count. It lands at index levelId − 1
            // only when every earlier level already has an entry.
            ApplicationModel.starNumOfLevels.Add((int)starCount);
            if (starCount == 3)
            {
                int ItemCount = ApplicationModel.GetItem(ApplicationModel.currentLevel.levelId.ToString());
                if (ItemCount == 1)
                {
                    myUIController.RewardOnWin(3, 1, 0);
                }
                else
                {
                    myUIController.RewardOnWin(3, 0, 1);
                }
            }
            else if (starCount == 2)
            {
                myUIController.RewardOnWin(2, 0, 0);
            }
            ApplicationModel.ReStoreStarNumOfLevels();
        }

        // Any count other than 2 or 3 plays the one-star animation.
        if (starCount == 3)
        {
            StarBiggerAndFadeAnima();
            StarAnimaOnWin(3);
        }
        else if (starCount == 2)
        {
            StarBiggerAndFadeAnima();
            StarAnimaOnWin(2);
        }
        else
        {
            StarBiggerAndFadeAnima();
            StarAnimaOnWin(1);
        }
        ApplicationModel.PlaySoundByName(SoundName.GLASS_SHATTER);
        ApplicationModel.PlaySoundByName(SoundName.LEVEL_COMPLETED2);
        shootLock = true;
        shootPoint.transform.DOMoveY(-20f, 0.8f);
    }

    /// <summary>
    /// Ends the level as lost. The center is frozen so the board stops turning, the hit-wall effect
    /// is spawned on the given ball and destroyed after 10 s, and the shooter slides away.
    /// </summary>
    public void FailGame(GameObject ball)
    {
        GameFailEvent();
        GameObject effect = GameObject.Instantiate(effects.hitWallEffect, ball.transform);
        gameOver = true;
        shootLock = true;
        center.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
        ApplicationModel.PlaySoundByName(SoundName.GAMEOVER2);
        shootPoint.transform.DOMoveY(-20f, 0.8f);
        StartCoroutine(DelayToDestory(effect, 10f));
    }

    IEnumerator DelayToDestory(GameObject obj, float time)
    {
        yield return new WaitForSeconds(time);
        Destroy(obj);
    }

    #endregion

    #region functions of button

    public void BackToSelectPage()
    {
        UIController.instance.ChangeScene("SelectLevel");
    }


    /// <summary>
    /// Statistics helpers send the level id, seconds since Start, and this level's attempt count; a
    /// fail reports 0 stars.
    /// </summary>
    public void LogEventOnPause()
    {
        StatisticsController.Instance.PauseStage(ApplicationModel.currentLevel.levelId, Time.realtimeSinceStartup - levelStartTime, ApplicationModel.challengeTimesOfLevels[ApplicationModel.currentLevel.levelId - 1]);
    }

    public void LogEventOnWin()
    {
        StatisticsController.Instance.FinishStage(ApplicationModel.currentLevel.levelId, Time.realtimeSinceStartup - levelStartTime, starCount, shoot_ball_quantity, supplement_count, ApplicationModel.challengeTimesOfLevels[ApplicationModel.currentLevel.levelId - 1]);
    }

    public void LogEventOnFail()
    {
        StatisticsController.Instance.FinishStage(ApplicationModel.currentLevel.levelId, Time.realtimeSinceStartup - levelStartTime, 0, shoot_ball_quantity, supplement_count, ApplicationModel.challengeTimesOfLevels[ApplicationModel.currentLevel.levelId - 1]);
    }
    #endregion

    #region 功能函数
    /// <summary>
    /// Makes a ball under parent. Negative ids return null. Ids of 200 or more show the ice overlay
    /// and use id % 200, so 203 is an iced colour 3. A resulting colour of 0 means a random colour
    /// from ballTypes.
    /// </summary>
    private GameObject CreatWaitingBall(int colorIndex, Transform parent)
    {
        if (colorIndex < 0)
        {
            Debug.Log("colorIndex cannot be 0!");
            return null;
        }
        GameObject temp = Instantiate(ball, parent);

        if (colorIndex < 200)
        {
            if (colorIndex == 0)
            {
                int index = Random.Range(0, ballTypes.Length);
                temp.GetComponent<BallController>().ColorIndex = ballTypes[index];
            }
            else
            {
                temp.GetComponent<BallController>().ColorIndex = colorIndex;
            }
        }
        else
        {
            temp.transform.Find("ice").gameObject.SetActive(true);
            int colorIndex1 = colorIndex % 200;
            if (colorIndex1 == 0)
            {
                int index = Random.Range(0, ballTypes.Length);
                temp.GetComponent<BallController>().ColorIndex = ballTypes[index];
            }
            else
            {
                temp.GetComponent<BallController>().ColorIndex = colorIndex1;
            }
        }

        return temp;
    }

    /// <summary>
    /// Picks a random colour still on the grid by drawing random entries and discarding non-colours
    /// until a value between 1 and 99 turns up. Example: if only entries 0 and 2 hold 1 and 3, it
    /// returns 1 or 3.
    /// </summary>
    private int GetRandomColorFromCurrentColors()
    {
        List<int> tempList = new List<int>();
        tempList.AddRange(currentColors);
        while (tempList.Count > 0)
        {
            int index = Random.Range(0, tempList.Count);

            if (tempList[index] > 0 && tempList[index] < 100)
            {
                return tempList[index];
            }
            else
            {
                tempList.RemoveAt(index);
            }
        }
        // No colour left: 0 is returned, and CreatWaitingBall turns that into a random level
        // colour.
        Debug.LogWarning("currentColors is null!");
        return 0;
    }

    /// <summary>
    /// Slides every queued ball to its slot over 0.2 s, then, after 0.25 s and only if play has
    /// started and not ended, re-enables shooting and shows the laser ring in laser mode.
    /// </summary>
    IEnumerator refreshWaitBallPos()
    {
        Debug.Log("refreshWaitBallPos...");
        int temp = 0;
        foreach (var item in waitingList)
        {
            item.transform.DOScale(new Vector3(waitBallPosAndScale[temp].y, waitBallPosAndScale[temp].y), 0.2f);
            item.transform.DOLocalMove(new Vector3(waitBallPosAndScale[temp].x, 0, 0), 0.2f);
            temp++;
        }
        yield return new WaitForSeconds(0.25f);
        if (!gameOver && gameStar)
        {
            shootLock = false;
            if (laserOrNot)
            {
                laserRing.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Adds cnt balls to the queue. With cnt ≤ 0 it resets the batch size to startCnt and fetches
    /// that many. Example with startCnt 5: batches of 5, 4, 3, 2, 1, then 5 again.
    /// </summary>
    private void fectchBalls(int cnt)
    {
        if (cnt > 0)
        {
            for (int i = 0; i < cnt; i++)
            {
                int colorIndex;
                // Levels 1 and 2 use preset colours for the first six balls; level 2 only on its
                // first fetch.
                if (ApplicationModel.currentLevel.levelId == 1 && i < waitBallForLevel1.Length)
                {
                    colorIndex = waitBallForLevel1[i];
                }
                else if (ApplicationModel.currentLevel.levelId == 2 && i < waitBallForLevel2.Length && firstFecthBallInLevel2)
                {
                    colorIndex = waitBallForLevel2[i];
                }
                else
                {
                    colorIndex = GetRandomColorFromCurrentColors();
                }
                GameObject temp = CreatWaitingBall(colorIndex, shootPoint);

                WaitBallState(temp);
                temp.GetComponent<ShootBall>().type = colorIndex;
                waitingList.Add(temp);
            }
            // Decremented once per batch, not per ball, so the next refill is one smaller.
            firstFecthBallInLevel2 = false;
            startWaitBallCut--;
        }
        else
        {
            startWaitBallCut = ApplicationModel.currentLevel.startCnt;
            fectchBalls(startWaitBallCut);
        }
        StartCoroutine(refreshWaitBallPos());

    }

    /// <summary>
    /// Puts a ball of the given colour back at the front of the queue, rising into slot 0 from
    /// below.
    /// </summary>
    public void AddBallOnBallHitWall4(int colorType)
    {
        GameObject temp = CreatWaitBallToReplace(0, colorType);
        temp.transform.DOScale(waitBallPosAndScale[0].y, 0.2f);
        temp.transform.DOLocalMove(Vector3.zero, 0.2f);
        waitingList.Insert(0, temp);
    }

    /// <summary>
    /// 增加一个等待中的弹球
    /// </summary>
    /// <param name="pos">增加的位置</param>
    /// <param name="colorType">增加弹球的颜色 为0时为随机</param>
    /// <returns>返回被增加的弹球</returns>
    private GameObject CreatWaitBallToReplace(int pos, int colorType)
    {
        // Creates a queue ball for slot pos: colour 0 means random from the grid, negative falls
        // back to colour 1. It starts 200 units below its slot so a tween can raise it.
        Debug.Log("gameController.CreatWaitBallToReplace...");
        int tempcolorType;
        if (colorType == 0)
        {
            tempcolorType = GetRandomColorFromCurrentColors();
        }
        else if (colorType > 0)
        {
            tempcolorType = colorType;
        }
        else
        {
            tempcolorType = 1;
            Debug.LogWarning("colorType 为无效值！");
        }
        GameObject temp = CreatWaitingBall(tempcolorType, shootPoint);
        temp.transform.localPosition = new Vector2(waitBallPosAndScale[pos].x, -10*20);
        WaitBallState(temp);
        temp.GetComponent<ShootBall>().type = tempcolorType;
        return temp;
    }

    /// <summary>
    /// Waits sec seconds, then fetches cnt balls, so the refill follows the removal animations.
    /// </summary>
    private IEnumerator waitToCreateBalls(int cnt, float sec)
    {
        Debug.Log("waitToCreateBalls...");
        yield return new WaitForSeconds(sec);
        fectchBalls(cnt);
    }

    /// <summary>
    /// 射入球体
    /// </summary>
	/// <param name="originBall">被击中的球体</param>
    /// <param name="insertBall">被插入的球体</param>
    /// <param name="dir">插入的方向</param>
    /// <returns>成功或不成功</returns>
    public bool insertBall(GameObject originBall, GameObject insertBall, DIRECTION dir)
    {
        // Attaches a fired ball to the grid next to originBall, in the dir neighbour cell, and
        // returns false only when originBall is not in the grid.
        Debug.Log("insert ball...");
        BallDesc desc = getBallDescFromGo(originBall);
        if (desc == null)
        {
            Debug.LogError(" desc is null !!! return false");
            return false;
        }
        else
        {
            int originRow = desc.row;
            int originCol = desc.col;
            // Row parity is relative to centerLine. For negative odd offsets C# gives −1 from % 2,
            // which is still not 0, so odd rows are classed correctly.
            int bType = originRow - centerLine;
            float tempCell = 0;

            int row = 0;
            int col = 0;

            // Even rows shift neighbours above and below by half a cell to the right, odd rows to
            // the left. On an even row, column 10's top-left is column 10 and top-right column 11;
            // on an odd row they are 9 and 10.
            if (bType % 2 == 0)
            {//even
                tempCell = originCol + 0.5f;
            }
            else
            {
                tempCell = originCol - 0.5f;
            }

            switch (dir)
            {
                case DIRECTION.LEFT:
                    row = originRow;
                    col = originCol - 1;
                    break;
                case DIRECTION.RIGHT:
                    row = originRow;
                    col = originCol + 1;
                    break;
                case DIRECTION.TOPLEFT:
                    row = originRow + 1;
                    col = Mathf.FloorToInt(tempCell);
                    break;
                case DIRECTION.TOPRIGHT:
                    row = originRow + 1;
                    col = Mathf.CeilToInt(tempCell);
                    break;
                case DIRECTION.BOTTOMLEFT:
                    row = originRow - 1;
                    col = Mathf.FloorToInt(tempCell);
                    break;
                case DIRECTION.BOTTOMRIGHT:
                    row = originRow - 1;
                    col = Mathf.CeilToInt(tempCell);
                    break;
                default:
                    break;
            }

            BallDesc tempDesc = new BallDesc();

            // The grid type comes from ShootBall.type as set when the ball was queued, not from
            // its BallController colour.
            int temp = insertBall.GetComponent<ShootBall>().type;
            tempDesc.type = temp;
            tempDesc.row = row;
            tempDesc.col = col;
            tempDesc.go = insertBall;
            insertPos = new Vector2(row, col);
            List<BallDesc> removeList = new List<BallDesc>();

            // Same-colour search: the new descriptor starts both the queue and the result list.
            waitToCheck.Enqueue(tempDesc);
            removeList.Add(tempDesc);
            FindAndMarkRemoveBall(temp, removeList);
            // Stored only after the search, so the search cannot meet the new ball again through
            // the grid and list it twice.
            balldesc[row, col] = tempDesc;
            Vector3 targetPos = getLocalPosFromColAndRow(col, row);
            // Turns the shot into a grid ball: stopped, kinematic, collider on, layer 9 and a
            // CenterBallController, with ShootBall removed so it no longer acts as a projectile.
            insertBall.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            insertBall.GetComponent<Rigidbody2D>().isKinematic = true;
            insertBall.GetComponent<CircleCollider2D>().enabled = true;
            insertBall.layer = 9;
            insertBall.AddComponent<CenterBallController>();
            Destroy(insertBall.GetComponent<ShootBall>());
            insertBall.transform.localPosition = targetPos;

            Vector3 origionPos = getLocalPosFromColAndRow(originCol, originRow);
            Vector3 _dir = (targetPos - origionPos).normalized;
            // The short punch goes from the hit ball toward the new cell, as a small bump on
            // impact.
            insertBall.transform.DOPunchPosition(_dir * 0.2f, 0.06f, 10, 1, false);

            insertBall.tag = "ball";

            // Checked before any popping; balls removed later are taken off the list by the
            // removal code.
            UpdateDangerousAnglesOnInsert(targetPos, insertBall);

            // With three or more matching balls, they pop and the connection check follows.
            // Otherwise the ball stays, the count and inertia grow, and the queue is refilled with
            // a supplement round if it is empty.
            if (doRemoveBall(removeList))
            {
                removeUnConnectedBalls();
            }
            else
            {
                CurrentTotalNumOfBall++;
                UpdateInertia(tempDesc, true);
                if (!laserOn)
                {
                    ApplicationModel.PlaySoundByName(SoundName.THUMP2);
                }
                if (waitingList.Count == 0)
                {
                    fectchBalls(startWaitBallCut);
                    SupplementBallOnNoWaitBall();
                }
                else
                {
                    StartCoroutine(refreshWaitBallPos());
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Like insertBall, but for a supplement ball. It takes its colour from BallController, counts
    /// it straight away and never pops or refills.
    /// </summary>
    public void SupplementBall(GameObject originBall, GameObject insertBall, DIRECTION dir)
    {
        BallDesc desc = getBallDescFromGo(originBall);
        if (desc == null)
        {
            Debug.LogError(" desc is null !!! return false");
            return;
        }
        else
        {
            int originRow = desc.row;
            int originCol = desc.col;
            int bType = originRow - centerLine;
            float tempCell = 0;

            int row = 0;
            int col = 0;

            if (bType % 2 == 0)
            {//even
                tempCell = originCol + 0.5f;
            }
            else
            {
                tempCell = originCol - 0.5f;
            }

            switch (dir)
            {
                case DIRECTION.LEFT:
                    row = originRow;
                    col = originCol - 1;
                    break;
                case DIRECTION.RIGHT:
                    row = originRow;
                    col = originCol + 1;
                    break;
                case DIRECTION.TOPLEFT:
                    row = originRow + 1;
                    col = Mathf.FloorToInt(tempCell);
                    break;
                case DIRECTION.TOPRIGHT:
                    row = originRow + 1;
                    col = Mathf.CeilToInt(tempCell);
                    break;
                case DIRECTION.BOTTOMLEFT:
                    row = originRow - 1;
                    col = Mathf.FloorToInt(tempCell);
                    break;
                case DIRECTION.BOTTOMRIGHT:
                    row = originRow - 1;
                    col = Mathf.CeilToInt(tempCell);
                    break;
                default:
                    break;
            }

            BallDesc tempDesc = new BallDesc();
            int temp = insertBall.GetComponent<BallController>().ColorIndex;
            tempDesc.type = temp;
            tempDesc.row = row;
            tempDesc.col = col;
            tempDesc.go = insertBall;
            insertPos = new Vector2(row, col);
            CurrentTotalNumOfBall++;
            UpdateInertia(tempDesc, true);

            balldesc[row, col] = tempDesc;
            Vector3 targetPos = getLocalPosFromColAndRow(col, row);
            insertBall.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            insertBall.GetComponent<Rigidbody2D>().isKinematic = true;
            insertBall.GetComponent<CircleCollider2D>().enabled = true;
            insertBall.AddComponent<CenterBallController>();
            insertBall.layer = 9;
            Destroy(insertBall.GetComponent<SupplementBall>());
            insertBall.transform.localPosition = targetPos;

            Vector3 origionPos = getLocalPosFromColAndRow(originCol, originRow);
            Vector3 _dir = (targetPos - origionPos).normalized;
            insertBall.transform.DOPunchPosition(_dir * 0.2f, 0.06f, 10, 1, false);

            insertBall.tag = "ball";
            UpdateDangerousAnglesOnInsert(targetPos, insertBall);
        }
    }

    /// <summary>
    /// Places a supplement ball at grid cell (pos.x = column, pos.y = row) and punches it outward
    /// from the center.
    /// </summary>
    public void SupplementBallToDiamond(GameObject ball, Vector2 pos)
    {
        Vector2 targetPos = getLocalPosFromColAndRow((int)pos.x, (int)pos.y);


        BallDesc tempDesc = new BallDesc();
        int temp = ball.GetComponent<BallController>().ColorIndex;
        tempDesc.type = temp;
        tempDesc.row = (int)pos.y;
        tempDesc.col = (int)pos.x;
        tempDesc.go = ball;
        insertPos = new Vector2((int)pos.x, (int)pos.y);
        CurrentTotalNumOfBall++;
        UpdateInertia(tempDesc, true);

        balldesc[(int)pos.y, (int)pos.x] = tempDesc;
        ball.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        ball.GetComponent<Rigidbody2D>().isKinematic = true;
        ball.GetComponent<CircleCollider2D>().enabled = true;
        ball.layer = 9;
        ball.AddComponent<CenterBallController>();
        Destroy(ball.GetComponent<SupplementBall>());
        ball.transform.localPosition = targetPos;

        // The punch direction is the cell's own direction from the center, since there is no hit
        // ball to push from.
        Vector3 _dir = ((Vector3)targetPos).normalized;
        ball.transform.DOPunchPosition(_dir * 0.2f, 0.06f, 10, 1, false);

        ball.tag = "ball";
    }

    /// <summary>
    /// Records the rotation windows in which this ball's outer edge would reach a wall. A ball at
    /// distance r, with a wall at distance w &lt; r, crosses that wall when it lies within
    /// acos(w/r) of the wall's direction; warningAngle widens the window on each side.
    /// </summary>
    private void UpdateDangerousAnglesOnInsert(Vector2 pos, GameObject dangerousBall)
    {
        float distance = pos.magnitude;
        // Uses the ball's outer edge: center distance plus half a diameter.
        distance += Ball_diamter * 0.5f;
        float tempAngle;
        int dangerous = 0;

        DangerousAngle da = new DangerousAngle();
        da.dangerousBall = dangerousBall;
        Vector2 tempWarningAngle;
        if (distance > _wallDistance.top)
        {
            // Example: top = 8 and edge distance 10 give acos(0.8) ≈ 36.87°, rounded up to 37;
            // with warningAngle 5 the window is 48°–132°.
            tempAngle = Mathf.CeilToInt(Mathf.Acos(_wallDistance.top / distance) * Mathf.Rad2Deg);
            tempWarningAngle = new Vector2(90 - warningAngle - tempAngle, 90 + warningAngle + tempAngle);
            da.dangerousAngles[0] = tempWarningAngle;
            dangerous++;
        }
        if (distance > _wallDistance.left)
        {
            tempAngle = Mathf.CeilToInt(Mathf.Acos(_wallDistance.left / distance) * Mathf.Rad2Deg);
            // Side walls use the left distance for both. Window 1 surrounds 0° and wraps past 360;
            // with left = 6, edge 10 and warning 5 it is 301°–59°, and window 2 is 121°–239°.
            tempWarningAngle = new Vector2(360 - warningAngle - tempAngle, tempAngle + warningAngle);
            da.dangerousAngles[1] = tempWarningAngle;
            tempWarningAngle = new Vector2(180 - warningAngle - tempAngle, 180 + warningAngle + tempAngle);
            da.dangerousAngles[2] = tempWarningAngle;
            dangerous++;
        }
        if (distance > _wallDistance.Buttom)
        {
            tempAngle = Mathf.CeilToInt(Mathf.Acos(_wallDistance.Buttom / distance) * Mathf.Rad2Deg);
            tempWarningAngle = new Vector2(270 - warningAngle - tempAngle, 270 + warningAngle + tempAngle);
            da.dangerousAngles[3] = tempWarningAngle;
            dangerous++;
        }
        if (dangerous > 0)
        {
            Debug.LogWarning("Add a dangerous ball!!");

            // The ball's own angle from +x is stored in 0–360 so Update can add the center's
            // rotation to it.
            da.localAngle = Vector2.SignedAngle(Vector2.right, pos);
            Debug.Log("insert localAngle : " + Vector2.SignedAngle(Vector2.right, pos) + " pos :" + pos);
            if (da.localAngle < 0)
            {
                da.localAngle += 360;
            }
            _dangerousAngles.Add(da);
        }
    }

    /// <summary>
    /// Removes the first entry for this ball, if any, so its warning is no longer updated.
    /// </summary>
    private void UpdateDangerousBallListOnDestory(GameObject ballDestoryed)
    {
        if (_dangerousAngles.Count != 0)
        {
            for (int i = 0; i < _dangerousAngles.Count; i++)
            {
                if (ballDestoryed == _dangerousAngles[i].dangerousBall)
                {
                    _dangerousAngles.RemoveAt(i);
                    Debug.Log("remove a dangerous ball!!");
                    return;
                }
            }
        }
    }

    /// <summary>
    /// For each dangerous ball, adds the center's z rotation to its own angle, reduces the result
    /// to 0–360, and flags the ball while it lies inside any window. Example: rotation 300 plus own
    /// angle 100 gives 40, which is inside window 1 of 301°–59°.
    /// </summary>
    private void ShowWarningOrNotOnRotation()
    {
        float tempAngle;
        BallController tempBallController;
        foreach (var item in _dangerousAngles)
        {
            tempAngle = centerCurrentAngle;
            tempBallController = item.dangerousBall.GetComponent<BallController>();
            tempAngle += item.localAngle;

            if (tempAngle < 0)
            {
                tempAngle = Mathf.CeilToInt(tempAngle / 360) * 360 + tempAngle;
            }
            else
            {
                tempAngle = tempAngle % 360;
            }

            for (int i = 0; i < item.dangerousAngles.Length; i++)
            {
                //特殊情况，左墙区域
                if (i == 1)
                {
                    // Window 1 wraps through 0°, so being above its start or below its end both
                    // count.
                    if (tempAngle >= item.dangerousAngles[i].x || tempAngle <= item.dangerousAngles[i].y)
                    {
                        tempBallController.Dangerous = true;
                        break;
                    }
                }
                else
                {
                    if (tempAngle >= item.dangerousAngles[i].x && tempAngle <= item.dangerousAngles[i].y)
                    {
                        tempBallController.Dangerous = true;
                        break;
                    }
                }
                // Reached only when no window matched, because a match breaks out early; only then
                // is the flag cleared.
                if (i == item.dangerousAngles.Length - 1 && tempBallController.Dangerous)
                {
                    tempBallController.Dangerous = false;
                }
            }
        }
    }

    /// <summary>
    /// Plays the two launch sounds 0.1 s apart.
    /// </summary>
    IEnumerator SupplementBallSound()
    {
        ApplicationModel.PlaySoundByName(SoundName.SHOOT);
        yield return new WaitForSeconds(0.1f);
        ApplicationModel.PlaySoundByName(SoundName.SHOOTOGG);
    }

    /// <summary>
    /// Refills the board when the queue runs out: suppCnt balls are placed at random angles 15
    /// units from the center and fired inward. An angle is re-picked while its first hit lies too
    /// far out, and the round stops early when angles run out.
    /// </summary>
    private void SupplementBallOnNoWaitBall()
    {
        Debug.Log("supplementBall.suppCnt...");
        InitSupplementAnglesOnSupplement();
        StartCoroutine(SupplementBallSound());
        for (int i = 0; i < suppCnt; i++)
        {
            int tempColorType = GetRandomColorFromCurrentColors();
            GameObject supplement = CreatWaitingBall(tempColorType, centerTrans);
            if (supplementBallAngles.Count > 0)
            {
                // Each ball takes an angle not yet used this round.
                supplement.transform.localPosition = GetRandomUnitVector2FromSupplementAngles() * 15;
            }
            else
            {
                Destroy(supplement);
                Debug.LogWarning("no pos to supplement!!");
                break;
            }
            RaycastHit2D ray;

            Vector2 dirToCenter = -(supplement.transform.position - centerTrans.position).normalized;
            float tempAngle1 = Vector2.SignedAngle(Vector2.right, -dirToCenter);
            if (tempAngle1 < 0)
            {
                tempAngle1 += 360;
            }
            // Folds the launch direction into 0–45° from the nearest axis: 200° gives 20°, 130°
            // gives 40°, 60° gives 30°. The loop below compares hits with 7/cos of this angle, the
            // distance to the edge of a square of half-width 7 in that direction.
            tempAngle1 = tempAngle1 % 90;
            if (tempAngle1 % 90 > 45)
            {
                tempAngle1 = 90 - tempAngle1;
            }
            tempAngle1 = (tempAngle1 % 45) * Mathf.Deg2Rad;

            Vector2 start = supplement.transform.position;
            //和收集的弹球的体积进行捕捉，防止把球捕捉在进去
            Vector2 size = Vector2.one * Instance.Ball_diamter * 2;
            CapsuleDirection2D dir = CapsuleDirection2D.Vertical;
            LayerMask mask = LayerMask.GetMask("CenterBall");
            // Cast a capsule twice a ball wide toward the center, against the CenterBall layer
            // only, to find the first grid object this ball would meet.
            ray = Physics2D.CapsuleCast(start, size, dir, 0, dirToCenter, Mathf.Infinity, mask);
            Debug.DrawRay(start, dirToCenter, Color.red, 100);
            //保证供应球到菱形中的pos离中心不能太近
            while (ray.collider.transform.localPosition.magnitude > 7 / Mathf.Cos(tempAngle1) && SupplementBallOnDiamondTooClose(indexInSupplementBallAngles, ray.collider.gameObject.tag))
            {
                // The loop re-picks while the first hit lies farther out than the square's edge
                // and SupplementBallOnDiamondTooClose returns true; running out of angles destroys
                // the ball and leaves supplement null.
                if (supplementBallAngles.Count > 0)
                {
                    supplement.transform.localPosition = GetRandomUnitVector2FromSupplementAngles() * 15;
                }
                else
                {
                    Destroy(supplement);
                    supplement = null;
                    Debug.LogWarning("no pos to supplement!!");
                    break;
                }
                dirToCenter = -(supplement.transform.position - centerTrans.position).normalized;
                tempAngle1 = Vector2.SignedAngle(Vector2.right, -dirToCenter);
                if (tempAngle1 < 0)
                {
                    tempAngle1 += 360;
                }
                tempAngle1 = tempAngle1 % 90;
                if (tempAngle1 % 90 > 45)
                {
                    tempAngle1 = 90 - tempAngle1;
                }
                tempAngle1 = (tempAngle1 % 45) * Mathf.Deg2Rad;
                Vector2 start1 = supplement.transform.position;
                ray = Physics2D.CapsuleCast(start1, size, dir, 0, dirToCenter, Mathf.Infinity, mask);
            }
            // Balls that found no angle are skipped; the rest of the round continues.
            if (supplement == null)
            {
                Debug.LogWarning("supplement ball failed,without pos!!");
                continue;
            }
            // Launch speed toward the center is 30 scaled by 0.8–1.2, so balls of one round arrive
            // at slightly different times.
            supplement.GetComponent<Rigidbody2D>().velocity = dirToCenter * 30 * Random.Range(0.8f, 1.2f);
            supplement.AddComponent<SupplementBall>();

            // Remembers which angle index led to a diamond, for the spacing check on later picks.
            if (ray.collider.gameObject.CompareTag("diamond") && indexInSupplementBallAngles >= 0)
            {
                anglesOfSupplementToDiamond.Add(indexInSupplementBallAngles);
            }

        }
        // Counted once per round, not per ball; shooting reopens 0.2 s later.
        supplement_count++;
        StartCoroutine(UnlockShoot(0.2f));
    }

    /// <summary>
    /// Builds 20 angles 18° apart from a random start, wrapped into 0–359, for example 350, 8, 26,
    /// and so on.
    /// </summary>
    private void InitSupplementAnglesOnSupplement()
    {
        supplementBallAngles = new List<int>();
        anglesOfSupplementToDiamond = new List<int>();
        indexInSupplementBallAngles = -1;
        supplementBallAngles.Add(Random.Range(0, 360));
        for (int i = 1; i < 20; i++)
        {
            supplementBallAngles.Add(supplementBallAngles[0] + 18 * i);
            if (supplementBallAngles[i] >= 360)
            {
                supplementBallAngles[i] = supplementBallAngles[i] % 360;
            }

        }
        Debug.Log("intiSupplementAngles.count : " + supplementBallAngles.Count);
    }

    /// <summary>
    /// Pops a random angle and returns (sin, cos), so 0° points up and 90° points right, with
    /// angles measured clockwise from +y.
    /// </summary>
    private Vector2 GetRandomUnitVector2FromSupplementAngles()
    {
        Vector2 result;
        int index = Random.Range(0, supplementBallAngles.Count);
        indexInSupplementBallAngles = index;
        float tempAngle = supplementBallAngles[index] * Mathf.Deg2Rad;
        result = new Vector2(Mathf.Sin(tempAngle), Mathf.Cos(tempAngle));
        supplementBallAngles.RemoveAt(index);
        return result;
    }

    /// <summary>
    /// 过近时返回false
    /// </summary>
    /// <param name="curretIndex"></param>
    /// <param name="tag"></param>
    /// <returns></returns>
    private bool SupplementBallOnDiamondTooClose(int curretIndex, string tag)
    {
        // Returns false when the hit is tagged diamond and the current pick's index is within one
        // of a pick that already led to a diamond; otherwise true. Indexes are positions in the
        // shrinking angle list, not angles.
        if (tag == "diamond" && anglesOfSupplementToDiamond.Count > 0)
        {
            foreach (var item in anglesOfSupplementToDiamond)
            {
                if (Mathf.Abs(curretIndex - item) <= 1)
                {
                    Debug.Log("add ball to diamond too close!");
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// True when a cell's outer distance (center distance plus 0.5) passes the resurrection
    /// threshold from Start, that is, cells more than 7 diameters from the middle.
    /// </summary>
    private bool CheckDangerourPosOnResurrection(int col, int row)
    {
        if (((Vector2)getLocalPosFromColAndRow(col, row)).magnitude + 0.5f > dangerousDisOnResurection)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Second chance after a loss, if an item is left or in debug mode. The center may turn but not
    /// move; it gets a reverse spin, and every ball beyond 7 diameters is flung off. Play, the mask
    /// and shooting come back when the removal sequence completes, with shooting reopened 4 s after
    /// that.
    /// </summary>
    public void OnResurection()
    {
        if (ApplicationModel.itemCount.resurectionCount > 0 || ApplicationModel.debug)
        {
            Debug.Log("Resurection...");
            shootPoint.transform.DOMoveY(-10.5f, 0.8f);
            canvasAspect.transform.Find("GameObject").GetComponent<UIController>().BannerAnima(true);
            center.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePosition;
            resurecting = true;
            mask.SetActive(true);
            AddCenterTorque(-500);
            ApplicationModel.PlaySoundByName(SoundName.SPIN2);
            GameObject whirl = center.transform.Find("Whirl").gameObject;
            whirl.SetActive(true);
            whirl.GetComponent<SpriteRenderer>().DOFade(0, 2f).OnComplete(() => { whirl.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1); whirl.SetActive(false); });
            List<BallDesc> ballsToRemove = new List<BallDesc>();
            // Reads type without a null check; this depends on newSetUp having put an object in
            // every cell.
            foreach (var temp in balldesc)
            {
                if (temp.type > 0)
                {
                    if (CheckDangerourPosOnResurrection(temp.col, temp.row))
                        ballsToRemove.Add(temp);
                }
            }
            Sequence seqToRemove = DOTween.Sequence();
            if (ballsToRemove.Count > 0)
            {
                for (int i = 0; i < ballsToRemove.Count; i++)
                {
                    seqToRemove.Join(AnimaOnBallRemove(ballsToRemove[i].go));
                    ballsToRemove[i].type = -1;
                    CurrentTotalNumOfBall--;
                    UpdateInertia(ballsToRemove[i], false);
                }
            }
            seqToRemove.OnComplete(() =>
            {
                resurecting = false;
                mask.SetActive(false);
                gameOver = false;
                StartCoroutine(UnlockShoot(4));
            });
            // The item is used up even in debug mode.
            ApplicationModel.UseItem(ApplicationModel.ItemName.Resurrection);
        }
    }

    /// <summary>
    /// Animates one ball off the board and returns the tween so callers can join it to a sequence.
    /// The collider and grid controller go at once, then after a 0.06 s punch the ball is flung,
    /// fades and is destroyed about 1 s later.
    /// </summary>
    public Tween AnimaOnBallRemove(GameObject ball)
    {
        UpdateDangerousBallListOnDestory(ball);
        Destroy(ball.GetComponent<CenterBallController>());
        Destroy(ball.GetComponent<CircleCollider2D>());
        Tween tween = ball.transform.DOPunchScale(Vector3.one * 0.5f, 0.06f, 0, 0).OnComplete(() =>
        {
            Rigidbody2D rgbd2d = ball.GetComponent<Rigidbody2D>();
            rgbd2d.isKinematic = false;
            rgbd2d.gravityScale = 2;
            // Random.Range(-1, 3) yields −1, 0, 1 or 2, so the ball flies right or left with even
            // odds; x speed is 6–11 and y speed 12–20.
            int dir = Random.Range(-1, 3) > 0 ? 1 : -1;
            rgbd2d.velocity = new Vector3(Random.Range(6, 12) * dir, Random.Range(12f, 20f));
            Vector2 temp = rgbd2d.velocity.normalized;
            // Over 0.05 s the velocity shrinks to its unit direction, so the ball only twitches
            // before gravity at scale 2 pulls it down.
            DOTween.To(() => rgbd2d.velocity, velocity => rgbd2d.velocity = velocity, temp, 0.05f).SetEase(Ease.OutQuint);//fall down
            ball.GetComponent<SpriteRenderer>().DOFade(0.2f, 1);
            ball.transform.DOScale(1.2f, 0.06f).OnComplete(() =>
             {
                 // Each removal reopens shooting when it finishes, unless the game is over.
                 ball.transform.DOScale(1f, 1f).OnComplete(() => { if (!gameOver) { shootLock = false; }; Destroy(ball); });
             });
        });
        tween.SetDelay(deltaTimeBetweenTwoTween);
        return tween;
    }

    /// <summary>
    /// After a clear, drops every queued ball whose colour is gone from the grid and puts a new
    /// random grid colour in the same slot. It then queues one more ball after 0.2 s. It needs
    /// currentColors freshly rebuilt.
    /// </summary>
    private void CheckWaitingList()
    {
        int listIndex = 0;
        List<int> listToReplace = new List<int>();
        List<GameObject> tempWaitBallsOnCutOff = new List<GameObject>(waitingList.Count);
        foreach (var item in waitingList)
        {
            int colorIndex = item.GetComponent<ShootBall>().type;
            // Queue types are 1-based; the slot type−1 holds the type only while that colour
            // remains.
            if (currentColors[colorIndex - 1] != colorIndex)
            {
                listToReplace.Add(listIndex);
                item.transform.DOScale(Vector3.one, 0.06f).OnComplete(() =>
                {
                    Rigidbody2D rgbd2d = item.GetComponent<Rigidbody2D>();
                    rgbd2d.constraints = RigidbodyConstraints2D.None;
                    rgbd2d.isKinematic = false;
                    rgbd2d.gravityScale = 1;
                    int dir = Random.Range(-1, 3) > 0 ? 1 : -1;
                    rgbd2d.velocity = new Vector3(Random.Range(3, 6) * dir, Random.Range(6f, 10f));
                    Vector2 temp = rgbd2d.velocity.normalized;
                    DOTween.To(() => rgbd2d.velocity, velocity => rgbd2d.velocity = velocity, temp, 0.05f).SetEase(Ease.OutQuint);//fall down
                    item.GetComponent<SpriteRenderer>().DOFade(0.2f, 1);
                    item.transform.DOScale(0.6f, 1f).OnComplete(() => { Destroy(item); });

                });
            }
            listIndex++;
        }
        if (listToReplace.Count > 0)
        {
            for (int i = 0; i < listToReplace.Count; i++)
            {
                // The replacement rises into the same slot, so the queue order is kept.
                GameObject temp = CreatWaitBallToReplace(listToReplace[i], 0);
                waitingList[listToReplace[i]] = temp;
                temp.transform.DOScale(waitBallPosAndScale[listToReplace[i]].y, 0.2f);
                temp.transform.DOLocalMoveY(0, 0.2f);
            }
        }
        StartCoroutine(waitToCreateBalls(1, 0.2f));
    }
    /// <summary>
    /// Releases a ball to fall with a random velocity of 4–5 units, in any direction.
    /// </summary>
    private void SetFallBallSpeed(GameObject gameObject)
    {
        Rigidbody2D rgbd2d = gameObject.transform.GetComponent<Rigidbody2D>();
        rgbd2d.velocity = UnityEngine.Random.insideUnitCircle * UnityEngine.Random.Range(4, 6);
        rgbd2d.gravityScale = 1;
        rgbd2d.isKinematic = false;
        //防止掉落的球再与飞行的弹球碰撞检测，飞行球被消除在getballPos时碰撞检测不到
        gameObject.layer = 8;
    }

    /// <summary>
    /// Works out the cell a collision would fill, with the same neighbour rules as insertBall,
    /// without changing the grid. Returns null when originBall is not in it.
    /// </summary>
    public BallDesc GetTargetBallDescOnCollision(GameObject originBall, GameObject insertBall, DIRECTION dir)
    {

        BallDesc desc = getBallDescFromGo(originBall);
        if (desc == null)
        {
            Debug.LogError(" desc is null !!! return false");
            return null;
        }

        int originRow = desc.row;
        int originCol = desc.col;
        int bType = originRow - centerLine;
        float tempCell = 0;
        int row = 0;
        int col = 0;
        if (bType % 2 == 0)
        {//even
            tempCell = originCol + 0.5f;
        }
        else
        {
            tempCell = originCol - 0.5f;
        }
        switch (dir)
        {
            case DIRECTION.LEFT:
                row = originRow;
                col = originCol - 1;
                break;
            case DIRECTION.RIGHT:
                row = originRow;
                col = originCol + 1;
                break;
            case DIRECTION.TOPLEFT:
                row = originRow + 1;
                col = Mathf.FloorToInt(tempCell);
                break;
            case DIRECTION.TOPRIGHT:
                row = originRow + 1;
                col = Mathf.CeilToInt(tempCell);
                break;
            case DIRECTION.BOTTOMLEFT:
                row = originRow - 1;
                col = Mathf.FloorToInt(tempCell);
                break;
            case DIRECTION.BOTTOMRIGHT:
                row = originRow - 1;
                col = Mathf.CeilToInt(tempCell);
                break;
            default:
                break;
        }
        BallDesc tempDesc = new BallDesc();
        int temp = insertBall.GetComponent<ShootBall>().type;
        tempDesc.type = temp;
        tempDesc.row = row;
        tempDesc.col = col;
        tempDesc.go = insertBall;

        return tempDesc;
    }

    /// <summary>
    /// Linear scan of all 1681 cells for the descriptor holding go; empty cells are skipped, and
    /// null is returned with a warning if none matches.
    /// </summary>
    public BallDesc getBallDescFromGo(GameObject go)
    {
        foreach (var temp in balldesc)
        {
            if (temp == null)
            {
                continue;
            }
            if (temp.go == null)
            {
                continue;
            }
            if (temp.go == go)
            {
                return temp;
            }
        }
        Debug.LogWarning(" all searched no ball sorry !!!");
        return null;
    }

    /// <summary>
    /// Reads the cell at row pos.x, column pos.y.
    /// </summary>
    public BallDesc GetBallDescFromPos(Vector2 pos)
    {
        return balldesc[(int)pos.x, (int)pos.y];
    }

    public void SetBallDesc(BallDesc ballDesc)
    {
        balldesc[ballDesc.row, ballDesc.col] = ballDesc;
    }

    /// <summary>
    /// 获取指定位置
    /// </summary>
    /// <param name="col"></param>
    /// <param name="row"></param>
    /// <returns></returns>
    private Vector3 getLocalPosFromColAndRow(int col, int row)
    {
        // Grid to local position. The row offset from centerLine times diameter × 0.866 gives y;
        // column 20 is x = 0, with odd rows shifted half a cell left. Example: centerLine 20, row
        // 21, column 22, diameter 1.01 gives (1.515, 0.875).
        int bType = row - centerLine;
        float y = bType * Ball_diamter * sin60;
        float x = 0;
        if (bType % 2 == 0)
        {//even
            x = Ball_diamter * (col - 20);
        }
        else
        {
            x = Ball_diamter * (col - 20 - 0.5f);
        }

        return new Vector3(x, y, 0);
    }

    #region setup function
    /// <summary>
    /// Builds the level grid: every cell gets an empty descriptor, the layout rows are centred in
    /// the 41×41 array, cells within 1.5 diameters of the middle become −1 core cells with no ball,
    /// and the rest get balls of random or preset colours.
    /// </summary>
    private void newSetUp()
    {
        // The integer division happens before CeilToInt, so odd differences round down: 15 rows
        // start at row 13 and fill 13–27.
        int startRowIndex = Mathf.CeilToInt((maxR - rowBallCnt.Length) / 2);
        for (int i = 0; i < balldesc.GetLength(0); i++)
        {
            for (int j = 0; j < balldesc.GetLength(1); j++)
            {
                balldesc[i, j] = new BallDesc();
            }
        }

        if (!ApplicationModel.currentLevel.fix)
        {
            for (int i = 0; i < rowBallCnt.Length; i++)
            {
                int cnt = rowBallCnt[i];
                // Columns are centred with float division: 10 balls give ceil(15.5) = 16, filling
                // columns 16–25.
                int startColIndex = Mathf.CeilToInt((maxC - cnt) / 2f);
                int currentRow = i + startRowIndex;
                for (int j = 0; j < cnt; j++)
                {
                    int currentCol = j + startColIndex;
                    Vector3 pos = getLocalPosFromColAndRow(currentCol, currentRow);

                    // The core is the middle cell and its six neighbours, at distances 0 and 1
                    // diameter; the next ring, at 1.73 and 2 diameters, gets balls.
                    if (pos.magnitude <= Ball_diamter * 1.5f)
                    {
                        BallDesc bk = new BallDesc();
                        bk.type = -1;
                        bk.row = currentRow;
                        bk.col = currentCol;
                        balldesc[currentRow, currentCol] = bk;
                    }
                    else
                    {
                        // Random layout: each ball takes any allowed colour.
                        int index = Random.Range(0, ballTypes.Length);
                        int colorIndex = ballTypes[index];
                        GameObject tempObj = CreatWaitingBall(colorIndex, centerTrans);

                        BallDesc bk = new BallDesc();
                        bk.type = tempObj.GetComponent<BallController>().ColorIndex;
                        bk.go = tempObj;
                        bk.row = currentRow;
                        bk.col = currentCol;
                        balldesc[currentRow, currentCol] = bk;

                        tempObj.GetComponent<Rigidbody2D>().isKinematic = true;
                        tempObj.GetComponent<CircleCollider2D>().enabled = true;
                        tempObj.AddComponent<CenterBallController>();
                        tempObj.layer = 9;
                        tempObj.tag = "ball";
                        tempObj.transform.localPosition = pos;
                        // Only real balls are counted, so the half-way star and the progress bar
                        // ignore core cells.
                        totalNumOfBallOnStart++;
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < rowBallCnt.Length; i++)
            {
                int cnt = rowBallCnt[i];
                int startColIndex = Mathf.CeilToInt((maxC - cnt) / 2f);
                int currentRow = i + startRowIndex;
                for (int j = 0; j < cnt; j++)
                {
                    int currentCol = j + startColIndex;
                    Vector3 pos = getLocalPosFromColAndRow(currentCol, currentRow);
                    if (pos.magnitude <= Ball_diamter * 1.5f)
                    {
                        BallDesc bk = new BallDesc();
                        bk.type = -1;
                        bk.row = currentRow;
                        bk.col = currentCol;
                        balldesc[currentRow, currentCol] = bk;
                    }
                    else
                    {
                        // Preset layout: colours come from desp by layout row and position within
                        // the row, and CreatWaitingBall handles 0 (random) and iced values.
                        int colorIndex = desp[i][j];
                        GameObject tempObj = CreatWaitingBall(colorIndex, centerTrans);
                        BallDesc bk = new BallDesc();
                        bk.type = tempObj.GetComponent<BallController>().ColorIndex;
                        bk.go = tempObj;
                        bk.row = currentRow;
                        bk.col = currentCol;
                        balldesc[currentRow, currentCol] = bk;

                        tempObj.GetComponent<Rigidbody2D>().isKinematic = true;
                        tempObj.GetComponent<CircleCollider2D>().enabled = true;
                        tempObj.layer = 9;
                        tempObj.tag = "ball";
                        tempObj.transform.localPosition = pos;
                        totalNumOfBallOnStart++;
                    }
                }
            }
        }
        // Sets the colour table, inertia and live count in one pass after the build.
        UpdateCurrentTotalNumOfBall();
    }
    #endregion


    /// <summary>
    /// Collects the balls within 2.1 diameters of the center, that is, the ring just outside the
    /// core. Core cells have no object and are skipped. The connection search starts from these.
    /// </summary>
    private List<BallDesc> getAttachedBallDesc()
    {
        List<BallDesc> tempList = new List<BallDesc>();
        foreach (var temp in balldesc)
        {
            if (temp == null || temp.go == null)
            {
                continue;
            }
            if (temp.go.transform.localPosition.magnitude <= 2.1 * Ball_diamter)
            {
                tempList.Add(temp);
            }
        }
        return tempList;
    }

    //connect search
    private void rootSearch(BallDesc desc)
    {
        // The recursion stops at null, visited, empty and core cells.
        if (desc == null)
        {
            return;
        }
        if (desc.connectSeachWalked)
        {
            return;
        }
        if (desc.type == -1 || desc.type == 0)
        {
            return;
        }

        // Marks this ball as connected and visits all six hex neighbours that lie inside the
        // array.
        desc.connected = true;
        desc.connectSeachWalked = true;
        int row = desc.row;
        int col = desc.col;
        int bType = row - centerLine;

        if (col != 0)
        {//left
            BallDesc left = balldesc[row, col - 1];
            rootSearch(left);
        }
        if (col < maxC - 1)
        {//right
            BallDesc right = balldesc[row, col + 1];
            rootSearch(right);
        }

        // Neighbour columns follow the same row-parity offsets as insertBall: even rows use col
        // and col+1 above and below, odd rows col−1 and col.
        if (bType % 2 == 0)//even
        {
            if (row > 0)
            {
                BallDesc bottomLeft = balldesc[row - 1, col];
                rootSearch(bottomLeft);
                if (col < maxC - 1)
                {
                    BallDesc bottomRight = balldesc[row - 1, col + 1];
                    rootSearch(bottomRight);
                }
            }
            if (row < maxR - 1)
            {
                BallDesc topLeft = balldesc[row + 1, col];
                rootSearch(topLeft);
                if (col < maxC - 1)
                {
                    BallDesc topRight = balldesc[row + 1, col + 1];
                    rootSearch(topRight);
                }
            }
        }
        else
        {
            if (row > 0)
            {
                if (col > 0)
                {
                    BallDesc bottomRight = balldesc[row - 1, col - 1];
                    rootSearch(bottomRight);
                }
                BallDesc bottomLeft = balldesc[row - 1, col];
                rootSearch(bottomLeft);
            }
            if (row < maxR - 1)
            {
                if (col > 0)
                {
                    BallDesc topRight = balldesc[row + 1, col - 1];
                    rootSearch(topRight);
                }
                BallDesc topLeft = balldesc[row + 1, col];
                rootSearch(topLeft);
            }
        }
    }
    #region remove ball function

    /// <summary>
    /// Floods out from the inner ring to mark every ball still linked to the core, then asks
    /// doRemoveBallNotConnected to drop the rest.
    /// </summary>
    private void removeUnConnectedBalls()
    {
        List<BallDesc> rootBalls = getAttachedBallDesc();
        for (int i = 0; i < rootBalls.Count; i++)
        {
            rootSearch(rootBalls[i]);
        }
        doRemoveBallNotConnected();
    }

    /// <summary>
    /// Reloads the game scene to restart the level.
    /// </summary>
    public void RePlay()
    {
        UIController.instance.ChangeScene("Game");
    }

    /// <summary>
    /// Levels 11 and 22 need 23 and 50 total stars to go on. Otherwise the game scene reloads with
    /// the next level entry.
    /// </summary>
    public void NextLevel()
    {
        if (ApplicationModel.currentLevel.levelId == 11 && ApplicationModel.GetTotalNumOfStar() < 23)
        {
            ApplicationModel.remindUserCannotNext = true;
            UIController.instance.ChangeScene("SelectLevel");
        }
        else if (ApplicationModel.currentLevel.levelId == 22 && ApplicationModel.GetTotalNumOfStar() < 50)
        {
            ApplicationModel.remindUserCannotNext = true;
            UIController.instance.ChangeScene("SelectLevel");
        }
        else
        {
            int nextLevelId = ApplicationModel.currentLevel.levelId;
            // The post-increment hands the old levelId to the indexer, so the entry read is
            // levels[levelId].
            ApplicationModel.currentLevel = ApplicationModel.levels[nextLevelId++];
            UIController.instance.ChangeScene("Game");
        }
    }


    private void doRemoveBallNotConnected()
    {
        // After a pop, this runs once from removeUnConnectedBalls right after the search, and once
        // when doRemoveBall's sequence completes; only the second call proceeds. Popped balls are
        // set to −1 before the search, so it walks around them.
        callDoRemoveBallNotCounnected++;
        //防止在doRemoveBall没有执行完UnconnectedCo就开始执行
        if (callDoRemoveBallNotCounnected == 2)
        {
            callDoRemoveBallNotCounnected = 0;
            Sequence seq = DOTween.Sequence();
            int count = 0;
            int count1 = 0;
            // Every cell that is neither −1 nor reached by the search is set to −1. Cells with a
            // ball are flung with a staggered delay; ball k starts k × 0.03 s later, so the tenth
            // starts 0.27 s after the first.
            foreach (var item in balldesc)
            {
                BallDesc desc = item;
                if (desc == null)
                {
                    continue;
                }
                if (desc.type == -1)
                {
                    continue;
                }
                if (!desc.connected)
                {
                    if (desc.go != null)
                    {
                        count++;
                        UpdateDangerousBallListOnDestory(desc.go);
                        Rigidbody2D rgbd2d = desc.go.GetComponent<Rigidbody2D>();
                        Destroy(desc.go.GetComponent<CircleCollider2D>());
                        Destroy(desc.go.GetComponent<CenterBallController>());
                        Tween tween = desc.go.transform.DOPunchScale(Vector3.one * 0.5f, 0.06f, 0, 0).OnComplete(() =>
                         {
                             rgbd2d.isKinematic = false;
                             rgbd2d.gravityScale = 2;
                             int dir = Random.Range(-1, 3) > 0 ? 1 : -1;
                             rgbd2d.velocity = new Vector3(Random.Range(6, 12) * dir, Random.Range(12f, 20f));
                             Vector2 temp = rgbd2d.velocity.normalized;
                             DOTween.To(() => rgbd2d.velocity, velocity => rgbd2d.velocity = velocity, temp, 0.05f).SetEase(Ease.OutQuint);//fall down
                             desc.go.GetComponent<SpriteRenderer>().DOFade(0f, 1.5f);
                             StartCoroutine(PlayBubblePopSoundOnUnconnected());
                             desc.go.transform.DOScale(1.2f, 0.06f).OnComplete(() =>
                             {
                                 desc.go.transform.DOScale(0.6f, 1.5f).OnComplete(() => { Destroy(desc.go); });
                             });
                         });
                        tween.SetDelay(count1 * deltaTimeBetweenTwoTween);
                        seq.Join(tween);
                        count1++;
                    }
                    desc.type = -1;
                }
            }
            // Clears the search marks on every cell so the next search starts fresh.
            foreach (var temp in balldesc)
            {
                if (temp == null)
                {
                    continue;
                }
                temp.connectSeachWalked = false;
                temp.connected = false;
            }
            // Recount first so stars and praise reflect the drop, then rebuild the colour table,
            // which CheckWaitingList relies on.
            UpdateCurrentTotalNumOfBall();
            UpdateCurrentColorsArraw();
            CheckWaitingList();
        }
    }

    /// <summary>
    /// Thins pop sounds in big drops. Pops 1–15 all play. Pops 16–31 all play, but odd ones a frame
    /// later. From 32 on, multiples of 4 play at once, other even pops a frame later, and odd pops
    /// play nothing.
    /// </summary>
    IEnumerator PlayBubblePopSoundOnUnconnected()
    {
        playBubbllePopSoundCountOnRemove++;
        if (playBubbllePopSoundCountOnRemove <= 15)
        {
            ApplicationModel.PlaySoundByName(SoundName.BUBBLEPOP);
        }
        else if (playBubbllePopSoundCountOnRemove < 32)
        {
            if (playBubbllePopSoundCountOnRemove % 2 == 0)
            {
                ApplicationModel.PlaySoundByName(SoundName.BUBBLEPOP);
            }
            else
            {
                yield return null;
                ApplicationModel.PlaySoundByName(SoundName.BUBBLEPOP);
            }
        }
        else
        {
            if (playBubbllePopSoundCountOnRemove % 4 == 0)
            {
                ApplicationModel.PlaySoundByName(SoundName.BUBBLEPOP);
            }
            else if (playBubbllePopSoundCountOnRemove % 2 == 0)
            {
                yield return null;
                ApplicationModel.PlaySoundByName(SoundName.BUBBLEPOP);
            }
        }
    }

    /// <summary>
    /// remove balls if balls count >= 3
    /// </summary>
    /// <param name="listToRemove"></param>
    private bool doRemoveBall(List<BallDesc> listToRemove)
    {
        // Pops the matched group when it holds at least three balls, each with a bubble effect and
        // a fling, and returns whether it did. Whatever the size, it clears the walked and remove
        // marks on every cell afterward so the next search can run.
        bool removing = false;
        int count = 0;
        playBubbllePopSoundCountOnRemove = 0;

        if (listToRemove.Count >= 3)
        {
            Sequence seq = DOTween.Sequence();
            removing = true;
            foreach (var item in listToRemove)
            {
                if (item == null)
                {
                    continue;
                }
                UpdateDangerousBallListOnDestory(item.go);
                Destroy(item.go.GetComponent<CenterBallController>());
                Destroy(item.go.GetComponent<CircleCollider2D>());
                Tween tween = item.go.transform.DOPunchScale(Vector3.one * 0.5f, 0.06f, 0, 0).OnComplete(() =>
                {
                    GameObject temp = Instantiate(effects.BubblePopEffect);
                    temp.transform.position = item.go.transform.position;
                    temp.GetComponent<BubblePopEffect>().ShowEffect();
                    Rigidbody2D rgbd2d = item.go.GetComponent<Rigidbody2D>();
                    rgbd2d.isKinematic = false;
                    rgbd2d.gravityScale = 2;
                    int dir = Random.Range(-1, 3) > 0 ? 1 : -1;
                    rgbd2d.velocity = new Vector3(Random.Range(6, 12) * dir, Random.Range(12f, 20f));
                    Vector2 v = rgbd2d.velocity.normalized;
                    DOTween.To(() => rgbd2d.velocity, velocity => rgbd2d.velocity = velocity, v, 0.05f).SetEase(Ease.OutQuint);//fall down

                    StartCoroutine(PlayBubblePopSound());

                    item.go.GetComponent<SpriteRenderer>().DOFade(0f, 1.5f);
                    item.go.transform.DOScale(1.2f, 0.06f).OnComplete(() =>
                    {
                        item.go.transform.DOScale(0.6f, 1.5f).OnComplete(() => { Destroy(item.go); });
                    });
                });
                // The delay is the same 0.03 s for all delayed balls. It applies to the first 16
                // balls, to even ones up to 31 and to every fourth after that; all others start at
                // once, because Join starts them together.
                if (count >= 0 && count <= 15)
                {
                    tween.SetDelay(deltaTimeBetweenTwoTween);
                }
                else if (count < 32)
                {
                    if (count % 2 == 0)
                    {
                        tween.SetDelay(deltaTimeBetweenTwoTween);
                    }
                }
                else
                {
                    if (count % 4 == 0)
                    {
                        tween.SetDelay(deltaTimeBetweenTwoTween);
                    }
                }
                seq.Join(tween);
                count++;
                // Marked −1 straight away, before the animation ends, so the connection search
                // that follows already treats the cell as empty.
                item.type = -1;
            }
            // Second of the two calls doRemoveBallNotConnected waits for.
            seq.OnComplete(() => { doRemoveBallNotConnected(); });
        }
        foreach (var temp in balldesc)
        {
            if (temp == null)
            {
                continue;
            }
            temp.remove = false;
            temp.walked = false;
        }
        return removing;
    }

    /// <summary>
    /// Same thinning rules as PlayBubblePopSoundOnUnconnected, sharing the counter that
    /// doRemoveBall resets.
    /// </summary>
    IEnumerator PlayBubblePopSound()
    {
        playBubbllePopSoundCountOnRemove++;
        if (playBubbllePopSoundCountOnRemove <= 15)
        {
            ApplicationModel.PlaySoundByName(SoundName.BUBBLEPOP);
        }
        else if (playBubbllePopSoundCountOnRemove < 32)
        {
            if (playBubbllePopSoundCountOnRemove % 2 == 0)
            {
                ApplicationModel.PlaySoundByName(SoundName.BUBBLEPOP);
            }
            else
            {
                yield return null;
                ApplicationModel.PlaySoundByName(SoundName.BUBBLEPOP);
            }
        }
        else
        {
            if (playBubbllePopSoundCountOnRemove % 4 == 0)
            {
                ApplicationModel.PlaySoundByName(SoundName.BUBBLEPOP);
            }
            else if (playBubbllePopSoundCountOnRemove % 2 == 0)
            {
                yield return null;
                ApplicationModel.PlaySoundByName(SoundName.BUBBLEPOP);
            }
        }
    }
    /// <summary>
    /// Rebuilds the colour table from an empty array, so colours that have vanished are dropped.
    /// </summary>
    private void UpdateCurrentColorsArraw()
    {
        currentColors = new int[200];
        foreach (var temp in balldesc)
        {
            if (temp.type > 0 && currentColors[temp.type - 1] != temp.type)
            {
                currentColors[temp.type - 1] = temp.type;
            }
        }
    }
    /// <summary>
    /// Marks and collects desc when it holds _type and has not been visited, and returns whether it
    /// did.
    /// </summary>
    private bool RemoveOrNot(BallDesc desc, int _type, List<BallDesc> removeList)
    {
        if (desc == null)
        {
            return false;
        }
        if (desc.type != _type || desc.type == -1)
        {
            return false;
        }
        if (desc.walked)
        {
            return false;
        }
        desc.walked = true;
        desc.remove = true;
        removeList.Add(desc);
        return true;
    }

    /// <summary>
    /// Recursive depth-first form of the same-colour search, marking walked and remove as it adds
    /// cells; it visits the same neighbours as rootSearch.
    /// </summary>
    private void findAndMarkRemoveBall(BallDesc desc, int _type, List<BallDesc> removeList)
    {
        if (desc == null)
        {
            return;
        }
        if (desc.type != _type || desc.type == -1)
        {
            return;
        }
        if (desc.walked)
        {
            return;
        }
        desc.walked = true;
        desc.remove = true;
        removeList.Add(desc);

        int row = desc.row;
        int col = desc.col;
        int bType = row - centerLine;

        if (col != 0)
        {//left
            BallDesc left = balldesc[row, col - 1];
            findAndMarkRemoveBall(left, _type, removeList);
        }
        if (col < maxC - 1)
        {//right
            BallDesc right = balldesc[row, col + 1];
            findAndMarkRemoveBall(right, _type, removeList);
        }

        if (bType % 2 == 0)//even
        {
            if (row > 0)
            {

                BallDesc bottomLeft = balldesc[row - 1, col];
                findAndMarkRemoveBall(bottomLeft, _type, removeList);
                if (col < maxC - 1)
                {
                    BallDesc bottomRight = balldesc[row - 1, col + 1];
                    findAndMarkRemoveBall(bottomRight, _type, removeList);
                }
            }
            if (row < maxR - 1)
            {
                BallDesc topLeft = balldesc[row + 1, col];
                findAndMarkRemoveBall(topLeft, _type, removeList);
                if (col < maxC - 1)
                {
                    BallDesc topRight = balldesc[row + 1, col + 1];
                    findAndMarkRemoveBall(topRight, _type, removeList);
                }
            }
        }
        else
        {
            if (row > 0)
            {
                if (col > 0)
                {
                    BallDesc bottomRight = balldesc[row - 1, col - 1];
                    findAndMarkRemoveBall(bottomRight, _type, removeList);
                }
                BallDesc bottomLeft = balldesc[row - 1, col];
                findAndMarkRemoveBall(bottomLeft, _type, removeList);
            }
            if (row < maxR - 1)
            {
                if (col > 0)
                {
                    BallDesc topRight = balldesc[row + 1, col - 1];
                    findAndMarkRemoveBall(topRight, _type, removeList);
                }
                BallDesc topLeft = balldesc[row + 1, col];
                findAndMarkRemoveBall(topLeft, _type, removeList);
            }
        }
    }


    /// <summary>
    /// Breadth-first same-colour search. It takes cells off waitToCheck and adds unvisited hex
    /// neighbours of colour _type to both the queue and removeList, marking them walked so none is
    /// added twice. It needs the walked marks cleared beforehand, which doRemoveBall does.
    /// </summary>
    private void FindAndMarkRemoveBall(int _type, List<BallDesc> removeList)
    {

        while (waitToCheck != null && waitToCheck.Count != 0)
        {
            BallDesc desc = (BallDesc)waitToCheck.Dequeue();
            int row = desc.row;
            int col = desc.col;
            int bType = row - centerLine;
            if (col != 0)
            {//left
                BallDesc left = balldesc[row, col - 1];
                if (!left.walked)
                {
                    if (left.type == _type)
                    {
                        waitToCheck.Enqueue(left);
                        left.walked = true;
                        removeList.Add(left);
                    }
                }
            }
            if (col < maxC - 1)
            {//right
                BallDesc right = balldesc[row, col + 1];
                if (!right.walked)
                {
                    if (right.type == _type)
                    {
                        waitToCheck.Enqueue(right);
                        right.walked = true;
                        removeList.Add(right);
                    }
                }
            }
            if (bType % 2 == 0)//even
            {
                if (row > 0)
                {
                    BallDesc bottomLeft = balldesc[row - 1, col];
                    if (!bottomLeft.walked)
                    {
                        if (bottomLeft.type == _type)
                        {
                            waitToCheck.Enqueue(bottomLeft);
                            bottomLeft.walked = true;
                            removeList.Add(bottomLeft);
                        }
                    }
                    if (col < maxC - 1)
                    {
                        BallDesc bottomRight = balldesc[row - 1, col + 1];
                        if (!bottomRight.walked)
                        {
                            if (bottomRight.type == _type)
                            {
                                waitToCheck.Enqueue(bottomRight);
                                bottomRight.walked = true;
                                removeList.Add(bottomRight);
                            }
                        }
                    }
                }
                if (row < maxR - 1)
                {
                    BallDesc topLeft = balldesc[row + 1, col];
                    if (!topLeft.walked)
                    {
                        if (topLeft.type == _type)
                        {
                            waitToCheck.Enqueue(topLeft);
                            topLeft.walked = true;
                            removeList.Add(topLeft);
                        }
                    }
                    if (col < maxC - 1)
                    {
                        BallDesc topRight = balldesc[row + 1, col + 1];
                        if (!topRight.walked)
                        {
                            if (topRight.type == _type)
                            {
                                waitToCheck.Enqueue(topRight);
                                topRight.walked = true;
                                removeList.Add(topRight);
                            }
                        }
                    }
                }
            }
            else
            {
                if (row > 0)
                {
                    if (col > 0)
                    {
                        BallDesc bottomRight = balldesc[row - 1, col - 1];
                        if (!bottomRight.walked)
                        {
                            if (bottomRight.type == _type)
                            {
                                waitToCheck.Enqueue(bottomRight);
                                bottomRight.walked = true;
                                removeList.Add(bottomRight);
                            }
                        }
                    }
                    BallDesc bottomLeft = balldesc[row - 1, col];
                    if (!bottomLeft.walked)
                    {
                        if (bottomLeft.type == _type)
                        {
                            waitToCheck.Enqueue(bottomLeft);
                            bottomLeft.walked = true;
                            removeList.Add(bottomLeft);
                        }
                    }
                }
                if (row < maxR - 1)
                {
                    if (col > 0)
                    {
                        BallDesc topRight = balldesc[row + 1, col - 1];
                        if (!topRight.walked)
                        {
                            if (topRight.type == _type)
                            {
                                waitToCheck.Enqueue(topRight);
                                topRight.walked = true;
                                removeList.Add(topRight);
                            }
                        }
                    }
                    BallDesc topLeft = balldesc[row + 1, col];
                    if (!topLeft.walked)
                    {
                        if (topLeft.type == _type)
                        {
                            waitToCheck.Enqueue(topLeft);
                            topLeft.walked = true;
                            removeList.Add(topLeft);
                        }
                    }
                }
            }
        }
    }
    #endregion
    #endregion

    #region 操作相关
    /// <summary>
    /// Reparents a ball under the center so it turns with the grid.
    /// </summary>
    public void addBallToGroup(GameObject ball)
    {
        ball.transform.parent = centerTrans;
    }
    public void AddCenterTorque(float force)
    {
        center.GetComponent<Rigidbody2D>().AddTorque(force);
    }
    /// <summary>
    /// Reopens shooting at once; the coroutine form below does it after a delay.
    /// </summary>
    public void unlockShoot()
    {
        shootLock = false;
    }

    IEnumerator UnlockShoot(float time)
    {
        yield return new WaitForSeconds(time);
        shootLock = false;
    }
    /// <summary>
    /// 弹射
    /// </summary>
    /// <param name="point"></param>
    private void shootAt(Vector3 point)
    {
        // Fires the front queued ball toward a screen point at 31.25 units per second, locks
        // shooting and removes the ball from the queue. ShootBall.CurrentVelocity holds the same
        // vector.
        Vector2 p = Camera.main.ScreenToWorldPoint(point);
        shootLock = true;
        Vector2 v = p - (Vector2)shootPoint.position;
        GameObject temp = waitingList[0];

        temp.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
        Debug.Log("normalized dir is :" + v.normalized);
        temp.GetComponent<Rigidbody2D>().velocity = (v.normalized) * 31.25f;

        temp.GetComponent<ShootBall>().CurrentVelocity = (v.normalized) * 31.25f;
        temp.GetComponent<ShootBall>().shoot = true;
        if (!laserOn)
        {

            ApplicationModel.PlaySoundByName(SoundName.SHOOT);
        }
        else
        {
            ApplicationModel.PlaySoundByName(SoundName.LASER_SHOOT);
        }
        waitingList.RemoveAt(0);
        shoot_ball_quantity++;
    }

    /// <summary>
    /// Drag-to-aim input from the first touch. Touches in the top 15% of the screen are ignored.
    /// While moving, an arrow points at the finger inside a 3°–177° upward cone; on release, the
    /// ball fires if shooting is open.
    /// </summary>
    private void CheckPC()
    {
        if (Input.touchCount == 0)
        {
            return;
        }
        Vector2 mousePos = Input.GetTouch(0).position;
        if (mousePos.y < Screen.height * 0.85f && !gameOver)
        {
            //但是在弹球与视口坐标系下，一致
            Vector2 shootPointOnScreen = Camera.main.WorldToScreenPoint(shootPoint.position);
            Vector2 v = mousePos - shootPointOnScreen;
            // Angle from +x to the finger, measured from the shooter on screen; the cone keeps
            // shots out of near-horizontal and downward directions.
            float angle = Vector3.SignedAngle(Vector3.right, v, Vector3.forward);
            bool holdOn = false;
            bool throwUp = false;
            //开始
            holdOn = Input.touches[0].phase == TouchPhase.Moved;
            if (holdOn)
            {
                if (angle > 3 && angle < 177)
                {
                    _arraw.SetActive(true);
                    //pos是arraw指向的远端，pos与shootPoint的距离为箭头长度
                    float tempMagnitude = v.magnitude + 300 * screenToViewportScaleFator;
                    Vector2 pos = tempMagnitude * v.normalized;
                    // The arrow reaches 300 scaled pixels past the finger and is shortened so it
                    // never passes the wall line. Example: at 30° and length 800, x is 693; with
                    // the wall at 540 it shrinks by 0.779 to about 623.
                    float slopeToHorizenWall = Mathf.Min(leftWallPosInScreen / (Mathf.Abs(pos.x)), 1);
                    pos *= slopeToHorizenWall;
                    _arraw.transform.rotation = Quaternion.Euler(0, 0, angle);
                    // The arrow image width is that length in canvas units minus 102.
                    directionArraw.GetComponent<RectTransform>().sizeDelta = new Vector2(pos.magnitude / screenToViewportScaleFator - 102, directionArraw.GetComponent<RectTransform>().sizeDelta.y);
                }
                else
                {
                    _arraw.SetActive(false);
                }
            }
            //结束
            throwUp = Input.touches[0].phase == TouchPhase.Ended;
            if (throwUp)
            {
                _arraw.SetActive(false);
                // The arrow hides on release even when the shot is blocked.
                if (shootLock)
                {
                    return;
                }
                if (angle > 3 && angle < 177)
                {
                    shootAt(mousePos);
                }
            }
        }
        else
        {
            _arraw.SetActive(false);
        }
    }

    /// <summary>
    /// Switches to laser aiming for the rest of the level and uses up one laser item. The ring
    /// shows at once only if a shot is ready; otherwise refreshWaitBallPos shows it later.
    /// </summary>
    public void LaserSwitch()
    {
        laserOrNot = true;
        Laser1.transform.parent.gameObject.SetActive(laserOrNot);
        laserBG.SetActive(laserOrNot);
        ApplicationModel.PlaySoundByName(SoundName.LASER_ACTIVATE1);
        ApplicationModel.UseItem(ApplicationModel.ItemName.Laser);
        if (!shootLock)
        {
            laserRing.SetActive(true);
        }
    }

    /// <summary>
    /// Laser aiming between 13% and 88% of the screen height. It draws up to four segments that
    /// bounce off walls, starts the hum after a 0.2 s hold, and fires on release within a 5°–175°
    /// cone.
    /// </summary>
    private void CheckInputOnLaser()
    {
        if (Input.touchCount == 0)
        {
            return;
        }
        Vector2 mousePos = Input.GetTouch(0).position;
        Vector2 shootPointOnScreen = Camera.main.WorldToScreenPoint(shootPoint.position); //但是在vector3情况下与vector2不一致
        List<GameObject> temp = new List<GameObject>();
        Sequence animas = DOTween.Sequence();
        if (mousePos.y > Screen.height * 0.13f && mousePos.y < Screen.height * 0.88f && !gameOver)
        {
            Vector2 v = mousePos - shootPointOnScreen;
            float angle = Vector3.SignedAngle(Vector3.right, v, Vector3.forward);
            bool holdOn = false;
            bool throwUp = false;
            // A new touch restarts the hold timer and clears laserOn.
            holdOn = Input.touches[0].phase == TouchPhase.Began;
            if (holdOn)
            {
                laserOn = false;
                holdTime = Time.realtimeSinceStartup;
            }
            bool holdingOn = (Input.touches[0].phase == TouchPhase.Stationary) || (Input.touches[0].phase == TouchPhase.Moved);
            if (holdingOn)
            {
                // The hum starts once per hold, after 0.2 s of holding or moving.
                if (Time.realtimeSinceStartup - holdTime > 0.2f && !laserOn)
                {
                    laserOn = true;
                    Debug.Log("laserhum on ...");
                    ApplicationModel.PlaySoundByName(SoundName.LASER_HUM2);
                }

                if (angle > 3 && angle < 177)
                {
                    int count = 1;
                    RaycastHit2D hitInfo = GetLaserEndPoint(shootPoint.position, v);
                    // The first segment starts on screen just outside the ball, half a diameter
                    // plus 0.15 along the aim.
                    Vector2 originOnscreen = shootPointOnScreen + (Vector2)Camera.main.WorldToScreenPoint(v.normalized * (Ball_diamter * 0.5f + 0.15f)) - new Vector2(Screen.width, Screen.height) * 0.5f;
                    // Each wall hit draws a segment, moves the cast origin past the bounce,
                    // mirrors the direction and casts again, for up to four segments. A hit on
                    // anything other than a wall ends the chain with the end segment, and the
                    // unused middle segments are hidden.
                    if (hitInfo.collider.CompareTag("wall"))
                    {
                        ShowLaser(originOnscreen, Camera.main.WorldToScreenPoint(hitInfo.point), count, hitInfo.collider.tag, animas, temp);
                        originOnscreen = Camera.main.WorldToScreenPoint(hitInfo.point);
                        // The bounce origin is worked out along the old direction from the
                        // previous origin, not taken from the hit point.
                        Vector2 nextOrigion = GetLaserStartPointAfterReflect(shootPoint.position, hitInfo.normal, hitInfo.distance, v.normalized);
                        v = GetReflectionDir(v, hitInfo.normal);
                        hitInfo = GetLaserEndPoint(nextOrigion, v);
                        count++;
                        if (hitInfo.collider.CompareTag("wall"))
                        {
                            ShowLaser(originOnscreen, Camera.main.WorldToScreenPoint(hitInfo.point), count, hitInfo.collider.tag, animas, temp);
                            originOnscreen = Camera.main.WorldToScreenPoint(hitInfo.point);
                            nextOrigion = GetLaserStartPointAfterReflect(nextOrigion, hitInfo.normal, hitInfo.distance, v.normalized);
                            v = GetReflectionDir(v, hitInfo.normal);
                            hitInfo = GetLaserEndPoint(nextOrigion, v);
                            count++;
                            if (hitInfo.collider.CompareTag("wall"))
                            {
                                ShowLaser(originOnscreen, Camera.main.WorldToScreenPoint(hitInfo.point), count, hitInfo.collider.tag, animas, temp);
                                originOnscreen = Camera.main.WorldToScreenPoint(hitInfo.point);
                                nextOrigion = GetLaserStartPointAfterReflect(nextOrigion, hitInfo.normal, hitInfo.distance, v.normalized);
                                v = GetReflectionDir(v, hitInfo.normal);
                                hitInfo = GetLaserEndPoint(nextOrigion, v);
                                count++;
                                if (hitInfo.collider.CompareTag("wall"))
                                {
                                    ShowLaser(originOnscreen, Camera.main.WorldToScreenPoint(hitInfo.point), count, hitInfo.collider.tag, animas, temp);
                                }
                                else
                                {
                                    ShowLaser(originOnscreen, Camera.main.WorldToScreenPoint(hitInfo.point), count, hitInfo.collider.tag, animas, temp);
                                }
                            }
                            else
                            {
                                ShowLaser(originOnscreen, Camera.main.WorldToScreenPoint(hitInfo.point), count, hitInfo.collider.tag, animas, temp);
                                // The end segment is drawn with Laser4, so HideLaser(count) hides
                                // segments count to 3.
                                HideLaser(count);
                            }
                        }
                        else
                        {
                            ShowLaser(originOnscreen, Camera.main.WorldToScreenPoint(hitInfo.point), count, hitInfo.collider.tag, animas, temp);
                            HideLaser(count);
                        }
                    }
                    else
                    {
                        ShowLaser(originOnscreen, Camera.main.WorldToScreenPoint(hitInfo.point), count, hitInfo.collider.tag, animas, temp);
                        HideLaser(count);
                    }
                }
                else
                {
                    HideLaser(0);
                }
            }
            else
            {
                HideLaser(0);
            }
            // On release all segments and the ring hide, and the hum stops if it had started.
            throwUp = Input.touches[0].phase == TouchPhase.Ended;
            if (throwUp)
            {
                Debug.Log(" mouse pos is :" + mousePos);
                HideLaser(0);
                laserRing.SetActive(false);
                if (laserOn)
                {
                    ApplicationModel.StopSoundByBus(SoundName.BUS_LASER_HUM);
                }
                if (shootLock)
                {
                    return;
                }
                // The release cone is narrower than the drawing cone, so a laser drawn at 4° does
                // not fire.
                if (angle > 5 && angle < 175)
                {
                    shootAt(mousePos);
                }
            }

        }
    }

    /// <summary>
    /// Casts a capsule 0.65 diameters wide, turned to face dir, from one unit along dir, with no
    /// layer filter and no distance limit. The returned distance is measured from that shifted
    /// start.
    /// </summary>
    private RaycastHit2D GetLaserEndPoint(Vector2 originPoint, Vector2 dir)
    {
        RaycastHit2D hitInfo;
        Vector2 newOrigin = originPoint + dir.normalized;
        Vector2 size = Vector2.one * Instance.Ball_diamter * 0.65f;
        float angle = Vector2.SignedAngle(Vector2.up, dir);
        CapsuleDirection2D direction = CapsuleDirection2D.Vertical;
        hitInfo = Physics2D.CapsuleCast(newOrigin, size, direction, angle, dir);
        return hitInfo;
    }

    /// <summary>
    /// Lays one UI segment from origin to end in screen pixels. The segment object is picked by
    /// count, but a non-wall hit before segment 4 uses Laser4 as the end segment. Its position is
    /// relative to arrawOrigin and scaled into canvas units.
    /// </summary>
    private void ShowLaser(Vector2 origin, Vector2 end, int count, string tag, Sequence animas, List<GameObject> list)
    {
        laserAnimaCount++;
        GameObject laser;
        switch (count)
        {
            case 1:
                laser = Laser1;
                break;
            case 2:
                laser = Laser2;
                break;
            case 3:
                laser = Laser3;
                break;
            case 4:
                laser = Laser4;
                break;
            default:
                laser = null;
                break;
        }
        if (count < 4 && tag != "wall")
        {
            laser = Laser4;
        }
        if (laser != null)
        {
            Vector2 v = end - origin;
            float angle = Vector3.SignedAngle(Vector3.right, v, Vector3.forward);
            float magnitude = v.magnitude / screenToViewportScaleFator;
            laser.transform.rotation = Quaternion.Euler(0, 0, angle);
            // The origin is turned into an offset from arrawOrigin on screen, so the segment is
            // placed in that parent's canvas space.
            laser.transform.localPosition = (origin - (Vector2)Camera.main.WorldToScreenPoint(arrawOrigin.transform.position)) / screenToViewportScaleFator;
            laser.GetComponent<RectTransform>().sizeDelta = new Vector2(magnitude, directionArraw.GetComponent<RectTransform>().sizeDelta.y);
            laser.SetActive(true);
        }
    }
    /// <summary>
    /// Hides laser segments left over from a longer bounce path. Counts 1–3 hide that segment and
    /// the higher middle ones but keep Laser4; any other count hides all four.
    /// </summary>
    private void HideLaser(int count)
    {
        switch (count)
        {
            case 1:
                {
                    if (Laser1.activeInHierarchy)
                    {
                        Laser1.SetActive(false);
                    }
                    if (Laser2.activeInHierarchy)
                    {
                        Laser2.SetActive(false);
                    }
                    if (Laser3.activeInHierarchy)
                    {
                        Laser3.SetActive(false);
                    }
                }
                break;
            case 2:
                {
                    if (Laser2.activeInHierarchy)
                    {
                        Laser2.SetActive(false);
                    }
                    if (Laser3.activeInHierarchy)
                    {
                        Laser3.SetActive(false);
                    }
                }
                break;
            case 3:
                {
                    if (Laser3.activeInHierarchy)
                    {
                        Laser3.SetActive(false);
                    }
                }
                break;
            default:
                {
                    if (Laser1.activeInHierarchy)
                    {
                        Laser1.SetActive(false);
                    }
                    if (Laser2.activeInHierarchy)
                    {
                        Laser2.SetActive(false);
                    }
                    if (Laser3.activeInHierarchy)
                    {
                        Laser3.SetActive(false);
                    }
                    if (Laser4.activeInHierarchy)
                    {
                        Laser4.SetActive(false);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// 计算laser在撞到墙壁反弹后的出发点,按照半个身位进行算，出发点可能在两个位置
    /// </summary>
    /// <param name="originPoint"></param>
    /// <param name="wallDir"></param>
    /// <param name="hitDistance"></param>
    /// <param name="curV"></param>
    /// <returns></returns>
    private Vector2 GetLaserStartPointAfterReflect(Vector2 originPoint, Vector2 wallDir, float hitDistance, Vector2 curV)
    {
        // Snaps the hit distance down to a half unit and adds one. 7.8 gives fraction 0.8, then
        // 0.3, so the distance is 7.5 + 1 = 8.5; 7.3 gives 7.0 + 1 = 8.0. The added unit matches
        // the one-unit start offset in GetLaserEndPoint.
        float tempDistance = hitDistance - Mathf.FloorToInt(hitDistance);
        if (tempDistance > 0.5f)
        {
            tempDistance -= 0.5f;
        }
        tempDistance = hitDistance - tempDistance + 1.0f;
        Vector2 startPoint = originPoint + curV * tempDistance;

        return startPoint;
    }
    /// <summary>
    /// Mirrors the direction at a wall: a normal with |x| &gt; 0.5 is taken as a side wall and
    /// flips x; any other normal flips y.
    /// </summary>
    private Vector2 GetReflectionDir(Vector2 originV, Vector2 wallDir)
    {
        Vector2 dir;
        if (wallDir.x > 0.5f || wallDir.x < -0.5f)
        {
            dir = new Vector2(originV.x * -1, originV.y);
        }
        else
        {
            dir = new Vector2(originV.x, originV.y * -1);
        }
        return dir;
    }
    #endregion
    #region 状态切换
    /// <summary>
    /// Puts a new ball into queue state: frozen, without collider, with a ShootBall carrying the
    /// trail, parked at (−4, −2) and tagged waitBall until the queue tween moves it.
    /// </summary>
    public void WaitBallState(GameObject ball)
    {
        ball.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
        ball.GetComponent<CircleCollider2D>().enabled = false;
        ball.AddComponent<ShootBall>();
        ball.GetComponent<ShootBall>().shootBallTrail = shootBallTrail;
        ball.transform.localPosition = new Vector3(-4, -2, 0);
        ball.tag = "waitBall";
    }

    public void ShootBallStateA(GameObject ball)
    {

    }
    #endregion

    #region dangerous

    /// <summary>
    /// Distances from the center to each wall in world units, set in the Inspector.
    /// UpdateDangerousAnglesOnInsert compares ball edge distances against them.
    /// </summary>
    [System.Serializable]
    public class WallDistance
    {
        public float top;
        public float Buttom;
        public float left;
        public float rightl;
    }

    /// <summary>
    /// One ball near a wall: its angle around the center and four windows of center-relative angles
    /// in which it breaches a wall.
    /// </summary>
    public class DangerousAngle
    {
        public GameObject dangerousBall;
        public float localAngle;
        /// <summary>
        /// Index 0 top around 90°, 1 the side around 0° (it wraps through 360), 2 the side around
        /// 180°, and 3 bottom around 270°. Windows not filled stay (0, 0).
        /// </summary>
        public Vector2[] dangerousAngles = new Vector2[4];
    }

    #endregion
}
