using UnityEngine;

public class CGBA_forgetMeNot : MonoBehaviour
{
    public Renderer lightRen;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (CSingleton<CMapPlayer>.Instance.m_isPlaying)
        {
            float barTime = (float)CSingleton<CMapPlayer>.Instance.barTime;
            // This is a triangle wave over two bars, running 1 to 0 to 1, and it maps to alpha
            // between 0.1 and 0.3.
            float alpha = Mathf.Abs((barTime) % 2 - 1);
            alpha = 0.2f * alpha + 0.1f;
            // Reading .material clones the material for this renderer on first use.
            lightRen.material.SetColor("_TintColor", new Color(0.5f,0.5f,0.5f,alpha));
        }
	}
}
