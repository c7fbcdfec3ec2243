/*
 * Tile that eases toward a position and size given by setTarget, at 20*deltaTime per frame.
 * Whenever the size changes, it scales the tile sprite and rebuilds four 5-unit border lines sized
 * to the tile's edge.
 */
using UnityEngine;

public class CFP_LevelTile : MonoBehaviour {
    public SpriteRenderer tile;
    [SerializeField] private SpriteRenderer lineLT;
    [SerializeField] private SpriteRenderer lineRT;
    [SerializeField] private SpriteRenderer lineLB;
    [SerializeField] private SpriteRenderer lineRB;

    public CSpriteColorAssignation color;

    public float startSize;

    Vector3 targetPos;
    float currentSize;
    float targetSize;

    /// <summary>
    /// A value no real size starts at, so the first Update always calls setSize.
    /// </summary>
    float lastSize = -10;
    // Use this for initialization
    void Start() {
        setSize(startSize);
        targetPos = transform.localPosition;
        currentSize = startSize;
        targetSize = startSize;
    }

    // Update is called once per frame
    void Update() {
        transform.localPosition = Vector3.Lerp(transform.localPosition, targetPos, 20 * Time.deltaTime);
        currentSize = Mathf.Lerp(currentSize, targetSize, 20 * Time.deltaTime);
        // Lerp keeps producing new values as it converges, so setSize runs on most frames until
        // the float reaches the target exactly.
        if (currentSize != lastSize) {
            setSize(currentSize);
            lastSize = currentSize;
        }
    }

    void setSize(float s) {
        tile.transform.localScale = new Vector3(s, s, 1);
        // The edge length scales from 145 units; at s = 1, l = 145 and half = 70, which places
        // each 5-thick line inside the edge.
        float l = 145f * s;
        float half = l / 2f - 2.5f;
        lineLT.transform.localPosition = new Vector3(0, half, -14);
        lineLT.transform.localScale = new Vector3(l, 5, 1);
        lineRB.transform.localPosition = new Vector3(0, -half, -14);
        lineRB.transform.localScale = new Vector3(l, 5, 1);

        lineRT.transform.localPosition = new Vector3(half, 0, -14);
        lineRT.transform.localScale = new Vector3(l, 5, 1);
        lineLB.transform.localPosition = new Vector3(-half, 0, -14);
        lineLB.transform.localScale = new Vector3(l, 5, 1);
    }

    public void setTarget(Vector3 pos, float size) {
        targetPos = pos;
        targetSize = size;
    }
}
