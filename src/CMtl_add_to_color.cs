/*
 * Writes color to _TintColor on the renderer's shared material whenever it changes, also in edit
 * mode, so every object using that material changes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CMtl_add_to_color : MonoBehaviour {

	public MeshRenderer rend;
	public Color color;
	private Color colorLast;
    
    void Start()
    {
        // The differing values make the first Update always write.
        color = Color.black;
        colorLast = Color.white;
    }

	// Update is called once per frame
	void Update () {

		if(color != colorLast )
		{
			rend.sharedMaterial.SetColor("_TintColor",color);
			colorLast = color;
		}

	}
}
