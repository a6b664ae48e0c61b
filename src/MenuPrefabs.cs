/*
 * Scene-wide registry of popup prefabs and avatar textures, reached through a static instance set
 * in Awake. Every popup's instance() depends on this object having woken first. Awake also keeps
 * the screen from sleeping.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuPrefabs : MonoBehaviour {
    public static MenuPrefabs instance;
    public GameObject messageDialogPrefab;
    public GameObject profileDialogPrefab;
    public GameObject tooltipDialogPrefab;
    public GameObject activityIndicatorPrefab;
    public GameObject selectRivalMenuPrefab;
    public GameObject settingsInGamePrefab;
    public GameObject avatarMenuPrefab;
    public GameObject howToPlayPrefab;
    public GameObject chipStorePrefab;

    public Texture2D[] avatars;

    private GameObject foreground;

    void Awake()
    {
        instance = this;

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    public GameObject getForegroud()
    {
        if (foreground == null)
        {
            // The object named "FGR" is looked up once and then cached; while it is missing, Find
            // returns null and the lookup is retried on the next call.
            foreground = GameObject.Find("FGR");
        }
        return foreground;
    }
}
