/*
 * Empty MonoBehaviour subclass that the controller classes derive from.
 */
using UnityEngine;

public class BaseObject : MonoBehaviour
{
}
