/*
 * Slides the bottom bar between two anchored heights with DOTween, and the flag set by showPanels
 * decides whether the settings and rankings buttons respond.
 */
using UnityEngine;
using DG.Tweening;

public class BottomBar : MonoBehaviour {

    public static BottomBar instance;

    private bool isButtonsActive = true;

	void Awake () {
        instance = this;
	}

    public void showPanels(bool _state) {
        isButtonsActive = _state;
        if (_state) {
            // Shown sits at y 540 and hidden at y 300, each over 0.5 seconds.
            GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 540), 0.5f).SetEase(Ease.OutBack);
        }
        else {
            GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 300), 0.5f).SetEase(Ease.InBack);
        }
    }

    public void onSettingsMenuClicked() {
        if (!isButtonsActive) return;
        MenuChanger.instance.change("SettingsMenu");
    }

    public void onRankingsMenuClicked() {
        // The login check comes before the active check, so a logged-out user sees the dialog even
        // while the bar is hidden.
        if (!Common.userLoggedIn) {
            MessageDialog.instance().setTexts(Lang.getText("YOU_NEED_TO_LOGIN_TO_SEE_RANKINGS"), Lang.getText("OK"), string.Empty);
            return;
        }
		if (!isButtonsActive) return;
		MenuChanger.instance.change("RankingsMenu");
    }

    public void onTutorialClicked() {
        // The tutorial opens whether or not the panels are active.
        HowToPlay.instance();
    }
}
