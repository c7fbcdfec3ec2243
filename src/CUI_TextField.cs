using UnityEngine;

/// <summary>
/// A text entry field; text holds what the player typed.
/// </summary>
public class CUI_TextField : MonoBehaviour
{
	public string text;
}
