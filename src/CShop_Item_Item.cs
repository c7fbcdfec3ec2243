/*
 * A shop item tile that opens into a detail view when pressed and closes when the dark backdrop is
 * pressed. Pressing sets _speed to 1 and pressing the backdrop sets it to -1. Each Update passes
 * it to anim, which moves _timer between 0 and 0.5 seconds. Between 0 and 0.3 the backdrop fades
 * in, the frame grows from 270×270 to 950×500, and the tile, name, bit label and icon move to
 * their detail positions. Between 0.25 and 0.5 the purchase button slides up. When the timer falls
 * back to 0 the closed tile is restored.
 */
using UnityEngine;
public class CShop_Item_Item : MonoBehaviour {

    public CUI_Button btn;
    public CShop_Song_Item_frame frame;
    public Transform wrap;
    public Transform nameSp;
    public Transform Bit;
    public SpriteRenderer black;
    public CUI_Button blackBtn;
    public Transform gobal;
    public CUI_Button purchaseBtn;
	public SpriteRenderer icon;
	public GameObject words;
	
	
	public string itemID;
	
	Vector3 localPos;
	float _timerLast;
	float _timer;
	float _ta, _tb;
	/// <summary>
	/// Starting at -1 keeps the tile closed until it is pressed.
	/// </summary>
	float _speed = -1;
    // Use this for initialization
    void Start() {
        frame.gameObject.SetActive(false);
        btn.onPressedEvent += delegate() {
            btn.gameObject.SetActive(false);
            frame.gameObject.SetActive(true);
            gobal.gameObject.SetActive(true);
            wrap.localPosition = new Vector3(0, 0, -1000);
            CSingleton<CShopSceneMgr>.Instance.sendUIMinmumMessage();
            _speed = 1;
            btn.sp.sprite = btn.btn_up;
            // The position at the moment of the press is the start point that the tile lerps away
            // from and back to.
            localPos = transform.localPosition;
			icon.transform.localPosition = new Vector3(0,0,-60);

            purchaseBtn.unSubAllEvent();
        };
        blackBtn.onPressedEvent += delegate() {
            _speed = -1;
        };
        gobal.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns true if either this frame's timer or last frame's timer is in range. That lets the
    /// frame that steps past a boundary still be drawn at t clamped to 0 or 1. It also stores the
    /// bounds that t reads.
    /// </summary>
    bool inside(float a, float b) {
        _ta = a;
        _tb = b;
        bool isInside = _timer >= a && _timer <= b;
        bool wasInside = _timerLast >= a && _timerLast <= b;
        return isInside || wasInside;
    }
    /// <summary>
    /// Uses the bounds from the most recent inside call, so it must be read right after that call.
    /// For example, _timer 0.15 inside (0, 0.3) gives t 0.5 and a backdrop alpha of 0.4.
    /// </summary>
    float t {
        get { return Mathf.Clamp01((_timer - _ta) / (_tb - _ta)); }
    }
    void anim(float speed) {
        // The timer only advances while it has not yet reached the end for the current direction,
        // so a finished animation does no work.
        if ((speed > 0 && _timer < 0.5f) || (speed < 0 && _timer > 0)) {
            _timer += speed * Time.deltaTime;
            _timer = Mathf.Clamp(_timer, 0, 0.5f);
			
			// The words show once the opening passes 0.3 and hide again when closing drops below
			// it.
			if (speed > 0 && _timer >= 0.3f) {
				words.SetActive(true);
			}
			if (speed < 0 && _timer < 0.3f) {
				words.SetActive(false);
			}

            if (inside(0f, 0.3f)) {
                black.color = Color.Lerp(new Color(0, 0, 0, 0), new Color(0, 0, 0, 0.8f), t);
                frame.m_size = Vector2.Lerp(new Vector3(270, 270), new Vector2(950, 500), CMath.smLerp(t));
                transform.position = Vector3.Lerp(localPos, new Vector3(0, -55, 0), CMath.smLerp(t));
                nameSp.localPosition = Vector3.Lerp(new Vector3(0, 125, -100), new Vector3(-288, 223, -100), CMath.smLerp(t));
                Bit.localPosition = Vector3.Lerp(new Vector3(100, -110, -100), new Vector3(400, -182, -100), CMath.smLerp(t));
                icon.transform.localPosition = Vector3.Lerp(new Vector3(0, 0, -100), new Vector3(-288, 0, -100), CMath.smLerp(t));
                
            }
            if (inside(0.25f, 0.5f)) {
                purchaseBtn.transform.localPosition = Vector3.Lerp(new Vector3(0, -680, -1500), new Vector3(0, -540, -1500), CMath.smLerp(t));
            }
			
			
            if (speed > 0 && _timer >= 0f) {
            }
            else if (speed < 0 && _timer <= 0f) {
                btn.gameObject.SetActive(true);
                frame.gameObject.SetActive(false);
                gobal.gameObject.SetActive(false);
                wrap.localPosition = new Vector3(0, 0, 0);
                icon.transform.localPosition = new Vector3(0, 0, 10);
				
				
			}
			_timerLast = _timer;
        }

    }
    // Update is called once per frame
    void Update() {
        anim(_speed);
    }
}
