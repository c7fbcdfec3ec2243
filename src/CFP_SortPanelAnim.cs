/*
 * Animates the sort panel in and out. Start parks the buttons below their slots and sets the clip
 * length. Animate, run each frame through AnimUpdate, slides and fades in the base panel, then
 * staggers each button's slide and fade by its index. Near the start of the timeline it hides the
 * panel objects and lets the song list vanish again when stationary.
 */
using UnityEngine;

public class CFP_SortPanelAnim : CAnim {
    [Space(10)]
    public SpriteRenderer basePanel;
    public Transform basePanelTrs;
    public CFP_SongList songlist;
    public CFP_SortPanel sortPanel;
    public CFP_SongMove_Float songmove;
    private float heightOffset = -80;
    private float widthOffset = -19.114391f;

    private void Start() {
        timer = 0;
        basePanelTrs.localPosition = new Vector3(100, 0, 0);
        basePanel.color = new Color(1, 1, 1, 0);
        for(int x=0; x<sortPanel.sortBtns.Length; x++) {
            int row = x + 12;
            sortPanel.sortBtns[x].transform.localPosition = new Vector3(row*widthOffset, row*heightOffset, -2);
        }
        sortPanel.selector.transform.localPosition = sortPanel.sortBtns[0].transform.localPosition;
        // The length ends exactly where the last button's window ends: with 6 buttons, 0.6 +
        // 5*0.04 = 0.8.
        length = 0.6f + (sortPanel.sortBtns.Length-1)*0.04f;
    }

    void Update() {
        AnimUpdate();
    }

    public override void Animate() {

        if (over(0.01f)) {
            songlist.setVisible(true, true, true);
        }

        if(under(0.01f)) {
            sortPanel.OnSetVisible(false);
            songmove.m_songListDisappearWhenStationary = true;
        }

        if(under(0.4f)) {
            songlist.setVisible(false, true, true);
        }

        if (inside(0,0.5f)) {
            basePanelTrs.localPosition = Vector3.Lerp(new Vector3(100, 0, 0), Vector3.zero, sm_t);
        }

        if (inside(0.2f,0.5f)) {
            basePanel.color = Color.Lerp(new Color(1, 1, 1, 0), Color.white, t);
        }

        for(int x=0; x< sortPanel.sortBtns.Length; x++) {
            if(inside(0.3f+x*0.02f, 0.6f+x*0.04f)) {
                int row = x + 10;
                // Each button slides from ten rows further along its diagonal back to row x, using
                // the per-row offsets.
                sortPanel.sortBtns[x].transform.localPosition = Vector3.Lerp(new Vector3(row*widthOffset, row*heightOffset, -2), new Vector3(x*widthOffset, x*heightOffset, -2), qu_t);
            }
            if(inside(0.4f+x*0.02f, 0.6f+x*0.04f)) {
                sortPanel.sortBtns[x].button.sp.color = Color.Lerp(new Color(1, 1, 1, 0), Color.white, sm_t);
            }
        }
    }
}
