/*
 * Empty component with no behavior; adding it does nothing.
 */
using UnityEngine;

public class RicochetDrawer : MonoBehaviour
{
}
