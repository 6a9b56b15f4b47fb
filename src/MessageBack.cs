/*
 * Removes its own GameObject when Fire1 is released, first resuming GameLogicFind's score timer
 * when that instance exists.
 */
using UnityEngine;
using timetrap.domain;
using UnityEngine.UI;

public class MessageBack : MonoBehaviour {

	private bool checkloop =  true;

	void Update () {
		if (Input.GetButtonUp ("Fire1")&&checkloop) {
            if(GameLogicFind.Instance != null){
                GameLogicFind.Instance.pauseScoreTimer = false;
            }
			Destroy (gameObject);
		}
	}

	void DestroyMess(){
		Destroy (gameObject);
	}
}
