/*
 * Settings screen whose controls read and write PlayerPrefs directly: default entry fee, whether
 * the fee is asked per table, sound effects, language and game speed. It also has the table
 * background picker held in Bgr. Start copies the stored values into the controls, and each
 * handler saves its change at once, so there is no separate save step. A selected option is marked
 * green and an unselected one black, except the language buttons, which mark the selected one
 * white.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class SettingsMenu : MenuBase
{
    public Text defaultEntryFeeText;
    public Text soundEffectsText;
    public Slider gameSpeedSlider;
    public Text askEntryFeeForEachTableText;
    public Text entryFeeDeterminedText;
    public Text[] langButtonsTexts;

    public override void initListeners()
    {
        BottomBar.instance.showPanels(false);
    }

    void Start()
    {
        defaultEntryFeeText.text = PlayerPrefs.GetInt("defaultEntryFee") + string.Empty;

        // A stored 0 highlights the fixed-fee option; GetInt also returns 0 when the key was never
        // set. Any other value highlights asking per table.
        if (PlayerPrefs.GetInt("askEntryFeeForEachTable") == 0)
        {
            askEntryFeeForEachTableText.color = new Color(0f, 0f, 0f, 1f);
            entryFeeDeterminedText.color = new Color(0.64f, 0.76f, 0.13f, 1f);
        }
        else
        {
            askEntryFeeForEachTableText.color = new Color(0.64f, 0.76f, 0.13f, 1f);
            entryFeeDeterminedText.color = new Color(0f, 0f, 0f, 1f);
        }

        if (PlayerPrefs.GetInt("soundEffects") == 1)
        {
            soundEffectsText.text = "ON";
            soundEffectsText.color = new Color(0.64f, 0.76f, 0.13f, 1f);
        }
        else
        {
            soundEffectsText.text = "OFF";
            soundEffectsText.color = new Color(0f, 0f, 0f, 1f);
        }

        // Any language other than tr, including none stored yet, falls back to English. Element 0
        // of langButtonsTexts is English and element 1 is Turkish.
        if (PlayerPrefs.GetString("selectedLanguage") == "tr")
        {
            langButtonsTexts[1].color = new Color(1f, 1f, 1f, 1f);
            langButtonsTexts[0].color = new Color(0f, 0f, 0f, 1f);
            Lang.suffix = "tr";
        }
        else
        {
            langButtonsTexts[0].color = new Color(1f, 1f, 1f, 1f);
            langButtonsTexts[1].color = new Color(0f, 0f, 0f, 1f);
            Lang.suffix = "en";
        }

        gameSpeedSlider.value = PlayerPrefs.GetFloat("gameSpeed");
    }

    public void onEnglishClicked()
    {
        langButtonsTexts[0].color = new Color(1f, 1f, 1f, 1f);
        langButtonsTexts[1].color = new Color(0f, 0f, 0f, 1f);

        PlayerPrefs.SetString("selectedLanguage", "en");

        Lang.suffix = "en";
        // Setting the suffix alone doesn't change the visible text, so the menu's own hierarchy is
        // localized again right away.
        Lang.executeHierarchy(transform);
    }

    public void onTurkishClicked()
    {
        langButtonsTexts[1].color = new Color(1f, 1f, 1f, 1f);
        langButtonsTexts[0].color = new Color(0f, 0f, 0f, 1f);

        PlayerPrefs.SetString("selectedLanguage", "tr");

        Lang.suffix = "tr";
        Lang.executeHierarchy(transform);
    }

    public void onClothChangeLeftClicked()
    {
        // Background ids wrap around the range 0 to 4: stepping left from 0 gives 4, and stepping
        // right from 4 gives 0.
        if (Bgr.bgrId > 0)
        {
            Bgr.bgrId--;
        }
        else
        {
            Bgr.bgrId = 4;
        }

        Bgr.setBgrTexture(Bgr.bgrId);
    }

    public void onClothChangeRightClicked()
    {
        if (Bgr.bgrId < 4)
        {
            Bgr.bgrId++;
        }
        else
        {
            Bgr.bgrId = 0;
        }

        Bgr.setBgrTexture(Bgr.bgrId);
    }

    public void onEntryFeeDec()
    {
        // Lowers the fee in steps of 50, but not below 50: 100 becomes 50, and 50 stays 50.
        int value = PlayerPrefs.GetInt("defaultEntryFee");

        if (value > 50)
        {
            value -= 50;
        }

        PlayerPrefs.SetInt("defaultEntryFee", value);
        defaultEntryFeeText.text = value + string.Empty;
    }

    public void onEntryFeeInc()
    {
        // Raises the fee in steps of 50, up to 1000: 950 becomes 1000, 1000 stays, and an unset
        // value (0) becomes 50.
        int value = PlayerPrefs.GetInt("defaultEntryFee");

        if (value < 1000)
        {
            value += 50;
        }

        PlayerPrefs.SetInt("defaultEntryFee", value);
        defaultEntryFeeText.text = value + string.Empty;
    }

    /// <summary>
    /// Receives 0 or a non-zero value from the two option buttons and colours them by the same rule
    /// Start uses.
    /// </summary>
    public void onAskEntryFeeForEachTableClicked(int _value)
    {
        PlayerPrefs.SetInt("askEntryFeeForEachTable", _value);

        if (_value == 0)
        {
            askEntryFeeForEachTableText.color = new Color(0f, 0f, 0f, 1f);
            entryFeeDeterminedText.color = new Color(0.64f, 0.76f, 0.13f, 1f);
        }
        else
        {
            askEntryFeeForEachTableText.color = new Color(0.64f, 0.76f, 0.13f, 1f);
            entryFeeDeterminedText.color = new Color(0f, 0f, 0f, 1f);
        }
    }

    public void onSoundEffectsClicked()
    {
        // The current state is read from the label text rather than PlayerPrefs, so the toggle
        // works from the label that Start set.
        if (soundEffectsText.text == "ON")
        {
            soundEffectsText.text = "OFF";
            PlayerPrefs.SetInt("soundEffects", 0);
            soundEffectsText.color = new Color(0f, 0f, 0f, 1f);
        }
        else
        {
            soundEffectsText.text = "ON";
            PlayerPrefs.SetInt("soundEffects", 1);
            soundEffectsText.color = new Color(0.64f, 0.76f, 0.13f, 1f);
        }
    }

    public void onGameSpeedChanged(float value)
    {
        // Written on every slider change, so dragging saves each value along the way.
        PlayerPrefs.SetFloat("gameSpeed", value);
    }

    public void onBackClicked()
    {
        BottomBar.instance.showPanels(true);
        MenuChanger.instance.backToLastMenu();
    }
}
