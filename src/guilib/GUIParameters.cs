/*
 * Measures the screen once in Awake and classifies the device by its diagonal in inches. From that
 * it derives the main panel height and the ASPECT scale that GUIHelper's resize methods apply to
 * design coordinates. The classification also sets the static MaxZoom and chooses the TextParams
 * sizes. Every frame, Recheck enforces a minimum window size outside full screen.
 */
using timetrap.domain;

/// <summary>
/// Abstract class GUIParameters represents all possible parameters of GUI
/// </summary>
public class GUIParameters : UnityEngine.MonoBehaviour {
    
    private float _DPI;
    private float _ScreenWidth;
    private float _ScreenHeight;
    private float _ScreenWidthInInchs;
    private float _ScreenHeightInInchs;
    private float diagonalInInches;
    private float _MainPanelHeight;
    private float _ASPECT;
    private bool _IsTablet;
    private uint _StringsCount;
    private bool _fullScreenAdjusted;
    private bool _fullScreenMode;
    private bool _firstCheck;
    private float _TextMinHorizontalSpacing;
    private float _TextMinVerticalSpacing;
    /// <summary>
    /// Static, and overwritten by InitGUIParameters: 2 for diagonals of 5.5 inches and above, 3
    /// below that.
    /// </summary>
    public static float MaxZoom = 2f;
    /// <summary>
    /// Design size in texture pixels, set from outside this class; its y divides the panel height
    /// in CalculateASPECT, so it must be non-zero before Awake.
    /// </summary>
    public UnityEngine.Vector2 GuiNativeSize;
    public TextParameters TextParams;
    public Timings Timings;
    /// <summary>
    /// Diagonals of 10 inches or more get PC text, 5.5 up to 10 get tablet text, and smaller ones
    /// get phone text; both larger classes count as tablets.
    /// </summary>
    public readonly float TABLET_MIN_DIAGONAL = 5.5f;
    public readonly float TABLET_MAX_DIAGONAL = 10f;
    /// <summary>
    /// Reference heights that TabletGUIHeight and PhoneGUIHeight are scaled against in
    /// CalculateMainPanelHeight.
    /// </summary>
    public readonly float TABLET_DESIGNED_HEIGHT = 768f;
    public readonly float PHONE_DESIGNED_HEIGHT = 320f;
    
    //Zoom parameters
    public float MinZoom = 0.9f;

    //GUI OPTIMAL SETTINGS
    public float TabletGUIHeight = 143f;
    public float PhoneGUIHeight = 67f;
    public float PhoneLevelInitScale = 1.15f;//Design defect
    
    public float DPI {
        get { return _DPI; }
    }

    public float ScreenWidth {
        get { return _ScreenWidth; }
    }

    public float ScreenHeight {
        get { return _ScreenHeight; }
    }

    public float ScreenWidthInInchs {
        get { return _ScreenWidthInInchs; }
    }

    public float ScreenHeightInInchs {
        get { return _ScreenHeightInInchs; }
    }

    public float ScreenDiagonalInInchs {
        get { return diagonalInInches; }
    }

    public float MainPanelHeight {
        get { return _MainPanelHeight; }
    }

    public float ASPECT {
        get { return _ASPECT; }
    }

    public bool IsTablet {
        get { return _IsTablet; }
    }

    public uint StringsCount {
        get { return _StringsCount; }
    }
    
    public float TextMinHorizontalSpacing {
        get { return _TextMinHorizontalSpacing; }
        set { _TextMinHorizontalSpacing = value; }
    }

    public float TextMinVerticalSpacing {
        get { return _TextMinVerticalSpacing; }
        set { _TextMinVerticalSpacing = value; }
    }

    /// <summary>
    /// Runs in Awake so the values exist before other scripts' Start reads them; screen values are
    /// not captured again, so a later resize leaves them stale.
    /// </summary>
    void Awake(){
        _firstCheck = true;
        _fullScreenAdjusted = false; 
        InitGUIParameters();
    }

    void Start() {
    }

    // Update is called once per frame
    void Update() {
        Recheck();
    }
    
    /// <summary>
    /// Affects windowed mode only: a window of 600 by 700 is raised to 640 by 700. It always
    /// returns false.
    /// </summary>
    public bool Recheck(){
        if(!UnityEngine.Screen.fullScreen)
        {
            int w = UnityEngine.Screen.width;
            int h = UnityEngine.Screen.height;
            bool needsResize = false;
            if(w < 640)
            {
                w = 640;
                needsResize = true;
            }
            if(h < 480)
            {
                h = 480;
                needsResize = true;
            }
            if(needsResize)
                UnityEngine.Screen.SetResolution(w, h, false);
        }
        return false;
    }

    private void InitGUIParameters() {
        _fullScreenMode = UnityEngine.Screen.fullScreen;
        _DPI = GetDPI(); // Dot Per Inches;
        _ScreenWidth = UnityEngine.Screen.width;
        _ScreenHeight = UnityEngine.Screen.height;
        // Screen.dpi is 0 when Unity cannot determine it, which makes these sizes infinite and
        // selects the PC branch.
        _ScreenWidthInInchs = UnityEngine.Screen.width/_DPI;
        _ScreenHeightInInchs = UnityEngine.Screen.height/_DPI;
        // For example, 1920 by 1080 at 96 DPI gives 20 by 11.25 inches and a diagonal of about
        // 22.9, which is the PC class.
        diagonalInInches = UnityEngine.Mathf.Sqrt(UnityEngine.Mathf.Pow(_ScreenWidthInInchs, 2) + UnityEngine.Mathf.Pow(_ScreenHeightInInchs, 2));
        this.Timings = new Timings();
        TextParams = new TextParameters();

        if (diagonalInInches >= TABLET_MAX_DIAGONAL){
            _IsTablet = true;
            _StringsCount = 2;
            MaxZoom = 2.0f;
            TextParams.initForPC();
        } else if(diagonalInInches >= TABLET_MIN_DIAGONAL && diagonalInInches < TABLET_MAX_DIAGONAL){
            _IsTablet = true;
            _StringsCount = 2;
            MaxZoom = 2.0f;
            TextParams.initForTablets();
        } else {
            _IsTablet = false;
            _StringsCount = 1;
            MaxZoom = 3.0f;
            TextParams.initForPhones();
        }
        // Order matters: the panel height depends on _IsTablet, and ASPECT depends on the panel
        // height.
        CalculateMainPanelHeight();
        CalculateASPECT();

        UnityEngine.Debug.Log("TIMETRAP GUIParameters : InitGUIParameters \n" + ToString());
    }
    
    void CalculateASPECT(){
        // A tablet 1536 pixels high gets a panel of 1536 × 143 / 768 = 286, and with a
        // GuiNativeSize.y of 143, ASPECT is 2.
        _ASPECT = _MainPanelHeight / GuiNativeSize.y;
    }
    
    /// <summary>
    /// Off Android, Screen.dpi is used. On Android, xdpi and ydpi from DisplayMetrics are averaged
    /// through JNI, and the using declarations release each Java reference when the method ends.
    /// </summary>
    private float GetDPI() {
        if(UnityEngine.Application.platform != UnityEngine.RuntimePlatform.Android)
            return UnityEngine.Screen.dpi;
        using UnityEngine.AndroidJavaClass UnityPlayer = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer");
        using UnityEngine.AndroidJavaObject currentActivity = UnityPlayer.GetStatic<UnityEngine.AndroidJavaObject>("currentActivity");
        using UnityEngine.AndroidJavaObject metrics = new UnityEngine.AndroidJavaObject("android.util.DisplayMetrics");
        using UnityEngine.AndroidJavaObject windowManager = currentActivity.Call<UnityEngine.AndroidJavaObject>("getWindowManager");
        using UnityEngine.AndroidJavaObject display = windowManager.Call<UnityEngine.AndroidJavaObject>("getDefaultDisplay");
        display.Call("getMetrics", metrics);
        return (metrics.Get<float>("xdpi") + metrics.Get<float>("ydpi"))*0.5f;
    }
    
    /// <summary>
    /// A 640-pixel-high phone gives 640 × 67 / 320 = 134.
    /// </summary>
    private void CalculateMainPanelHeight(){
        if(_IsTablet)
            _MainPanelHeight = (_ScreenHeight*TabletGUIHeight)/TABLET_DESIGNED_HEIGHT;
        else
            _MainPanelHeight = (_ScreenHeight*PhoneGUIHeight)/PHONE_DESIGNED_HEIGHT;
    }
    
    /// <summary>
    /// Applies the last entry of Screen.resolutions in full screen when the current size differs,
    /// or on the first check regardless; an empty list would throw.
    /// </summary>
    void AdjustFullScreenMode(){
        UnityEngine.Resolution[] resolutions = UnityEngine.Screen.resolutions;
        UnityEngine.Resolution avSolution = resolutions[resolutions.Length - 1];
        if (UnityEngine.Screen.width != avSolution.width || UnityEngine.Screen.height != avSolution.height || _firstCheck) {
            _fullScreenAdjusted = true;
            NortevikUtils.NortevikDebugOut("TIMETRAP: AdjustFullScreenMode " + avSolution.width.ToString() + " : " + avSolution.height.ToString());
            UnityEngine.Screen.SetResolution(avSolution.width, avSolution.height, true);
            _firstCheck = false;
        }
    }

    /// <summary>
    /// winHeight is passed as the width and winWidth as the height, so a display of at least 1500
    /// by 1100 gets a 1350 by 1000 window; every branch sets both values.
    /// </summary>
    void AdjustWindowedMode(){
        int winWidth = UnityEngine.Screen.height;
        int winHeight = UnityEngine.Screen.width;
        
        if(UnityEngine.Screen.currentResolution.height >= 1100 && UnityEngine.Screen.currentResolution.width >= 1500){ winWidth = 1000; winHeight = 1350;} else
        if(UnityEngine.Screen.currentResolution.height >= 900){ winWidth = 800; winHeight = 1080;} else
        if(UnityEngine.Screen.currentResolution.height >= 800){ winWidth = 768; winHeight = 1024;} else{ winHeight = 480; winWidth = 640;}

        UnityEngine.Debug.Log("TIMETRAP: AdjustWindowedMode " + winHeight.ToString() + " : " + winWidth.ToString() );
        UnityEngine.Screen.SetResolution(winHeight, winWidth, false);
    }
    
    public override string ToString() {
        string logString = "GUIParameters:\n" +
        "DPI: " + _DPI + "\n" +
        "W+H: (" + _ScreenWidth + ":" + _ScreenHeight + ")\n" +
        "W " + _ScreenWidthInInchs + " inches\n" +
        "H " + _ScreenHeightInInchs + " inches\n" +
        "IsTablet: " + _IsTablet + "\n" +
        "MainPanelHeight: " + _MainPanelHeight + "\n" +
        "ASPECT: " + _ASPECT + "\n"; 
        return logString;
    }
}
