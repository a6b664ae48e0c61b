/*
 * Publishes the last awakened UserListener through a static instance field.
 */
using UnityEngine;

public class UserListener : MonoBehaviour {

    public static UserListener instance;

    void Awake() {
        instance = this;
    }

}
