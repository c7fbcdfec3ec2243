/*
 * Marker component. The player jumps when its trigger touches an object that carries it.
 */
using UnityEngine;

public class Rabi_JumpLocation : MonoBehaviour {
}
