/*
 * Runs work on Unity's main thread. Callers enqueue coroutines under a lock on the shared static
 * queue, and Update drains the entire queue each frame, starting each coroutine on this object.
 * Awake keeps the first instance alive across scene loads and destroys later copies, and Instance
 * throws when none exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using timetrap;

public class UnityMainThreadDispatcher : MonoBehaviour
{
	private static readonly Queue<System.Action> _executionQueue = new Queue<System.Action>();
	private static UnityMainThreadDispatcher _instance = null;

	public void Update()
	{
		lock (_executionQueue)
		{
			while (_executionQueue.Count > 0)
			{
				// Actions run while the lock is held, so any action that enqueues more work
				// re-enters the lock on the same thread and is drained in this same loop.
				_executionQueue.Dequeue().Invoke();
			}
		}
	}

	public void Enqueue(IEnumerator action)
	{
		lock (_executionQueue)
		{
			_executionQueue.Enqueue(() =>
			                        {
				StartCoroutine(action);
			}
			);
		}
	}

	public static bool Exists()
	{
		return _instance != null;
	}

	public static UnityMainThreadDispatcher Instance()
	{
		if (!Exists())
		{
			throw new System.Exception("TIMETRAP : UnityMainThreadDispatcher could not find the UnityMainThreadDispatcher object. Please ensure you have added the MainThreadExecutor Prefab to your scene.");
		}
		return _instance;
	}

	void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(this.gameObject);
		}
		else
			Destroy (this.gameObject);
	}

	void OnDestroy()
	{
		if (_instance == this)
			_instance = null;
	}

}
