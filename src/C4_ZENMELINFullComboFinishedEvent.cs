/*
 * Lets other code subscribe to OnFullComboFinished; OnFinished invokes it and does nothing when
 * nobody has subscribed.
 */
using System;
using UnityEngine;

public class C4_ZENMELINFullComboFinishedEvent : MonoBehaviour
{
	public Action OnFullComboFinished;

    public void OnFinished()
    {
        if(OnFullComboFinished!=null)
        {
            OnFullComboFinished();
        }
    }
} 
