/*
 * Marker component. An enemy reverses direction when it touches a trigger on an object that
 * carries it.
 */
using UnityEngine;

public class Rabi_EnemyTurnAroundLocator : MonoBehaviour {
}
