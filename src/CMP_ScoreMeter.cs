using UnityEngine;

public class CMP_ScoreMeter : MonoBehaviour {

	public CNumberView m_numberView;
	
	private int fake9U;
	
	[SerializeField]
	int _lllll;
	/// <summary>
	/// The value is stored XORed with _lllll, and the getter XORs again to return it. Setting and
	/// getting with the same key is lossless.
	/// </summary>
	int _target
	{
		get
		{
			return _not_target ^ _lllll;
		}
		set
		{
			_not_target = value ^ _lllll;
		}
	}
	int _not_target;
	
	float _current;

	void Start() {
		_target = 0;
	}
	void Update() {
		if ((int)(_current + 0.5f) != _target) {
			// With a per-second factor of about 31.25 the counter closes most of the gap within a
			// few frames. It stops once the value rounds to the target.
			_current = Mathf.Lerp(_current, _target, 31.249998f * Time.deltaTime);
			_setNumbers((int)(_current + 0.5f));
		}
	}
	
	public void setNumbers( int num ) {
		_target = num;
		fake9U = num;
	}
	void _setNumbers( int num ) {
		// Always seven digits. For example, 1234 shows as "0001234". fadeOut relies on there being
		// 7 digits.
		m_numberView.number = string.Format("{0:0000000}", num);
	}
	
	public void fadeOut() {
		for (int i = 0; i < 7; i++) {
			iTween.FadeTo(m_numberView.digits[i].gameObject, 0f, 1f);
		}
	}

}
