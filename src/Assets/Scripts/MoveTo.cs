/*
 * On a push, zooms the level canvas toward this object over two seconds. It then, once, either
 * opens the EndGame dialog, when the level's ItemScore is positive, or loads the next scene by
 * build index.
 */
using System.Collections;
using System.Collections.Generic;
using timetrap.domain;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class MoveTo : MonoBehaviour {

	bool check;
	GameObject level;
	Vector3 movepos;
	bool inProgress;

	void Start(){
		level = gameObject.transform.parent.gameObject;		
		movepos = new Vector3 (Screen.width - gameObject.GetComponent<RectTransform>().transform.position.x, Screen.height - gameObject.GetComponent<RectTransform>().transform.position.y, 0);
	}


	public void OnPushObj(){
		// inProgress is never cleared, so only the first push starts the zoom.
		if (!inProgress) {
			inProgress = true;
			StopAllCoroutines ();
			StartCoroutine (ScaleTo (gameObject));
		}
	}

	IEnumerator ScaleTo(GameObject obj){
		GameObject canvas = GameObject.Find ("LevelCanvas");
		ScrollRect scroll = canvas.GetComponentInChildren<ScrollRect> ();
		RectTransform RT = obj.GetComponent<RectTransform> ();
		// The scroll target is the centre of the object's anchors, taken as a normalized position.
		Vector2 newNormalizedPosition = (RT.anchorMin + RT.anchorMax) / 2;

		float originalScale = canvas.GetComponent<CanvasScaler> ().scaleFactor;
		// For example, a scale of 1 targets 2, and a scale of 2 targets 2.5.
		float targetScale = Mathf.Max(2, originalScale + 0.5f);

		float elapsedTime = 0;
		float time = 2;
		while (elapsedTime < time)
		{
			// Lerps from the current position each frame, so the scroll closes in faster than
			// linearly; progress stays below 1 inside the loop, so the last frame stops just short
			// of the target.
			Vector2 newScrollPosition = Vector2.Lerp (scroll.normalizedPosition, newNormalizedPosition, (elapsedTime / time));
			canvas.GetComponent<CanvasScaler>().scaleFactor = Mathf.Lerp(originalScale, targetScale, (elapsedTime / time));
			scroll.normalizedPosition = newScrollPosition;
			elapsedTime += Time.deltaTime;
			yield return null;
		}

		// check keeps the end action to a single run.
		if (!check) {
			if(AppController.getLevelParameters(SceneManager.GetActiveScene().name).ItemScore > 0){
				GameObject.Find ("GameController").GetComponent<EndGame> ().DialogTrue ();
			}
			else{
				AppController.Instance.MoveToLevel(SceneManager.GetActiveScene().buildIndex + 1, false);
			}
			check = true;
		}
	}
}
