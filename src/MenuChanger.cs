/*
 * Switches between the menus in the menus array by name, with a scale animation. change shrinks
 * the menu being left, onDisappearComplete moves the listeners and active state to the target and
 * grows it, and onAppearComplete notifies the target. lastMenuName and currentMenuName carry the
 * state between these steps, and the single tweener is killed before each new tween so that only
 * one scale animation runs at a time.
 */
using UnityEngine;
using System;
using System.Collections;
using DG.Tweening;

public class MenuChanger : MonoBehaviour 
{
	public static MenuChanger instance;

	public MenuBase[] menus;

	string lastMenuName = "StartMenu";
	string currentMenuName = "StartMenu";

	private DG.Tweening.Tweener menuScaleTweener;

	public float tweenDuration = 0.2f;

	void Awake()
	{

		// A target frame rate of -1 leaves the platform's default frame rate in effect.
		Application.targetFrameRate = -1;

		instance = this; 
	}

	public void onOfferGameResponse(JSONObject _msg)
	{
		// The reserved table id from the offer is bound into the coroutine handed to the dialog's
		// OK action.
		MessageDialog.instance().setTexts(Lang.getText("DO_YOU_WANT_TO_JOIN_YOUR_FRIEND_RESERVED_FOR_YOU", _msg.GetField("ownerName").str)
			, Lang.getText("YES"), Lang.getText("NO")).setOnOkEvent(onJoinToReservedTable(Mathf.RoundToInt(_msg.GetField("reserved").n)));
	}

	public IEnumerator onJoinToReservedTable(int _reservedTableId)
	{
		change("JoinTable");
		// Waits one tween duration, so the current menu's shrink has had time to finish and
		// JoinTable's listeners, registered in onDisappearComplete, are in place before the
		// request goes out.
		yield return new WaitForSeconds(MenuChanger.instance.tweenDuration);
		JSONObject joinTableJSON = new JSONObject(JSONObject.Type.OBJECT);
		joinTableJSON.AddField("tableId", _reservedTableId+string.Empty);
		joinTableJSON.AddField("token", Common.userToken);

		Debug.Log("join table clicked: "+_reservedTableId);
		SocketIOManager.instance.emit("joinTable", joinTableJSON);
	}

	public void change(string _menuName)
	{
		if(currentMenuName == _menuName)
		{
			return;
		}

		// While the previous change's menu still shrinks, its target is not shown yet and the
		// shrinking menu stays the one to leave.
		if(menus[getIdFromName(currentMenuName)].gameObject.activeSelf) lastMenuName = currentMenuName;
		currentMenuName = _menuName;
		// True when the still shrinking menu is asked for again: the running shrink then shows it
		// again.
		if(lastMenuName == currentMenuName)
		{
			return;
		}

		// Kill(false) stops the running tween without completing it, so that tween's OnComplete
		// callback does not fire.
		if(menuScaleTweener != null) menuScaleTweener.Kill(false);
		menuScaleTweener = menus[getIdFromName(lastMenuName)].transform.DOScale(0, tweenDuration).SetEase(Ease.InBack).OnComplete(onDisappearComplete);
	}

	public void onDisappearComplete()
	{
		// The old menu drops its listeners before the new menu's initListeners runs.
		menus[getIdFromName(lastMenuName)].removeListeners();

		menus[getIdFromName(lastMenuName)].gameObject.SetActive(false);
		menus[getIdFromName(currentMenuName)].gameObject.SetActive(true);
		menus[getIdFromName(currentMenuName)].transform.localScale = Vector3.zero;

		menus[getIdFromName(currentMenuName)].initListeners();

		if(menuScaleTweener != null) menuScaleTweener.Kill(false);
		menuScaleTweener = menus[getIdFromName(currentMenuName)].transform.DOScale(1, tweenDuration).SetEase(Ease.OutBack).OnComplete(onAppearComplete);
	}

	public void onAppearComplete()
	{
		menus[getIdFromName(currentMenuName)].onAppearCompleted();
	}

	public void backToLastMenu()
	{
		change(lastMenuName);
	}

	public int getIdFromName(string _name)
	{
		// Any unlisted name, such as "StartMenu", maps to 0, so the order of the menus array must
		// match these ids.
		int id = 0;

		if(_name == "CreateOrJoin") id = 1;
		else if(_name == "CreateTable") id = 2;
		else if(_name == "JoinTable") id = 3;
		else if(_name == "LoginMenu") id = 4;
		else if(_name == "SettingsMenu") id = 5;
		else if(_name == "RankingsMenu") id = 6;

		return id;
	}
}
