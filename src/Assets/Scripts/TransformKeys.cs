/*
 * Makes a key draggable between its home container and place slots. Pressing turns off the
 * CanvasGroup's raycast blocking and makes Update follow the mouse. On release the target is
 * mouseOverPosition or, failing that, the nearest RepositoryCatcher slot within 100 units. Any
 * other key held by that place's PlaceKeysController is evicted, and the key animates in with
 * MoveToStart, which then asks RepositoryCatcher to check the keys. Without a target the key
 * returns to its parent from Awake, and isTargetable blocks presses and new moves while a move
 * runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class TransformKeys : MonoBehaviour
{
    public static TransformKeys Instance;
    /// <summary>
    /// Ensured in Awake; a newly added group blocks raycasts, is interactable and ignores parent
    /// groups.
    /// </summary>
    public CanvasGroup cvsGrp;

    private bool checkPress;
    private bool isTargetable = true;
    /// <summary>
    /// MoveToStart compares its target against this value to tell a return home from a drop on a
    /// place.
    /// </summary>
    private Vector3 startPosKey;
    public int index;
    public string repoID;
    public GameObject mouseOverPosition;
    public GameObject ui;
    public GameObject myCurrentPlace;

    void Awake()
    {
        if(gameObject.GetComponent<CanvasGroup>()!=null)
        {
            cvsGrp = gameObject.GetComponent<CanvasGroup>();
        }
        if (gameObject.GetComponent<CanvasGroup>() == null)
        {
            cvsGrp = gameObject.AddComponent<CanvasGroup>();
            cvsGrp.blocksRaycasts = true;
            cvsGrp.interactable = true;
            cvsGrp.ignoreParentGroups = true;
        }
        // ui is the parent at Awake time and is the home container BackToStart returns to.
        ui = gameObject.GetComponent<RectTransform>().parent.gameObject;
    }

    void Update()
    {
        if (checkPress)
        {
            gameObject.GetComponent<RectTransform>().position = Input.mousePosition;            
        }
    }

    public void AddNewEvents()
    {
        StartCoroutine(AddEvents());
    }


    /// <summary>
    /// Destroy takes effect at the end of the frame, so the yields let the old KeyElController and
    /// EventTrigger go first. A fresh EventTrigger then routes PointerDown and PointerUp to this
    /// component.
    /// </summary>
    IEnumerator AddEvents()
    {
        yield return null;
        Destroy(gameObject.GetComponent<KeyElController>());
        yield return null;
        Destroy(gameObject.GetComponent<EventTrigger>());
        yield return null;
        var newET = gameObject.AddComponent<EventTrigger>();
        AddEventTriggerListener(newET, EventTriggerType.PointerDown, OnMouseDown);
        AddEventTriggerListener(newET, EventTriggerType.PointerUp, OnMouseUp);
    }

    /// <summary>
    /// Each call appends a new entry, so registering the same event type twice runs the callback
    /// twice.
    /// </summary>
    public static void AddEventTriggerListener(EventTrigger trigger,
                                     EventTriggerType eventType, System.Action<BaseEventData> callback)
    {
        var entry = new EventTrigger.Entry
        {
            eventID = eventType,
            callback = new EventTrigger.TriggerEvent()
        };
        entry.callback.AddListener(new UnityEngine.Events.UnityAction<BaseEventData>(callback));
        trigger.triggers.Add(entry);
    }

    public void OnMouseDown(BaseEventData eventData)
    {
        OnMouseDown();
    }

    public void OnMouseDown()
    {        
        if (isTargetable)
        {
            Instance = this;
            // Cleared so a place hovered during an earlier drag is not reused on this release.
            mouseOverPosition = null;
            checkPress = true;
            // With raycast blocking off, pointer events reach the objects beneath the dragged key.
            this.cvsGrp.blocksRaycasts = false;
            this.cvsGrp.interactable = false;
        }
    }

    public void OnMouseUp(BaseEventData eventData)
    {
        OnMouseUp();
    }

    /// <summary>
    /// Returns the slot whose world position is nearest this key, or null when there are no slots
    /// or the nearest is 100 units or more away. Example: slots at 80 and 150 return the first;
    /// slots at 120 and 150 return null.
    /// </summary>
    GameObject CheckDistance()
    {
        float minDistance = float.MaxValue;
        GameObject nearPlace = null;
        foreach (var item in RepositoryCatcher.Instance.slots)
        {
            float distance = Vector3.Distance(transform.position, item.GetComponent<RectTransform>().position);
            if (distance<minDistance)
            {
                minDistance = distance;
                nearPlace = item;
            }
        }
                

        if (minDistance < 100)
        {
            return nearPlace;
        }
        else
        {
            return null;
        }
    }

    public void OnMouseUp()
    {
        checkPress = false;
        this.cvsGrp.blocksRaycasts = true;
        this.cvsGrp.interactable = true;
        
        GameObject getplace = CheckDistance();
                
        // A drop is accepted when a hovered place differs from the current one, or when the key is
        // unplaced and a slot is near; a hovered place wins over the nearest slot. Dropping on its
        // own current place, or near a slot while placed with nothing hovered, reaches the else
        // branch and sends the key home.
        if ((mouseOverPosition!=null && myCurrentPlace!=mouseOverPosition)||(getplace!=null && myCurrentPlace==null))
        {
            if (myCurrentPlace!=null)
            {
                myCurrentPlace.GetComponent<PlaceKeysController>().keyAtThePlace = null;
                myCurrentPlace = null;
            }
            if (getplace!=null && mouseOverPosition==null)
            {
                mouseOverPosition = getplace;
            }if (mouseOverPosition.GetComponent<PlaceKeysController>()!=null)
            {                
                // Another key already holding the target is sent home before this key claims the
                // place.
                if (mouseOverPosition.GetComponent<PlaceKeysController>().keyAtThePlace!=null)
                {
                    if (mouseOverPosition.GetComponent<PlaceKeysController>().keyAtThePlace != gameObject)
                    {
                        if (mouseOverPosition.GetComponent<PlaceKeysController>().keyAtThePlace.GetComponent<TransformKeys>()!=null)
                        {
                            mouseOverPosition.GetComponent<PlaceKeysController>().keyAtThePlace.GetComponent<TransformKeys>().BackToStart();
                        }
                    }                    
                }
                mouseOverPosition.GetComponent<PlaceKeysController>().keyAtThePlace = gameObject;
                
            }   
            gameObject.GetComponent<RectTransform>().localScale = new Vector3(1, 1,1);
            myCurrentPlace = mouseOverPosition;
            StartCoroutine(MoveToStart(mouseOverPosition.transform.position,mouseOverPosition));            
        }
        else
        {
            // While a move is running, the release is ignored and the key keeps its place.
            if (isTargetable)
            {
                if (myCurrentPlace != null)
                {
                    myCurrentPlace.GetComponent<PlaceKeysController>().keyAtThePlace = null;
                }
                BackToStart();
            }
        }
    }

    /// <summary>
    /// Frees the current place's claim, then animates back into ui.
    /// </summary>
    public void BackToStart()
    {
        if (myCurrentPlace != null)
        {
            var keyAtPlacing = myCurrentPlace.GetComponent<PlaceKeysController>();
            if (keyAtPlacing != null)
            {
                keyAtPlacing.keyAtThePlace = null;
            }

            myCurrentPlace = null;
        }
        
        gameObject.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        StartCoroutine(MoveToStart(startPosKey,ui));
    }

    /// <summary>
    /// The motion targets parent's position, stepping up to 30 units per wait and measuring the
    /// distance before each step; moveto only selects the ending branch. The key travels under
    /// parent's parent, then is reparented into parent and stretched to fill it with zero offsets.
    /// Calls made while isTargetable is false return without moving.
    /// </summary>
    private IEnumerator MoveToStart(Vector3 moveto, GameObject parent)
    {
        if (isTargetable)
        {
            isTargetable = false;
            gameObject.transform.SetParent(parent.transform.parent.transform);

            var dist = 10f;
            while (dist > 1f)
            {
                dist = Vector3.Distance(transform.position, parent.transform.position);
                gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, parent.transform.position, 30f);
                yield return new WaitForSeconds(Time.deltaTime);
            } 
            gameObject.transform.SetParent(parent.transform);
            yield return new WaitForSeconds(Time.deltaTime);
            if (parent != null)
            {
                if (moveto == startPosKey)
                {
                    gameObject.GetComponent<RectTransform>().anchorMax = new Vector2(1, 1);
                    gameObject.GetComponent<RectTransform>().anchorMin = new Vector2(0, 0);
                    gameObject.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
                    gameObject.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                    gameObject.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                }
                else
                {
                    gameObject.GetComponent<RectTransform>().anchorMax = new Vector2(1, 1);
                    gameObject.GetComponent<RectTransform>().anchorMin = new Vector2(0, 0);
                    gameObject.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
                    gameObject.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                    gameObject.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                    // After a drop on a place, RepositoryCatcher re-checks the keys, except in the
                    // fuse02 scene.
                    if (SceneManager.GetActiveScene().name != "fuse02")
                    {
                        RepositoryCatcher.Instance.CheckKeysAtPosition();
                    }
                }
            }
            isTargetable = true;
        }
        yield return new WaitForSeconds(Time.deltaTime);
    }

}
