/*
 * Base for 2D geometry components, exposing a color property that subclasses implement.
 */
using UnityEngine;

public abstract class CGeo2D : MonoBehaviour {
	
	public abstract Color m_color{get;set;}

}
