/*
 * Copies colorTo onto every non-null Image in Followers, or only its alpha when AlphaOnly is set.
 * It writes only on frames where colorTo differs from the last color applied, and runs in edit
 * mode too.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class CImageColorAssignation : MonoBehaviour {
	public Image[] Followers ;
	public bool AlphaOnly ;
	public Color colorTo = new Color(1,1,1,1);
	/// <summary>
	/// Starts with zero alpha so the default opaque white differs and is applied on the first
	/// Update. Changing only AlphaOnly or Followers does not reapply.
	/// </summary>
	private Color color = new Color(1,1,1,0);


    void Update()
    {
        if (color != colorTo)
        {

            color = colorTo;

            if (AlphaOnly)
            {
                for (int i = 0; i < Followers.Length; i++)
                {
                    if (Followers[i] != null)
                    {
                        Color c = Followers[i].color;
                        c.a = color.a;
                        Followers[i].color = c;
                    }
                }
            }
            else
            {
                for (int i = 0; i < Followers.Length; i++)
                {
                    if (Followers[i] != null)
                    {
                        Followers[i].color = color;
                    }
                }
            }
        }
    }
}
