/*
 * Serialized chart data. A map asset holds three note lists (center, left and right) plus timing,
 * audio and region settings, and finds its song through its map id. Notes are plain records that
 * can be copied and can link to a sub-note.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CMapNoteListAsset
{
	/// <summary>
	/// The side argument is not stored, so lists built for different sides are identical in shape.
	/// </summary>
	public CMapNoteListAsset(EMapPlayRegionSide side)
	{
	}

	[SerializeField]
	public List<CMapNoteAsset> m_notes = new List<CMapNoteAsset>();

	/// <summary>
	/// A linear search that returns the first note with a matching id, or null when none matches.
	/// </summary>
	public CMapNoteAsset getByID(int id)
	{
		foreach (CMapNoteAsset note in this.m_notes)
		{
			if (note.m_id == id)
			{
				return note;
			}
		}
		return null;
	}
}

[Serializable]
public class CMapAsset : CScriptableObject
{
	[SerializeField]
	public CMapNoteListAsset m_notes = new CMapNoteListAsset(EMapPlayRegionSide.CENTER);

	[SerializeField]
	public CMapNoteListAsset m_notesLeft = new CMapNoteListAsset(EMapPlayRegionSide.LEFT);

	[SerializeField]
	public CMapNoteListAsset m_notesRight = new CMapNoteListAsset(EMapPlayRegionSide.RIGHT);

	public CSongList.SongData songData
	{
		get
		{
			// Returns null when the global song list has not been loaded.
			if (CSongList.songList != null)
			{
				return CSongList.songList.getByMapID(this.m_mapID);
			}
			return null;
		}
	}

	/// <summary>
	/// Each list is sorted by ascending m_time on its own. List.Sort is not stable, so notes with
	/// equal times may change order.
	/// </summary>
	public void sort()
	{
		this.m_notes.m_notes.Sort(delegate(CMapNoteAsset n1, CMapNoteAsset n2)
		{
			return n1.m_time.CompareTo(n2.m_time);
		});
		this.m_notesLeft.m_notes.Sort(delegate(CMapNoteAsset n1, CMapNoteAsset n2)
		{
			return n1.m_time.CompareTo(n2.m_time);
		});
		this.m_notesRight.m_notes.Sort(delegate(CMapNoteAsset n1, CMapNoteAsset n2)
		{
			return n1.m_time.CompareTo(n2.m_time);
		});
	}

	public override List<UnityEngine.Object> getSubObject()
	{
		return null;
	}

	[SerializeField]
	public string m_mapID;

	[SerializeField]
	public AudioClip m_audio;

	[SerializeField]
	public float m_barPerMin;

	[SerializeField]
	public float m_timeOffset;

	[SerializeField]
	public GameObject m_GPBackground;

	[SerializeField]
	public EMapPlayRegionType m_leftRegion;

	[SerializeField]
	public EMapPlayRegionType m_rightRegion;
}

[Serializable]
public class CMapNoteAsset
{
	public CMapNoteAsset()
	{
	}

	/// <summary>
	/// A field-by-field copy. m_subNote is copied as a reference, so the copy and the original
	/// share the same sub-note object.
	/// </summary>
	public CMapNoteAsset clone()
	{
		CMapNoteAsset copy = new CMapNoteAsset();
		copy.m_id = this.m_id;
		copy.m_type = this.m_type;
		copy.m_time = this.m_time;
		copy.m_position = this.m_position;
		copy.m_width = this.m_width;
		copy.m_subId = this.m_subId;
		copy.m_subNote = this.m_subNote;
		return copy;
	}

	[SerializeField]
	public int m_id;

	[SerializeField]
	public EMapNoteType m_type;

	[SerializeField]
	public float m_time;

	[SerializeField]
	public float m_position;

	[SerializeField]
	public float m_width = 1f;

	[SerializeField]
	public int m_subId = -1;

	[SerializeField]
	public CMapNoteAsset m_subNote = null;
}
