using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One lane of the play field. Notes travel along the lane's local y and reach the judge line at
/// y 0 on their bar time. A note stands across the lane at m_position (its centre, in lane widths
/// from the lane's centre) and is m_width lane widths wide; the Narrow modifier narrows the lane
/// and its notes to Narrow percent. Each touch that begins in the judge area takes the earliest
/// TAP or HOLD in the miss window that it lands on; the SUB after a hit HOLD is judged when it
/// arrives while a touch stays on it, or when no touch does; a CHAIN is hit by a touch held on it
/// as it arrives. Notes nobody took past the miss window are misses. Each note is judged once. The
/// region sits at the origin of the lane it is placed in.
/// </summary>
public abstract class CMP_NoteRegion : MonoBehaviour {

	public class Note : INote
	{
		public CMapNoteAsset m_noteAsset { get; set; }
		public GameObject m_go;
		public bool m_judged;
	}

	// A note as wide as the lane at scale 1.
	public GameObject m_prefabNote;
	// Width of the lane at Narrow 100, centred on its local x 0.
	public float m_width = 400f;
	// Height of the judge area, centred on the judge line.
	public float m_judgeHeight = 300f;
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
			Vector3 scale = n.m_go.transform.localScale;
			n.m_go.transform.localScale = new Vector3(scale.x * na.m_width * laneWidth / m_width, scale.y, scale.z);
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
		List<Vector3> began = new List<Vector3>();
		List<Vector3> held = new List<Vector3>();
		foreach (Touch t in CInput.getTouches()) {
			Vector3 p = transform.InverseTransformPoint(CMP_Camera.g_camera.ScreenToWorldPoint(t.position));
			if (t.phase == TouchPhase.Began && !auto) {
				began.Add(p);
			}
			if (t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled) {
				held.Add(p);
			}
		}

		if (m_holding != null && !auto) {
			double dt = m_holding.m_noteAsset.m_time - barTime;
			bool press = landsOn(m_holding, held);
			if (!press || dt <= 0) {
				Note sub = m_holding;
				m_holding = null;
				judge(sub, press ? 0 : dt);
			}
		}
		foreach (Vector3 p in began) {
			Note hit = null;
			foreach (Note n in m_list) {
				if (!n.m_judged && (n.m_noteAsset.m_type == EMapNoteType.TAP || n.m_noteAsset.m_type == EMapNoteType.HOLD)
					&& System.Math.Abs(n.m_noteAsset.m_time - barTime) <= CMapPlayer.MISS_TIME && landsOn(n, p)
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
			else if (n.m_noteAsset.m_type == EMapNoteType.CHAIN && landsOn(n, held) && dt <= CMapPlayer.PREFECT_TIME) {
				judge(n, 0);
			}
			else if (dt < -CMapPlayer.MISS_TIME) {
				judge(n, dt);
			}
		}
		updateNotePosition(barTime);
	}

	// The lane's width under the Narrow modifier.
	private float laneWidth {
		get { return m_width * CSingleton<CMapPlayer>.Instance.m_mode.Narrow / 100f; }
	}

	// Whether a point in the lane's space is in the judge area and across the lane on the note.
	private bool landsOn(Note n, Vector3 p) {
		return Mathf.Abs(p.y) <= m_judgeHeight / 2
			&& Mathf.Abs(p.x - n.m_noteAsset.m_position * laneWidth) <= n.m_noteAsset.m_width * laneWidth / 2;
	}

	private bool landsOn(Note n, List<Vector3> points) {
		return points.Exists(p => landsOn(n, p));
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
		float lane = laneWidth;
		foreach (Note n in m_list) {
			if (!n.m_judged) {
				n.m_go.transform.localPosition = new Vector3(n.m_noteAsset.m_position * lane, (float)(n.m_noteAsset.m_time - barTime) * CMapPlayer.DROP_SPEED * m_barLength, 0);
			}
		}
	}
}
