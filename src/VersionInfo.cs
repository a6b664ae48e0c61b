/*
 * Writes a fixed version label into the assigned UI text on start.
 */
using UnityEngine;

public class VersionInfo : MonoBehaviour {

    public UnityEngine.UI.Text versionText;

    void Start() {
        versionText.text = "version 1.0 stable";
    }
}
