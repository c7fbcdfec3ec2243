/*
 * Shows a counter that eases toward the value last set through number, growing bitsSp while it
 * rises, shrinking it while it falls, and playing m_sfx every third frame until shown and target
 * match. Start shows the target at once without easing.
 */
using UnityEngine;

public class CBitCount : MonoBehaviour {

    [SerializeField]
    CNumberView numbers;

     [SerializeField]
    Transform bitsSp;

     public int number
     {
         set
         {
             numberBuff = value;
         }
     }

     private int numberBuff = 0;
     private float numberShow = 0;

	void Start () {
        numberShow = numberBuff;
        string s = ((int)numberShow).ToString();
        numbers.number = s;
        if (setLocation)
        {
            // Offsets the digits 14.5 units per character, so "123" sits at x 43.5.
            numbers.transform.localPosition = new Vector3(14.5f * s.Length, 0, -100);
        }
	}
     public AudioClip m_sfx;
     public bool setLocation = true;
	void Update () {
        if (numberBuff != (int)numberShow)
        {
            // Truncation holds an eased value just below the target at the lower integer, so a
            // rising gap of exactly one is closed here at once.
            if (numberBuff - (int)numberShow == 1)
                numberShow = numberBuff;
          
            if (numberBuff > (int)numberShow)
            {
                bitsSp.localScale = Vector3.Lerp(bitsSp.localScale, new Vector3(1.8f, 1.8f, 1.8f), 5f * Time.deltaTime);
            }
            else if (numberBuff < (int)numberShow)
            {
                bitsSp.localScale = Vector3.Lerp(bitsSp.localScale, new Vector3(0.6f, 0.6f, 0.6f), 5f * Time.deltaTime);
            }
            
            
            numberShow = Mathf.Lerp(numberShow, numberBuff, 5f * Time.deltaTime);
            string s = ((int)numberShow).ToString();
            numbers.number = s;
            if (setLocation)
            {
                numbers.transform.localPosition = new Vector3(14.5f * s.Length, 0, -100);
            }
            if (Time.frameCount % 3 == 0)
            {
                CSFX_Mgr.Play(m_sfx, 1);
            }
        }
        else if (!Mathf.Approximately(bitsSp.localScale.x,1f))
        {
            // After the count settles, the scale eases back to 1 at the faster rate of 8.
            bitsSp.localScale = Vector3.Lerp(bitsSp.localScale, new Vector3(1, 1, 1), 8f * Time.deltaTime);
        }
        
	}
}
