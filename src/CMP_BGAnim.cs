using System;
using UnityEngine;

/// <summary>
/// Sits on the root of a BGA prefab. CMapPlayer calls it and the stage scripts follow its events.
/// </summary>
public class CMP_BGAnim : MonoBehaviour {

	public Camera m_camera;

	public event Action onPlay;
	public event Action onPause;
	public event Action onEnded;
	public event Action<INote> onPerfect;
	public event Action<INote> onMiss;

	public void play() {
		if (onPlay != null) {
			onPlay();
		}
	}

	public void pause() {
		if (onPause != null) {
			onPause();
		}
	}

	public void ended() {
		if (onEnded != null) {
			onEnded();
		}
	}

	public void notePerfect(INote note) {
		if (onPerfect != null) {
			onPerfect(note);
		}
	}

	public void noteGood(INote note) {
	}

	public void noteMiss(INote note) {
		if (onMiss != null) {
			onMiss(note);
		}
	}
}
