/*
 * Start runs init, which caches the sibling Player component; the AI pick methods forward to it
 * and need init to have run first.
 */
using UnityEngine;

public class Controller : BaseObject {
	
	public bool turnInProgress = false;
	protected Player player;

	// Use this for initialization

	void Start () 
	{
		init();
	}

	public virtual void init()
	{
		player=GetComponent<Player>();
	}

	public void AIPickCardFromDeck()
	{
		player.AIPickCardFromDeck();
	}

	public void AIPickCardFromGrave()
	{
		player.AIPickCardFromGrave();
	}
}
