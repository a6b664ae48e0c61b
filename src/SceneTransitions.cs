/*
 * Kills every running DOTween tween without completing it, then loads the named scene.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class SceneTransitions {
    public static void LoadScene(string _sceneName)
    {	
		DOTween.KillAll(false);
		SceneManager.LoadScene(_sceneName);
	}
}
