/*
 * Sends each note this lane judges to the map player's pad handler for its grade: perfect, good or
 * miss.
 */
using UnityEngine;

public class CMP_RegionPad : CMP_NoteRegion {

	protected override void notePerfect(INote note) {
		CSingleton<CMapPlayer>.Instance.padPrefect(note);
	}

	protected override void noteGood(INote note) {
		CSingleton<CMapPlayer>.Instance.padGood(note);
	}

	protected override void noteMiss(INote note) {
		CSingleton<CMapPlayer>.Instance.padMiss(note);
	}
}
