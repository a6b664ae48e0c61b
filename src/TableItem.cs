/*
 * One row in a table list. Its join button shows the activity indicator and a banner, then emits
 * "joinTable" with the user token.
 */
using UnityEngine;
using UnityEngine.UI;

public class TableItem : MonoBehaviour 
{
	public Text tableNameText;
	public Text tableRankText;
	public Text tableChipsText;
	public Text[] playerNames;
	public Text joinButtonText;

    void Start()
    {
		this.joinButtonText.text = Lang.getText ("JOIN_TABLE_ITEM");
    }

	public void onJoinClicked()
    {
        ActivityIndicator.instance().show();
		AdManager.showBanner();
		JSONObject _json = new JSONObject(JSONObject.Type.OBJECT);
		// The row's displayed name is sent as the table id, so it must hold that id.
		_json.AddField("tableId", tableNameText.text);
        _json.AddField("token", Common.userToken);
        Debug.Log("join table clicked: " + _json);
        SocketIOManager.instance.emit("joinTable", _json);
    }
}
