/*
 * Builds an animated loading screen from XML stored under Resources. Start picks the script in up
 * to three lookups. For a middle scene it reads the game map entry at build index minus 2, opens
 * that level script and follows its scene name and pre_script path. Build index 0 shows
 * StartScript, and any other scene at the end of the build order shows FinalScript. The script's
 * width and height resize the canvas and this panel. Each object element then becomes a UI object
 * through CreateNewImageAndText, which attaches a keypoint timeline from CreateKeyPointList, and
 * LoadSceneAnimationController starts them all. When no script is found the panel is hidden.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using timetrap.domain;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SetupLoadscreenSceneManager : MonoBehaviour
{
    public GameObject imagePrefab;
    public GameObject textPrefab;
    public GameObject imageWithTextPrefab;

    void Start()
    {
        // Stays empty when no path is resolved, and the check before building turns an empty path
        // into hiding the panel.
        string filePath = string.Empty;

        //If not the last scene
        if ((AppController.Instance.LevelToLoad + 1 < SceneManager.sceneCountInBuildSettings))
        {
            //If not the start scene
            if (SceneManager.GetActiveScene().buildIndex != 0)
            {
                //Minus 2 because the unity scene counter is bugged
                int offset = SceneManager.GetActiveScene().buildIndex - 2;
                // The game map is an XML TextAsset whose location elements are picked by offset:
                // build index 3 reads the second location.
                TextAsset map = (TextAsset)Resources.Load("Images/Map/gamemap_1024", typeof(TextAsset));

                if (null != map)
                {
                    //Create XmlDocument
                    XmlDocument doc = new XmlDocument();
                    // With no resolver, DOCTYPE and external references in the XML are not
                    // fetched.
                    doc.XmlResolver = null;

                    try
                    {
                        //Load xmlDocument
                        doc.LoadXml(map.text);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("In: " + filePath + " error: " + e.Message);
                    }

                    //Find needed level script
                    XmlNodeList locations = doc.GetElementsByTagName("location");

                    // XmlNodeList is zero-based in document order, so offset 0 (build index 2) is
                    // the first location.
                    XmlNode currentXmlNode = locations[offset];

                    XmlAttribute attributeXml = currentXmlNode.Attributes["script"];
                    if (attributeXml != null)
                    {
                        // A script attribute takes priority over file. The .xml extension is
                        // dropped because Resources.Load takes paths without extensions, so
                        // "Levels/l5.xml" becomes "Levels/l5".
                        filePath = attributeXml.Value.Replace(".xml", string.Empty);
                    }

                    attributeXml = currentXmlNode.Attributes["file"];
                    // file is used only when script was absent, and it is resolved inside the
                    // Levels folder.
                    if (attributeXml != null && filePath == string.Empty)
                    {
                        filePath = "Levels/" + attributeXml.Value.Replace(".xml", string.Empty);
                    }

                    Debug.Log("filepath to level script: " + filePath);
                }
            }
            else
            {
                // Build index 0 shows the start script in both branches, whether or not a next
                // scene exists.
                filePath = "Images/Map/StartScript";
            }
        }
        else
        {
            if (SceneManager.GetActiveScene().buildIndex == 0)
            {
                filePath = "Images/Map/StartScript";
            }
            else
            {
                // Any other scene at the end of the build order shows the final script.
                filePath = "Images/Map/FinalScript";
            }
        }

        //If not the last scene 
        if ((AppController.Instance.LevelToLoad + 1 < SceneManager.sceneCountInBuildSettings))
        {
            // For a middle scene the path found so far names the level script, which is read only
            // to locate its pre-load script.
            if (SceneManager.GetActiveScene().buildIndex != 0)
            {
                TextAsset levelScript = (TextAsset)Resources.Load(filePath, typeof(TextAsset));

                if (null != levelScript)
                {
                    //Create XmlDocument
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;

                    try
                    {
                        //Load xmlDocument
                        doc.LoadXml(levelScript.text);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("In: " + filePath + " error: " + e.Message);
                    }

                    // Cleared so that a level script without a scene name leaves the path empty,
                    // and the pre_script step below then hides the panel.
                    filePath = string.Empty;
                    // The folder comes from the name attribute of the first scene element or,
                    // failing that, from the text of the first name element. For example, "Forest"
                    // gives "Images/Forest/".
                    XmlNode preScript = doc.GetElementsByTagName("scene")[0];
                    if (preScript != null)
                    {
                        //Find start script
                        XmlAttribute attributeXml = preScript.Attributes["name"];
                        if (attributeXml != null)
                        {
                            filePath = "Images/" + attributeXml.Value + "/";
                        }
                        else
                        {
                            preScript = doc.GetElementsByTagName("name")[0];
                            if (preScript != null)
                            {
                                filePath = "Images/" + preScript.InnerText + "/";
                            }
                        }
                    }

                    // The loading script sits in that folder with an _1136 suffix: path
                    // "intro.xml" gives "Images/Forest/intro_1136".
                    XmlNode preScriptNode = doc.GetElementsByTagName("pre_script")[0];
                    if (preScriptNode != null)
                    {
                        XmlAttribute preScriptXml = preScriptNode.Attributes["path"];
                        if (preScriptXml != null && filePath != string.Empty)
                        {
                            filePath = filePath + preScriptXml.Value.Replace(".xml", string.Empty) + "_1136";
                        }
                        else
                        {
                            // Without a folder or a pre_script path there is nothing to show, so
                            // the panel is hidden before any object is built.
                            gameObject.SetActive(false);
                            return;
                        }
                    }
                    else
                    {
                        gameObject.SetActive(false);
                        return;
                    }

                    Debug.Log("filepath to start script: " + filePath);
                }
            }
        }

        // Every branch reaches this load, which reads the start, final or pre_script file chosen
        // above.
        TextAsset currentTextAsset = (TextAsset)Resources.Load(filePath, typeof(TextAsset));

        // The empty-path test also catches a path that was never resolved, which hides the panel.
        if (null != currentTextAsset && filePath != string.Empty)
        {
            Debug.Log("textAsset" + filePath + " is OK");
            //Create XmlDocument
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;

            try
            {
                //Load xmlDocument
                doc.LoadXml(currentTextAsset.text);
            }
            catch (Exception e)
            {
                Debug.LogError("In: " + filePath + " error: " + e.Message);
            }

            List<GameObject> objectsList = new List<GameObject>();
            XmlAttribute attributeXml;

            //Get scene tag
            XmlNodeList sceneList = doc.GetElementsByTagName("script");
            XmlNode sceneNode = sceneList[0];

            if (sceneNode != null)
            {
                float sceneHeight = 0;
                float sceneWidth = 0;

                //Get scene width
                attributeXml = sceneNode.Attributes["width"];
                if (attributeXml != null)
                {
                    sceneWidth = float.Parse(attributeXml.Value, NumberStyles.Any, CultureInfo.InvariantCulture);
                }

                //Get scene height
                attributeXml = sceneNode.Attributes["height"];
                if (attributeXml != null)
                {
                    sceneHeight = float.Parse(attributeXml.Value, NumberStyles.Any, CultureInfo.InvariantCulture);
                }

                //If sizes are changed
                if (sceneWidth != 0 && sceneHeight != 0)
                {
                    //Recalculate height
                    if (SceneManager.GetActiveScene().buildIndex != 0)
                    {
                        // Every scene except build index 0 keeps the script width and derives the
                        // height from the screen aspect. Width 640 on a 1080×1920 screen gives
                        // 640*1920/1080 ≈ 1137.8.
                        sceneHeight = sceneWidth * Screen.height / Screen.width;
                    }

                    //Changet CanvasScaler reference resolution 
                    gameObject.transform.parent.gameObject.GetComponent<CanvasScaler>().referenceResolution = new Vector2(sceneWidth, sceneHeight);
                    gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(sceneWidth, sceneHeight);
                    // The panel is sized to the design size and shifted by half of it, so 640×1136
                    // gives anchoredPosition (-320, 568). CreateNewImageAndText later reads this
                    // sizeDelta to turn object coordinates into anchors.
                    gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(-sceneWidth / 2, sceneHeight / 2);
                }
            }


            sceneList = doc.GetElementsByTagName("object");

            // Each object element is classified by its attributes: image with text gives type 2,
            // image alone 0, text alone 1, and animation without image or text 4. An element with
            // none of these is skipped, and objectsList keeps document order.
            foreach (XmlNode currentXmlNode in sceneList)
            {
                attributeXml = currentXmlNode.Attributes["image"];

                //Object is image
                if (attributeXml != null)
                {
                    attributeXml = currentXmlNode.Attributes["text"];

                    //Object is image with text
                    if (attributeXml != null)
                    {
                        GameObject imageWithText = CreateNewImageAndText(currentXmlNode, 2);
                        objectsList.Add(imageWithText);
                    }
                    else
                    {
                        GameObject image = CreateNewImageAndText(currentXmlNode, 0);
                        objectsList.Add(image);
                    }
                }
                else
                {
                    //Object is text
                    attributeXml = currentXmlNode.Attributes["text"];

                    if (attributeXml != null)
                    {
                        GameObject text = CreateNewImageAndText(currentXmlNode, 1);
                        objectsList.Add(text);
                    }
                    else
                    {
                        //Object is animation
                        attributeXml = currentXmlNode.Attributes["animation"];

                        if (attributeXml != null)
                        {
                            GameObject animation = CreateNewImageAndText(currentXmlNode, 4);
                            objectsList.Add(animation);
                        }
                    }
                }
            }

            // The animation controller receives the objects only after all are built, then starts
            // them together.
            GetComponent<LoadSceneAnimationController>().activeElements.AddRange(objectsList);
            GetComponent<LoadSceneAnimationController>().StartAllAnimations();
        }
        else
        {
            gameObject.SetActive(false);
            return;
        }
    }

    /// <summary>
    /// Creates one UI object for an object element. type selects the prefab and setup: 0 image, 1
    /// text, 2 image with text, 4 frame animation. All attributes are read first. The object is
    /// then created under this panel and given its start position and keypoints. Next it is filled
    /// with a sprite, localized text or frames and initialized. Last, it is anchored in proportion
    /// to the panel size.
    /// </summary>
    private GameObject CreateNewImageAndText(XmlNode currentXmlNode, int type)
    {
        // Numeric attributes default to 0 when absent, except alpha and scale, which use -1, and
        // fontsize, which uses 24.
        float x = 0;
        float y = 0;
        float scale = 0;
        float alpha = 0;
        float imageWidth = 0;
        float imageHeight = 0;
        int fontSize = 0;

        //Text offset
        int offsetTop = 0;
        int offsetBottom = 0;
        int offsetLeft = 0;
        int offsetRight = 0;

        string imageName = string.Empty;
        string text = string.Empty;
        string textColor = string.Empty;
        string alignObject = string.Empty;

        GameObject currentGO = null;
        XmlAttribute attributeXml;

        //Get x
        attributeXml = currentXmlNode.Attributes["x"];
        if (attributeXml != null)
        {
            x = float.Parse(attributeXml.Value, NumberStyles.Any, CultureInfo.InvariantCulture);
        }

        //Get y
        attributeXml = currentXmlNode.Attributes["y"];
        if (attributeXml != null)
        {
            y = float.Parse(attributeXml.Value, NumberStyles.Any, CultureInfo.InvariantCulture);
        }

        //Get width
        attributeXml = currentXmlNode.Attributes["width"];
        if (attributeXml != null)
        {
            imageWidth = float.Parse(attributeXml.Value, NumberStyles.Any, CultureInfo.InvariantCulture);
        }

        //Get height
        attributeXml = currentXmlNode.Attributes["height"];
        if (attributeXml != null)
        {
            imageHeight = float.Parse(attributeXml.Value, NumberStyles.Any, CultureInfo.InvariantCulture);
        }

        //Get alignObject
        attributeXml = currentXmlNode.Attributes["alignobject"];
        if (attributeXml != null)
        {
            alignObject = attributeXml.Value;
        }

        //Get alpha
        attributeXml = currentXmlNode.Attributes["alpha"];
        if (attributeXml != null)
        {
            alpha = float.Parse(attributeXml.Value, NumberStyles.Any, CultureInfo.InvariantCulture);
        }
        else
        {
            // -1 marks a missing alpha and later checks test for it, so an explicit alpha of -1
            // acts the same as none; scale below follows the same rule.
            alpha = -1;
        }

        //Get scale
        attributeXml = currentXmlNode.Attributes["scale"];
        if (attributeXml != null)
        {
            scale = float.Parse(attributeXml.Value, NumberStyles.Any, CultureInfo.InvariantCulture);
        }
        else
        {
            scale = -1;
        }

        //Get offset
        attributeXml = currentXmlNode.Attributes["textoffsettop"];
        if (attributeXml != null)
        {
            offsetTop = int.Parse(attributeXml.Value);
        }

        attributeXml = currentXmlNode.Attributes["textoffsetbottom"];
        if (attributeXml != null)
        {
            offsetBottom = int.Parse(attributeXml.Value);
        }

        attributeXml = currentXmlNode.Attributes["textoffsetleft"];
        if (attributeXml != null)
        {
            offsetLeft = int.Parse(attributeXml.Value);
        }

        attributeXml = currentXmlNode.Attributes["textoffsetright"];
        if (attributeXml != null)
        {
            offsetRight = int.Parse(attributeXml.Value);
        }

        //Get fontSize
        attributeXml = currentXmlNode.Attributes["fontsize"];
        if (attributeXml != null)
        {
            fontSize = int.Parse(attributeXml.Value);
        }
        else
        {
            // The font size becomes the upper limit for best-fit text (resizeTextMaxSize), not a
            // fixed size.
            fontSize = 24;
        }

        //Get imageName
        attributeXml = currentXmlNode.Attributes["image"];
        if (attributeXml != null)
        {
            // Image paths are relative to Images with .png and .jpg removed, so "bg/sky.png"
            // becomes "Images/bg/sky".
            imageName = "Images/" + attributeXml.Value.Replace(".png", string.Empty).Replace(".jpg", string.Empty);
        }
        else
        {
            attributeXml = currentXmlNode.Attributes["animation"];
            if (attributeXml != null)
            {
                // An animation value names a folder, kept as given, that holds the frame sprites
                // and their descriptor.
                imageName = "Images/" + attributeXml.Value;
            }
        }

        //Get text
        attributeXml = currentXmlNode.Attributes["text"];
        if (attributeXml != null)
        {
            // The text value is the key passed to LanguageController; any directory part and the
            // last extension are dropped first.
            text = Path.GetFileNameWithoutExtension(attributeXml.Value);
        }

        //Get textcolor
        attributeXml = currentXmlNode.Attributes["textcolor"];
        if (attributeXml != null)
        {
            textColor = Path.GetFileNameWithoutExtension(attributeXml.Value);
        }

        // XML y grows downward, so it is negated for the UI's upward y axis: x=100, y=200 gives
        // (100, -200, 0).
        Vector3 startPosition = new Vector3(x, -y, 0.0f);

        //Create Image
        if (type == 0)
        {
            currentGO = Instantiate(imagePrefab, startPosition, Quaternion.identity, transform);
        }

        //Create Text
        if (type == 1)
        {
            currentGO = Instantiate(textPrefab, startPosition, Quaternion.identity, transform);
        }

        //Create ImageWithText
        if (type == 2)
        {
            currentGO = Instantiate(imageWithTextPrefab, startPosition, Quaternion.identity, transform);
        }

        //Create Animation
        if (type == 4)
        {
            // Animations reuse the image prefab, and the frame player is added further down.
            currentGO = Instantiate(imagePrefab, startPosition, Quaternion.identity, transform);
        }

        RectTransform currentRect = currentGO.GetComponent<RectTransform>();
        currentGO.GetComponent<LoadscreenImageAndTextManager>().startPosition = startPosition;
        // The per-object manager receives its start position and keypoint timeline before
        // Initialize runs below.
        currentGO.GetComponent<LoadscreenImageAndTextManager>().keypointsList.AddRange(CreateKeyPointList(currentXmlNode));

        //If image
        if (type == 0)
        {
            // The object is named after the last path segment, so "Images/bg/sky" gives "sky".
            currentGO.name = imageName.Split('/')[imageName.Split('/').Length - 1];
            currentGO.GetComponent<Image>().sprite = Resources.Load<Sprite>(imageName);

            if (alpha != -1)
            {
                // A white tint keeps the sprite's colors and changes only its opacity.
                currentGO.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
            }

            // The native sprite size is the default, and explicit width and height override it
            // further down.
            currentGO.GetComponent<Image>().SetNativeSize();
            currentGO.GetComponent<LoadscreenImageAndTextManager>().isImage = true;
        }

        //If text
        if (type == 1)
        {
            currentGO.name = text;

            // Text is black unless textcolor holds an HTML-style color. A given alpha replaces the
            // opacity; otherwise the text is fully opaque.
            Color textCol = Color.black;
            if (textColor != string.Empty)
            {
                ColorUtility.TryParseHtmlString(textColor, out textCol);
            }

            if (alpha != -1)
            {
                textCol = new Color(textCol.r, textCol.g, textCol.b, alpha);
            }
            else
            {
                textCol = new Color(textCol.r, textCol.g, textCol.b, 1f);
            }

            currentGO.GetComponent<Text>().color = textCol;

            currentGO.GetComponent<Text>().resizeTextMaxSize = fontSize;
            currentGO.GetComponent<Text>().text = LanguageController.Instance.GetString(text);

            currentGO.GetComponent<LoadscreenImageAndTextManager>().isText = true;
        }

        //If ImageWithText
        if (type == 2)
        {
            currentGO.name = imageName.Split('/')[imageName.Split('/').Length - 1];
            currentGO.GetComponent<Image>().sprite = Resources.Load<Sprite>(imageName);
            if (alpha != -1)
            {
                currentGO.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
            }
            currentGO.GetComponent<Image>().SetNativeSize();

            Color textCol = Color.black;
            if (textColor != string.Empty)
            {
                ColorUtility.TryParseHtmlString(textColor, out textCol);
            }

            if (alpha != -1)
            {
                textCol = new Color(textCol.r, textCol.g, textCol.b, alpha);
            }
            else
            {
                textCol = new Color(textCol.r, textCol.g, textCol.b, 1f);
            }

            // The inner text is inset from the image edges. Left and bottom go into offsetMin, and
            // right and top are negated into offsetMax, so textoffsettop 10 moves the top edge 10
            // units inward.
            currentGO.GetComponent<LoadscreenImageAndTextManager>().textGO.GetComponent<RectTransform>().offsetMin = new Vector2(offsetLeft, offsetBottom);
            currentGO.GetComponent<LoadscreenImageAndTextManager>().textGO.GetComponent<RectTransform>().offsetMax = new Vector2(-offsetRight, -offsetTop);
            currentGO.GetComponent<LoadscreenImageAndTextManager>().textGO.GetComponent<Text>().color = textCol;

            currentGO.GetComponent<LoadscreenImageAndTextManager>().textGO.GetComponent<Text>().resizeTextMaxSize = fontSize;
            currentGO.GetComponent<LoadscreenImageAndTextManager>().textGO.GetComponent<Text>().text = LanguageController.Instance.GetString(text);

            currentGO.GetComponent<LoadscreenImageAndTextManager>().isImageWithText = true;
        }

        //If animation
        if (type == 4)
        {
            //Add animated component
            currentGO.AddComponent<AnimatedItemController>();
            List<Sprite> animationSprites = new List<Sprite>();
            List<int> animationSpritesDelay = new List<int>();

            //Create animation
            TextAsset animationFile = (TextAsset)Resources.Load(imageName + "/" + imageName.Split('/')[imageName.Split('/').Length - 1], typeof(TextAsset));

            if (null != animationFile)
            {
                //Create XmlDocument
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(animationFile.text);

                // Names and delays go into two lists filled independently, so they pair up frame
                // by frame only when every Frame has both attributes.
                XmlNodeList frameList = doc.GetElementsByTagName("Frame");
                foreach (XmlNode frameNode in frameList)
                {
                    attributeXml = frameNode.Attributes["FrameName"];

                    if (attributeXml != null)
                    {
                        animationSprites.Add(Resources.Load<Sprite>(imageName + "/" + attributeXml.Value.Replace(".png", string.Empty).Replace(".jpg", string.Empty)));
                    }

                    attributeXml = frameNode.Attributes["FrameDelay"];

                    if (attributeXml != null)
                    {
                        animationSpritesDelay.Add(int.Parse(attributeXml.Value));
                    }
                }

                currentGO.name = imageName.Split('/')[imageName.Split('/').Length - 1];
                // The first frame is shown immediately and playback starts at index 0.
                currentGO.GetComponent<Image>().sprite = animationSprites[0];
                currentGO.GetComponent<AnimatedItemController>().animationSpritesList.AddRange(animationSprites);
                currentGO.GetComponent<AnimatedItemController>().frameDelayList.AddRange(animationSpritesDelay);
                currentGO.GetComponent<AnimatedItemController>().objectIndex = 0;
            }

            if (alpha != -1)
            {
                currentGO.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
            }

            currentGO.GetComponent<Image>().SetNativeSize();
            currentGO.GetComponent<LoadscreenImageAndTextManager>().isImage = true;
        }

        // Initialize runs after the content setup but before the size, anchors and scale below are
        // applied.
        currentGO.GetComponent<LoadscreenImageAndTextManager>().Initialize();

        // The panel's sizeDelta, set in Start from the design size, is the reference for every
        // anchor fraction below.
        float width = GetComponent<RectTransform>().sizeDelta.x;
        float height = GetComponent<RectTransform>().sizeDelta.y;

        if (imageWidth != 0 && imageHeight != 0)
        {
            currentRect.sizeDelta = new Vector2(imageWidth, imageHeight);
        }

        currentRect.pivot = new Vector2(0.5f, 0.5f);

        if (alignObject == "down")
        {
            // "down" stretches the object across the full width, from the bottom edge up to
            // imageHeight: 200 on a 1136 panel gives anchorMax.y ≈ 0.176. Zero offsets make the
            // rect match its anchors exactly.
            currentRect.anchorMax = new Vector2(1f, imageHeight / height);
            currentRect.anchorMin = new Vector2(0, 0);

            currentRect.offsetMin = new Vector2(0, 0);
            currentRect.offsetMax = new Vector2(0, 0);
        }
        else if (alignObject == "down,right")
        {
            currentRect.anchorMax = new Vector2(1f, imageHeight / height);
            // "down,right" (exactly this string) pins the object to the bottom right: imageWidth
            // 160 on a 640 panel starts at 0.75 of the width.
            currentRect.anchorMin = new Vector2((width - imageWidth) / width, 0);

            currentRect.offsetMin = new Vector2(0, 0);
            currentRect.offsetMax = new Vector2(0, 0);
        }
        else
        {
            // Otherwise x,y is the top-left corner measured from the panel's top-left. For
            // example, x=100, y=200 and size 160×80 on 640×1136 give anchorMin (0.156, 0.754) and
            // anchorMax (0.406, 0.824). The size is the XML size or the native sprite size.
            currentRect.localPosition = startPosition;

            currentRect.anchorMax = new Vector2((x + currentRect.sizeDelta.x) / width, (height + startPosition.y) / height);
            currentRect.anchorMin = new Vector2(x / width, (height - (-startPosition.y + currentRect.sizeDelta.y)) / height);

            currentRect.offsetMin = new Vector2(0, 0);
            currentRect.offsetMax = new Vector2(0, 0);
        }

        //Set scale
        if (scale != -1)
        {
            // Scale applies on all axes, and a missing scale resets to 1.
            currentRect.localScale = new Vector3(scale, scale, scale);
        }
        else
        {
            currentRect.localScale = new Vector3(1, 1, 1);
        }

        return currentGO;
    }

    /// <summary>
    /// Turns each child element of an object into one Keypoint in document order. A running total
    /// lets absolute times become durations. dt is a linear duration added to the total, and time
    /// "wait" gives a zero, non-linear step. A single time value is absolute, so dt=1 followed by
    /// time=2.5 gives 1.5. For "a,b", b becomes the duration (30 if b contains #) and the total is
    /// unchanged. Only time keypoints get a 1-based currentIndex; others keep 0.
    /// </summary>
    private List<Keypoint> CreateKeyPointList(XmlNode currentXmlNode)
    {
        int count = 0;
        float totalTime = 0;

        List<Keypoint> keypointList = new List<Keypoint>();

        foreach (XmlNode keyPointNode in currentXmlNode.ChildNodes)
        {
            // Whitespace, comments and other non-element children are skipped.
            if (keyPointNode.NodeType != XmlNodeType.Element)
                continue;

            bool isLinear = false;
            int currentIndex = 0;
            int isDeltaX = 0;
            int isDeltaY = 0;

            float endTime = 0;
            float currentScale = -1;
            float currentAlpha = -1;
            float currentX = -1;
            float currentY = -1;
            float newDeltaX = -1;
            float newDeltaY = -1;

            Vector3 newPosition = Vector3.zero;

            XmlAttribute attribute = keyPointNode.Attributes["dt"];
            if (attribute != null)
            {
                isLinear = true;
                endTime = float.Parse(attribute.Value, NumberStyles.Any, CultureInfo.InvariantCulture);
                totalTime = totalTime + endTime;
            }
            else
            {
                attribute = keyPointNode.Attributes["time"];
                if (attribute != null)
                {
                    count++;
                    currentIndex = count;
                    isLinear = false;

                    if (attribute.Value.Split(',').Length <= 1)
                    {
                        if (attribute.Value.Contains("wait"))
                        {
                            endTime = 0;
                        }
                        else
                        {
                            isLinear = true;
                            // Subtracting the total turns an absolute time into the length of this
                            // step: total 1 and time 2.5 give endTime 1.5, after which the total
                            // becomes 2.5.
                            endTime = float.Parse(attribute.Value, NumberStyles.Any, CultureInfo.InvariantCulture) - totalTime;
                            totalTime = totalTime + endTime;
                        }
                    }
                    else
                    {
                        if (attribute.Value.Split(',')[1].Contains("#"))
                        {
                            endTime = 30;
                        }
                        else
                        {
                            endTime = float.Parse(attribute.Value.Split(',')[1], NumberStyles.Any, CultureInfo.InvariantCulture);
                        }
                    }
                }
            }

            attribute = keyPointNode.Attributes["scale"];
            if (attribute != null)
            {
                currentScale = float.Parse(attribute.Value, NumberStyles.Any, CultureInfo.InvariantCulture);
            }
            else
            {
                currentScale = -1;
            }

            attribute = keyPointNode.Attributes["alpha"];
            if (attribute != null)
            {
                currentAlpha = float.Parse(attribute.Value, NumberStyles.Any, CultureInfo.InvariantCulture);
            }
            else
            {
                currentAlpha = -1;
            }

            attribute = keyPointNode.Attributes["x"];
            if (attribute != null)
            {
                // Missing x and y stay at -1, and the position rules below test for that value.
                currentX = float.Parse(attribute.Value, NumberStyles.Any, CultureInfo.InvariantCulture);
            }

            attribute = keyPointNode.Attributes["y"];
            if (attribute != null)
            {
                currentY = float.Parse(attribute.Value, NumberStyles.Any, CultureInfo.InvariantCulture);
            }

            attribute = keyPointNode.Attributes["dx"];
            if (attribute != null)
            {
                isDeltaX = 1;
                newDeltaX = float.Parse(attribute.Value, NumberStyles.Any, CultureInfo.InvariantCulture);
            }

            attribute = keyPointNode.Attributes["dy"];
            if (attribute != null)
            {
                isDeltaY = 1;
                newDeltaY = float.Parse(attribute.Value, NumberStyles.Any, CultureInfo.InvariantCulture);
            }

            if (isDeltaX == 1)
            {
                // dx and dy replace x and y: the delta itself is stored, with its flag passed to
                // Keypoint.
                currentX = newDeltaX;
            }

            if (isDeltaY == 1)
            {
                currentY = newDeltaY;
            }

            // Both given gives (x, -y, 0), and neither gives (-1, -1, -1). Only y gives (-1, -y,
            // 0), and only x gives (x, -1, 0) because the missing y is not negated. A real
            // coordinate of -1 counts as missing.
            if (currentX != -1 && currentY != -1)
            {
                newPosition = new Vector3(currentX, -currentY, 0);
            }
            else if (currentX == -1 && currentY == -1)
            {
                newPosition = new Vector3(-1, -1, -1);
            }
            else if (currentX == -1)
            {
                newPosition = new Vector3(currentX, -currentY, 0);
            }
            else
            {
                newPosition = new Vector3(currentX, currentY, 0);
            }

            // The last constructor argument is always 0 here.
            Keypoint keypoint = new Keypoint(endTime, currentScale, currentAlpha, newPosition, isDeltaX, isDeltaY, isLinear, currentIndex, 0);

            keypointList.Add(keypoint);
        }

        return keypointList;
    }
}
