/*
 * Drives a material property from a transform's local Z scale every frame. Awake gives each entry
 * its own material copy and caches the property ID. Update reads Z, optionally clamps it to 0–1,
 * hides the renderer when Z is near zero, and writes the value as a float, as alpha only, or as
 * scaled white.
 */
using UnityEngine;

public class C4_ConvertScaleZToShaderFloat : MonoBehaviour {

	[System.Serializable]
	public class AnimSet{
		public string 		shaderPropertyName;

		public Renderer meshRenderer; 	//the renderer to control
		public Transform controlBy; 	//the transform to detect localScale value
		public bool disableRendererIfZeroValue;

		public bool				ClampZ_Inside01 = true;
		public ConvertTo 		convertTo = ConvertTo.Float;

		internal Material materialToAnim;
		/// <summary>
		/// Cached ID so Update does not look the name up every frame.
		/// </summary>
		internal int shaderPropertyID;
	};
	public enum ConvertTo{
		Float = 0,
		ColorA_Only = 1,
		FullColorRGBA = 2
	};
	public AnimSet[] 		animSetList;

	void Awake () {
		for(int i=0 ; i<animSetList.Length ; i++)
		{
			animSetList[i].materialToAnim = animSetList[i].meshRenderer.material; //instantiate material, not render sharedMaterial
			animSetList[i].shaderPropertyID = Shader.PropertyToID(animSetList[i].shaderPropertyName);
		}
	}
	
	// Update is called once per frame
	void Update () {

		for(int i=0 ; i<animSetList.Length ; i++)
		{
			float z = animSetList[i].controlBy.localScale.z;

			//clamp to 0~1 range
			if(animSetList[i].ClampZ_Inside01)
				z = Mathf.Clamp01(z);

			//too small remove meshrenderer
			if(animSetList[i].disableRendererIfZeroValue && z <= 0.01f )
			{
				// Clamping happens first, so with clamping on, a negative scale also hides the
				// renderer. A hidden renderer's material is not written that frame.
				animSetList[i].meshRenderer.enabled = false;
				continue ;
			}
			else
			{
				animSetList[i].meshRenderer.enabled = true;
			}

			switch(animSetList[i].convertTo)
			{
				case ConvertTo.Float:
				animSetList[i].materialToAnim.SetFloat( animSetList[i].shaderPropertyID , z);
				break;

				case ConvertTo.ColorA_Only:
				// Keeps the existing RGB and replaces only alpha.
				Color c = animSetList[i].materialToAnim.GetColor(animSetList[i].shaderPropertyID);
				c.a = z;
				animSetList[i].materialToAnim.SetColor(animSetList[i].shaderPropertyID , c);
				break;

				case ConvertTo.FullColorRGBA:
				// Scales every channel, alpha included: z of 0.5 gives (0.5, 0.5, 0.5, 0.5).
				animSetList[i].materialToAnim.SetColor( animSetList[i].shaderPropertyID , (Color.white*z));
				break;
			}
			

		}
	}
}
