/*
 * One cell in the rival/friend grid, filled in by SelectRivalMenu. Clicking it either reports the
 * user as the selected rival or opens that user's profile, depending on the menu mode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RivalItem : MonoBehaviour
{
    public int userId;
    public Text username;
    public Text rank;
    public Text xp;
    public int avatar;

    public RawImage userImage;

    private string m_fbid;
    public string oneSignalId = string.Empty;

    /// <summary>
    /// Setting a non-empty ID starts loading the matching Facebook profile picture. When the ID is
    /// empty, SelectRivalMenu shows the numbered avatar instead.
    /// </summary>
    public string fbid
    {
        get { return m_fbid; }
        set
        {
            m_fbid = value;
            if (m_fbid != string.Empty)
                StartCoroutine(getProfilePic(m_fbid));
        }
    }

    /// <summary>
    /// Downloads the 256x256 square picture from the Facebook Graph API and waits for it. It then
    /// copies the picture into a new texture and shows the image, which SelectRivalMenu hides while
    /// the picture loads.
    /// </summary>
    private IEnumerator getProfilePic(string _fbid)
    {
        WWW url = new WWW("https://graph.facebook.com/" + _fbid + "/picture?type=square&height=256&width=256");
        Texture2D profileTexture = new Texture2D(256, 256, TextureFormat.DXT5, false);

        yield return url;
        url.LoadImageIntoTexture(profileTexture);
        url.Dispose();

        userImage.texture = profileTexture;
        userImage.gameObject.SetActive(true);
    }

    public void onSelectClicked()
    {
        if (SelectRivalMenu.isRivalMenu)
        {
            JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
            // The result key userSelected lets the selection listener tell this pick apart from
            // the menu's other results. Rank and xp are sent as their displayed text.
            json.AddField("result", "userSelected");
            json.AddField("id", userId);
            json.AddField("name", username.text);
            json.AddField("rank", rank.text);
            json.AddField("xp", xp.text);
            json.AddField("fbid", m_fbid);
            json.AddField("avatar", avatar);
            json.AddField("oneSignalId", oneSignalId);

            SelectRivalMenu.instance().onRivalItemClick(json);
        }
        else
        {
            ProfileDialog.instance().initWithUserId(userId);
        }
    }
}
