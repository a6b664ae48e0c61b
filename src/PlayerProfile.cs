/*
 * Drives one seat's profile widget on the card table. Start uses playerId to pick the layout: seat
 * 0 gets the chip styling, seats 1 and 2 are mirrored, and rivals get localized seat names; the
 * menu then collapses into its closed pose. onOpenProfileClick tweens the parts open and starts a
 * three-second tween whose completion closes them through onCloseProfileClick. A turn timer drives
 * timePosition from 0 to 100 and redraws two half-circle images through setTime. showBubble fits
 * chat text into a bubble, shows it, and hides it after a pause.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using DG.Tweening;
using UnityEngine.UI;

public class PlayerProfile : MonoBehaviour
{
    public bool isBot = false;

	/// <summary>
	/// Also indexes TableNode.instance.playerTokens when the profile is tapped, and picks the
	/// bubble's slide direction.
	/// </summary>
	public int playerId = 0;                //0 = main player / 1 - 2 - 3 = rival players
	public RawImage userProfileImage;
	public int avatarId = 0;
    /// <summary>
    /// Set randomly in Start; shown as XP, and converted to a rank, when a "Bot" seat's profile is
    /// opened.
    /// </summary>
    public int playerFakeXP;
    //chip player settings
    public Color chipBgrColor;
    public Sprite chipIcon;
    public Image addToFavImage;

	public Image timerTop;
	public Image timerBottom;

    /// <summary>
    /// Percent of the turn elapsed, 0 to 100, written only through the timerTweener setters.
    /// </summary>
    private float timePosition = 0;
    /// <summary>
    /// Length in seconds of the current turn, kept for getTime.
    /// </summary>
    private float turnTime = 0;

    public GameObject btCancel;
    public RectTransform menuRoot;
    public RectTransform nameRoot;
    public RectTransform burnRoot;
    public RectTransform scoreRoot;
    public RectTransform scoreInRoot;
    public RectTransform closedNode;                                    //rigth side point for final tween point

    //bubble components
    public RectTransform bubbleRect;
    public Text bubbleText;
    public GameObject bubbleIndicatorLeft;
    public GameObject bubbleIndicatorRight;

    public GameObject dealerImage;

    /// <summary>
    /// Scene position of menuRoot, captured in Start before the menu moves to closedNode; the open
    /// tween returns it here.
    /// </summary>
    private Vector2 opendedPosition;
	public Text nameText;
	public Text scoreInText;
	public Text scoreOutText;
	public Text burnCountText;

	private float openTweenTime = 0.3f;

    private Tweener timerTweener;
    /// <summary>
    /// Three-second delay tween that closes the open profile; kept so a manual close can kill it.
    /// </summary>
    private Tweener waitSomeSecondsTweener;

    void Start ()
    {
        // The int overload excludes the upper bound, so the value is 1000 to 99999.
        playerFakeXP = UnityEngine.Random.Range(1000, 100000);

        //init player var
        if (playerId == 0) //set chip player settings
        {
            //set bgr color for background image
            nameRoot.GetComponent<Image>().color = chipBgrColor;
            //add total chips
            nameText.text = Common.chips + "";
            //attach chip icon to add to fav button image
            addToFavImage.sprite = chipIcon;
            //disable bubble 
            bubbleIndicatorRight.SetActive(false);
        }
        else if(playerId == 1 || playerId == 2) //players on left side - flip components
        {
            // Turning the parent 180 degrees mirrors the strip, and turning each child 180 again
            // keeps its contents upright.
            nameRoot.transform.localEulerAngles = new Vector3(0, 0, 180);
            for(int i=0; i<nameRoot.transform.childCount; i++)
            {
                nameRoot.transform.GetChild(i).localEulerAngles = new Vector3(0, 0, 180);
            }

            burnRoot.transform.localEulerAngles = new Vector3(0, 0, 180);
            // Starts at 1, so child 0 keeps only the parent's rotation and stays turned 180
            // degrees.
            for (int i = 1; i < burnRoot.transform.childCount; i++)
            {
                burnRoot.transform.GetChild(i).localEulerAngles = new Vector3(0, 0, 180);
            }
        }

        if (playerId == 1)              //left side
        {
            nameText.text = Lang.getText("WEST");
            bubbleIndicatorLeft.SetActive(false);
        }
        else if (playerId == 2)         //top side
        {
            nameText.text = Lang.getText("NORTH");
            bubbleIndicatorRight.SetActive(false);
        }
        else if (playerId == 3)         //right side
        {
            nameText.text = Lang.getText("EAST");
            bubbleIndicatorRight.SetActive(false);
        }

        //set menu scale and position default state
        menuRoot.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        // Must be read before the next line overwrites the position.
        opendedPosition = menuRoot.anchoredPosition;
        menuRoot.anchoredPosition = closedNode.anchoredPosition;

        //disable others menu elements state
        nameRoot.transform.localScale = new Vector3(0, 1, 1);
        burnRoot.transform.localScale = new Vector3(0, 1, 1);
        scoreRoot.transform.localScale = new Vector3(1, 0, 1);

        btCancel.SetActive(false);

		// Offline there is no turn clock: setTime(100) leaves the top half hidden and the bottom
		// at -90 degrees, then both images are hidden.
		if (Common.onlineGame == false) {
			this.setTime (100);
            timerBottom.transform.parent.gameObject.SetActive(false);
            timerTop.gameObject.SetActive(false);
        }
	}

	public void onOpenProfileClick()
	{
		// Moves this profile last among its siblings, so it draws over the other seats.
		transform.SetAsLastSibling ();

		//background button to close profile
		btCancel.SetActive(true);
		//scale menu
		menuRoot.transform.DOScale (1, openTweenTime).SetEase (Ease.OutBack);
		//moving right side
		menuRoot.DOAnchorPos (opendedPosition, openTweenTime).SetEase (Ease.OutBack);
		//name text
		if (nameText.text != "") {
			// An empty name leaves the name strip collapsed.
			nameRoot.transform.DOScale (1, openTweenTime).SetEase (Ease.OutBack);
		}
		//burn count
		burnRoot.transform.DOScale (1, openTweenTime).SetEase (Ease.OutBack);
		//main Scale
        scoreRoot.transform.DOScale (1, openTweenTime).SetEase (Ease.OutBack);
		//move caption scale
        scoreInRoot.DOAnchorPos (new Vector2 (0, -25), openTweenTime).SetEase (Ease.Linear);
        // The tweened value is never read; the tween only serves as a three-second delay before
        // the auto close.
        float _waitSomeSeconds = 0;
        waitSomeSecondsTweener = DOTween.To(() => _waitSomeSeconds, value => _waitSomeSeconds = value, 100, 3).OnComplete(onWaitSomeSecondsComplete);
        
    }

    public void onWaitSomeSecondsComplete()
    {
        onCloseProfileClick();
    }

	public void onCloseProfileClick()
	{
        // Stops a pending auto close, so it cannot fire after a manual close.
        if (waitSomeSecondsTweener != null) waitSomeSecondsTweener.Kill();

        //background button to close profile
        btCancel.SetActive (false);
		//scale menu
		menuRoot.transform.DOScale (0.7f, openTweenTime).SetEase (Ease.InBack);
		//moving right side
		menuRoot.DOAnchorPos (closedNode.anchoredPosition, openTweenTime).SetEase (Ease.InBack);
		//name text
		nameRoot.transform.DOScale (new Vector3 (0, 1, 1), openTweenTime).SetEase (Ease.InBack);
		//burn count
		burnRoot.transform.DOScale (new Vector3 (0, 1, 1), openTweenTime).SetEase (Ease.InBack);
		//main Scale
		scoreRoot.transform.DOScale (new Vector3 (1, 0, 1), openTweenTime).SetEase (Ease.InBack);
		//move caption scale
		scoreInRoot.DOAnchorPos (new Vector2 (0, 25), openTweenTime).SetEase (Ease.Linear);
	}

    //timers methods
    //timer increment
    public void startTimer(float _turnTime)
    {
        turnTime = _turnTime;
        timePosition = 0;

        // Kills the previous turn tween, so two tweens never write timePosition.
        if (timerTweener != null) timerTweener.Kill();
        // Linear, so progress is proportional to elapsed time: with a 20-second turn, timePosition
        // is 25 after 5 seconds.
        timerTweener = DOTween.To(() => timePosition, value => timePosition = value, 100, _turnTime).SetEase(Ease.Linear).OnUpdate(onTimerTweenUpdate).OnComplete(onStartTimerComplete);
    }
    //start play ai move if timer time up
    void onStartTimerComplete()
    {
        // Checks the table's active player, not this profile's playerId, before player 0 plays
        // automatically.
        if(Table.instance.activePlayer == 0)
        {
            Table.instance.players[0].aiPlayWhenTimeIsUpEnumerator();
        }
    }
    //return openent to 100% value
    public void restoreTimer()
    {
        if (timerTweener != null) timerTweener.Kill();
        // Runs back to 0 over one second with no OnComplete, so it never triggers the automatic
        // move.
        timerTweener = DOTween.To(() => timePosition, value => timePosition = value, 0, 1).SetEase(Ease.Linear).OnUpdate(onTimerTweenUpdate);
    }
    public void onTimerTweenUpdate()
    {
        setTime(timePosition);
    }

    //timer decrement
    public float getTime()
    {
        // Remaining seconds: with timePosition 25 and turnTime 20, (75 * 20 / 100) = 15.
        return ((100 - timePosition) * turnTime / 100);
    }

    public void setTime(float _time)
    {
        // Below 50 the bottom half stays fixed at 90 degrees and the top half turns from -90 to
        // -270; from 50 the top is hidden and the bottom turns from 90 to -90, e.g. 75 gives 0
        // degrees.
        if (_time < 50)
        {
            timerTop.gameObject.SetActive(true);
            timerBottom.transform.localEulerAngles = new Vector3(0, 0, 90);
            timerTop.transform.localEulerAngles = new Vector3(0, 0, -90 -(180 * _time/50));
        }
        else
        {
            timerTop.gameObject.SetActive(false);
            timerBottom.transform.localEulerAngles = new Vector3(0, 0, 90 - (180 * (_time-50) /50));
        }
    }

    public string getName()
    {
        return nameText.text;
    }
    public void setName(string _name)
	{
		nameText.text = _name;
	}
    public void setBurn(int _burnCount)
	{
		burnCountText.text = _burnCount + "";
	}
	public void setDealer(bool _state)
	{
		dealerImage.SetActive (_state);
	}
    public void setScore(int _score)
	{
		scoreInText.text = _score + "";
		scoreOutText.text = _score + "";
	}

    public void onAddToFavoriteClicked()
    {
        // The main seat and offline games have no rival profile to show.
        if (playerId == 0 || !Common.onlineGame) return;
        // Bot seats get a fake profile built from the random XP.
        if (TableNode.instance.playerTokens[playerId] == "Bot")
        {
            ProfileDialog.instance().initWithFakeUser(nameText.text, playerFakeXP, Common.convertXpToRank(playerFakeXP), avatarId);
        }
        else
        {
            ProfileDialog.instance().init(TableNode.instance.playerTokens[playerId]);
        }
    }

    //rigth side app bubble functions
    public void showBubble(string _text) {
        //set correct text size for current bubble
        int _size = 0;
        // Grows the visible prefix one character at a time with "..." appended; once
        // preferredHeight passes 120, it steps back one character and stops.
        for (int i=0; i< _text.Length; i++)
        {
            _size += 1;
            bubbleText.text = _text.Substring(0, _size) + "...";
            if (bubbleText.preferredHeight> 120)
            {
                bubbleText.text = _text.Substring(0, _size-1) + "...";
                break;
            }
        }
        // Once _size reaches the full length, the whole text replaces the version with "...", and
        // empty text ends as "".
        if (_text.Length == _size) bubbleText.text = _text;

        //set bubble default state
        bubbleRect.localScale = Vector3.zero;

        // Seat 1 slides its bubble 300 to the right; every other seat slides it 300 to the left.
        if (playerId == 0) {
            bubbleRect.DOAnchorPos(new Vector2(-300, 0), openTweenTime).SetEase(Ease.OutBack);
        }
        else if (playerId == 1) {
            bubbleRect.DOAnchorPos(new Vector2(300, 0), openTweenTime).SetEase(Ease.OutBack);
        }
        else if (playerId == 2) {
            bubbleRect.DOAnchorPos(new Vector2(-300, 0), openTweenTime).SetEase(Ease.OutBack);
        }
        else if (playerId == 3) {
            bubbleRect.DOAnchorPos(new Vector2(-300, 0), openTweenTime).SetEase(Ease.OutBack);
        }

        bubbleRect.gameObject.SetActive(true);
        bubbleRect.DOScale(1, openTweenTime).SetEase(Ease.OutBack).OnComplete(onShowBubbleComplete);
    }

    void onShowBubbleComplete()
    {
        // The near-invisible scale to 1.01 over two seconds acts as a hold before the bubble
        // hides.
        bubbleRect.DOScale(1.01f, 2.0f).SetEase(Ease.InBack).OnComplete(onBubbleClicked);
    }

    //to close continue click close bubble as well
    public void onBubbleClicked()
    {
        // Also bound to a tap on the bubble, so the user can dismiss it early.
        bubbleRect.DOScale(0, openTweenTime).SetEase(Ease.InBack).OnComplete(onHideBubbleComplete);
    }
    void onHideBubbleComplete()
    {
        // Deactivated only after the shrink ends, so the hide animation stays visible.
        bubbleRect.gameObject.SetActive(false);
    }

}
