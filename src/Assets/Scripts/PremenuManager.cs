/*
 * Once SetReadyToSkip(true) arms it, the first Fire1 press disarms it and moves to
 * LastPlayedLevel, raised to 2 if lower (0 becomes 2).
 */
using UnityEngine;
using timetrap.domain;

public class PremenuManager : MonoBehaviour
{
	private bool readyToSkip;

	public void SetReadyToSkip(bool value)
	{
		readyToSkip = value;
	}

	void Update()
	{
		if (Input.GetButtonDown("Fire1") && readyToSkip)
		{
			readyToSkip = false;

			if (AppController.Instance.LastPlayedLevel < 2)
			{
				AppController.Instance.LastPlayedLevel = 2;
			}
			AppController.Instance.MoveToLevel(AppController.Instance.LastPlayedLevel);
		}
	}
}
