/*
 * When GameLogicFind.Instance.isNullItems becomes true, enables the attached TransitionNext
 * component, just once.
 */
using UnityEngine;

public class EndGameLvl02 : MonoBehaviour {
    bool isLoop;
	void Update () {
	    if(!isLoop && GameLogicFind.Instance.isNullItems)
        {
            GetComponent<TransitionNext>().enabled = true;
            isLoop = true;
        }
	}
}
