/*
 * Shows the current sort type on the sort button and, when pressed while the scene is ready and
 * unblocked, refreshes each sort choice with the current type and direction before opening the
 * panel.
 */
using UnityEngine;

public class CFP_SortBtn : MonoBehaviour
{
    public CFP_SortPanel sortPanel;
    public CUI_Button button;
    public SpriteRenderer sp;
    public Sprite[] sortSprites;

    void Start()
    {
        sortPanel.SetUp();
        SetView(CSingleton<CFreePlaySceneMgr>.Instance.sortType);
        button.onPressedEvent += delegate()
        {
            CFreePlaySceneMgr mgr = CSingleton<CFreePlaySceneMgr>.Instance;
            if (mgr.m_setupEnd && !mgr.m_actionBlock)
            {
                for (int x = 0; x < sortPanel.sortBtns.Length; x++)
                {
                    sortPanel.sortBtns[x].SetView(mgr.sortType, mgr.sortAscend);
                }
                sortPanel.SetVisible(true);
            }
        };
    }

    public void SetView(EFreePlaySort type)
    {
        // sortSprites must be in EFreePlaySort order.
        sp.sprite = sortSprites[(int)type];
    }
}
