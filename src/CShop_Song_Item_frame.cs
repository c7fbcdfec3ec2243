/*
 * Resizes a nine-part frame by scaling and placing nine child transforms. sp5 is scaled to the
 * full size. sp4 and sp6 are stretched vertically and sit on the left and right edges. sp8 and sp2
 * are stretched horizontally and sit on the top and bottom. The corners sp7, sp9, sp1 and sp3 are
 * moved to the four corners. The class runs in edit mode, so the layout also updates in the
 * editor.
 */
using UnityEngine;
using System;


[ExecuteInEditMode]
public class CShop_Song_Item_frame : MonoBehaviour {
    [Serializable]
    public class Reference {
        public Transform sp7, sp8, sp9, sp4, sp5, sp6, sp1, sp2, sp3;
    }
    [Serializable]
    public class Config {
        public float frameWidth;
        public Reference m_ref;
    }
    [SerializeField]
    Vector2 _size;
    public Config config = new Config();

    public Vector2 m_size {
        get { return _size; }
        set {
            // The layout is reapplied only when the size actually changes, so lerping to the same
            // value each frame costs nothing.
            if (_size != value) {
                _size = value;
                setSize(_size);
            }
        }
    }

    // Use this for initialization
    void Start() {
        setSize(_size);
    }

    // Update is called once per frame
    void Update() {

    }
    void setSize(Vector2 size) {
        _size = size;
		
        config.m_ref.sp5.transform.localScale = _size;
        config.m_ref.sp4.transform.localScale = new Vector3(1f, _size.y, 1f);
        config.m_ref.sp6.transform.localScale = new Vector3(1f, _size.y, 1f);

        config.m_ref.sp8.transform.localScale = new Vector3(_size.x, 1f, 1f);
        config.m_ref.sp2.transform.localScale = new Vector3(_size.x, 1f, 1f);

        // The edge pieces are placed at z 1, behind the corners at z 0.
        config.m_ref.sp4.transform.localPosition = new Vector3(-_size.x * 0.5f, 0, 1f);
        config.m_ref.sp6.transform.localPosition = new Vector3(_size.x * 0.5f, 0, 1f);
        config.m_ref.sp8.transform.localPosition = new Vector3(0, _size.y * 0.5f, 1f);
        config.m_ref.sp2.transform.localPosition = new Vector3(0, -_size.y * 0.5f, 1f);


        // With a size of 950×500, sp7 lands at (-475, 250) and sp3 at (475, -250).
        config.m_ref.sp7.transform.localPosition = new Vector3(-size.x * 0.5f, _size.y * 0.5f, 0);
        config.m_ref.sp9.transform.localPosition = new Vector3(size.x * 0.5f, _size.y * 0.5f, 0);
        config.m_ref.sp1.transform.localPosition = new Vector3(-size.x * 0.5f, -_size.y * 0.5f, 0);
        config.m_ref.sp3.transform.localPosition = new Vector3(size.x * 0.5f, -_size.y * 0.5f, 0);

    }
}
