// Stand-in for YetiSystemInfo, the device-info helper the game calls for its device id (the
// guest account key sent as "device_id" in every login). The id is environment variable
// DEVICE_ID when set; otherwise one generated on first use and kept in PlayerPrefs, so it stays
// the same between runs that share a PlayerPrefs file.
using System;
using UnityEngine;

public static class YetiSystemInfo
{
    const string Key = "deviceUniqueIdentifier";

    public static string getDeviceUniqueIdentifier()
    {
        string fromEnvironment = Environment.GetEnvironmentVariable("DEVICE_ID");
        if (!string.IsNullOrWhiteSpace(fromEnvironment))
        {
            return fromEnvironment.Trim();
        }
        if (!PlayerPrefs.HasKey(Key) || PlayerPrefs.GetString(Key) == string.Empty)
        {
            PlayerPrefs.SetString(Key, Guid.NewGuid().ToString("N"));
            PlayerPrefs.Save();
        }
        return PlayerPrefs.GetString(Key);
    }
}
