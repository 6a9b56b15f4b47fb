/*
 * Once GameLogicFind reports end of game, swaps the lock image to the open-lock sprite a single
 * time.
 */
using UnityEngine;

public class EndGameKeyPush : MonoBehaviour {
	public GameObject locks;
	public Sprite openlock;
	bool loop;
	void Update () {
		if(!loop&&GameLogicFind.Instance.isEndGame)
		{
			locks.GetComponent<UnityEngine.UI.Image>().sprite = openlock;
			loop =true;
		}
	}
}
