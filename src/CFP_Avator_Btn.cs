/*
 * Drives one avatar tile's selection look. Select turns the frame on or off, either at once or by
 * starting a CAnim run of length 0.3 that Animate renders each frame. Pressed selects the tile and
 * hands its info to the onPlayerSelected subscriber.
 */
using UnityEngine;
using UnityEngine.UI;

public class CFP_Avator_Btn : CAnim
{

    public delegate void DPlayerSelected(CAvatorList.AvatorInfo i);
	
	public Image baseImage;
	public SpriteRenderer flick;
	public Image selectedFrame;
	public Image selectedFrameAnim;
	public Image front;

	public CAvatorList.AvatorInfo info;

	public DPlayerSelected onPlayerSelected;

	/// <summary>
	/// Starts true so the first Select(false, false) from the page builder is not skipped and
	/// actually hides the frame.
	/// </summary>
	bool selected = true;

	// Use this for initialization
	void Start ()
    {
		length = 0.3f;
        flick.color = new Color(1, 1, 1, 0);
    }
	
	// Update is called once per frame
	void Update ()
    {
        AnimUpdate();
    }

	public void Pressed(){
		this.Select (true, true);
		
		if (onPlayerSelected != null) {
			onPlayerSelected(info);
		}

	}

	/// <summary>
	/// Ignores calls that do not change the state. An animated deselect keeps the frames visible
	/// and sets the timer to the run's end with negative speed so Animate can fade them and then
	/// hide them. The front image is flipped vertically while selected.
	/// </summary>
	public void Select(bool sel, bool anim){

		if (sel == selected) {
			return;
		}

		if (sel) {

			if (anim){
				timer = 0;
				animateSpeed = 1;
				
				flick.gameObject.SetActive(true);
				selectedFrame.gameObject.SetActive(true);
				selectedFrameAnim.gameObject.SetActive(true);
			}else{
				selectedFrame.gameObject.SetActive(true);
                selectedFrameAnim.gameObject.SetActive(true);
			}


			front.transform.localScale = new Vector3(1, -1, 1);

		} else {

			if (anim){
				timer = 0.3f;
				animateSpeed = -1;
				
				flick.gameObject.SetActive(false);
				selectedFrame.gameObject.SetActive(true);
			    selectedFrameAnim.gameObject.SetActive(true);
			}else{
				selectedFrame.gameObject.SetActive(false);
                selectedFrameAnim.gameObject.SetActive(false);
			}
					
			front.transform.localScale = new Vector3(1, 1, 1);

		}


		selected = sel;
	}

	override public void Animate(){
		// Handles the end of the reverse run: the flick and frames are hidden once the timer drops
		// below 0.001.
		if (under (0.001f)) {
			flick.gameObject.SetActive(false);
			selectedFrame.gameObject.SetActive(false);
			selectedFrameAnim.gameObject.SetActive(false);
		}

		if (over (0.001f)) {
			flick.gameObject.SetActive(true);
		}

        if (inside(0.01f, 0.3f))
        {
            if (animateSpeed > 0)
            {
                // Only the forward run animates the flick: it fades out while growing to twice its
                // size.
                flick.color = Color.Lerp(new Color(1, 1, 1, 1), new Color(1, 1, 1, 0), qu_t);
                flick.transform.localScale = Vector3.Lerp(new Vector3(1, 1, 1), new Vector3(2, 2, 1), qu_t * qu_t);
            }

			selectedFrame.color = Color.Lerp(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), t);
			selectedFrame.transform.localScale = Vector3.Lerp(new Vector3(1.1f, 1.1f, 1), new Vector3(1, 1, 1), t);
			selectedFrameAnim.color = Color.Lerp(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), t);

        }
	}

}
