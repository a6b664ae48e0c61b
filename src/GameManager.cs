using UnityEngine;

//This Script is responsible for handling general managements of the game
public class GameManager : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        // Viewport x 0 and 1 map to the left and right screen edges in world space; side seats 1
        // and 3 use these x values as their hand positions.
        Vector3 leftEdge = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, 0));
        Common.leftPlayerPos = leftEdge.x;
        Vector3 rightEdge = Camera.main.ViewportToWorldPoint(new Vector3(1, 0, 0));
        Common.rightPlayerPos = rightEdge.x;

        // The 0.15 and 0.85 viewport points give x positions inset from each edge.
        Vector3 leftInset = Camera.main.ViewportToWorldPoint(new Vector3(0.15f, 0, 0));
        Common.leftPerPos = leftInset.x;
        Vector3 rightInset = Camera.main.ViewportToWorldPoint(new Vector3(0.85f, 0, 0));
        Common.rightPerPos = rightInset.x;

        
    }

}
