/*
 * Sends each note this lane judges to the map player's mixer handler for its grade: perfect, good
 * or miss.
 */
using UnityEngine;

public class CMP_RegionMixer : CMP_NoteRegion {

	protected override void notePerfect(INote note) {
		CSingleton<CMapPlayer>.Instance.mixerPrefect(note);
	}

	protected override void noteGood(INote note) {
		CSingleton<CMapPlayer>.Instance.mixerGood(note);
	}

	protected override void noteMiss(INote note) {
		CSingleton<CMapPlayer>.Instance.mixerMiss(note);
	}
}
