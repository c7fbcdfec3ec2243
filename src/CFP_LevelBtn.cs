/*
 * Free-play level button that shows up to three map tiles for a song, starting from the current
 * map counter. On each call it rotates the tile array, so the tile objects slide to new slots, and
 * relabels them. It also plays a short click pulse when the same song is stepped through. A tap
 * tells the free-play scene manager to set the song level and hides the tutorial.
 */
using UnityEngine;

public class CFP_LevelBtn : MonoBehaviour {
    public GameObject tutorial;
    public CFP_LevelNumber levelnumber;
    public Sprite[] levelBtnSp;
    public Sprite levelBtnSpNo;

    public CFP_LevelTile[] tiles;
    public Vector3[] tilesPos;
    public float[] tilesSize;

    public SpriteRenderer clickEffect;
    /// <summary>
    /// 0.3 means the pulse is idle; setting it to 0 starts a 0.3-second pulse.
    /// </summary>
    float clickTimer = 0.3f;
    string lastid = string.Empty;
    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
        if (clickTimer < 0.3f) {
            clickTimer += Time.deltaTime;
            // Ease-out curve 1-(1-x)^2 with x = clickTimer/0.3; at x = 0.5, t = 0.75, so the pulse
            // fades and grows fast, then slows.
            float t = 1 - (1 - clickTimer / 0.3f) * (1 - clickTimer / 0.3f);
            clickEffect.color = Color.Lerp(new Color(1, 1, 1, 1), new Color(1, 1, 1, 0), t);
            clickEffect.transform.localScale = Vector3.Lerp(Vector3.one, new Vector3(2, 2, 1), t);
            // The last frame can overshoot past 0.3, making x > 1 and t < 1, so alpha is forced to
            // 0 at the end.
            if (clickTimer >= 0.3f) {
                clickEffect.color = new Color(1, 1, 1, 0);
            }
        }
    }

    void OnMouseUpAsButton() {
        CSingleton<CFreePlaySceneMgr>.Instance.setSongLevel();
        tutorial.SetActive(false);
    }

    public void setSongData(CSongList.SongData sd, int counter) {
        // One map fills only the front tile; the other two show the empty sprite. With zero maps
        // nothing changes except lastid.
        if (sd.Maps.Count == 1) {
            // The pulse replays only when the same song id arrives twice in a row, such as when
            // the map counter steps within one song.
            if (lastid == sd.id) {
                clickTimer = 0;
            }
            tiles[0].tile.sprite = levelBtnSp[(int)sd.Maps[counter].LevelName];
            tiles[1].tile.sprite = levelBtnSpNo;
            tiles[2].tile.sprite = levelBtnSpNo;
        } else if (sd.Maps.Count == 2) {
            if (lastid == sd.id) {
                clickTimer = 0;
            }
            // The tile objects themselves rotate through the array. Each is then sent to its new
            // slot's position and size, so the swap animates through CFP_LevelTile.Update.
            CFP_LevelTile t = tiles[0];
            tiles[0] = tiles[1];
            tiles[1] = t;

            tiles[0].setTarget(tilesPos[0], tilesSize[0]);
            tiles[1].setTarget(tilesPos[1], tilesSize[1]);
            // The level number follows whichever tile is now in front.
            levelnumber.transform.parent = tiles[0].transform;
            levelnumber.transform.localPosition = Vector3.zero;

            tiles[0].tile.sprite = levelBtnSp[(int)sd.Maps[counter].LevelName];
            // Indices wrap around the map list; with 3 maps and counter 2 the tiles show maps 2, 0
            // and 1.
            tiles[1].tile.sprite = levelBtnSp[(int)sd.Maps[(counter + 1) % sd.Maps.Count].LevelName];
            tiles[2].tile.sprite = levelBtnSpNo;
        } else if (sd.Maps.Count >= 3) {
            if (lastid == sd.id) {
                clickTimer = 0;
            }
            // With three or more maps the array rotates left: new 0 is old 1, new 1 is old 2, new
            // 2 is old 0. Only three maps are shown even when there are more.
            CFP_LevelTile t = tiles[0];
            tiles[0] = tiles[1];
            tiles[1] = tiles[2];
            tiles[2] = t;

            tiles[0].setTarget(tilesPos[0], tilesSize[0]);
            tiles[1].setTarget(tilesPos[1], tilesSize[1]);
            tiles[2].setTarget(tilesPos[2], tilesSize[2]);
            levelnumber.transform.parent = tiles[0].transform;
            levelnumber.transform.localPosition = Vector3.zero;

            tiles[0].tile.sprite = levelBtnSp[(int)sd.Maps[counter].LevelName];
            tiles[1].tile.sprite = levelBtnSp[(int)sd.Maps[(counter + 1) % sd.Maps.Count].LevelName];
            tiles[2].tile.sprite = levelBtnSp[(int)sd.Maps[(counter + 2) % sd.Maps.Count].LevelName];
        }
        lastid = sd.id;
    }
}
