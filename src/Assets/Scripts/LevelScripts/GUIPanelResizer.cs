/*
 * Lays out the bottom game panel from the screen's physical height and pixel size, then shrinks
 * the level canvas above it. InitGUIPanelResizer caches DPI, width and height. It then calls
 * ResizeMainPanel, which sets bottomPanelHeightInPercent, the side and centre images, the scope
 * button and the task-area rectangle. After that, SetTaskAreaSize places the item repository and
 * gives the text panel the width that is left. The order matters: InitRepository and
 * ResizeTextPanel read the fields ResizeMainPanel sets, and the text panel reads the repository
 * width. Update calls Recheck each frame, so any change in DPI or resolution reruns the whole
 * layout.
 */
using timetrap.domain;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class GUIPanelResizer : MonoBehaviour
{
    /// <summary>
    /// These are the end points of the interpolation in ResizeMainPanel. At 3 inches of screen
    /// height the panel takes 12.5% of the height, and at 7 inches it takes 8%, so the share falls
    /// as the screen grows. The clamping branches there use literals equal to these defaults.
    /// </summary>
    public float minHeightInInch = 3.0f;
    public float maxHeightInInch = 7.0f;
    public float minHeightInPercent = (12.5f / 100);
    public float maxHeightInPercent = (8f / 100);
    public GameObject LeftPart;
    public GameObject CentralPart;
    public GameObject RightPart;
    public GameObject LevelPanel;
    public GameObject PopupMenuPanel;
    public GameObject SecondLevelPanel;
    public GameObject MenuButton;
    public GameObject HintButton;
    public GameObject ScopeButton;
    public GameObject TimerAnimation;
    public GameObject RepositoryPanel;
    public GameObject TextPanel;
    public Vector2 NativeCoordsMenuButton;
    public Vector2 NativeCoordsHintButton;
    public Vector2 NativeCoordsTimer;
    public Vector2 NativeCoordsScope;
    public Vector2 NativeCoordsTaskPanel;
    public Vector2 NativeSizeTaskPanel;
    public System.Collections.Generic.List<GameObject> panelUIPoint;
    public System.Collections.Generic.List<GameObject> needItems;

    /// <summary>
    /// Filled by ResizeMainPanel and read by InitRepository and ResizeTextPanel; both are in screen
    /// pixels, with the origin at the left part's right edge and y = 0.
    /// </summary>
    public Vector2 TaskPanelSize
    {
        get { return _TaskPanelSize; }
    }

    public Vector2 TaskPanelPosition
    {
        get { return _TaskPanelPosition; }
    }

    [HideInInspector]
    public float menuButtonSize;

    Vector2 _TaskPanelSize;
    Vector2 _TaskPanelPosition;

    /// <summary>
    /// Last values seen by InitGUIPanelResizer; Recheck compares them with the live Screen values.
    /// </summary>
    float ScreenDPI;
    float ScreenWidth;
    float ScreenHeight;
    float bottomPanelHeightInPercent;

    GUIParameters _GUIParams;


    void Start()
    {
        InitGUIPanelResizer();
    }

    void Update()
    {
        Recheck();
    }

    /// <summary>
    /// Returns true only when it triggered a re-layout; with the Update call, a resolution or DPI
    /// change is applied within one frame.
    /// </summary>
    public bool Recheck()
    {
        if (ScreenDPI != Screen.dpi || ScreenWidth != Screen.width || ScreenHeight != Screen.height)
        {
            InitGUIPanelResizer();
            return true;
        }

        return false;
    }



    public void InitGUIPanelResizer()
    {
        ScreenDPI = Screen.dpi;
        ScreenWidth = Screen.width;
        ScreenHeight = Screen.height;

        _GUIParams = AppController.Instance.GUIParams;

        ResizeMainPanel();

        SetTaskAreaSize();

        // The font size comes from the shared GUIParams, so it follows the same screen metrics as
        // the rest of the layout.
        Text scopeButtonText = ScopeButton.GetComponentInChildren<Text>();
        scopeButtonText.fontSize = _GUIParams.TextParams.ScopeSize;

        // The popup must be sized first, because the start and target positions below read its
        // height. Its resizer in turn reads LeftPart, which ResizeMainPanel has just sized.
        if (PopupMenuPanel != null)
        {
            if (null != PopupMenuPanel.GetComponent<PopupMenuPanelResizer>())
                PopupMenuPanel.GetComponent<PopupMenuPanelResizer>().InitPopupMenuPanelResizer();

            // The menu starts one full popup height below and slides to 1/32 of that height. For
            // example, a 400 px popup gives a start y of -400 and a target y of -12.5.
            GetComponent<GameButtonsPanel>().startPos = new Vector3(0.0f, -PopupMenuPanel.GetComponent<RectTransform>().sizeDelta.y, 0.0f);
            GetComponent<GameButtonsPanel>().needPos = new Vector3(0.0f, -PopupMenuPanel.GetComponent<RectTransform>().sizeDelta.y / 32, 0.0f);

            GetComponent<GameButtonsPanel>().closeMenuIfNeeded();
        }

        HintButton.transform.Find("timer").gameObject.GetComponent<Text>().fontSize = _GUIParams.TextParams.HintTimerSize;
        // Whether the hint button is shown depends on the active scene name, and the recheck
        // repeats on every layout pass.
        HintButton.SetActive(AppController.ShowHintForLevel(SceneManager.GetActiveScene().name));

        // The flag is cleared before the shop opens, so a later re-layout from Recheck does not
        // open it again.
        if (AppController.Instance.ShouldShowShopOnLoad)
        {
            Debug.Log("TIMETRAP GUIPanelResizer : ShouldShowShopOnLoad true");

            AppController.Instance.ShouldShowShopOnLoad = false;
            GameButtonsPanel.Instance.ShopGO.GetComponent<ShopResiser>().OpenShopDialog(null);
        }
    }


    private void ResizeMainPanel()
    {
        float screenHeightInInchs = _GUIParams.ScreenHeightInInchs;

        // Linear between 3 and 7 inches and clamped outside. At 5 inches: (7·0.125 − 3·0.08 +
        // (0.08 − 0.125)·5) / 4 = 0.41 / 4 = 0.1025, so the panel takes 10.25% of the screen
        // height.
        if (screenHeightInInchs < 3)
            bottomPanelHeightInPercent = 12.5f / 100;
        else if (screenHeightInInchs > 7)
            bottomPanelHeightInPercent = 8f / 100;
        else
        {
            bottomPanelHeightInPercent = ( maxHeightInInch * minHeightInPercent - minHeightInInch * maxHeightInPercent + ( (maxHeightInPercent - minHeightInPercent) * screenHeightInInchs) ) / ( maxHeightInInch - minHeightInInch );
        }

        // For example, a 1080 px tall screen at 10.25% gives this panel a height of 1080 · 0.1025
        // · 2 = 221.4.
        RectTransform rt = this.gameObject.GetComponent<RectTransform>();
        //2times more for height because upscaleng
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, ScreenHeight * bottomPanelHeightInPercent * 2);

        Image leftImage = LeftPart.GetComponent<Image>();
        RectTransform leftRect = LeftPart.GetComponent<RectTransform>();
        // Each side part keeps its image's aspect ratio at the full panel height, so its width
        // follows from the sprite.
        float leftAspectRatio = GUIHelper.GetImageAspectRatio(leftImage);
        leftRect.sizeDelta = new Vector2(leftAspectRatio * rt.sizeDelta.y, rt.sizeDelta.y);

        Image rightImage = RightPart.GetComponent<Image>();
        RectTransform rightRect = RightPart.GetComponent<RectTransform>();
        float rightAspectRatio = GUIHelper.GetImageAspectRatio(rightImage);
        rightRect.sizeDelta = new Vector2(rightAspectRatio * rt.sizeDelta.y, rt.sizeDelta.y);

        //CentralPart
        Image centralImage = CentralPart.GetComponent<Image>();
        RectTransform centralRect = CentralPart.GetComponent<RectTransform>();

        // The centre strip fills the width between the two side parts, at 53.7% of the panel
        // height, and its x is set to the left part's width.
        float centerWidth = ScreenWidth - (leftRect.sizeDelta.x + rightRect.sizeDelta.x);
        centralRect.sizeDelta = new Vector2(centerWidth, rt.sizeDelta.y * 0.537f);
        centralRect.position = new Vector3(leftRect.sizeDelta.x, centralRect.position.y, centralRect.position.z);

        //set min zoom level
        AppController.Instance.GUIParams.MinZoom = 1 - bottomPanelHeightInPercent;

        // The level panel is anchored to start above the bottom share, and its canvas is scaled by
        // the remaining fraction; 10% gives anchorMin.y 0.1 and scaleFactor 0.9.
        RectTransform bg = LevelPanel.GetComponent<RectTransform>();
        bg.anchorMin = new Vector2(0, bottomPanelHeightInPercent);
        bg.offsetMin = Vector3.zero;
        LevelPanel.GetComponentInParent<CanvasScaler>().scaleFactor = 1 - bottomPanelHeightInPercent;

        // The second level panel is optional and gets exactly the same anchor and scale as the
        // first.
        if (SecondLevelPanel != null)
        {
            bg = SecondLevelPanel.GetComponent<RectTransform>();
            bg.anchorMin = new Vector2(0, bottomPanelHeightInPercent);
            bg.offsetMin = Vector3.zero;
            SecondLevelPanel.GetComponentInParent<CanvasScaler>().scaleFactor = 1 - bottomPanelHeightInPercent;
        }

        // The scope is placed relative to the left part: 62.24% across and 26% up (32.5/125). It
        // is square, with a side of 37.3% of the left part's height.
        RectTransform scopeRect = ScopeButton.GetComponent<RectTransform>();
        scopeRect.position = new Vector2(leftRect.sizeDelta.x * 0.6224f, leftRect.sizeDelta.y * (32.5f / 125.0f));
        scopeRect.sizeDelta = new Vector2(leftRect.sizeDelta.y * 0.373f, leftRect.sizeDelta.y * 0.373f);

        // For levels whose ItemScore is zero or less, the scope label is grayed and shows the
        // player's remaining preview-hint count instead.
        if (AppController.getLevelParameters(SceneManager.GetActiveScene().name).ItemScore <= 0)
        {
            ScopeButton.GetComponentInChildren<Text>().color = Color.gray;
            ScopeButton.GetComponentInChildren<Text>().text =
                AppController.Instance.nortevikPlayer.FeaturePreviewHint.ToString();
        }


        // The task area starts at the left part's right edge and ends 55% of the right part's
        // width before the screen edge. Its height is the undoubled bottom share of the screen
        // height.
        _TaskPanelPosition = new Vector2(leftRect.sizeDelta.x, 0);
        _TaskPanelSize = new Vector2(ScreenWidth - _TaskPanelPosition.x - rightRect.sizeDelta.x * 0.55f,
                                ( bottomPanelHeightInPercent ) * ScreenHeight);
    }



    /// <summary>
    /// The repository goes first, because the text panel takes whatever width the repository
    /// leaves. The text worker and the find-game logic are then reinitialised against the new
    /// sizes; the latter only when an instance exists.
    /// </summary>
    public void SetTaskAreaSize()
    {
        InitRepository();
        ResizeTextPanel();

        TextPanel.GetComponentInChildren<TextPanelWorker>().initTextPanelWorker();

        if (null != GameLogicFind.Instance)
            GameLogicFind.Instance.InitGameLogicFind();
    }

    /// <summary>
    /// The repository sits 10% of the bottom share above the screen bottom and is 80% of that share
    /// tall. Active slots are paired by index with active items. Each paired slot is sized to its
    /// item's texture aspect at the repository height and placed left to right with a 10% gap. The
    /// final width is the summed offset, and it is 0 when there are no active items or slots.
    /// </summary>
    void InitRepository()
    {
        RectTransform rt = RepositoryPanel.GetComponent<RectTransform>();
        rt.position = new Vector3(TaskPanelPosition.x, ( ( bottomPanelHeightInPercent ) * ScreenHeight / 10 ), rt.position.z);
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, ( bottomPanelHeightInPercent ) * ScreenHeight * 8 / 10);

        float currentRepoItemXoffset = 0;

        bool hasItems = false;

        System.Collections.Generic.List<GameObject> activeRepoSlots = new System.Collections.Generic.List<GameObject>();
        System.Collections.Generic.List<GameObject> activeRepoItems = new System.Collections.Generic.List<GameObject>();

        foreach (GameObject slot in RepositoryCatcher.Instance.repoSlots)
        {
            if (slot.activeInHierarchy)
                activeRepoSlots.Add(slot);
        }

        foreach (GameObject item in RepositoryCatcher.Instance.repoItems)
        {
            if (item.activeInHierarchy)
                activeRepoItems.Add(item);
        }

        if (activeRepoItems.Count > 0)
            hasItems = true;

        if (hasItems && activeRepoSlots.Count > 0)
        {
            for (int i = 0; i < activeRepoSlots.Count; i++)
            {
                GameObject repoSlot = activeRepoSlots[i];
                GameObject repoItem = null;
                Sprite repoSprite = null;

                // Slots beyond the number of active items are hidden. Having no sprite, they fall
                // into the error-log branch below and add no width. Later calls only gather active
                // slots, so they are not revisited.
                if (i < activeRepoItems.Count)
                {
                    repoItem = activeRepoItems[i];

                    PickItem pickedItem = repoItem.GetComponent<PickItem>();

                    repoSprite = repoItem.GetComponent<Image>().sprite;
                }
                else {
                    activeRepoSlots[i].SetActive(false);
                    
                }

                if (null != repoSprite)
                {
                    // The texture's pixel size is used rather than the sprite rect.
                    Vector2 repoSpriteSize = new Vector2(repoSprite.texture.width, repoSprite.texture.height);

                    // For example, a repository 80 px tall and a 64×128 texture give dFactor 0.625
                    // and a width of 40. The slot centre is at x 20, and the next slot starts at
                    // 44.
                    float dFactor = (rt.sizeDelta.y) / repoSpriteSize.y;

                    float workWidth = dFactor * repoSpriteSize.x;

                    // In the "Catacomb" and "fuse02" scenes every slot is 0.66 of the repository
                    // height wide, whatever the texture's width.
                    if (SceneManager.GetActiveScene().name.Equals("Catacomb") || SceneManager.GetActiveScene().name.Equals("fuse02") )
                    {
                        workWidth = dFactor * repoSpriteSize.y * 0.66f;
                    }

                    RectTransform rectRepoSLot = repoSlot.GetComponent<RectTransform>();

                    rectRepoSLot.sizeDelta = new Vector2(workWidth, rt.sizeDelta.y);

                    rectRepoSLot.pivot = new Vector2(0.5f, 0.5f);
                    rectRepoSLot.localPosition = new Vector3(currentRepoItemXoffset + rectRepoSLot.sizeDelta.x/2, (rt.sizeDelta.y) / 2, 0);
                    currentRepoItemXoffset += rectRepoSLot.sizeDelta.x * 1.1f;
                }
                else
                {
                    Debug.LogError("TIMETRAP GUIPanelResizer : repoSprite is null");
                }
            }
        }

        //correct repository width
        rt.sizeDelta = new Vector2(currentRepoItemXoffset, rt.sizeDelta.y);
    }



    /// <summary>
    /// The text panel begins where the repository ends and takes the rest of the task width; a 1000
    /// px task area with a 300 px repository leaves it 700 px wide. Its z is copied from the
    /// repository.
    /// </summary>
    void ResizeTextPanel()
    {
        //Resize TextPanel
        RectTransform rt = TextPanel.GetComponent<RectTransform>();
        RectTransform repoRT = RepositoryPanel.GetComponent<RectTransform>();

        rt.position = new Vector3( (TaskPanelPosition.x + repoRT.sizeDelta.x) ,
                                    TaskPanelPosition.y , repoRT.position.z);
        rt.sizeDelta = new Vector2(TaskPanelSize.x - repoRT.sizeDelta.x,
                                    TaskPanelSize.y);
    }
}
