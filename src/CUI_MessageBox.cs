using UnityEngine;

/// <summary>
/// A message box made by CUILayer. Its buttons call the box's callback, which dismisses the box.
/// </summary>
public class CUI_MessageBox : MonoBehaviour
{
	public enum MB_Type
	{
		OK,
		YES_NO,
		Y_AErr,
		AErr,
		YesNo = YES_NO
	}

	// The YES button and the OK button give the same action.
	public enum MB_ActionType
	{
		YES,
		NO,
		MB_YES = YES,
		YES_BTN = YES,
		YES_OK = YES,
		Yes = YES
	}

	public delegate void OnAction(CUI_MessageBox mb, MB_ActionType action);

	public void Dismiss()
	{
		Destroy(gameObject);
	}
}
