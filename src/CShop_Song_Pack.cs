/*
 * Empty behaviour component that declares no members.
 */
using UnityEngine;

public class CShop_Song_Pack : MonoBehaviour {

}
