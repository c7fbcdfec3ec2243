using UnityEngine;

// The centre lane, held by the scene as CMapPlayer's piano region.
public class CMP_RegionPiano : CMP_NoteRegion {

	protected override void notePerfect(INote note) {
		CSingleton<CMapPlayer>.Instance.pianoPrefect(note);
	}

	protected override void noteGood(INote note) {
		CSingleton<CMapPlayer>.Instance.pianoGood(note);
	}

	protected override void noteMiss(INote note) {
		CSingleton<CMapPlayer>.Instance.pianoMiss(note);
	}
}
