using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One lane of the play field. Notes travel along the lane's local y and reach the judge line at
/// y 0 on their bar time. A press on the lane (m_width wide around local x 0) takes the earliest
/// TAP or HOLD in the miss window; the SUB after a hit HOLD is judged when it arrives while the
/// press is held, or when the press lets go; a CHAIN is hit by a press held on the lane as it
/// arrives. Notes nobody took past the miss window are misses. Each note is judged once. The
/// region sits at the origin of the lane it is placed in.
/// </summary>
public abstract class CMP_NoteRegion : MonoBehaviour {

	public class Note : INote
	{
		public CMapNoteAsset m_noteAsset { get; set; }
		public GameObject m_go;
		public bool m_judged;
	}

	public GameObject m_prefabNote;
	// Width of the lane's hit area, centred on its local x 0.
	public float m_width = 400f;
	// Lane length of one bar at DROP_SPEED 1.
	public float m_barLength = 400f;

	protected EMapPlayRegionSide m_side;
	private List<Note> m_list = new List<Note>();
	private Dictionary<CMapNoteAsset, Note> m_byAsset = new Dictionary<CMapNoteAsset, Note>();
	private Note m_holding;

	protected abstract void notePerfect(INote note);
	protected abstract void noteGood(INote note);
	protected abstract void noteMiss(INote note);

	public void setNoteList(CMapNoteListAsset list, EMapPlayRegionSide side) {
		m_side = side;
		transform.localPosition = Vector3.zero;
		foreach (Note n in m_list) {
			Destroy(n.m_go);
		}
		m_list.Clear();
		m_byAsset.Clear();
		m_holding = null;
		foreach (CMapNoteAsset na in list.m_notes) {
			Note n = new Note();
			n.m_noteAsset = na;
			n.m_go = m_prefabNote != null ? Instantiate(m_prefabNote) as GameObject : new GameObject("note");
			n.m_go.transform.parent = transform;
			m_list.Add(n);
			m_byAsset[na] = n;
		}
		updateNotePosition(0);
	}

	public void resetNoteTime(float bar) {
		m_holding = null;
		foreach (Note n in m_list) {
			n.m_judged = n.m_noteAsset.m_time < bar;
			n.m_go.SetActive(!n.m_judged);
		}
		updateNotePosition(bar);
	}

	public void updateNoteTime(double barTime) {
		CMP_Mode mode = CSingleton<CMapPlayer>.Instance.m_mode;
		bool auto = m_side == EMapPlayRegionSide.LEFT ? mode.LAuto : m_side == EMapPlayRegionSide.RIGHT ? mode.RAuto : mode.PAuto;
		Vector3 p = transform.InverseTransformPoint(CMP_Camera.g_camera.ScreenToWorldPoint(Input.mousePosition));
		bool press = Input.GetMouseButton(0) && Mathf.Abs(p.x) <= m_width / 2;

		if (m_holding != null && !auto) {
			double dt = m_holding.m_noteAsset.m_time - barTime;
			if (!press || dt <= 0) {
				Note sub = m_holding;
				m_holding = null;
				judge(sub, press ? 0 : dt);
			}
		}
		if (!auto && press && Input.GetMouseButtonDown(0)) {
			Note hit = null;
			foreach (Note n in m_list) {
				if (!n.m_judged && (n.m_noteAsset.m_type == EMapNoteType.TAP || n.m_noteAsset.m_type == EMapNoteType.HOLD)
					&& System.Math.Abs(n.m_noteAsset.m_time - barTime) <= CMapPlayer.MISS_TIME
					&& (hit == null || n.m_noteAsset.m_time < hit.m_noteAsset.m_time)) {
					hit = n;
				}
			}
			if (hit != null && judge(hit, hit.m_noteAsset.m_time - barTime) != ENoteHitGrade.MISS
				&& hit.m_noteAsset.m_type == EMapNoteType.HOLD && hit.m_noteAsset.m_subNote != null) {
				m_byAsset.TryGetValue(hit.m_noteAsset.m_subNote, out m_holding);
			}
		}
		foreach (Note n in m_list) {
			if (n.m_judged || (n == m_holding && !auto)) {
				continue;
			}
			double dt = n.m_noteAsset.m_time - barTime;
			if (auto && dt <= 0) {
				judge(n, 0);
			}
			else if (n.m_noteAsset.m_type == EMapNoteType.CHAIN && press && dt <= CMapPlayer.PREFECT_TIME) {
				judge(n, 0);
			}
			else if (dt < -CMapPlayer.MISS_TIME) {
				judge(n, dt);
			}
		}
		updateNotePosition(barTime);
	}

	private ENoteHitGrade judge(Note n, double dt) {
		n.m_judged = true;
		n.m_go.SetActive(false);
		dt = System.Math.Abs(dt);
		if (dt <= CMapPlayer.PREFECT_TIME) {
			notePerfect(n);
			return ENoteHitGrade.PERFECT;
		}
		if (dt <= CMapPlayer.GOOD_TIME) {
			noteGood(n);
			return ENoteHitGrade.GOOD;
		}
		noteMiss(n);
		return ENoteHitGrade.MISS;
	}

	private void updateNotePosition(double barTime) {
		foreach (Note n in m_list) {
			if (!n.m_judged) {
				n.m_go.transform.localPosition = new Vector3(0, (float)(n.m_noteAsset.m_time - barTime) * CMapPlayer.DROP_SPEED * m_barLength, 0);
			}
		}
	}
}
