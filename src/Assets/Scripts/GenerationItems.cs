/*
 * Builds a level's UI items from an XML layout. GenItms reads Art/Levels/<nameXML>.xml under the
 * data path. For each item element it instantiates the tmp prefab under canvas, places it at the
 * rect coordinates with a top-left pivot and anchors, and loads its sprite from Resources. It then
 * sizes the item to that sprite and appends it to items.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using UnityEngine;

public class GenerationItems : MonoBehaviour {
    public static GenerationItems Instance;
    public GameObject tmp;
    public GameObject canvas;
    public List<GameObject> items;
    private GameLogicFind gamelogicFind;
    private Vector3 posPlayer;
    private Vector3 posEnemy;
    private Vector2 posObj;
    public string nameXML;
    private string savesPath;
    private string nameImg;
    private string str;
    
    private void Awake()
    {
        Instance = this;
    }

    void Start ()
    {
        gamelogicFind = GameLogicFind.Instance;
    }

    /// <summary>
    /// Runs from the component's context menu in the Inspector. A missing file does nothing, while
    /// a missing attribute or a non-integer coordinate throws.
    /// </summary>
    [ContextMenu("Generate")]
    public void GenItms()
    {
        savesPath = Application.dataPath;
        savesPath += "/Art/Levels/";
        savesPath += nameXML + ".xml";
        if (System.IO.File.Exists(savesPath))
        {
            using (System.IO.FileStream fs = System.IO.File.Open(savesPath, System.IO.FileMode.Open))
            {
                XmlDocument xmlDoc = new XmlDocument();
                // A null resolver stops the loader from fetching external entities or DTDs.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(fs); // загружаем документ

                XmlNodeList elementsOfElements = xmlDoc.GetElementsByTagName("item");
                foreach (XmlNode item in elementsOfElements)
                {
                    XmlNodeList childNodes = item.ChildNodes;
                    foreach (XmlNode childNode in childNodes)
                    {
                        if (childNode.Name == "image")
                        {
                            // nameImg and posObj are fields kept across items, so an item lacking
                            // an image or rect child reuses the previous item's values.
                            nameImg = childNode.Attributes["path"].Value;
                        }
                        if (childNode.Name == "rect")
                        {
                            posObj.x = Int32.Parse(childNode.Attributes["x"].Value);
                            // y is negated because the pivot and anchors set below are top-left,
                            // where positions further down are negative; y=120 becomes -120.
                            posObj.y = -Int32.Parse(childNode.Attributes["y"].Value);
                        }
                    }
                    
                    GameObject temporary = Instantiate(tmp, posObj, new Quaternion(0, 0, 0, 0));
                    temporary.transform.SetParent(canvas.transform);
                    RectTransform temporaryRT = temporary.GetComponent<RectTransform>();
                    temporaryRT.localScale = new Vector3(1, 1, 1);
                    temporaryRT.anchorMax = new Vector2(0, 1);
                    temporaryRT.anchorMin = new Vector2(0, 1);
                    temporaryRT.pivot = new Vector2(0, 1);
                    temporaryRT.localPosition = posObj;
                    // Every ".png" and ".xml" occurrence is removed to form the Resources path;
                    // "door.png" loads Images/<nameXML>/door.
                    nameImg = nameImg.Replace(".png", string.Empty);
                    nameImg = nameImg.Replace(".xml", string.Empty);
                    NortevikUtils.NortevikDebugOut(Resources.Load<Sprite>("Images/"+nameXML+"/"+nameImg));
                    temporary.name = nameImg;
                    temporary.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("Images/"+nameXML+"/"+nameImg);
                    temporary.GetComponent<UnityEngine.UI.Image>().SetNativeSize();
                    items.Add(temporary);
                }
            }
        }
    }
} 
