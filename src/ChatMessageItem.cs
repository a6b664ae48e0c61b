/*
 * Lays out one chat message. It sizes the text background from the text's preferred height and
 * stores a row height that ChatMenu uses for stacking. It shows the sender's seat picture and
 * mirrors the layout to the right edge for the local user's own messages, which sit at seat 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatMessageItem : MonoBehaviour 
{
	public Text chatText;
	public RectTransform profileImageRoot;
	public RawImage userProfileImage;
	public Text textTime;
	public RectTransform rect;
    public RectTransform textBgrRect;
	public float rootPrefferedHeight;

	public void init(string _chatText, int _profileId, string _timeText,ChatMenu _sender)
	{
		chatText.text = _chatText;
		textBgrRect.anchoredPosition=new Vector2(170,0);
		textBgrRect.sizeDelta = new Vector2(800, chatText.preferredHeight+15);
		// A row is at least 200 high. Text 100 high gives max(200, 165) = 200, and text 300 high
		// gives 365.
		rootPrefferedHeight= Mathf.Max(200,chatText.preferredHeight + 15+50);
		textTime.text = _timeText;

		int chairId = (100 + (_profileId - TableNode.userChairId)) % 4;
		// A message from the seat shown as typing clears the typing label.
		if(_sender.writingUserId==chairId)
		{
			_sender.writingUserId=-1;
			_sender.whoisWritingText.text="";
		}

        userProfileImage.texture = Table.instance.players[chairId].profilePicture;
        if(chairId==0)
        {
			profileImageRoot.anchorMin=new Vector2(1,0.5f);
			profileImageRoot.anchorMax=new Vector2(1,0.5f);
			profileImageRoot.pivot=new Vector2(1,0.5f);
            
            textBgrRect.anchorMin = new Vector2(1, 0.5f);
            textBgrRect.anchorMax = new Vector2(1, 0.5f);
            textBgrRect.pivot = new Vector2(1, 0.5f);
            textBgrRect.anchoredPosition = new Vector2(-170, 0);
        }
	}
}
