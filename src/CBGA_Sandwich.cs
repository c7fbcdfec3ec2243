/*
 * Animates an array of bar transforms from the audio spectrum, either stretching their Y scale or
 * moving their Y position, and fades each bar's sprite with the same value. While the source
 * plays, each frame reads 1024 Hanning-windowed bins and splits them into equal slices, one per
 * bar. Each bar then eases toward its target with a lerp.
 */
using UnityEngine;

public class CBGA_Sandwich : MonoBehaviour {

    public enum AnimationMode
    {
        YScale,YPosition,
    }

    public AnimationMode animationMode;

    public AudioSource audioSource;
    public Transform[] bars;

    float[] dataArray;

    [Range(.01f,10000000f)]
    public float amplitude = 1000;
    [Range(.01f, 10f)]
    public float power = 2;
    [Range(.01f, 100f)]
    public float followSpeed = 10f;

	// Use this for initialization
	void Start () {
        dataArray = new float[1024];
	}
	
	// Update is called once per frame
	void Update () {
	    if(audioSource.isPlaying)
        {
            audioSource.GetSpectrumData(dataArray, 0, FFTWindow.Hanning);
            for(int i = 0; i < bars.Length; i++)
            {
                float average = 0;
                // With 8 bars each slice is 128 bins, so bar 1 sums bins 128 to 255 and divides by
                // 128.
                for(int j = 1024 * i / bars.Length; 
                        j< 1024 * (i+ 1) / bars.Length;
                        j++)
                {
                    average += dataArray[j];
                }
                average /= (1024 / bars.Length);
                // The target is amplitude * average^power * i. With followSpeed 10 at 60 fps, the
                // lerp factor is about 0.17, so a bar closes about a sixth of the gap each frame.
                average = Mathf.Sqrt(average);
                // Scaling by i keeps bar 0 always at zero. The lerp starts from the current Y
                // scale, or in position mode from the current Y position.
                average = Mathf.Lerp(animationMode == AnimationMode.YPosition ? bars[i].localPosition.y : bars[i].localScale.y, amplitude * Mathf.Pow(average, power) * i, followSpeed * Time.deltaTime);
                switch(animationMode)
                {
                    case AnimationMode.YScale :
                        bars[i].localScale = new Vector3(1, average, 1);
                        break;
                    case AnimationMode.YPosition:
                        bars[i].localPosition = new Vector3(bars[i].localPosition.x, average , bars[i].localPosition.z);
                        break;
                }

                // Alpha is the eased value itself, so a bar at 0.5 is half transparent. Each bar
                // needs a SpriteRenderer.
                bars[i].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, average / 1);
            }
        }
	}
}
