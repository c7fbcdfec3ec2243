/*
 * Base for timer-driven animations. AnimUpdate, called from outside, moves timer between 0 and
 * length at animateSpeed per second and then calls the subclass's Animate. Animate uses
 * inside(a,b) to test whether this step touched a segment, t, sm_t and qu_t for progress in the
 * last segment tested, and over and under to catch a point crossed in the direction of motion.
 */
using UnityEngine;

public abstract class CAnim : MonoBehaviour {
	public float length;
	public float timer;
	public float animateSpeed = -1f;
	/// <summary>
	/// Starts at -1 so the first step counts as coming from before 0.
	/// </summary>
	private float _timerLast = -1f;
    private float _ta, _tb;

    public abstract void Animate();

	protected float t
	{
		// Progress within the range last passed to inside: with inside(1,3) and timer 2, t is 0.5.
		get { return Mathf.Clamp01( (timer-_ta)/(_tb-_ta) );}
	}
    protected float sm_t
    {
        get { return CMath.smLerp(t); }
    }
    protected float qu_t
    {
	    // Ease-out curve: t of 0.5 gives 0.75.
	    get { return (1f - (1f-t)*(1f-t)); }
    }

    /// <summary>
    /// Also true when the previous timer was in range or the step jumped across the range, so
    /// Animate gets a final call at a segment's edge.
    /// </summary>
    protected bool inside(float a, float b){
		_ta = a;
		_tb = b;
		bool _inside = ( timer >= a && timer <= b );
		bool _past = ( _timerLast >= a && _timerLast <= b );
		bool skippedForward = ( _timerLast < a && timer > b );
		bool skippedBackward = ( _timerLast > b && timer < a );
        return (_inside || _past || skippedForward || skippedBackward);
    }
    protected bool over(float a) {
        return (animateSpeed > 0f && _timerLast < a && timer >= a);
    }
    protected bool under(float a) {
        return (animateSpeed < 0f && _timerLast > a && timer <= a);
    }


	
	public void AnimUpdate(){
		if(animateSpeed == 0f ){
		    return;
		}

		// Also steps when timer was changed from outside since the last Animate; inside(0,length)
		// here sets the range t refers to.
		if( (animateSpeed > 0f && timer < length) || (animateSpeed < 0f && timer > 0f) || (timer != _timerLast &&  inside(0f,length))) {
			timer += animateSpeed * Time.deltaTime; 
			timer = Mathf.Clamp(timer,0f,length);
	    	Animate();
		    _timerLast = timer;
		}

	}

	/// <summary>
	/// Draws the pose at time now without changing the running timer. _timerLast is set outside the
	/// range on the side the motion comes from, and animateSpeed is speed while it draws, so over
	/// and under can react.
	/// </summary>
	public void AnimateAt(float now, float speed)
	{
		
		if( speed > 0f ){
			float 	_timer = timer;
			float  	_timeLast = _timerLast;
			float 	_speed = animateSpeed;
			animateSpeed = speed;
			timer = now;
			_timerLast = -1f;
	    	Animate();
			timer = _timer;
			_timerLast = _timeLast;
			animateSpeed = _speed;
		}
		else if (speed < 0f){
			float 	_timer = timer;
			float  	_timeLast = _timerLast;
			float 	_speed = animateSpeed;
			animateSpeed = speed;
			timer = now;
			_timerLast = length + 1f ;
	    	Animate();
			timer = _timer;
			_timerLast = _timeLast;
			animateSpeed = _speed;
		}
	}
}
