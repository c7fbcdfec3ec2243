/*
 * One song entry inside a song pack. anim(t) lerps its position, scale and cover tint from the F
 * values to the T values. Above t 0.8 it also shows and fades in its button, fades the frame to
 * 0.6 alpha and moves the name down 180 units. startPlayEffect turns on a playing effect: Update
 * then pulses the button alpha and drives the frame's alpha and scale from the loudness of the
 * crossfade's main audio source. Calling anim stops that effect.
 */
using UnityEngine;

public class CShop_Song_Pack_SubSong : MonoBehaviour {
	public Vector3 positionF;
	public Vector3 positionT;
	public Vector3 scaleF;
	public Vector3 scaleT;
	public Color colorF;
	public Color colorT;
	public string loadCoverID;
	public Sprite smallCover;
	public SpriteRenderer cover;
	public CUI_Button btn;
	public AudioClip preview;
	Transform tran;
	
	public SpriteRenderer nameSp;
	public SpriteRenderer frame;
	// Use this for initialization
	void Start () {
		
		tran = transform;
		btn.gameObject.SetActive(false);
		
		startplay = false;
		
	}
	
	
	// Update is called once per frame
	void Update () {
		if(startplay)
		{
			// Mathf.Abs(Time.time%1-0.5) ranges from 0 to 0.5, so the button alpha swings between
			// 0.75 and 1.0 once per second.
			btn.sp.color = new Color(1,1,1,Mathf.Abs(Time.time%1-0.5f)*0.5f+0.75f);
			if(soundfade!=null)
			{
				AudioSource source = soundfade.audioMain.m_audioSource;
				// Reads the latest 1024 output samples of channel 0 and sums the squares of every
				// fourth sample.
				float[] samples = source.GetOutputData(1024, 0);
				float sum = 0;
				for (int i=0; i<samples.Length; i+=4) {
					sum += samples[i] * samples[i];
				}
				
				sum = Mathf.Sqrt(sum / samples.Length*4);
				frame.color =new Color(1,1,1,sum*0.7f+0.5f);
				// Vector3.Lerp clamps sum to the range 0–1, so the frame scale stays between 2.5
				// and 2.6.
				frame.transform.localScale = Vector3.Lerp(new Vector3(2.5f,2.5f,2.5f), new Vector3(2.6f,2.6f,2.6f), sum); 
			}
		}
	}
	
	bool startplay = false;
	CSoundCrossFade soundfade=null;
	public void startPlayEffect(bool start, CSoundCrossFade fade)
	{
		startplay = start;
		soundfade = fade;
		if(!start)
		{
			// Stopping the effect puts the button and frame back to their resting colour and
			// scale.
			btn.sp.color = Color.white;
			frame.color = new Color(1,1,1,0.6f);
			frame.transform.localScale = new Vector3(2.5f,2.5f,2.5f);
		}
	}
	
	public void anim(float t)
	{
		startplay = false;
		tran.localPosition = Vector3.Lerp(positionF, positionT, t );
		tran.localScale = Vector3.Lerp(scaleF, scaleT, t );
		cover.color = Color.Lerp(colorF, colorT, t );
		
		
		if(t>0.8)
		{
			btn.gameObject.SetActive(true);
			// t×5-4 maps t from 0.8–1 onto 0–1; for example, t 0.9 gives 0.5.
			btn.sp.color = Color.Lerp(new Color(1,1,1,0), Color.white, (t* 5 -4) );
			frame.color = Color.Lerp(Color.white,new Color(1,1,1,0.6f), (t* 5 -4) );
			nameSp.transform.localPosition = Vector3.Lerp(new Vector3(960, -500, 5), new Vector3(960, -680, 5), (t* 5 -4) );
		}
		else
		{
			
			
			
			// Below 0.8, every detail element is held at its start value.
			btn.gameObject.SetActive(false);
			btn.sp.color = Color.Lerp(new Color(1,1,1,0), Color.white, 0 );
			frame.color = Color.Lerp(Color.white,new Color(1,1,1,0.6f), 0 );
			nameSp.transform.localPosition = Vector3.Lerp(new Vector3(960, -500, 5), new Vector3(960, -680, 5), 0 );
		}
	}
	
}
