/*
 * Animates an experience gain. setup records the starting rank, experience and gained amount, and
 * resets faction to 0. Whenever the public faction value changes, Update replays the gain up to
 * that fraction. Experience carries over into new ranks, and the rank number, remaining gain and
 * bar fill are redrawn.
 */
using UnityEngine;

public class CMPRS_ExpBar : MonoBehaviour
{
    public Transform offset;
    public Transform expBar;
    public Transform expL;
    public Transform expM;
    public Transform expR;
    public Transform expBarOffset;
    public CNumberView rankNumber;
    public CNumberView expAddNumber;
    public GameObject mulitple;
    public CNumberView ExpboostPercent;
    [Range(0f, 1f)]
    public float faction;
    private float factionLast=-1;
    private int rankFrom=10;
    private int expFrom;
    private int expAddFrom;
    private int expMulti=1;
    private   int rankNow;
    private   int expAddNow;
    private   int expFromNow;

   
    void Start()
    {
        
        
    }
    public void setup(int rank,int exp,int expAdd,int multi)
    {
        
        expAddNumber.setUp();
        // Both number views must be set up before their number fields are assigned.
        rankNumber.setUp();//让UI元素有足够事件初始化。否则以下赋值无效。
        rankFrom = rank;
        expFrom = exp;
        expAddFrom = expAdd;
        faction=0;
        factionLast=-1;
        expMulti=multi;
        rankNow = rankFrom;
        expAddNow = expAddFrom;
        expFromNow=expFrom;
        // The shown gain is divided by 1 + multi/100, so it shows the amount before the bonus. For
        // example, 150 with multi 50 shows +100.
        setExp((int)(expAddNow/(1+expMulti/100f)));
        setRank(rankNow);
        // The fill is the experience within the current rank over that rank's requirement. The % 1
        // wraps a full bar back to 0.
        setExpBar((expFromNow / (float)CPlayerInfo.getDeltaExp(rankNow)) % 1);
        if (multi == 0)
        {
            mulitple.SetActive(false);
        }
        else
        {
            mulitple.SetActive(true);
            ExpboostPercent.number="+"+multi;
            offset.transform.localPosition = new Vector3(-173, 0, 0);
        }
    }

    // Update is called once per frame
	void Update ()
    {
        if (factionLast != faction)
        {
            faction = Mathf.Clamp01(faction);
            // Over faction 0 to 1, expAddNow falls from expAddFrom to 0, and the amount already
            // spent is added to experience.
            expAddNow = (int)Mathf.Lerp(expAddFrom, 0,faction);

            rankNow =rankFrom;
            expFromNow=expFrom;
            expFromNow += (expAddFrom - expAddNow);
            // Example: 80 exp, a requirement of 100 and a gain of 50 give 130. That passes 100, so
            // the rank goes up with 30 left. The loop repeats while 30 still meets the next rank's
            // requirement.
            while (expFromNow >= CPlayerInfo.getDeltaExp(rankNow))
            {
                expFromNow -= CPlayerInfo.getDeltaExp(rankNow);
                rankNow++;
            }
            setExp((int)(expAddNow / (1 + expMulti / 100f)));
            setRank(rankNow);
            setExpBar((expFromNow / (float)CPlayerInfo.getDeltaExp(rankNow)) % 1);

            factionLast=faction;
        }
	
	}

    void setRank(int rank)
    {
        string resrank = rank.ToString();
        // The rank is padded to 4 characters with trailing spaces, so 7 becomes "7   ".
        for (int i = resrank.Length; i < 4; i++)
        {
            resrank += ' ';
        }
        rankNumber.number = resrank;
    }
    void setExp(int exp)
    {
        string resexp = exp.ToString();
        expAddNumber.number = "+" + resexp;
    }
    void setExpBar(float t)
    {
        t=Mathf.Clamp01(t);
       
        // The middle piece stretches with t, and the right cap moves to its end at 320 units per
        // unit of that scale.
        expM.localScale = new Vector3(t * 2.745f, 1, 1);
        expR.localPosition = new Vector3(320*t * 2.745f, 0, 1);
        // Below 5%, the whole bar shrinks, scaling linearly from 0.1 at t=0 to 1 at t=0.05. The
        // offset then shifts the bar, to -117 at t=0 and 0 at t=0.05.
        if (t < 0.05f)
        {
            expBar.localScale = new Vector3(t/0.05f*0.9f+0.1f, 1, 1);
            expBarOffset.localPosition = new Vector3(13f-(13f/expBar.localScale.x), 0, 0);
        }
        else
        {
            expBar.localScale = Vector3.one;
            expBarOffset.localPosition = Vector3.zero;
        }
    }
}
