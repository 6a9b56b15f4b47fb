/*
 * Blocks clicks while a scene-load animation plays, and sizes border objects to fill the gap
 * between this panel and its parent. Once LoadSceneAnimationController reports that the animation
 * has ended, it shrinks the borders to zero, restores clicking and deactivates the parent.
 */
using UnityEngine;
using System.Collections;

public class BorderResiser : MonoBehaviour {
	public GameObject[] borders;
	float size;
    bool check = true;

	// Use this for initialization
	void Start () {
		timetrap.domain.AppController.IgnoreClicking(true);
        StartCoroutine(WaitForNextStart());
	}
	
	// Update is called once per frame
	void Update () {
        if (gameObject.GetComponent<LoadSceneAnimationController>().isAnimationEnded && check){
            StartCoroutine(ClosePanel());
        }
	}

	IEnumerator WaitForNextStart(){
		yield return null;
		// Sets each border to half the height difference, one frame after Start. For example, a
		// parent 800 tall and a panel 600 tall give borders of 100.
		size = (gameObject.transform.parent.GetComponent<RectTransform>().sizeDelta.y - gameObject.GetComponent<RectTransform>().sizeDelta.y)/2;
		foreach(GameObject border in borders){
			border.GetComponent<RectTransform>().sizeDelta = new Vector2(0,size);
		}
	}

    IEnumerator ClosePanel() {
        // Cleared before the first yield so that later Updates do not start a second shrink. At
        // 100 units a second, a border of 100 takes about one second to close.
        check = false;
        yield return null;
        while (size > 0f) {
            size -= Time.deltaTime * 100;
            foreach (GameObject border in borders) {
                border.GetComponent<RectTransform>().sizeDelta = new Vector2(0, size);
            }
            yield return null;
        }
        timetrap.domain.AppController.IgnoreClicking(false);
        gameObject.transform.parent.gameObject.SetActive(false);
    }
}
