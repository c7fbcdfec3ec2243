/*
 * Holds one shared list of track songs, each with a play type, a start and end time, and a map
 * entry per level. setCache swaps the whole list in, and GetTrackInfo searches it by song id. Song
 * data and the cover are read through CSongList each time they are asked for.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tracks sold for frags, map by map. The server sends them with the event data
/// (CEventManager), which hands them to setCache; until then the list is empty.
/// </summary>
public class CTrackList
{
    public enum TrackSongType
    {
        NORMAL,
        TIME_LIMIT
    }

    public enum TrackUnlockType
    {
        NONE,
        LOCKED,
        CLEAR,
        CLEAR_TIMES,
        SCORE
    }

    [Serializable]
    public class MapInfo
    {
        public string mapid;
        public EMapLevelName levelName;
        public int price;
        public TrackUnlockType unloacktypeEnum;
        public string unlockreq;
        public string unlockprogress;
    }

    [Serializable]
    public class TrackInfo
    {
        public List<MapInfo> maps = new List<MapInfo>();
    }

    [Serializable]
    public class TrackSongInfo
    {
        public string songId;
        public TrackSongType trackType;
        public string timestart;
        public string timeend;
        public DateTime timestarttime;
        public DateTime timeendtime;
        public TrackInfo info = new TrackInfo();

        public CSongList.SongData songData { get { return CSongList.songList[songId]; } }
        public Sprite Thumb { get { return songData.Asset.m_cover; } }
    }

    static CTrackList g_list = new CTrackList();
    public static CTrackList List { get { return g_list; } }

    public List<TrackSongInfo> Tracks = new List<TrackSongInfo>();

    public static void setCache(List<TrackSongInfo> tracks)
    {
        // The given list object itself is kept, so a list held from before still has the old
        // tracks.
        g_list.Tracks = tracks;
    }

    public TrackSongInfo GetTrackInfo(string songId)
    {
        // Gives the first track with that id, or null when none matches or the list is empty.
        return Tracks.Find(t => t.songId == songId);
    }
}
