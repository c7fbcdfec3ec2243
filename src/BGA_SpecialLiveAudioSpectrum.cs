/*
 * Builds a width-by-height grid of quads under audioSpecturmRoot and lights them each frame as a
 * mirrored bar graph of the map audio's spectrum. Start creates each quad with the shared mesh and
 * material. It then takes the AudioSource from the CMapPlayer singleton, replacing any inspector
 * value. Update samples 1024 Hanning-windowed bins and averages one contiguous slice per column.
 * It then switches that column's quads on outward from the centre rows.
 */
using UnityEngine;

public class BGA_SpecialLiveAudioSpectrum : MonoBehaviour {
    public Transform audioSpecturmRoot;
    public Mesh audioSpectrumMesh;

    public AudioSource audioSource;

    public Material spectrumRenderMat;
    float[] spectrumData = new float[1024];

    GameObject[,] quads2D;
    public int width = 23, height = 16;

    public bool shouldUpdate = true;

    public float thersoldMul = 200;

    void Start()
    {
        quads2D = new GameObject[width, height];
        for(int x = 0; x < width; x++)
        {
            for(int y = 0; y < height; y++)
            {
                GameObject quadObject = new GameObject("AudioSpectrum");
                quadObject.layer = gameObject.layer;
                quadObject.transform.parent = audioSpecturmRoot;

                // Integer halving centres the grid. With width 23, x - 11 runs from -11 to 11,
                // giving X from -3.3 to 3.3. With height 16, Y runs from -1.2 to 1.05.
                quadObject.transform.localPosition = new Vector3((x - width / 2) * .30f, (y - height / 2) * .15f, 10f);
                quadObject.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                quadObject.transform.localScale = new Vector3(.25f, .12f);

                MeshRenderer meshRenderer = quadObject.AddComponent<MeshRenderer>();
                meshRenderer.sharedMaterial = spectrumRenderMat;

                MeshFilter meshFilter = quadObject.AddComponent<MeshFilter>();

                meshFilter.sharedMesh = audioSpectrumMesh;

                quads2D[x, y] = quadObject;
            }
        }

        audioSource = CSingleton<CMapPlayer>.Instance.GetComponent<AudioSource>();
    }
    void Update()
    {
        if (shouldUpdate)
        {
            audioSource.GetSpectrumData(spectrumData, 0, FFTWindow.Hanning);
            for (int i = 0; i < width; i++)
            {
                float average = 0;
                // With 1024 bins and width 23, column 0 covers bins 0 to 43 and column 1 covers
                // bins 44 to 88. The divisor below is always 1024 / 23 = 44.
                int spectrumStart = spectrumData.Length * i / width;
                int spectrumEnd = spectrumData.Length * (i + 1) / width;
                for (int j = spectrumStart; j < spectrumEnd; j++)
                {
                    average += spectrumData[j];
                }
                average /= (spectrumData.Length / width);

                average = Mathf.Sqrt(average);
                // Weighting by the square root of i lifts higher columns. Column 0 is multiplied
                // by 0, so it never lights.
                average *= Mathf.Sqrt(i);
                average *= thersoldMul;

                // Lights row j and its mirror height - 1 - j together. With height 16, row 8
                // mirrors to row 7.
                for (int j = height / 2; j < height; j++)
                {
                    // A pair lights once the scaled value reaches its row index. With height 16, a
                    // value of 10 lights rows 8 to 10 and their mirrors 5 to 7, while values under
                    // 8 light nothing.
                    bool active = average >= j;
                    quads2D[i, j].SetActive(active);
                    quads2D[i, height - 1 - j].SetActive(active);
                }
            }
        }
    }
}
