using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The song catalogue asset. songList loads it from Resources on first use.
/// </summary>
public class CSongList : ScriptableObject
{
    /// <summary>
    /// The type of the loaded asset; callers hold it as either CSongList or CSongList.SongList.
    /// </summary>
    public class SongList : CSongList
    {
    }

    static SongList g_songList;
    public static SongList songList
    {
        get
        {
            if (g_songList == null)
            {
                g_songList = Resources.Load<SongList>("_songlist");
            }
            return g_songList;
        }
    }

    public enum SongType
    {
        NONE,
        FREE,
        FREE_NEED_RANK,
        PURCHASE,
        SHARE_FB,
        HIDDEN,
        TIME,
        DOWNLOAD
    }

    [Serializable]
    public class PkgID
    {
        public string id;
    }

    [Serializable]
    public class SongAsset
    {
        public Sprite m_cover;
        public Sprite m_songNameSprite;
    }

    [Serializable]
    public class MapData
    {
        public string id;
        public EMapLevelName LevelName;
        public int level;

        public string LevelNameString { get { return CSongList.LevelNameString(LevelName); } }
    }

    [Serializable]
    public class SongData
    {
        public string id;
        public string Name;
        public SongType Type;
        public string Package;
        public int Rank;
        public string Genre;
        public int GenreIndex;
        public float BPM;
        public int Index;
        public string url;
        public bool Availiable = true;
        public SongAsset Asset = new SongAsset();
        public PkgID Cover = new PkgID();
        public PkgID PreviewAudio = new PkgID();
        public List<MapData> Maps = new List<MapData>();

        /// <summary>
        /// MEGA and above are the extra page's maps; the lower levels are the regular page's.
        /// </summary>
        public List<MapData> RegularMaps { get { return Maps.FindAll(m => m.LevelName < EMapLevelName.MEGA); } }
        public List<MapData> ExtraMaps { get { return Maps.FindAll(m => m.LevelName >= EMapLevelName.MEGA); } }

        public MapData this[string mapID] { get { return Maps.Find(m => m.id == mapID); } }

        public MapData GetMapByLevelName(EMapLevelName levelName)
        {
            return Maps.Find(m => m.LevelName == levelName);
        }

        /// <summary>
        /// Shallow: the clone shares Maps until the caller assigns a new list.
        /// </summary>
        public SongData Clone()
        {
            return (SongData)MemberwiseClone();
        }
    }

    public List<SongData> Songs = new List<SongData>();

    public SongData this[string songID] { get { return Songs.Find(s => s.id == songID); } }

    public List<SongData> mList()
    {
        return Songs;
    }

    public SongData getByMapID(string mapID)
    {
        return Songs.Find(s => s[mapID] != null);
    }

    public MapData getMapData(string mapID)
    {
        SongData sd = getByMapID(mapID);
        return sd != null ? sd[mapID] : null;
    }

    public static string LevelNameString(EMapLevelName levelName)
    {
        return levelName == EMapLevelName.BASIC ? "CASUAL" : levelName.ToString();
    }
}
