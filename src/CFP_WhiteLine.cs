/*
 * Lets other code tint the line by passing a color to its assigned sprite renderer.
 */
using UnityEngine;

public class CFP_WhiteLine : MonoBehaviour {

    public SpriteRenderer sp;

     public void SetColor(Color color)
     {
         sp.color = color ; 
     }
	 
}
