/*
 * Animates a picked key for the puzzle ending. The key grows and shrinks once, then is reparented
 * under pos and slides onto it. Its sprite is then swapped and scaled to pos's height, and "Well
 * Done" is shown. After a short wait, GameLogicPuzzle.GameEnd is called.
 */
using UnityEngine;
using System.Collections;

public class PickKeySnakesafe : MonoBehaviour 
{
	public GameObject pos;
	private Vector3 startPosition;
	private Vector3 movetoPosition;

	public void PickKey(Sprite spr)
	{
		StartCoroutine(MoveKey(spr));

	}

	IEnumerator MoveKey(Sprite spr)
	{
		startPosition = this.gameObject.transform.position;
		movetoPosition = new Vector3(Screen.width / 2, Screen.height / 2, startPosition.z);

		bool playmoveto = true;
		bool moveleft = true;
		bool moveright = true;
		int countMove = 0;
		float size = 1f;
		float dist;

		while(playmoveto)
		{
			dist = 1.5f;

			// countMove is 0 on the first pass, so the outer loop runs exactly once: one grow
			// phase and one shrink phase.
			if(countMove == 0)
				playmoveto = false;

			if(moveleft)
			{
				// dist falls from 1.5 to below 1, so each phase lasts about half a second; size
				// rises from 1 toward about 1.5, then falls back toward 1.
				while (dist >= 1)
				{
					dist -= Time.deltaTime;
					if(size <= 1.5f)
						size += Time.deltaTime;
					this.gameObject.transform.localScale = new Vector3(size, size, 1);
					yield return new WaitForSeconds(Time.deltaTime);
				}
				dist = 1.5f;
				moveleft = false;
				moveright = true;
			}

			if(moveright)
			{
				while (dist >= 1)
				{
					dist -= Time.deltaTime;
					if(size >= 1f)
						size -= Time.deltaTime;
					this.gameObject.transform.localScale = new Vector3(size, size, 1);
					yield return new WaitForSeconds(Time.deltaTime);
				}
				dist = 1.5f;
				moveleft = true;
				moveright = false;
			}
			countMove++;
		}

		this.gameObject.transform.SetParent(pos.transform);
		this.gameObject.transform.localScale = Vector3.one;
		this.gameObject.GetComponent<RectTransform>().pivot = new Vector2(0f, 1f);

		this.gameObject.GetComponent<CanvasGroup>().blocksRaycasts = true;

		// Seeds dist above 1 so the loop is entered; dist is measured before each step, so one
		// extra step runs after arrival.
		dist = 10;
		while (dist > 1)
		{
			dist = Vector3.Distance(this.gameObject.transform.position,pos.transform.position);
			this.gameObject.transform.position = 
				Vector3.MoveTowards(this.gameObject.transform.position, 
				                     pos.transform.position, 
				                     10);
			yield return new WaitForSeconds(Time.deltaTime);
		}

		this.gameObject.GetComponent<UnityEngine.UI.Button>().interactable = false;

		this.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = spr;
		// The height ratio keeps the sprite's proportions, e.g. pos height 100 with a 200x400
		// texture gives aspect 0.25 and a 50x100 size.
		float aspect = pos.GetComponent<RectTransform>().sizeDelta.y/this.gameObject.GetComponent<UnityEngine.UI.Image>().sprite.texture.height;
		
		GetComponent<RectTransform>().sizeDelta = new Vector2(aspect*this.gameObject.GetComponent<UnityEngine.UI.Image>().sprite.texture.width, aspect*this.gameObject.GetComponent<UnityEngine.UI.Image>().sprite.texture.height);
		GameLogicPuzzle.Instance.findText.text = LanguageController.Instance.GetString("Well Done");

		// Subtracting 0.1 from 3 down to 1 waits about 20 frames before the game ends.
		dist = 3;
		while (dist > 1)
		{
			dist -= 0.1f;
			yield return new WaitForSeconds(Time.deltaTime);
		}
		GameLogicPuzzle.Instance.GameEnd();
		yield return new WaitForSeconds(Time.deltaTime);
	}
}
