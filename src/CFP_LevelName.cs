/*
 * Cross-fades the level-name sprite. setLevelName loads the new sprite into next, placed
 * fadeLength to the right and transparent. Update then slides next to the centre while current
 * slides fadeLength left and fades out. When the fade finishes, the two renderers swap roles, so
 * current always holds the visible name.
 */
using UnityEngine;

public class CFP_LevelName : MonoBehaviour {
    [SerializeField] public SpriteRenderer current;
    [SerializeField] public SpriteRenderer next;
    [SerializeField] private Sprite[] levelNameSprite;

    /// <summary>
    /// Progress value: 100 means idle, and setLevelName resets it to 0.
    /// </summary>
    float t = 100;
    private EMapLevelName last;

    [SerializeField]
    private float fadeLength = 400;

    // Use this for initialization
    void Start() {
        setLevelName(EMapLevelName.TECH);
    }

    // Update is called once per frame
    void Update() {
        if (!Mathf.Approximately(t, 100)) {
            // t only decides when the transition ends: it eases toward 100, and the swap happens
            // once it is within 2. The sprite moves use their own factor s.
            t = Mathf.Lerp(t, 100, 20 * Time.deltaTime);
            float s = 20 * Time.deltaTime;
            next.transform.localPosition = Vector3.Lerp(next.transform.localPosition, Vector3.zero, s);
            next.color = Color.Lerp(next.color, Color.white, s);

            current.transform.localPosition = Vector3.Lerp(current.transform.localPosition, new Vector3(-fadeLength, 0, 0), s);
            current.color = Color.Lerp(current.color, new Color(1, 1, 1, 0), s);
            if (100 - t < 2) {
                next.transform.localPosition = Vector3.zero;
                next.color = Color.white;
                current.transform.localPosition = new Vector3(-fadeLength, 0, 0);
                current.color = new Color(1, 1, 1, 0);
                SpriteRenderer sr = next;
                next = current;
                current = sr;
                t = 100;
            }
        }
    }

    public void setLevelName(EMapLevelName levelname) {
        // Repeating the current name does nothing. A new name during a transition restarts t and
        // resets next, while current keeps its partly faded state.
        if (last == levelname) {
            return;
        }
        last = levelname;
        next.sprite = levelNameSprite[(int)levelname];
        t = 0;
        next.transform.localPosition = new Vector3(fadeLength, 0, 0);
        next.color = new Color(1, 1, 1, 0);
    }
}
