/*
 * Drives the in-game HUD for a four-seat card table. It copies values from the shared Table
 * singleton into text labels and into per-seat PlayerProfile components, and it reacts to buttons
 * and the Escape key. Awake publishes the static instance, and Start then either registers the
 * online leave-table listener or hides the bet widgets offline. Quitting goes through a pause
 * dialog: Time.timeScale is frozen until one of the two answers restores it, and confirming ends
 * in an interstitial ad and then MenuScene. setDoublePositions switches a seat's Seri containers
 * between a three-slot and a five-slot layout.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class GameMenu : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake, and other scripts reach the HUD through it; if two GameMenu objects
	/// exist, the last one to run Awake wins.
	/// </summary>
	public static GameMenu instance;

	/// <summary>
	/// Indexed by seat number, with seat 0 as the local player (see setPlayerName); setDealer walks
	/// indices 0 to 3, so at least four entries are needed.
	/// </summary>
	public PlayerProfile[] playerProfiles;

	public int tableEntryFee;
	public int tableTotalFee;
	public Text betChips;
	public GameObject betChipsIcon;

	public Text deckCount;
	public Text handScore;

	public Scoreboard scoreboard;

	public GameObject chatMenu;
	public GameObject chatButton;

	public Image zoomImage;
	/// <summary>
	/// Index 0 is shown while zoomState is false and index 1 while it is true, so at least two
	/// sprites are required.
	/// </summary>
	public Sprite[] zoomSprites;
	public bool zoomState;

	#region Awake + Start
		/// <summary>
		/// Awake runs before every Start, so scripts that read GameMenu.instance in their own Start
		/// already see it set.
		/// </summary>
		private void Awake(){
			instance = this;
		}

				private void Start() {
			// The listener is bound by method name, so the string "onLeaveTableResponse" must keep
			// matching the public method below; offline there is no bet, so the bet label and icon
			// are hidden.
			if (Common.onlineGame) {
				SocketIOManager.instance.addMessageListener ("leaveTableResponse", gameObject, "onLeaveTableResponse");
			} else {
				betChips.gameObject.SetActive (false);
				betChipsIcon.SetActive (false);
			}

			chatMenu.SetActive(TableNode.showChatMenu);
			chatButton.SetActive(TableNode.showChatMenu);
			Bgr.setBgrResize();
			Lang.executeHierarchy(transform);
		}
		#endregion

	/// <summary>
	/// GetKeyDown is true only on the frame the key goes down, so holding it pauses once.
	/// </summary>
	private void Update(){
		if (Input.GetKeyDown (KeyCode.Escape)) {
			onPauseClicked();
		}
	}
	/// <summary>
	/// After flipping the flag and sprite, the local hand is re-laid out with OrganizeCards so the
	/// cards follow the new zoom state.
	/// </summary>
	public void onZoomClicked(){
		zoomState = !zoomState;
		if(!zoomState){
			zoomImage.sprite = zoomSprites[0];
		}else{
			zoomImage.sprite = zoomSprites[1];
		}
		Table.instance.players[0].OrganizeCards();
	}
	public void restorePlayerTimers(){
		for(int i=0;i<playerProfiles.Length;i++){
			playerProfiles[i].restoreTimer();
		}
	}
	/// <summary>
	/// _playerNo indexes playerProfiles directly, so a seat outside the array's range throws.
	/// </summary>
	public void startPlayerTimer(int _playerNo, float _turnTime){
		playerProfiles[_playerNo].startTimer(_turnTime);
	}
	public void onPauseClicked(){
		// A time scale of 0 stops scaled time, such as turn timers and scaled tweens, while the
		// dialog is open. Calling the two iterator methods here only creates the coroutines; their
		// bodies run when the dialog starts them, and both set the time scale back to 1.
		Time.timeScale = 0;
		MessageDialog.instance().setTexts(Lang.getText("QUIT_TO_MENU",null),Lang.getText("YES",null),Lang.getText("NO",null)).setOnOkEvent(onExitGameConfirmed()).setOnCancelEvent(onExitGameCanceled());
	}
	IEnumerator onExitGameCanceled(){
		Time.timeScale = 1;
		yield return null;
	}
	/// <summary>
	/// Online, leaving is a request and the scene change waits for onLeaveTableResponse. Offline,
	/// the interstitial is shown at once and its callback loads the menu.
	/// </summary>
	IEnumerator onExitGameConfirmed(){
		Time.timeScale = 1;
		if(Common.onlineGame){
			JSONObject jsonData = new JSONObject(JSONObject.Type.OBJECT);
			jsonData.AddField("tableId",TableNode.tableId);
			jsonData.AddField("token",Common.userToken);
			SocketIOManager.instance.emit("leaveTable",jsonData);
		}else{
			AdManager.showInterstitial(onAfterIntersititialShown);
		}
		yield return null;
	}
	void onAfterIntersititialShown(){
		SceneTransitions.LoadScene("MenuScene");
	}
	/// <summary>
	/// The payload is not read. A table id of -1 and chair 0 mark that the user no longer sits at a
	/// table before the ad and scene change run.
	/// </summary>
	public void onLeaveTableResponse(JSONObject _msg){
		TableNode.tableId = -1;
		TableNode.userChairId = 0;
		AdManager.showInterstitial(onAfterIntersititialShown);
	}
	public void onSettingsClicked(){
		SettingsInGame.instance().init();
	}
	#region Chat
	public void onChatClicked(){
		ChatMenu.instance.onOpenChatMenu();
	}
	#endregion
	#region Scoreboard
		public void onScoreboardClicked(){
			showScoreBoard(true);
		}

		/// <summary>
		/// Showing activates the board before tweening it in. Hiding only tweens it out and leaves
		/// any deactivation to Scoreboard. _autoRestartTime defaults to -1, and -1 is also what a
		/// hide passes.
		/// </summary>
		public void showScoreBoard(bool _state, float _autoRestartTime = -1){
			if (_state) {
				scoreboard.gameObject.SetActive (true);
				scoreboard.showTween (true, _autoRestartTime);
			} else {
				scoreboard.showTween (false, -1);
			}
		}
		#endregion
	/// <summary>
	/// Exactly one seat from 0 to 3 gets the dealer flag; a _playerNo outside that range clears it
	/// on all four.
	/// </summary>
	public void setDealer(int _playerNo){
		for(int i=0;i<4;i++){
			if (i == _playerNo) {
				playerProfiles [i].setDealer (true);
			} else {
				playerProfiles [i].setDealer (false);
			}
		}
	}
	public void setActivePlayerAnim(int _playerNo){
	}
	public void onDoubleClicked(bool value){
		// Tutorial hint only in tutorial game 2 at play state 3; the layout change below runs
		// either way.
		if (Tutorial.isActive) {
			if (Tutorial.playState == 3) {
				if (Tutorial.gameNo == 2) {
					Tooltip.instance().setTexts(Lang.getText("TUTORIAL",null), Lang.getText("PUT_SPADES_KING_TO_SERIE_ONE",null),4);
					Table.instance.players [0].GetComponent<TutorialController> ().ShakeCard ("Maca13A");
				}
			}
		}
		// The layout state is read from the table's doubleToggle, and the change always applies to
		// seat 0.
		setDoublePositions (0, Table.instance.doubleToggle.GetComponent<Toggle> ().isOn);
	}
	/// <summary>
	/// Containers are found by name "Seri" + seat + slot, e.g. seat 2 slot 4 gives "Seri24". When
	/// true, seats 0 and 2 get five slots 17 units apart (x = -34, -17, 0, 17, 34) and side seats
	/// are turned ±90 degrees and spaced 16 apart along z (36 down to -28). When false, three slots
	/// sit 25 apart (x = -25, 0, 25) or 28 apart along z, rotations are reset, and slots 4 and 5
	/// are hidden.
	/// </summary>
	public void setDoublePositions(int _playerNo, bool _state){
		

		// Cards are pulled back only for the local seat and only when the state actually changes,
		// so repeating a call with the same state leaves placed cards where they are.
		if (_state != Table.instance.players [0].doubleState && _playerNo == 0) {
			// Each loop drains one container from the front: the first card goes into the hand,
			// its joker is reset, and it is removed, until Count reaches 0. This runs for all five
			// slots, including ones hidden in the three-slot layout.
			while(Table.instance.seriler.FindChild (("Seri" + _playerNo + "1")).GetComponent<Seri> ().per.Count > 0){
				Table.instance.players [_playerNo].hand.Add (Table.instance.seriler.FindChild (("Seri" + _playerNo + "1")).GetComponent<Seri> ().per [0]);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "1")).GetComponent<Seri> ().per [_playerNo].resetJoker ();
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "1")).GetComponent<Seri> ().per.RemoveAt (0);
			}
			while(Table.instance.seriler.FindChild (("Seri" + _playerNo + "2")).GetComponent<Seri> ().per.Count > 0){
				Table.instance.players [_playerNo].hand.Add (Table.instance.seriler.FindChild (("Seri" + _playerNo + "2")).GetComponent<Seri> ().per [0]);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "2")).GetComponent<Seri> ().per [0].resetJoker ();
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "2")).GetComponent<Seri> ().per.RemoveAt (0);
			}
			while(Table.instance.seriler.FindChild (("Seri" + _playerNo + "3")).GetComponent<Seri> ().per.Count > 0){
				Table.instance.players [_playerNo].hand.Add (Table.instance.seriler.FindChild (("Seri" + _playerNo + "3")).GetComponent<Seri> ().per [0]);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "3")).GetComponent<Seri> ().per [0].resetJoker ();
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "3")).GetComponent<Seri> ().per.RemoveAt (0);
			}
			while(Table.instance.seriler.FindChild (("Seri" + _playerNo + "4")).GetComponent<Seri> ().per.Count > 0){
				Table.instance.players [_playerNo].hand.Add (Table.instance.seriler.FindChild (("Seri" + _playerNo + "4")).GetComponent<Seri> ().per [0]);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "4")).GetComponent<Seri> ().per [0].resetJoker ();
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "4")).GetComponent<Seri> ().per.RemoveAt (0);
			}
			while(Table.instance.seriler.FindChild (("Seri" + _playerNo + "5")).GetComponent<Seri> ().per.Count > 0){
				Table.instance.players [_playerNo].hand.Add (Table.instance.seriler.FindChild (("Seri" + _playerNo + "5")).GetComponent<Seri> ().per [0]);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "5")).GetComponent<Seri> ().per [0].resetJoker ();
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "5")).GetComponent<Seri> ().per.RemoveAt (0);
			}
			// doubleState is recorded only after every container is empty, and then the hand is
			// reorganized with the returned cards.
			Table.instance.players [0].doubleState = _state;
			Table.instance.players [_playerNo].OrganizeCards ();
		}
		if (_state) {
			if (_playerNo == 0) {
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "1")).position = new Vector3 (-34, 0, -20);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "2")).position = new Vector3 (-17, 0, -20);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "3")).position = new Vector3 (0, 0, -20);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "4")).position = new Vector3 (17, 0, -20);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "5")).position = new Vector3 (34, 0, -20);
			} else if (_playerNo == 1) {
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "1")).localEulerAngles = new Vector3(0,90,0);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "2")).localEulerAngles = new Vector3(0,90,0);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "3")).localEulerAngles = new Vector3(0,90,0);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "4")).localEulerAngles = new Vector3(0,90,0);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "5")).localEulerAngles = new Vector3(0,90,0);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "1")).position = new Vector3 (-60, 0, 36);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "2")).position = new Vector3 (-60, 0, 20);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "3")).position = new Vector3 (-60, 0, 4);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "4")).position = new Vector3 (-60, 0, -12);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "5")).position = new Vector3 (-60, 0, -28);
			} else if (_playerNo == 2) {
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "1")).position = new Vector3 (-34, 0, 36);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "2")).position = new Vector3 (-17, 0, 36);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "3")).position = new Vector3 (0, 0, 36);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "4")).position = new Vector3 (17, 0, 36);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "5")).position = new Vector3 (34, 0, 36);
			}else if (_playerNo == 3) {
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "1")).localEulerAngles = new Vector3(0,-90,0);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "2")).localEulerAngles = new Vector3(0,-90,0);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "3")).localEulerAngles = new Vector3(0,-90,0);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "4")).localEulerAngles = new Vector3(0,-90,0);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "5")).localEulerAngles = new Vector3(0,-90,0);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "1")).position = new Vector3 (60, 0, 36);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "2")).position = new Vector3 (60, 0, 20);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "3")).position = new Vector3 (60, 0, 4);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "4")).position = new Vector3 (60, 0, -12);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "5")).position = new Vector3 (60, 0, -28);
			}
			// Slots 4 and 5 are visible only in the five-slot layout.
			Table.instance.seriler.FindChild (("Seri" + _playerNo + "4")).gameObject.SetActive (true);
			Table.instance.seriler.FindChild (("Seri" + _playerNo + "5")).gameObject.SetActive (true);
		} else {
			if (_playerNo == 0) {
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "1")).position = new Vector3 (-25, 0, -20);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "2")).position = new Vector3 (0, 0, -20);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "3")).position = new Vector3 (25, 0, -20);
			} else if (_playerNo == 1) {
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "1")).localEulerAngles = new Vector3(0,0,0);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "2")).localEulerAngles = new Vector3(0,0,0);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "3")).localEulerAngles = new Vector3(0,0,0);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "1")).position = new Vector3 (-60, 0, 36);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "2")).position = new Vector3 (-60, 0, 8);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "3")).position = new Vector3 (-60, 0, -20);
			} else if (_playerNo == 2) {
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "1")).position = new Vector3 (-25, 0, 36);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "2")).position = new Vector3 (0, 0, 36);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "3")).position = new Vector3 (25, 0, 36);
			}else if (_playerNo == 3) {
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "1")).localEulerAngles = new Vector3(0,0,0);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "2")).localEulerAngles = new Vector3(0,0,0);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "3")).localEulerAngles = new Vector3(0,0,0);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "1")).position = new Vector3 (60, 0, 36);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "2")).position = new Vector3 (60, 0, 8);
				Table.instance.seriler.FindChild (("Seri" + _playerNo + "3")).position = new Vector3 (60, 0, -20);
			}
			Table.instance.seriler.FindChild (("Seri" + _playerNo + "4")).gameObject.SetActive (false);
			Table.instance.seriler.FindChild (("Seri" + _playerNo + "5")).gameObject.SetActive (false);
		}
	}
	public void setPlayerChips(int _chips){
		// The chip count is shown through the seat 0 name label.
		playerProfiles [0].setName (""+_chips);
	}
	public void setHandScore(){
		// Shows the hand value next to the points left before 100. For example, a hand value of 45
		// with a current score of 30 gives "45 / 70".
		handScore.text = "" + Table.instance.players [0].getHandValue () + " / " + (100 - Table.instance.players [0].getCurrentScore ()).ToString ();
	}
	public void setBetChips(int _chipsValue){
		betChips.text = "" + _chipsValue;
	}
	public void setDeckCount(){
		// Shows how many cards remain in the Deck component's list.
		deckCount.text = "" + Table.instance.deck.GetComponent<Deck>().deck.Count;
	}
	public void setPlayerName(int _playerNo, string _name){
		// For the name "Bot", seat 1 becomes WEST, seat 2 NORTH and seat 3 EAST (localized), and
		// seat 0 stays "COM". Any other name is shown as given.
		string displayName = "COM";
		if(_name != "Bot"){
			displayName = _name;
		}else{
			if(_playerNo==1) displayName = Lang.getText("WEST",null);
			else if(_playerNo==2) displayName = Lang.getText("NORTH",null);
			else if(_playerNo==3) displayName = Lang.getText("EAST",null);
		}
		// Bots, and every seat in an offline game, lose the add-to-favourites image and are
		// flagged as bots.
		if(_name == "Bot" || !Common.onlineGame){
			playerProfiles[_playerNo].addToFavImage.gameObject.SetActive(false);
			playerProfiles[_playerNo].isBot = true;
		}
		playerProfiles[_playerNo].setName(displayName);
		// The chat menu's name label for the seat gets the same display name.
		ChatMenu.instance.playerNames[_playerNo].text = displayName;
		// For seat 0, the name label is recoloured and then overwritten with Common.chips, and the
		// favourites image becomes the chip icon. So the local player's label shows chips, not the
		// name set just above.
		if(_playerNo==0){
			playerProfiles[_playerNo].nameRoot.GetComponent<Image>().color = playerProfiles[_playerNo].chipBgrColor;
			playerProfiles[_playerNo].nameText.text = ""+Common.chips;
			playerProfiles[_playerNo].addToFavImage.sprite = playerProfiles[_playerNo].chipIcon;
		}
	}
	public void setPlayerScore(int _playerNo, int _score){
		playerProfiles[_playerNo].setScore(_score);
	}
	public void setPlayerFlameValue(int _playerNo, int _value){
		// The flame value is passed to the profile's setBurn.
		playerProfiles[_playerNo].setBurn(_value);
	}
}
