/*
 * Sets up OneSignal push notifications and sends table invitations between players. init starts
 * OneSignal with cached handlers, passes the device ids to the caller's callback and clears shown
 * notifications. A received notification opens a yes/no dialog whose OK joins the table named in
 * its data. inviteToTableNotif builds that payload, with the sender and table id in its data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PushNotifUtils : MonoBehaviour {

	#region "Push Notif Events"
		static OneSignal.NotificationOpened osNotifOpenedEvent = null;
		static OneSignal.NotificationReceived osNotifRecievedEvent = null;
	#endregion

	public static void init( OneSignal.IdsAvailableCallback _oneSignalIdCallback ) {

		OneSignal.UnityBuilder _builder = OneSignal.StartInit( "YOUR_ONESIGNAL_APP_ID" , null );

		// The handlers are built once and kept in static fields, so calling init again reuses
		// them.
		if ( osNotifOpenedEvent == null ) {
			osNotifOpenedEvent = new OneSignal.NotificationOpened( HandleNotification );
		}
		
		_builder = _builder.HandleNotificationOpened( osNotifOpenedEvent );
		
		if ( osNotifRecievedEvent == null ) {
			osNotifRecievedEvent = new OneSignal.NotificationReceived( HandleRecieved );
		}
		
		_builder.HandleNotificationReceived( osNotifRecievedEvent ).InFocusDisplaying( OneSignal.OSInFocusDisplayOption.Notification ).EndInit();

		OneSignal.IdsAvailable( _oneSignalIdCallback );
		OneSignal.ClearOneSignalNotifications();
	} //End OneSignal initialization


	static void HandleRecieved( OSNotification result ) {

		OSNotificationPayload _info = result.payload;
		string _messageBody = _info.body;

		// The payload's additionalData must hold a tableId that parses as an int, as
		// inviteToTableNotif sends it.
		MessageDialog.instance().setTexts( _messageBody, Lang.getText("YES") , Lang.getText("NO") ).setOnOkEvent( MenuChanger.instance.onJoinToReservedTable( int.Parse( _info.additionalData["tableId"].ToString() ) ) );
	} //End HandleRecieved
	
	
	static void HandleNotification( OSNotificationOpenedResult result ) {

	} //End HandleNotification			

	
	public static void inviteToTableNotif( string _userOneSignalId , int _tableId ) {

		// An empty id has no recipient, so nothing is posted.
		if ( _userOneSignalId == string.Empty  ) {
			return;
		}//End if

		var _notif = new Dictionary<string, object> ();
		
		_notif["contents"] = new Dictionary<string, string>() { 
			{ "en", Lang.getText("INVITATION_NOTIF_MESSAGE" , Common.username ) }
		};

		_notif["data"] = new Dictionary<string, object>() 
		{
			{ "sender", Common.username },
			{ "tableId", _tableId }
		};
		
		_notif["include_player_ids"] = new List<string>() { _userOneSignalId };
		
		OneSignal.PostNotification (_notif);
	} //End inviteToTableNotif


	static IEnumerator onJoinToReservedTable( string _reservedTableId ) {
		
		MenuChanger.instance.change( "JoinTable" );
		
		// Waiting for the menu tween lets the JoinTable screen finish appearing before the join
		// request is emitted.
		yield return new WaitForSeconds( MenuChanger.instance.tweenDuration );
		
		JSONObject _json = new JSONObject(JSONObject.Type.OBJECT);
		_json.AddField( "tableId" , _reservedTableId );
		_json.AddField( "token" , Common.userToken );
		
		Debug.Log( "join table clicked: " + _json );
		
		SocketIOManager.instance.emit( "joinTable", _json );
	}
}
