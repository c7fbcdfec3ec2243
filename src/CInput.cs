/*
 * Static wrapper that returns the current touches from Unity's Input.
 */
using UnityEngine;


public class CInput{
	
	public static Touch[] getTouches(){
		return UnityEngine.Input.touches;
	}
}
