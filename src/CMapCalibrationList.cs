using System.Collections.Generic;

/// <summary>
/// Offset corrections in bars that replace a chart's m_timeOffset; a chart's entry wins over its
/// song's. No chart has one at present.
/// </summary>
public static class CMapCalibrationList
{
	public class OffsetData
	{
		public string id;
		public float offset;
	}

	static List<OffsetData> songOffsets = new List<OffsetData>();
	static List<OffsetData> mapOffsets = new List<OffsetData>();

	public static OffsetData getOffsetBySongId(string songId)
	{
		return songOffsets.Find(o => o.id == songId);
	}

	public static OffsetData getOffsetByMapId(string mapId)
	{
		return mapOffsets.Find(o => o.id == mapId);
	}
}
