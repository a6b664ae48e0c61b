/*
 * Lays the discarded cards out as a pile on the table's grave anchor, then, once the move
 * finishes, leaves only the top two cards active.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Grave : MonoBehaviour {

	public List<Card> grave;

	public void Organize() {
		for (int i = 0; i < grave.Count; i++) {
			// Each card sits 0.01 higher than the one before, so the last card in the list ends up
			// on top.
			grave[i].transform.DOMove (Table.instance.grave.position + new Vector3 (0, (i + 1) * 0.01f, 0), Table.instance.CARD_SPEED);
			grave[i].transform.DORotate (new Vector3 (0, 180, 0), Table.instance.CARD_SPEED);
		}
		StartCoroutine(HideGrave());
	}

	IEnumerator HideGrave() {
		yield return new WaitForSeconds (Table.instance.CARD_SPEED);
		// With five cards, indices 0 to 2 are hidden and 3 and 4 stay visible.
		for (int i = 0; i < grave.Count - 2; i++) {
			grave[i].gameObject.SetActive(false);
		}
		if (grave.Count > 1) {
			grave[grave.Count - 1].gameObject.SetActive(true);
			grave[grave.Count - 2].gameObject.SetActive(true);
		}
	}
}
