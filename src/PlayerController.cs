using UnityEngine;

/// <summary>
/// Controller for the human player; Update is empty, so behaviour comes from Controller.
/// </summary>
public class PlayerController : Controller {

	// Update is called once per frame
	void Update () {

	}
}
