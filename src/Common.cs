/*
 * Static values shared across scenes: connection and login flags, the user's profile numbers,
 * layout positions, server addresses and app settings. It also has helpers that format numbers
 * with dot separators, map XP to a rank number and a rank number to a rank title, and decide from
 * screen size whether the device is a tablet.
 */
using System;
using UnityEngine;

public class Common {
	public static bool tryToConnectOnStartup = true;
	public static bool onlineGame = false;
	public static bool userLoggedIn = false;
	public static bool hasSocketError = false;
    /// <summary>
    /// Starts as the text "null", not a null reference.
    /// </summary>
    public static string userToken = "null";
    public static string fbUserId = string.Empty;
	public static string oneSignalId = string.Empty;
	public static string username = string.Empty;
	public static int avatar = 1;
    public static int xp = 0;
    public static int chips = 0;
	public static int rank = 0;

	public static float leftPlayerPos;
	public static float rightPlayerPos;
	public static float leftPerPos;
	public static float rightPerPos;
    public static int requiredVersion = 2;

    public static string siteRoot = "http://www.gameserver.example/yanik/";
    public static string nodeJsUrl = "wss://www.gameserver.example:5020/socket.io/?EIO=3&transport=websocket";
	public static JSONObject appSettings = new JSONObject(JSONObject.Type.OBJECT);

	public static Texture2D fbProfileImage;
	
	/// <summary>
	/// Groups digits in threes with dots, working on the absolute value and adding the minus sign
	/// back at the end. Example: 1234567 has length 7, giving 7 / 3 = 2 separators. These are
	/// inserted at 7 - 3 = 4 ("1234.567") and then at 8 - 6 - 1 = 1 ("1.234.567"). A length that is
	/// a multiple of 3 needs one fewer separator: 123456 becomes "123.456".
	/// </summary>
	public static string addSeperator(int _value) {
		string seperatorText = "" + _value;

        if (_value < 0)
        {
            seperatorText = "" + (-1 * _value);
        }

		int itemCount = Mathf.FloorToInt(seperatorText.Length / 3);
		if (seperatorText.Length % 3 == 0) {
			itemCount--;
		}

		for (int i = 0; i < itemCount; i++) {
			seperatorText = seperatorText.Insert(seperatorText.Length - (3 * (1 + i)) - i, ".");
		}

        if (_value < 0)
        {
            seperatorText = "-" + seperatorText;
        }

		return seperatorText;
	}
	
	/// <summary>
	/// Ranks 1–4 are BEGINNER, 5–9 JUNIOR, 10–14 SENIOR and 15 or more MASTER.
	/// </summary>
	public static string convertRankNoToName(int _rankNo) {
		if (_rankNo > 14) {
			return Lang.getText("MASTER");
		} else if (_rankNo > 9) {
			return Lang.getText("SENIOR");
		} else if (_rankNo > 4) {
			return Lang.getText("JUNIOR");
		} else {
			return Lang.getText("BEGINNER");
		}
		
	}
	
	/// <summary>
	/// Each threshold is exclusive, so 100 XP is rank 1 and 101 XP is rank 2. Above 5,000,000 one
	/// rank is added per full million: 7,500,000 → 15 + 2 = 17.
	/// </summary>
	public static int convertXpToRank(int _xp) {
		if (_xp > 5000000) {
			return 15 + Mathf.FloorToInt((_xp - 5000000) / 1000000f);
		} else if (_xp > 2000000) {
			return 15;
		} else if (_xp > 1000000) {
			return 14;
		} else if (_xp > 500000) {
			return 13;
		} else if (_xp > 250000) {
			return 12;
		} else if (_xp > 100000) {
			return 11;
		} else if (_xp > 50000) {
			return 10;
		} else if (_xp > 20000) {
			return 9;
		} else if (_xp > 10000) {
			return 8;
		} else if (_xp > 5000) {
			return 7;
		} else if (_xp > 2500) {
			return 6;
		} else if (_xp > 1000) {
			return 5;
		} else if (_xp > 500) {
			return 4;
		} else if (_xp > 250) {
			return 3;
		} else if (_xp > 100) {
			return 2;
		} else {
			return 1;
		}
	}

    /// <summary>
    /// A screen diagonal over 6.5 inches counts as a tablet; a screen whose dpi is unknown (0) does not.
    /// </summary>
    public static bool isTablet() {
        float dpi = Screen.dpi;
        float w = Screen.width / dpi;
        float h = Screen.height / dpi;
        // Example: 1080 × 1920 pixels at 400 dpi is 2.7 × 4.8 inches, about 5.5 inches across, so
        // not a tablet.
        float d = Mathf.Sqrt(Mathf.Pow(w, 2) + Mathf.Pow(h, 2));
        Debug.Log("Getting device inches: " + d);
        if(dpi > 0 && d > 6.5f) {
            return true;
        } else {
            return false;
        }
    }
}
