using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DoOnMainThread : MonoBehaviour {

	/// <summary>
	/// Shared by every instance and filled from other threads, which lock it as Update does.
	/// </summary>
	public readonly static Queue<Action> ExecuteOnMainThread = new Queue<Action>();

	// Update is called once per frame
	public virtual void Update () {
		// dispatch stuff on main thread
		lock (ExecuteOnMainThread) {
			while (ExecuteOnMainThread.Count > 0) {
				ExecuteOnMainThread.Dequeue().Invoke();
			}
		}
	}
}
