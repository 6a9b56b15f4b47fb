/*
 * Lays out word objects inside a panel on one centred line, or on two when the settings allow it,
 * with delimiter objects in the gaps. initTextPanelWorker measures the parent panel and a sample
 * word, and writes the spacing into the shared GUIParams. TryAddWord creates and sizes each word,
 * then accepts or refuses it from the widths already in _wordsList. ArrangeWords works out the
 * line split again and positions every word. Widths are read back from each
 * RectTransform.sizeDelta.x, so sizes set at add time drive both the fit checks and the layout.
 * GameLogicFind.Instance and its isFindImage flag switch between text-sized words and fixed slots
 * sized from the panel height.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class TextPanelWorker : MonoBehaviour
{
    //--------------define---------------
    public enum AddWordResult
    {
        /// <summary>
        /// Ignored means an item with the same name is already listed and nothing was created;
        /// WasAdded means the word was parented to the panel and appended; NoFreeSpace means the
        /// new object was destroyed because it fit on no allowed line.
        /// </summary>
        Ignored = 0,
        WasAdded = 1,
        NoFreeSpace = -1
    }


    //-----------------------------------
    //-----VARIABLES-----
    //Divert  
    Vector2 _textPanelSize;

    //Functional
    List<GameObject> _wordsList = new List<GameObject>();
    /// <summary>
    /// Number of lines in use: 0 when empty, otherwise 1 or 2. recalculateParams derives it again
    /// from the current widths.
    /// </summary>
    int _actualStringsCount;
    /// <summary>
    /// Index in _wordsList of the first word that wraps onto the second line, or -1 while
    /// everything fits on one line.
    /// </summary>
    int _indexOfFirstWordOnSecondString = -1;
    /// <summary>
    /// Remembered so that words added later by TryAddWord get the same highlight state as the words
    /// already shown.
    /// </summary>
    bool wordsIsHighlited;
    /// <summary>
    /// Delimiters created by the last ArrangeWords, kept so that the next arrangement can destroy
    /// them before placing new ones.
    /// </summary>
    List<GameObject> _delimitersList = new List<GameObject>();

    //Good looking
    float _ySingleLine;
    /// <summary>
    /// Line heights are fractions of the panel height set in initTextPanelWorker: half for a single
    /// line, three quarters and one third for two lines. For example, a height of 120 gives 60, 90
    /// and about 39.6.
    /// </summary>
    float _yFirstLine;
    float _ySecondLine;

    //Connecting
    public int WordsCount{get{return _wordsList.Count;}}

    /// <summary>
    /// Instantiated for every word and for the measuring sample, and read for a TaskObjectScript
    /// component.
    /// </summary>
    public UnityEngine.Object TextPrefab;	
	/// <summary>
	/// Optional: when it is unset, AddDelimiter creates nothing and the words are laid out without
	/// separators.
	/// </summary>
	public UnityEngine.Object DelimiterPrefab;

    //-----FUNCTIONS-----
    //Unity functions
    public void initTextPanelWorker()
	{
        // If the panel has its own Text, that Text is set to shrink to best fit between size 10
        // and the task panel size, to wrap horizontally and to truncate vertically.
        Text text = gameObject.GetComponent<Text>();

        if (null != text) {
            text.fontSize = timetrap.domain.AppController.Instance.GUIParams.TextParams.TaskPanelTextSize;
            text.resizeTextForBestFit = true;
            text.resizeTextMinSize = 10;
            text.resizeTextMaxSize = timetrap.domain.AppController.Instance.GUIParams.TextParams.TaskPanelTextSize;
            text.horizontalOverflow = HorizontalWrapMode.Wrap;
            text.verticalOverflow = VerticalWrapMode.Truncate;
        }

        // A throwaway word at the word font size, holding sample text, supplies the measured width
        // and height used for spacing; it is destroyed at the end of this method.
        GameObject wordObject = Instantiate(TextPrefab) as GameObject;
        TaskObjectScript scriptWord = wordObject.GetComponent<TaskObjectScript>();
       
        scriptWord.TextScript.fontSize = timetrap.domain.AppController.Instance.GUIParams.TextParams.WordsTextSize;
        scriptWord.TextScript.text = "WMW";

        // The panel size comes from the parent's RectTransform, not from this object. Its x bounds
        // the line width in every fit check, and its y sets the line heights.
        _textPanelSize = transform.gameObject.GetComponent<RectTransform>().parent.gameObject.GetComponent<RectTransform>().sizeDelta;

        // In find-image mode the horizontal gap is 70% of the panel height; otherwise, including
        // when no GameLogicFind exists, it is the sample's preferred width. The value goes into
        // the shared GUIParams, so anything else that reads those params sees it.
        if (null != GameLogicFind.Instance){
            if (!GameLogicFind.Instance.isFindImage){
                timetrap.domain.AppController.Instance.GUIParams.TextMinHorizontalSpacing = scriptWord.TextScript.preferredWidth;
            } else{
                timetrap.domain.AppController.Instance.GUIParams.TextMinHorizontalSpacing = _textPanelSize.y * 7 / 10; 
            }
        }else{
            timetrap.domain.AppController.Instance.GUIParams.TextMinHorizontalSpacing = scriptWord.TextScript.preferredWidth;
        }

        // The vertical spacing is half of the sample's preferred height.
        timetrap.domain.AppController.Instance.GUIParams.TextMinVerticalSpacing = scriptWord.TextScript.preferredHeight/2;
        
        _ySingleLine = _textPanelSize.y / 2;
        _yFirstLine = _textPanelSize.y *3/4;
        _ySecondLine = _textPanelSize.y * 0.33f;

        Destroy(wordObject);

	}

   
    /// <summary>
    /// Adds one word unless an item with the same name already exists. The fit test sums the listed
    /// widths, one spacing per listed word (which covers the gap before the new word) and the new
    /// width. For example, with a panel width of 600, spacing of 40 and words of 100 and 150, a new
    /// word of width 200 gives 250 + 80 + 200 = 530. That is under 600, so the word stays on one
    /// line. Positions are not set here; ArrangeWords sets them.
    /// </summary>
    public AddWordResult TryAddWord(string itemName, string word, int count = 1)
    {
        // Refreshes the line count and the wrap index from the current widths, because words may
        // have been removed since the last add.
        recalculateParams();

        //Don`t add item if component already exists
        GameObject existingWordObject = GetElementWithName(itemName, false);

        // Picked items also block the add, because the lookup passes false for ignorePickedItems.
        if (null != existingWordObject)
        {
            return AddWordResult.Ignored;
        }

        GameObject wordObject = Instantiate(TextPrefab) as GameObject;
        wordObject.name = itemName;
        TaskObjectScript pointScript = wordObject.GetComponent<TaskObjectScript>();
        pointScript.Count = count;
        pointScript.BaseText = word;
        
        pointScript.UpdateText();

        pointScript.TextScript.fontSize = timetrap.domain.AppController.Instance.GUIParams.TextParams.WordsTextSize;
        pointScript.ItemName = itemName;
        pointScript.SetHighlighted(wordsIsHighlited);

        //Set length of textObject
        if (null != GameLogicFind.Instance){
            if (!GameLogicFind.Instance.isFindImage){
                // Text words take their preferred text size. In find-image mode the text is
                // disabled, and the slot becomes one panel height wide and 70% of it tall.
                wordObject.GetComponent<RectTransform>().sizeDelta = new Vector2(pointScript.TextScript.preferredWidth, pointScript.TextScript.preferredHeight);
            }else{
                pointScript.TextScript.enabled = false;
                wordObject.GetComponent<RectTransform>().sizeDelta = new Vector2(_textPanelSize.y, _textPanelSize.y * 7 / 10);
            }
        }else{
            wordObject.GetComponent<RectTransform>().sizeDelta = new Vector2(pointScript.TextScript.preferredWidth, pointScript.TextScript.preferredHeight);
        }

        //First item
        if (_wordsList.Count == 0)
        {
            // SetParent with false keeps the prefab's local layout values instead of preserving
            // its world position.
            wordObject.transform.SetParent(gameObject.transform, false);
            _wordsList.Add(wordObject);
            _actualStringsCount = 1;
        }
        else
        {
            //First check, number of strings
            float newLength = 0f;
            float wordsLengthInTheList = GetWordsLengthInList();

            wordsLengthInTheList += _wordsList.Count * timetrap.domain.AppController.Instance.GUIParams.TextMinHorizontalSpacing;

            if (null != GameLogicFind.Instance)
            {
                if (!GameLogicFind.Instance.isFindImage)
                {
                    newLength = wordsLengthInTheList + pointScript.TextScript.preferredWidth;
                }
                else
                {
                    newLength = wordsLengthInTheList + _textPanelSize.y * 7 / 10;
                }
            }
            else
            {
                newLength = wordsLengthInTheList + pointScript.TextScript.preferredWidth;
            }

            // The comparison is strict, so an exact fit goes to the second-line branches.
            if (newLength < _textPanelSize.x)//OneString
            {
                wordObject.transform.SetParent(gameObject.transform, false);
                _wordsList.Add(wordObject);
                _actualStringsCount = 1;
            }
            else if (null != GameLogicFind.Instance)//Second string from findGame
            {
                // A second line is used only when GUIParams allow two lines and the game is not in
                // find-image mode. The first overflowing word opens that line and is accepted
                // without a width check.
                if (timetrap.domain.AppController.Instance.GUIParams.StringsCount == 2 && !GameLogicFind.Instance.isFindImage)
                {
                    if (_indexOfFirstWordOnSecondString == -1)
                    {
                        wordObject.transform.SetParent(gameObject.transform, false);
                        _indexOfFirstWordOnSecondString = _wordsList.Count;
                        _wordsList.Add(wordObject);
                        _actualStringsCount = 2;
                    }
                    else
                    {
                        // The second-line fit sums the widths from the wrap index to the end, one
                        // spacing per word already there, and the new width; the total must be
                        // under the panel width.
                        float wordsLengthInTheSecondString = GetWordsLength(_indexOfFirstWordOnSecondString, _wordsList.Count);
                        wordsLengthInTheSecondString += (_wordsList.Count - _indexOfFirstWordOnSecondString) * timetrap.domain.AppController.Instance.GUIParams.TextMinHorizontalSpacing;
                        if (pointScript.TextScript.preferredWidth + wordsLengthInTheSecondString < _textPanelSize.x)
                        {
                            wordObject.transform.SetParent(gameObject.transform, false);
                            _wordsList.Add(wordObject);
                            return AddWordResult.WasAdded;
                        }
                        else
                        {
                            Destroy(wordObject);
                            return AddWordResult.NoFreeSpace;
                        }
                    }
                }
                else//if client decided to use one strings for good screens
                {
                    Destroy(wordObject);
                    return AddWordResult.NoFreeSpace;
                }
            }
            else//Second string from translateGame
            {
                // The same two-line rule applies when no GameLogicFind exists; here find-image
                // mode plays no part.
                if (timetrap.domain.AppController.Instance.GUIParams.StringsCount == 2)
                {
                    if (_indexOfFirstWordOnSecondString == -1)
                    {
                        wordObject.transform.SetParent(gameObject.transform, false);
                        _indexOfFirstWordOnSecondString = _wordsList.Count;
                        _wordsList.Add(wordObject);
                        _actualStringsCount = 2;
                    }
                    else
                    {
                        float wordsLengthInTheSecondString = GetWordsLength(_indexOfFirstWordOnSecondString, _wordsList.Count);
                        wordsLengthInTheSecondString += (_wordsList.Count - _indexOfFirstWordOnSecondString) * timetrap.domain.AppController.Instance.GUIParams.TextMinHorizontalSpacing;
                        if (pointScript.TextScript.preferredWidth + wordsLengthInTheSecondString < _textPanelSize.x)
                        {
                            wordObject.transform.SetParent(gameObject.transform, false);
                            _wordsList.Add(wordObject);
                            return AddWordResult.WasAdded;
                        }
                        else
                        {
                            Destroy(wordObject);
                            return AddWordResult.NoFreeSpace;
                        }
                    }
                }
                else//if client decided to use one strings for good screens
                {
                    Destroy(wordObject);
                    return AddWordResult.NoFreeSpace;
                }
            }
        }
        // Reached for the first word, for a one-line fit, and for the word that opens the second
        // line.
        return AddWordResult.WasAdded;
    }
    
    //Recalculate params for current string
    private void recalculateParams()
    {
        //No strings
        if (_wordsList.Count == 0)
        {
            _actualStringsCount = 0;
            _indexOfFirstWordOnSecondString = -1;
        }
        else//One or two strings for sure
        {
            // A greedy pass: it starts from the first word's width, and each following word adds
            // the spacing plus its own width. The first index whose total reaches the panel width
            // becomes the wrap index, and the scan stops. For example, with width 500, spacing 20
            // and widths 200, 200 and 150, the totals are 200, 420 and then 590, which stops at
            // index 2.
            float currentStringLength = _wordsList[0].GetComponent<RectTransform>().sizeDelta.x;
            _actualStringsCount = 1;
            _indexOfFirstWordOnSecondString = -1;

            for (int i = 1; i < _wordsList.Count; i++)
            {
                float newLength = currentStringLength + timetrap.domain.AppController.Instance.GUIParams.TextMinHorizontalSpacing + _wordsList[i].GetComponent<RectTransform>().sizeDelta.x;

                if (newLength < _textPanelSize.x)//OneString
                {
                    currentStringLength = newLength;
                    _actualStringsCount = 1;
                    _indexOfFirstWordOnSecondString = -1;
                }
                else//Second string
                {
                    _actualStringsCount = 2;
                    _indexOfFirstWordOnSecondString = i;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Places a delimiter at a local position, sizes it to its text's preferred size, and records
    /// it so that it can be removed later.
    /// </summary>
    private void AddDelimiter(Vector2 position)
    {
        if (null == DelimiterPrefab)
        {
            return;
        }
        
        GameObject delimiterObject = Instantiate(DelimiterPrefab) as GameObject;
        delimiterObject.transform.SetParent(gameObject.transform, false);
        RectTransform transform = delimiterObject.GetComponent<RectTransform>();
        Text text = delimiterObject.GetComponent<Text>();

        transform.sizeDelta = new Vector2(text.preferredWidth, text.preferredHeight);
        transform.localPosition = position;
        _delimitersList.Add(delimiterObject);
    }

    /// <summary>
    /// Destroys every delimiter from the previous arrangement and empties the list.
    /// </summary>
    private void RemoveAllDelimiters()
    {
        foreach (GameObject delimiter in _delimitersList)
        {
            Destroy(delimiter);
        }

        _delimitersList.Clear();
    }

    /// <summary>
    /// Works out the line split again, clears old delimiters and positions every word, centring
    /// each line horizontally. TryAddWord and removeComponent do not move words, so positions
    /// change only here.
    /// </summary>
    public void ArrangeWords()
    {
        recalculateParams();
        RemoveAllDelimiters();

        if (_actualStringsCount == 0)
        {
            return;
        }
        if (_actualStringsCount == 1)
        {
            // The line width is the word widths plus one spacing per gap. For example, three words
            // of width 100 with spacing 40 give 380, so on a 600-wide panel startX is 110.
            float _wordsLength = GetWordsLengthInList();
            _wordsLength += timetrap.domain.AppController.Instance.GUIParams.TextMinHorizontalSpacing * (_wordsList.Count - 1);

            float startX = 0;

            //in Findgame on newLevel
            if (null != GameLogicFind.Instance)
            {
                if (GameLogicFind.Instance.isFindImage)
                {
                    // In find-image mode one extra spacing is added before halving, which shifts
                    // the row right by half a spacing.
                    startX = (_textPanelSize.x - _wordsLength + timetrap.domain.AppController.Instance.GUIParams.TextMinHorizontalSpacing) / 2;
                }
                else
                {
                    startX = (_textPanelSize.x - _wordsLength) / 2;
                }
            }
            else
            {
                startX = (_textPanelSize.x - _wordsLength) / 2;
            }

            for (int i = 0; i < _wordsList.Count; i++)
            {
                GameObject currentWord = _wordsList[i];
                RectTransform transform = currentWord.GetComponent<RectTransform>();
                transform.localPosition = new Vector3(startX, _ySingleLine, transform.localPosition.z);

                // A delimiter goes in every gap except after the last word, centred in the gap.
                // None are added in find-image mode.
                if (null != GameLogicFind.Instance)
                {
                    if (i < _wordsList.Count - 1)
                    {
                        if (!GameLogicFind.Instance.isFindImage)
                        {
                            AddDelimiter(new Vector2(startX + transform.sizeDelta.x + timetrap.domain.AppController.Instance.GUIParams.TextMinHorizontalSpacing / 2, _ySingleLine));
                        }
                    }
                }
                else
                {
                    if (i < _wordsList.Count - 1)
                    {
                        AddDelimiter(new Vector2(startX + transform.sizeDelta.x + timetrap.domain.AppController.Instance.GUIParams.TextMinHorizontalSpacing / 2, _ySingleLine));
                    }
                }

                startX += transform.sizeDelta.x + timetrap.domain.AppController.Instance.GUIParams.TextMinHorizontalSpacing;
            }
        }
        else if (_actualStringsCount == 2)
        {
            // The first line covers indices 0 up to the wrap index. It is centred the same way as
            // a single line and always gets delimiters.
            float _wordsLength = GetWordsLength(0, _indexOfFirstWordOnSecondString);
            _wordsLength += timetrap.domain.AppController.Instance.GUIParams.TextMinHorizontalSpacing * (_indexOfFirstWordOnSecondString - 1);

            float startX = (_textPanelSize.x - _wordsLength) / 2;

            for (int i = 0; i < _indexOfFirstWordOnSecondString; i++)
            {
                GameObject currentWord = _wordsList[i];
                RectTransform transform = currentWord.GetComponent<RectTransform>();
                transform.localPosition = new Vector3(startX, _yFirstLine, transform.localPosition.z);

                if (i < _indexOfFirstWordOnSecondString - 1)
                {
                    AddDelimiter(new Vector2(startX + transform.sizeDelta.x + timetrap.domain.AppController.Instance.GUIParams.TextMinHorizontalSpacing / 2, _yFirstLine));
                }

                startX += transform.sizeDelta.x + timetrap.domain.AppController.Instance.GUIParams.TextMinHorizontalSpacing;
            }

            // The second line starts with all remaining words and drops the last one at a time
            // until the line is under the panel width or only one word is left. A lone word is
            // kept even if it is wider than the panel.
            int maxCountFirst = _wordsList.Count - _indexOfFirstWordOnSecondString;

            float tempLength = 0f;

            do
            {
                tempLength = GetWordsLength(_indexOfFirstWordOnSecondString, maxCountFirst + _indexOfFirstWordOnSecondString);
                tempLength += timetrap.domain.AppController.Instance.GUIParams.TextMinHorizontalSpacing * (maxCountFirst - 1);

                if (tempLength < _textPanelSize.x || maxCountFirst == 1)
                {
                    break;
                }
                else if (maxCountFirst > 1)
                {
                    maxCountFirst--;
                }
            }
            while (maxCountFirst > 0);

            // tempLength holds the width of the accepted count, so the second line is centred on
            // that width.
            startX = (_textPanelSize.x - tempLength) / 2;

            for (int i = _indexOfFirstWordOnSecondString; i < _indexOfFirstWordOnSecondString + maxCountFirst; i++)
            {
                GameObject currentWord = _wordsList[i];
                RectTransform transform = currentWord.GetComponent<RectTransform>();
                transform.localPosition = new Vector3(startX, _ySecondLine, transform.localPosition.z);

                if (i < _indexOfFirstWordOnSecondString + maxCountFirst - 1)
                {
                    AddDelimiter(new Vector2(startX + transform.sizeDelta.x + timetrap.domain.AppController.Instance.GUIParams.TextMinHorizontalSpacing / 2, _ySecondLine));
                }

                startX += transform.sizeDelta.x + timetrap.domain.AppController.Instance.GUIParams.TextMinHorizontalSpacing;
            }

            // Words that fit on neither line are moved to a y of minus the panel height, below
            // both lines; they remain in _wordsList.
            for (int i = _indexOfFirstWordOnSecondString + maxCountFirst; i < _wordsList.Count; i++)
            {
                GameObject currentWord = _wordsList[i];
                RectTransform transform = currentWord.GetComponent<RectTransform>();
                transform.localPosition = new Vector3(startX, -_textPanelSize.y, transform.localPosition.z);
            }
        }
    }

    /// <summary>
    /// Removes and destroys a word without moving the others; the next ArrangeWords closes the gap.
    /// </summary>
    public void removeComponent(GameObject component)
    {
        _wordsList.Remove(component);
        Destroy(component);
    }
    
    /// <summary>
    /// Returns the first word whose ItemName matches exactly, or null if none does. With
    /// ignorePickedItems set, picked matches are skipped, so a later unpicked duplicate can still
    /// be found.
    /// </summary>
    public GameObject GetElementWithName(string itemName, bool ignorePickedItems)
    {
        for (int i = 0; i < _wordsList.Count; i++)
        {
            GameObject wordObject = _wordsList[i];

            TaskObjectScript wordTextScript = wordObject.GetComponent<TaskObjectScript>();
            if (wordTextScript.ItemName.Equals(itemName))
            {
                if (ignorePickedItems && wordTextScript.IsPicked)
                {
                	continue;
                }
                
                return wordObject;
            }
        }

        return null;
    }

    /// <summary>
    /// The same search, but it compares the text the word's Text component currently shows rather
    /// than the item name.
    /// </summary>
    public GameObject GetElementWithText(string itemText, bool ignorePickedItems)
    {
        for (int i = 0; i < _wordsList.Count; i++)
        {
            GameObject wordObject = _wordsList[i];

            TaskObjectScript wordTextScript = wordObject.GetComponent<TaskObjectScript>();
            if (wordTextScript.TextScript.text.Equals(itemText))
            {
                if (ignorePickedItems && wordTextScript.IsPicked)
                {
                	continue;
                }

                return wordObject;
            }
        }

        return null;
    }

    private float GetWordsLengthInList()
    {
        return GetWordsLength(0, _wordsList.Count);
    }

    /// <summary>
    /// Sums the widths from fromIndex inclusive to toIndex exclusive and adds no spacing, so
    /// callers add it themselves. Equal indices give 0.
    /// </summary>
    private float GetWordsLength(int fromIndex, int toIndex)
    {
        float _wordsLength = 0;

        for (int i = fromIndex; i < toIndex; i++)
        {
            GameObject currentWord = _wordsList[i];
            _wordsLength += currentWord.GetComponent<RectTransform>().sizeDelta.x;
        }

        return _wordsLength;
    }

    /// <summary>
    /// Stores the state for words added later and applies it to every current word.
    /// </summary>
    public void HighlighteWords(bool isHighlighted)
    {
        wordsIsHighlited = isHighlighted;

        for (int i = 0; i < _wordsList.Count; i++)
        {
            GameObject wordObject = _wordsList[i];
            TaskObjectScript wordTextScript = wordObject.GetComponent<TaskObjectScript>();
            wordTextScript.SetHighlighted(wordsIsHighlited);
        }
    }

    /// <summary>
    /// Shows or hides the panel's own Text and sets its content, separately from the word objects.
    /// </summary>
    public void DisplayText(bool enable, string text)
    {
        gameObject.GetComponent<Text>().enabled = enable;
        gameObject.GetComponent<Text>().text = text;
    }

 }
