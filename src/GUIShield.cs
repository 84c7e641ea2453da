/*
 * Empty abstract base marking the screens GUIController switches through GetComponents.
 */
using UnityEngine;

public abstract class GUIShield : MonoBehaviour {
}
