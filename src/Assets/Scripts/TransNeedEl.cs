/*
 * Lets a stored item be dragged out of its repository slot and dropped on the key target. A press
 * makes Update follow the pointer, but only while GameLogicFind reports isNullItems. On release in
 * Level01hidden, a drop within 70 units of KeyElController sets its enter flag. When enter and
 * isNullItems both hold, the item is destroyed and the GameController's TransitionNext and the
 * end-game flag are switched on. Otherwise the item glides back to its repository slot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TransNeedEl : MonoBehaviour {

    public static TransNeedEl Instance;
    public Transform locks;
    public Sprite locku;
    private PickItem pick;
    private GameObject gameController;
    private RepositoryCatcher repositoryCatcher;
    public int index;
    public string repoID;
    /// <summary>
    /// Set true in Start; when false, a failed drop leaves the item where it was released.
    /// </summary>
    public bool checkPos;
    

    private bool checkPress;
    
    void Start ()
    {
        gameController = GameObject.Find("GameController");
        repositoryCatcher = RepositoryCatcher.Instance;
        checkPos = true;
    }

    void Update()
    {
        // GameLogicFind.Instance must exist while the item is pressed, since it is read every
        // frame here.
        if (checkPress && GameLogicFind.Instance.isNullItems)
        {
            var worldMPosition = Vector3.zero;
            var deltaMived = gameObject.GetComponent<RectTransform>().sizeDelta;
            if(Input.mousePresent)
            {
                // The item sits half its size left of and above the pointer. Mouse input takes
                // precedence over touch, and with neither present the drag ends as a release.
                worldMPosition = new Vector3(Input.mousePosition.x - deltaMived.x / 2, Input.mousePosition.y + deltaMived.y / 2, Input.mousePosition.z);
                gameObject.GetComponent<RectTransform>().position = worldMPosition;
            }
            else if(Input.touchCount>0)
            {
                worldMPosition = new Vector3(Input.GetTouch(0).position.x - deltaMived.x / 2, Input.GetTouch(0).position.y + deltaMived.y / 2, 0);
                gameObject.GetComponent<RectTransform>().position = worldMPosition;
            }
            else
            {
                NortevikUtils.NortevikDebugOut("TIMETRAP Loose focus");
                this.OnMouseUp();
            }
        }
    }

    #region OnMouse
    public void OnMouseEnter()
    {
        NortevikUtils.NortevikDebugWarning("****** TIMETRAP : Repository Item : OnMouseEnter");
    }

    public void OnMouseExit()
    {
        NortevikUtils.NortevikDebugWarning("******* TIMETRAP : Repository Item : OnMouseExit");
    }

    public void OnMouseDown()
    {
        NortevikUtils.NortevikDebugOut("TIMETRAP : Repository Item : OnMouseDown");
        checkPress = true;
        // Instance tracks the item most recently pressed.
        Instance = this;
    }

    public void OnMouseUp()
    {
        NortevikUtils.NortevikDebugOut("TIMETRAP : Repository Item : OnMouseUp");
        checkPress = false;
        if (SceneManager.GetActiveScene().name == "Level01hidden")
        {
            // KeyElController.Instance is read unconditionally below, so it must exist in every
            // scene using this component.
            var dist = Vector3.Distance(transform.position, KeyElController.Instance.gameObject.transform.position);
            NortevikUtils.NortevikDebugOut("TIMETRAP : Repository Item dropped with distance: " + dist);
            if (dist < 70)
            {
                KeyElController.Instance.enter = true;
                GameObject.Find("lockopen").GetComponent<Image>().color = new Color(1f, 1f, 1f,1f);
            }
            else
            {
                KeyElController.Instance.enter = false;
            }
        }
        // Outside Level01hidden, enter keeps whatever value KeyElController already holds.
        if (KeyElController.Instance.enter && GameLogicFind.Instance.isNullItems)
        {
            Destroy(this.gameObject);
            gameController.GetComponent<TransitionNext>().enabled = true;
            GameLogicFind.Instance.isEndGame = true;
        }
        else if (!KeyElController.Instance.enter && checkPos)
        {
            StartCoroutine(ItemBackToUI(index));
        }
    }
        
	

    /// <summary>
    /// Reparents to the slot's parent so the item moves in that space, steps at most 30 units per
    /// wait, then reparents into the slot. Distance is measured before each step, so from 100 units
    /// away it takes 5 steps (100, 70, 40, 10, 0).
    /// </summary>
    private IEnumerator ItemBackToUI(int index)
    {
        gameObject.transform.SetParent(repositoryCatcher.repoSlots[index].transform.parent.transform);

        var dist = 10f;
        while (dist > 1f)
        {
            dist = Vector3.Distance(transform.position, repositoryCatcher.repoSlots[index].transform.position);
            gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, repositoryCatcher.repoSlots[index].transform.position, 30);
            yield return new WaitForSeconds(Time.deltaTime);
        }
        gameObject.transform.SetParent(repositoryCatcher.repoSlots[index].transform);
        yield return new WaitForSeconds(Time.deltaTime);
    }
    #endregion
}
