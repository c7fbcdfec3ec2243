/*
 * Separates a mouse press on this object's collider into a click or a hold. OnMouseDown records
 * the start time and pointer position. While the button is pressed, Update fires onHoldStart once
 * and then onHolding and onHoldEvent every frame after maxAllowedTimeForClick has passed.
 * OnMouseUp ends any hold, and fires a click only if the press was short, the pointer never left
 * the collider, and it moved little.
 */
using UnityEngine;

public abstract class C4_ClickHoldEvent : MonoBehaviour
{
	
	private bool isPressing;
	
	private bool isHolding;
	
	private float startPressTime;
	
	private bool stillInsideCoillder;
	
	private Vector3 startPressPosition;
	
	public float maxAllowedTimeForClick = 0.2f;
	
	private float totalHoldTime = -1;
	
	public event System.Action onClickEvent;
	public event System.Action onHoldEvent;
	
	protected abstract void onClick();
	/// <summary>
	/// Call EVERY FRAME when hold is established.
	/// </summary>
	protected abstract void onHolding();
	
	protected virtual void onHoldStart() {}
	protected virtual void onHoldEnd() {}

	protected virtual void onUnityMouseDown() {}
	protected virtual void onUnityMouseUp() {}
	void OnMouseDown()
	{
		startPressTime = Time.time;
		isPressing = true;
		stillInsideCoillder = true;
		startPressPosition = Input.mousePosition;
		onUnityMouseDown();
	}
	
	void OnMouseUp()
	{
		
		Vector3 distanceVector = (Input.mousePosition - startPressPosition);
		// Squared length is compared with 100, so a release less than 10 pixels from the press
		// point counts as not moved.
		bool mousePosNotTooFar = distanceVector.sqrMagnitude < 10 * 10;
		
		isPressing = false;
		if (isHolding)
		{
			isHolding = false;
			onHoldEnd();
		}
		// totalHoldTime is the value from the last Update, so a 0.15 s press passes the 0.2 s
		// default.
		if (totalHoldTime <= maxAllowedTimeForClick
		    && stillInsideCoillder 
		    && mousePosNotTooFar)
		{
			onClick();
			if (onClickEvent != null)
				onClickEvent();
		}
		onUnityMouseUp();
	}
	
	void OnMouseExit()
	{
		stillInsideCoillder = false;
	}
	
	void Update()
	{
		totalHoldTime = Time.time - startPressTime;
		if (!isPressing)
			return;
		if (totalHoldTime > maxAllowedTimeForClick) // total Hold Start!
		{
			if (!isHolding)
			{
				onHoldStart();
				isHolding = true;
			}
			onHolding();
			if (onHoldEvent != null)
				onHoldEvent();
		}
	}
}
