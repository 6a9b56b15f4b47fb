/*
 * Rotates puzzle pieces on click and records whether each one now sits at a multiple of 360
 * degrees. PuzzlePush picks the live piece nearest the pointer from GameLogicPuzzle's active items
 * and calls its RotatePuzzle. RotatePuzzle ignores clicks while a turn runs and otherwise starts
 * MoveRotate. MoveRotate turns the piece by rotationAngle in steps and snaps it to a whole degree.
 * It then writes 1 or 0 into puzzlesRot for this piece and asks GameLogicPuzzle to check all
 * rotations.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using timetrap.domain;

public class PuzzlePick : MonoBehaviour {

	bool rotat;
	bool pushButton = false;

	public void PuzzlePush()
    {
        RectTransform Canvas = GameObject.Find("Items").GetComponent<RectTransform>();
        Vector3 mousePosition = Input.mousePosition;
        Vector2 mousePositionOnCanvas;
        Vector2 pos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(Canvas, mousePosition, null, out pos);
        // The same pivot offset is added to the pointer and to every piece, so the distances
        // compare matching points.
        mousePositionOnCanvas = new Vector2(pos.x + Canvas.pivot.x * Canvas.rect.width, pos.y + Canvas.pivot.y * Canvas.rect.height);

        float minDist = float.MaxValue;
        GameObject closestPuzzle = null;

        List<GameObject> currentPuzzlePieces = new List<GameObject>();
        if (GameLogicPuzzle.Instance != null && GameLogicPuzzle.Instance.allActiveItems != null)
        {
            for (int i = 0; i < GameLogicPuzzle.Instance.allActiveItems.Count; i++)
            {
                GameObject obj = GameLogicPuzzle.Instance.allActiveItems[i].gameObject;
                if (obj != null)
                {
                    currentPuzzlePieces.Add(obj);
                }

            }
        }

        for (int puzzlePiecesIndex = 0; puzzlePiecesIndex < currentPuzzlePieces.Count; puzzlePiecesIndex++)
        {
            GameObject puzzlePieces = currentPuzzlePieces[puzzlePiecesIndex];
            if (puzzlePieces != null)
            {
                RectTransform RT = puzzlePieces.GetComponent<RectTransform>();
                Vector2 puzzlePieceSourcePoint = new Vector2(RT.localPosition.x + Canvas.pivot.x * Canvas.rect.width, RT.localPosition.y + Canvas.pivot.y * Canvas.rect.height);

                float distanceToMouse = Vector2.Distance(puzzlePieceSourcePoint, mousePositionOnCanvas);
                if (distanceToMouse < minDist)
                {
                    minDist = distanceToMouse;
                    closestPuzzle = puzzlePieces;
                }
            }
        }

        // The nearest piece is rotated, which need not be the one whose button got the click; at
        // least one live piece must exist, or closestPuzzle is still null here.
        closestPuzzle.GetComponent<PuzzlePick>().RotatePuzzle();
    }

    public void RotatePuzzle(){
        if (!pushButton){
            if (AppController.Instance.AudioManager.RotateSource != null){
                AppController.Instance.AudioManager.PlayRotate();
            }
            StartCoroutine (MoveRotate ());
            pushButton = true;
        }
    }

	IEnumerator MoveRotate(){

        float startRotate = transform.eulerAngles.z;

        // Steps by PuzzleRotationAngleSpeed degrees, rounded, until within half a step of start
        // plus rotationAngle: from 0 with 90 and a step of 10, the piece stops at 90.
        // eulerAngles.z reads back in 0..360, so a turn past 360 shows as a drop below the start
        // and breaks out: from 270 it goes 280 to 350, then 360 reads as 0 and the loop stops.
        while (startRotate + GameLogicPuzzle.Instance.rotationAngle - AppController.Instance.GUIParams.Timings.PuzzleRotationAngleSpeed / 2d > transform.eulerAngles.z)
        {
            float targetAngle = Mathf.Round(transform.eulerAngles.z + AppController.Instance.GUIParams.Timings.PuzzleRotationAngleSpeed);
            transform.eulerAngles = new Vector3(0f, 0f, targetAngle);

            if (transform.eulerAngles.z - startRotate < 0){
                break;
            }

            yield return new WaitForSeconds(Time.deltaTime * 0.1f);
        }

        float endRotation = Mathf.Round(transform.eulerAngles.z);
        transform.eulerAngles = new Vector3(0f, 0f, endRotation);

        // A piece counts as placed when its final angle is within half a step of a multiple of
        // 360, such as 0 or 358 with a step of 10. It is stored at index name - 1, so a piece
        // named 3 writes slot 2.
        double delta = Mathf.Abs(endRotation % 360);
        double limit = AppController.Instance.GUIParams.Timings.PuzzleRotationAngleSpeed / 2d;
        if (delta < limit || delta > (360 - limit))
        {
            NortevikUtils.NortevikDebugOut("Puzzle:: placed");
            GameLogicPuzzle.Instance.puzzlesRot[int.Parse(gameObject.name) - 1] = 1;
        }
        else
        {
            NortevikUtils.NortevikDebugOut("Puzzle:: rotated");
            GameLogicPuzzle.Instance.puzzlesRot[int.Parse(gameObject.name) - 1] = 0;
        }

        // pushButton is cleared only after the turn finishes, so RotatePuzzle ignores clicks made
        // during it.
        pushButton = false;
		GameLogicPuzzle.Instance.CheckPuzzleRotation ();
		StopCoroutine (MoveRotate ());
	}												
}
