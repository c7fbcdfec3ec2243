/*
 * Builds message boxes in code: a new object holds the text and a CUI_MessageBox, and child button
 * objects with colliders pass each press to onAction along with the box and that button's action.
 * OK and AErr boxes get one centred OK button, and every other type gets YES on the left and NO on
 * the right.
 */
using UnityEngine;

/// <summary>
/// Makes message boxes: an object "MessageBox" with the text in a TextMesh and, by type, the
/// button objects "YES" and "NO", or "OK".
/// </summary>
public static class CUILayer
{
	public static CUI_MessageBox MessageBox(string text, CUI_MessageBox.MB_Type type, CUI_MessageBox.OnAction onAction, bool flag = false)
	{
		CUI_MessageBox mb = MessageBoxNoBtn(text);
		if (type == CUI_MessageBox.MB_Type.OK || type == CUI_MessageBox.MB_Type.AErr)
		{
			addButton(mb, "OK", 0f, CUI_MessageBox.MB_ActionType.YES, onAction);
		}
		else
		{
			addButton(mb, "YES", -100f, CUI_MessageBox.MB_ActionType.YES, onAction);
			addButton(mb, "NO", 100f, CUI_MessageBox.MB_ActionType.NO, onAction);
		}
		return mb;
	}

	public static CUI_MessageBox MessageBoxOK(string text)
	{
		// This callback dismisses the box when its only button is pressed.
		return MessageBox(text, CUI_MessageBox.MB_Type.OK, (mb, action) => mb.Dismiss());
	}

	public static CUI_MessageBox MessageBoxNoBtn(string text)
	{
		GameObject go = new GameObject("MessageBox");
		go.AddComponent<TextMesh>().text = text;
		return go.AddComponent<CUI_MessageBox>();
	}

	static void addButton(CUI_MessageBox mb, string name, float x, CUI_MessageBox.MB_ActionType action, CUI_MessageBox.OnAction onAction)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(mb.transform, false);
		go.transform.localPosition = new Vector3(x, -100f, 0f);
		go.AddComponent<BoxCollider2D>();
		CUI_Button btn = go.AddComponent<CUI_Button>();
		btn.sp = go.AddComponent<SpriteRenderer>();
		// The box stays open until onAction dismisses it.
		btn.onPressedEvent += delegate()
		{
			onAction(mb, action);
		};
	}
}
