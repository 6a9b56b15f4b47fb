/// <summary>
/// Text styling for one device class: the font resource name, the colour and the font sizes for
/// each UI text role. One of the three init methods fills it, and GUIParameters chooses which one
/// by screen diagonal.
/// </summary>
public struct TextParameters{
    public string DefaultFont;
    public UnityEngine.Color DefaultTextColor;
    public int ScopeSize;
    public int WordsTextSize;
    public int TaskPanelTextSize;
    public int DownMessageTextSize;
    public int HintTimerSize;
    public int HolderScoreSize;
    public int HolderMultiSize;
    public int DialogOkTextSize;
    public int DialogCancelTextSize;
    public int DialogStr1Size;
    public int DialogStr2Size;
    public int FirstScreenTextSize;

    /// <summary>
    /// As a struct, it must be initialized through a field or variable, as GUIParameters does;
    /// calling this on a copy leaves the original unset.
    /// </summary>
    public void initForPhones(){
        //DEFAULT TEXT PARAMETERS
        DefaultFont = "NotoSans-Regular";
        DefaultTextColor = UnityEngine.Color.white;
        // Lowering only the blue channel of white gives a faintly warm off-white.
        DefaultTextColor.b = 0.8784314f;
        ScopeSize = 20;
        WordsTextSize = 30;
        TaskPanelTextSize = 30;
        DownMessageTextSize = 30;
        HintTimerSize = 24;
        HolderScoreSize = 18;
        HolderMultiSize = 16;
        DialogOkTextSize = 18;
        DialogCancelTextSize = 18;
        DialogStr1Size = 18;
        DialogStr2Size = 18;
        FirstScreenTextSize = 16;
    }

    /// <summary>
    /// Tablets get larger word and task text than phones (35 vs 30) and larger dialog buttons (20
    /// vs 18).
    /// </summary>
    public void initForTablets(){
        //DEFAULT TEXT PARAMETERS
        DefaultFont = "NotoSans-Regular";
            DefaultTextColor = UnityEngine.Color.white;
            DefaultTextColor.b = 0.8784314f;
            ScopeSize = 20;
            WordsTextSize = 35;
            TaskPanelTextSize = 35;
            DownMessageTextSize = 30;
            HintTimerSize = 24;
            HolderScoreSize = 18;
            HolderMultiSize = 16;
            DialogOkTextSize = 20;
            DialogCancelTextSize = 20;
            DialogStr1Size = 18;
            DialogStr2Size = 18;
            FirstScreenTextSize = 16;
    }

    /// <summary>
    /// PC uses the smallest word and task size, 25, with tablet-sized dialog buttons.
    /// </summary>
    public void initForPC(){
        //DEFAULT TEXT PARAMETERS
        DefaultFont = "NotoSans-Regular";
        DefaultTextColor = UnityEngine.Color.white;
        DefaultTextColor.b = 0.8784314f;
        ScopeSize = 20;
        WordsTextSize = 25;
        TaskPanelTextSize = 25;
        DownMessageTextSize = 30;
        HintTimerSize = 24;
        HolderScoreSize = 18;
        HolderMultiSize = 16;
        DialogOkTextSize = 20;
        DialogCancelTextSize = 20;
        DialogStr1Size = 18;
        DialogStr2Size = 18;
        FirstScreenTextSize = 16;
    }
}
