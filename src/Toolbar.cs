/*
 * Fills the top toolbar and the profile menu from Common's static user fields, and slides the
 * toolbar in or out with DOTween. setup returns the toolbar so callers can chain it, as in
 * setup().show(true) after login.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Toolbar : MonoBehaviour 
{
	public  static Toolbar instance;
    public RawImage userProfileImage;
    public Text username;
    public Text xp;
    public Text rank;
    public Text rankName;
    public Text chips;
    float tweenDuration = 0.4f;

    void Awake()
    {
        instance = this;
    }
	
    public Toolbar setup()
    {
        username.text = Common.username;
        xp.text = Common.addSeperator(Common.xp);
        rank.text = Common.rank + "";
        chips.text = Common.addSeperator(Common.chips);

        // A Facebook picture wins. Without one, Common.avatar must be a valid index into
        // MenuPrefabs.avatars.
        if (Common.fbProfileImage == null)
        {
			userProfileImage.texture = MenuPrefabs.instance.avatars[Common.avatar];
        }
        else
        {
            userProfileImage.texture = Common.fbProfileImage;
        }

        rankName.text = Common.convertRankNoToName(Common.rank);

        //Profile menu
        ProfileMenu.instance.xp.text = Common.addSeperator(Common.xp);
        ProfileMenu.instance.rank.text = Common.rank + "";
        ProfileMenu.instance.rankName.text = Common.convertRankNoToName(Common.rank);
        
		// A negative chip count opens the warning dialog on every setup call.
		if(Common.chips<0)
		{
			MessageDialog.instance ().setTexts (Lang.getText ("YOU_CHIP_IS_UNDER_ZERO"), Lang.getText ("OK"), string.Empty);
		}

        return this;

    }

    public void show(bool _state)
    {
        if (_state)
        {
            GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), tweenDuration);
        }
        else
        {
            // Hiding moves the anchored position 70 units up, and showing tweens it back to (0,0).
            GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 70), tweenDuration);
        }
    }

    public void onProfileMenuClick()
    {
        ProfileMenu.instance.show(true);
    }
}
