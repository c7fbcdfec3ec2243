/*
 * Drives the free-play song selection screen: it builds the list of selectable songs for the
 * current page, sorts it, tracks the selected song and map, and updates the covers, song bar,
 * level button and preview audio. The page, sort, counters and last song id live on the object
 * returned by CGlobalMgr.FreePlay.get(), not on this component. Awake starts load, which picks the
 * starting level name and calls SortSong, which rebuilds m_songs and calls resetSong. load then
 * waits for previews and sets m_setupEnd once the loading screen finishes. User input goes through
 * setSong and setSongLevel, and previews load one at a time through the queue in LoadPreview.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CFreePlaySceneMgr : CSingleton<CFreePlaySceneMgr>
{
    /// <summary>
    /// Set when the title button starts leaving the scene; the handler in Awake ignores presses
    /// while it is true.
    /// </summary>
    public bool m_actionBlock;
    /// <summary>
    /// Songs shown on the current page, rebuilt by SortSong; each entry is a clone whose Maps hold
    /// only the maps selectable on this page.
    /// </summary>
    public List<CSongList.SongData> m_songs = new List<CSongList.SongData>();
    public AudioClip m_songSelectionSound;
    public AudioClip m_changeSongSound;
    public AudioClip m_failSound;

    /// <summary>
    /// Preview clips in load order, trimmed to three by LoadPreview; an entry with a null clip
    /// records a failed load.
    /// </summary>
    private List<audioClipData> _audioClips = new List<audioClipData>();

    public ReferenceObject _ref = new ReferenceObject();

    public EFreePlayPage pageType { get { return CGlobalMgr.FreePlay.get().pageType; } }
    public EFreePlaySort sortType
    {
        get { return CGlobalMgr.FreePlay.get().sortType; }
        set { CGlobalMgr.FreePlay.get().sortType = value; }
    }
    public bool sortAscend
    {
        get { return CGlobalMgr.FreePlay.get().sortAscend; }
        set { CGlobalMgr.FreePlay.get().sortAscend = value; }
    }

    /// <summary>
    /// Returns the cached preview for the current song (null when its load failed), or null after
    /// starting a load. Callers poll while it is null and a load runs, and every uncached read
    /// starts another LoadPreview; duplicate ids are dropped by the queue.
    /// </summary>
    public AudioClip m_currentAudio
    {
        get
        {
            for (int i=0;i<_audioClips.Count;i++)
            {
                if (_audioClips[i].id == m_currentSong.PreviewAudio.id)
                {
                    return _audioClips[i].ac;
                }
            }
            StartCoroutine(LoadPreview(m_currentSong.PreviewAudio.id));
            return null;
        }
    }
    /// <summary>
    /// Null when m_songCounter is at or past the end of m_songs, for example when the list is
    /// empty.
    /// </summary>
    public CSongList.SongData m_currentSong
    {
        get
        {
            if (m_songs.Count > m_songCounter)
            {
                return m_songs[m_songCounter];
            }
            else { return null; }
        }
    }

    /// <summary>
    /// Indexes the current song's Maps with m_levelCounter, so it relies on resetSong, setSong or
    /// setSongLevel having kept the counter below that song's map count.
    /// </summary>
    public CSongList.MapData m_currentMap { get { return m_currentSong.Maps[m_levelCounter]; } }

    public int m_songCounter
    {
        get { return CGlobalMgr.FreePlay.get().songCounter; }
        set { CGlobalMgr.FreePlay.get().songCounter = value; }
    }

    /// <summary>
    /// Index into the current song's Maps, not a difficulty value.
    /// </summary>
    public int m_levelCounter
    {
        get { return CGlobalMgr.FreePlay.get().levelCounter; }
        set { CGlobalMgr.FreePlay.get().levelCounter = value; }
    }

    public float songListAppearTime = 1.0f;

    private IEnumerator load()
    {
        // Event info is refreshed only on the event page with a network connection; the result
        // object is not inspected, so a failed refresh does not stop the load.
        if(pageType == EFreePlayPage.EVENT && CNetwork.isNetworkConnected())
        {
            CServer.Result r = new CServer.Result();
            yield return StartCoroutine(CGlobalMgr.EventMgr.CacheUserEventInfo(false, r));
        }

        CGlobalMgr.NetworkSave.CompleteLoad();
        yield return 0;
        levelColor = new Color[7];
        levelColor[0] = new Color32(223, 244, 91, 255);//EASY
        levelColor[0] = new Color32(15, 244, 7, 255);//EASY
        levelColor[1] = new Color32(0, 243, 255, 255);//NORMAL
        levelColor[3] = new Color32(243, 0, 255, 255);//HARD
        levelColor[2] = Color.red;//BEAT
        levelColor[5] = Color.black;//RECORD
        levelColor[4] = Color.gray;//INVALID
        yield return 0;

        // Chooses the level name used by SortSong and resetSong. On the main menu and event pages
        // it is the level of the last played map (m_mapID) if that map is still in the song list,
        // otherwise BASIC. On the extra page it is always MEGA, and other pages keep the previous
        // value.
        if (pageType == EFreePlayPage.MAIN_MENU || pageType == EFreePlayPage.EVENT)
        {
            m_currentLeveName = EMapLevelName.BASIC;
            if (!string.IsNullOrEmpty(CGlobalMgr.MapPlayer.get().m_mapID))
            {
                CSongList.MapData md = CSongList.songList.getMapData(CGlobalMgr.MapPlayer.get().m_mapID);
                if (md != null)
                {
                    m_currentLeveName = md.LevelName;
                }
            }
        }
        else if (pageType == EFreePlayPage.EXTRA)
        {
            m_currentLeveName = EMapLevelName.MEGA;
        }

        // Runs before the event check below and before SortSong, both of which read getEvent().
        CGlobalMgr.EventMgr.ReCalEvent();

        // An event page with no active event whose song and maps are in the song list skips sorting
        // and shows the no-event panel instead, because resetSong would index an empty list.
        if (pageType != EFreePlayPage.EVENT || CGlobalMgr.EventMgr.getEvent().Exists(e => CSongList.songList[e.info.songid] != null && e.info.maps.Count > 0))
        {
            SortSong(sortType, sortAscend);

            // Waits until the first preview clip has loaded, so resetSong can assign a non-null
            // clip to the AudioSource; a load that failed leaves the song without a preview.
            while (m_currentAudio == null && loadingPreview)
            {
                yield return 0;
            }
            resetSong();
        }
        else
        {
            yield return StartCoroutine(_ref.noevent.Set());
        }

        // Waits until the preview queue is empty before telling children and the loading screen
        // that setup is done.
        while (loadingPreview)
        {
            yield return 0;
        }

        CPlayerInfo.addExp(0);

        // BroadcastMessage calls FreePlayLoadEnded on every component of this GameObject and its
        // children.
        BroadcastMessage("FreePlayLoadEnded");

        // With a loading screen present, m_setupEnd is set only when CLoadScene.Update later runs
        // this callback; without one, setup ends at once.
        if (CLoadScene.g_instance != null)
        {
            CLoadScene.g_instance.loadEnd(() =>
            {
                m_setupEnd = true;
            });
        }
        else
        {
            m_setupEnd = true;
        }
    }

    [HideInInspector]
    public bool m_setupEnd;
    [HideInInspector]
    public Color[] levelColor;
    public EMapLevelName m_currentLeveName;
    /// <summary>
    /// Rebuilds m_songs from the song list for the current page, orders it, restores the last
    /// played song's position and refreshes the display through resetSong. The requested sort and
    /// direction are stored on the shared state first, so they are kept even though the event page
    /// overrides the sort below.
    /// </summary>
    public void SortSong(EFreePlaySort sort, bool sortAs)
    {
        sortType = sort;
        sortAscend = sortAs;
        m_songs.Clear();

        EFreePlayPage type = CGlobalMgr.FreePlay.get().pageType;

        CSongList.SongList _songlist = CSongList.songList;
        foreach (CSongList.SongData sd in _songlist.Songs)
        {
            List<CSongList.MapData> mds = null;
            // Only MAIN_MENU and EXTRA draw from the full song list; on the event page mds stays
            // null, so this loop adds nothing and the songs come from events below.
            if (type == EFreePlayPage.MAIN_MENU)
            {
                mds = sd.RegularMaps;
            }
            if (type == EFreePlayPage.EXTRA)
            {
                mds = sd.ExtraMaps;
            }
            if (mds != null && mds.Count > 0)
            {
                CSongList.SongData songData = sd.Clone();

                // A hidden song whose package is not owned keeps only the maps owned as single
                // items. For example, a hidden song with three maps and one owned shows that one
                // map; with none owned it is dropped at the count check.
                if(songData.Type != CSongList.SongType.HIDDEN || (songData.Type == CSongList.SongType.HIDDEN  && CGlobalMgr.SaveMgr.saveData.PlayerInfo.isPackageOwned(sd.Package)))
                {
                    songData.Maps = mds;
                }
                else
                {
                    songData.Maps = new List<CSongList.MapData>();
                    for (int i =0; i < mds.Count; i++ )
                    {
                        if (CGlobalMgr.SaveMgr.saveData.PlayerInfo.isItemOwned(mds[i].id))
                        {
                            songData.Maps.Add(mds[i]);
                        }
                    }
                }

                if(songData.Maps.Count > 0)
                {
                    m_songs.Add(songData);
                }
            }
        }

        if (type == EFreePlayPage.EVENT)
        {
            List<CEventManager.EventItem> es = CGlobalMgr.EventMgr.getEvent();
            for (int i = 0; i < es.Count; i++)
            {
                // Event songs are looked up by id; an id missing from the song list is skipped.
                // Event maps that cannot be found are left out, and a song left with none is
                // dropped.
                CSongList.SongData sd = _songlist[es[i].info.songid];
                if (sd == null)
                {
                    continue;
                }
                sd = sd.Clone();
                sd.Maps = new List<CSongList.MapData>();

                for (int j = 0; j < es[i].info.maps.Count; j++)
                {
                    CSongList.MapData md = CSongList.songList.getMapData(es[i].info.maps[j].mapid);
                    if (md != null)
                    {
                        sd.Maps.Add(md);
                    }
                }
                if (sd.Maps.Count > 0)
                {
                    m_songs.Add(sd);
                }
            }
        }

        // Event songs keep the event order, reversed when descending; sortType still holds the
        // requested sort because it was stored before this override.
        if (type == EFreePlayPage.EVENT)
        {
            sort = EFreePlaySort.DEFAULT;
        }
        switch (sort)
        {
            case EFreePlaySort.DEFAULT:
                if (!sortAscend)
                {
                    m_songs.Reverse();
                }
                break;
            case EFreePlaySort.BPM:
                if (sortAscend)
                {
                    // Adding 0.001 × Index breaks BPM ties by list index: BPM 120 at index 5 gives
                    // 120.005 and sorts ahead of BPM 120 at index 7 (120.007).
                    m_songs.Sort((a, b) => { return (a.BPM + 0.001f * a.Index).CompareTo(b.BPM + 0.001f * b.Index); });
                }
                else
                {
                    // Naming the lambda's parameters (b, a) swaps the operands, so the same key
                    // gives descending order; the other descending branches below use the same
                    // trick.
                    m_songs.Sort((b, a) => { return (a.BPM + 0.001f * a.Index).CompareTo(b.BPM + 0.001f * b.Index); });
                }
                break;
            case EFreePlaySort.TITLE:
                if (sortAscend)
                {
                    // string.CompareTo is a culture-sensitive comparison, and equal names get no
                    // tie-break.
                    m_songs.Sort((a, b) => { return a.Name.CompareTo(b.Name); });
                }
                else
                {
                    m_songs.Sort((a, b) => { return b.Name.CompareTo(a.Name); });
                }
                break;
            case EFreePlaySort.GENRE:
                if (sortAscend)
                {
                    m_songs.Sort((a, b) =>
                    {
                        // Orders by genre index first, then by song index within a genre.
                        int result = a.GenreIndex.CompareTo(b.GenreIndex);
                        if (result == 0)
                        {
                            return a.Index.CompareTo(b.Index);
                        }
                        return result;
                    });
                }
                else
                {
                    m_songs.Sort((b, a) =>
                    {
                        int result = a.GenreIndex.CompareTo(b.GenreIndex);
                        if (result == 0)
                        {
                            return a.Index.CompareTo(b.Index);
                        }
                        return result;
                    });
                }
                break;
            case EFreePlaySort.LEVEL:
                if (sortAscend)
                {
                    m_songs.Sort((a, b) =>
                    {
                        // A song without a map at the current level name gets 100, which places it
                        // after songs that have one as long as real levels are below 100.
                        int lv_a = 100;
                        int lv_b = 100;
                        CSongList.MapData ad = a.GetMapByLevelName(m_currentLeveName);
                        if (ad != null)
                        {
                            lv_a = ad.level;
                        }
                        CSongList.MapData bd = b.GetMapByLevelName(m_currentLeveName);
                        if (bd != null)
                        {
                            lv_b = bd.level;
                        }

                        int result = lv_a.CompareTo(lv_b);
                        if (result == 0)
                        {
                            return a.Index.CompareTo(b.Index);
                        }
                        return result;
                    });
                }
                else
                {
                    m_songs.Sort((b, a) =>
                    {
                        // For descending order the missing-map default is 0, so those songs again
                        // end up last.
                        int lv_a = 0;
                        int lv_b = 0;
                        CSongList.MapData ad = a.GetMapByLevelName(m_currentLeveName);
                        if (ad != null)
                        {
                            lv_a = ad.level;
                        }
                        CSongList.MapData bd = b.GetMapByLevelName(m_currentLeveName);
                        if (bd != null)
                        {
                            lv_b = bd.level;
                        }

                        int result = lv_a.CompareTo(lv_b);
                        if (result == 0)
                        {
                            return a.Index.CompareTo(b.Index);
                        }
                        return result;
                    });
                }
                break;
            case EFreePlaySort.SCORE:
                {
                    CSaveFactory2.MapList mapsSave = CGlobalMgr.SaveMgr.saveData.Maps;
                    if (sortAscend)
                    {
                        m_songs.Sort((a, b) =>
                        {
                            // A missing map, or a HighScore of 0 (treated as never scored), gets
                            // 10000000, so the song sorts after scored songs below that value;
                            // equal values fall back to Index.
                            int score_a = 10000000;
                            int score_b = 10000000;
                            CSongList.MapData ad = a.GetMapByLevelName(m_currentLeveName);
                            if (ad != null)
                            {
                                int result = mapsSave[ad.id].HighScore;
                                if (result != 0)
                                {
                                    score_a = result;
                                }
                            }
                            CSongList.MapData bd = b.GetMapByLevelName(m_currentLeveName);
                            if (bd != null)
                            {
                                int result = mapsSave[bd.id].HighScore;
                                if (result != 0)
                                {
                                    score_b = result;
                                }
                            }
                            int final_result = score_a.CompareTo(score_b);
                            if (final_result == 0)
                            {
                                return a.Index.CompareTo(b.Index);
                            }
                            return final_result;
                        });
                    }
                    else
                    {
                        m_songs.Sort((b, a) =>
                        {
                            // For descending order, unscored songs get -1 so they still sort last.
                            int score_a = -1;
                            int score_b = -1;
                            CSongList.MapData ad = a.GetMapByLevelName(m_currentLeveName);
                            if (ad != null)
                            {
                                int result = mapsSave[ad.id].HighScore;
                                if (result != 0)
                                {
                                    score_a = result;
                                }
                            }
                            CSongList.MapData bd = b.GetMapByLevelName(m_currentLeveName);
                            if (bd != null)
                            {
                                int result = mapsSave[bd.id].HighScore;
                                if (result != 0)
                                {
                                    score_b = result;
                                }
                            }
                            int final_result = score_a.CompareTo(score_b);
                            if (final_result == 0)
                            {
                                return a.Index.CompareTo(b.Index);
                            }
                            return final_result;
                        });
                    }
                    break;
                }
            case EFreePlaySort.MISS:
                {
                    CSaveFactory2.MapList mapsSavemiss = CGlobalMgr.SaveMgr.saveData.Maps;
                    if (sortAscend)
                    {
                        m_songs.Sort((a, b) =>
                        {
                            // Misses are read only when the map has a nonzero HighScore; unplayed
                            // maps get 10000000 misses. For example, songs with 3 misses, 12
                            // misses and one unplayed map sort in that order.
                            int score_a = 10000000;
                            int score_b = 10000000;
                            CSongList.MapData ad = a.GetMapByLevelName(m_currentLeveName);
                            if (ad != null)
                            {
                                int result = mapsSavemiss[ad.id].HighScore;
                                if (result != 0)
                                {
                                    score_a = mapsSavemiss[ad.id].Miss;
                                }
                            }
                            CSongList.MapData bd = b.GetMapByLevelName(m_currentLeveName);
                            if (bd != null)
                            {
                                int result = mapsSavemiss[bd.id].HighScore;
                                if (result != 0)
                                {
                                    score_b = mapsSavemiss[bd.id].Miss;
                                }
                            }
                            int final_result = score_a.CompareTo(score_b);
                            if (final_result == 0)
                            {
                                return a.Index.CompareTo(b.Index);
                            }
                            return final_result;
                        });
                    }
                    else
                    {
                        m_songs.Sort((b, a) =>
                        {
                            // For descending order, -1 misses for unplayed maps keeps them last.
                            int score_a = -1;
                            int score_b = -1;
                            CSongList.MapData ad = a.GetMapByLevelName(m_currentLeveName);
                            if (ad != null)
                            {
                                int result = mapsSavemiss[ad.id].HighScore;
                                if (result != 0)
                                {
                                    score_a = mapsSavemiss[ad.id].Miss;
                                }
                            }
                            CSongList.MapData bd = b.GetMapByLevelName(m_currentLeveName);
                            if (bd != null)
                            {
                                int result = mapsSavemiss[bd.id].HighScore;
                                if (result != 0)
                                {
                                    score_b = mapsSavemiss[bd.id].Miss;
                                }
                            }
                            int final_result = score_a.CompareTo(score_b);
                            if (final_result == 0)
                            {
                                return a.Index.CompareTo(b.Index);
                            }
                            return final_result;
                        });
                    }
                    break;
                }
        }

        //scroll to last play song
        if (!string.IsNullOrEmpty(CGlobalMgr.FreePlay.get().songID))
        {
            // If the saved id is not in the new list, m_songCounter keeps its old value and
            // resetSong clamps it into range.
            for (int i = 0; i < m_songs.Count; i++)
            {
                if (m_songs[i].id == CGlobalMgr.FreePlay.get().songID)
                {
                    m_songCounter = i;
                    break;
                }
            }
        }
        _ref.m_songList.setUp();
        resetSong();
    }


    /// <summary>
    /// Starting load here begins setup before the first frame. The title handler reads the
    /// singleton's m_setupEnd and m_actionBlock, so it does nothing until setup ends and then acts
    /// only once.
    /// </summary>
    void Awake()
    {
        m_setupEnd = false;
        StartCoroutine(load());

        _ref.m_toTitle.onPressedEvent += () =>
        {
            if (CSingleton<CFreePlaySceneMgr>.Instance.m_setupEnd && !CSingleton<CFreePlaySceneMgr>.Instance.m_actionBlock)
            {
                CSingleton<CFreePlaySceneMgr>.Instance.m_actionBlock = true;
                CGlobalMgr.StartUp.load(gameObject, exitSave, null);
            }
        };
    }

    /// <summary>
    /// Ids waiting to be loaded, in request order and without duplicates.
    /// </summary>
    List<string> previewToLoad = new List<string>();
    /// <summary>
    /// True while one LoadPreview call runs the queue loop; other calls only enqueue their id and
    /// end at once.
    /// </summary>
    bool loadingPreview;
    /// <summary>
    /// Only the caller that finds loadingPreview false runs the loop, which works through the queue
    /// front to back, so previews load one at a time even when m_currentAudio is read many times.
    /// </summary>
    IEnumerator LoadPreview(string id)
    {
        if (!previewToLoad.Contains(id))
        {
            previewToLoad.Add(id);
        }

        if (!loadingPreview)
        {
            loadingPreview = true;
            while (previewToLoad.Count > 0)
            {
                var preview = new CLoadPkgMgr.CLoadPkgAsynOp<AudioClip>();
                yield return StartCoroutine(preview.getAsyn(previewToLoad[0], false));

				// The result is cached even when preview.obj is null, so m_currentAudio finds the
				// id and does not request it again while it stays cached.
				audioClipData acd = new audioClipData ();
				acd.id = previewToLoad[0];
				acd.ac = preview.obj;

				// Trimming follows the add, so loading a fourth preview evicts the oldest: with A,
				// B and C cached, loading D leaves B, C and D. An evicted id is loaded again if it
				// is requested later.
				_audioClips.Add(acd);
                previewToLoad.RemoveAt(0);

                //max clip limit to 3
                if (_audioClips.Count > 3)
                {
                    // The clip's data, its package and the asset are released together so the
                    // memory is actually freed; a failed load left no clip to release.
                    if (_audioClips[0].ac != null)
                    {
                        _audioClips[0].ac.UnloadAudioData();
                        CLoadPkgMgr.UnloadLoadPkg(_audioClips[0].id);
                        Resources.UnloadAsset(_audioClips[0].ac);
                    }
                    _audioClips[0].ac = null;


                    _audioClips.RemoveAt(0);
                }
            }
            loadingPreview = false;
        }
    }

    /// <summary>
    /// Coroutine that writes the save and then yields one frame; Awake hands it over when leaving
    /// for the title.
    /// </summary>
    IEnumerator exitSave()
    {
        CGlobalMgr.SaveMgr.Save();
        yield return 0;
    }

    void OnMouseDown()
    {
        if(!m_setupEnd)
        {
            return;
        }
    }

    /// <summary>
    /// Re-selects from m_songCounter after the list changes. It clamps the counter, then prefers
    /// the map whose level name matches m_currentLeveName. For example, with maps BASIC and HARD
    /// and the name HARD, the level counter becomes 1; with no match and a counter of 4 on a
    /// two-map song, it becomes 0.
    /// </summary>
    void resetSong()
    {
        m_songCounter = Mathf.Clamp(m_songCounter, 0, m_songs.Count - 1);

        if (m_songs[m_songCounter].Maps.Count <= m_levelCounter)
        {
            m_levelCounter = 0;
        }

        for (int i = 0; i < m_songs[m_songCounter].Maps.Count; i++)
        {
            if (m_songs[m_songCounter].Maps[i].LevelName == m_currentLeveName)
            {
                m_levelCounter = i;
                break;
            }
        }

        // Stored so SortSong can find this song again after a re-sort.
        CGlobalMgr.FreePlay.get().songID = m_currentSong.id;


        // Neighbour covers are set only when a neighbour exists; at either end of the list, the
        // unused cover keeps whatever it showed before.
        if (m_songCounter - 1 >= 0)
        {
            setCoverIconInternal (false, _ref.m_coverUp, m_songs [m_songCounter - 1]);
        }
        if (m_songCounter + 1 <= m_songs.Count - 1)
        {
            setCoverIconInternal (false, _ref.m_coverLow, m_songs [m_songCounter + 1]);
        }

        _ref.m_songBar.setSongInfo(m_currentSong, false);
        if (m_currentMap != null)
        {
            _ref.m_songBar.setLevel(m_currentMap);
        }

        setCoverIconInternal (true, _ref.m_cover, m_currentSong);

        // Each read of m_currentAudio may start a load. The clip is replaced and restarted only
        // when it differs, so an unchanged selection keeps playing; while the preview is still
        // loading, this assigns null.
        if (GetComponent<AudioSource>().clip != m_currentAudio)
        {
            GetComponent<AudioSource>().clip = m_currentAudio;
            GetComponent<AudioSource>().Play();
        }

        loadSongAsset();
		
		// On the event page, the timer gets the matching event's end time in ticks, or 0 when the
		// song has no event.
		if (pageType == EFreePlayPage.EVENT) {
			CEventManager.EventItem e = CGlobalMgr.EventMgr.getEventInfoBySongId (m_currentSong.id);
			if (e != null) {
				_ref.eventSongTimer.setTime(e.timeendtime.Ticks);
			} else {
				_ref.eventSongTimer.setTime(0);
			}
		}
    }

    /// <summary>
    /// Sets a cover's song and its badge. Songs that are available, or any song on the event page,
    /// show NONE when downloaded and DOWNLOAD otherwise; on the event page TIME replaces either
    /// when isSongAvailableNow is false. Other songs show their own SongType. Only the centre cover
    /// (currentSong true) toggles the start overlay, which stays visible only for a downloaded song
    /// that is not time-locked.
    /// </summary>
    public void setCoverIconInternal(bool currentSong, CFP_Cover cover, CSongList.SongData sd)
    {
        cover.setCover(sd);

        if (CPlayerInfo.checkSongAvailable(sd) || pageType == EFreePlayPage.EVENT)
        {
            if (currentSong)
            {
                if (CGlobalMgr.AssetBundleManagerUI.IsSongDownloaded(sd))
                {
                    _ref.m_startOverlay.gameObject.SetActive(true);
                    cover.setInfo(CSongList.SongType.NONE, sd);

                }
                else
                {
                    _ref.m_startOverlay.gameObject.SetActive(false);
                    cover.setInfo(CSongList.SongType.DOWNLOAD, sd);
                }

                if (!CGlobalMgr.EventMgr.isSongAvailableNow(sd.id) && (pageType == EFreePlayPage.EVENT))
                {
                    _ref.m_startOverlay.gameObject.SetActive(false);
                    cover.setInfo(CSongList.SongType.TIME, sd); 
                }
            }
            else
            {

                
                if (CGlobalMgr.AssetBundleManagerUI.IsSongDownloaded(sd))
                {
                    cover.setInfo(CSongList.SongType.NONE, sd);

                }
                else
                {
                    
                    cover.setInfo(CSongList.SongType.DOWNLOAD, sd);
                }


                if (!CGlobalMgr.EventMgr.isSongAvailableNow(sd.id) && ( pageType == EFreePlayPage.EVENT))
                {
                    
                    cover.setInfo(CSongList.SongType.TIME, sd);
                }
            }
        }
        else
        {
            if (currentSong)
            {
                _ref.m_startOverlay.gameObject.SetActive(false);
            }
            cover.setInfo(sd.Type, sd);
        }

    }

    /// <summary>
    /// Moves the selection to counter, clamped into range; selecting the current index returns
    /// early, so no sound plays. The level counter is checked against the new song's map count
    /// before m_songCounter changes, and then the map matching m_currentLeveName is preferred, as
    /// in resetSong.
    /// </summary>
    public void setSong(int counter)
    {
        counter = Mathf.Clamp(counter, 0, m_songs.Count - 1);

        if (m_songCounter == counter)
        {
            return;
        }

        if (m_songs[counter].Maps.Count <= m_levelCounter)
        {
            m_levelCounter = 0;
        }

        m_songCounter = counter;

        for (int i = 0; i < m_songs[m_songCounter].Maps.Count; i++)
        {
            if (m_songs[m_songCounter].Maps[i].LevelName == m_currentLeveName)
            {
                m_levelCounter = i;
                break;
            }
        }

        CGlobalMgr.FreePlay.get().songID = m_currentSong.id;


        if (m_songCounter - 1 >= 0)
        {
            setCoverIconInternal (false, _ref.m_coverUp, m_songs [m_songCounter - 1]);
        }
        if (m_songCounter + 1 <= m_songs.Count - 1)
        {
            setCoverIconInternal (false, _ref.m_coverLow, m_songs [m_songCounter + 1]);
        }

        _ref.m_songBar.setSongInfo(m_currentSong, true);
        if (m_currentMap != null)
        {
            _ref.m_songBar.setLevel(m_currentMap);
        }
        CSFX_Mgr.Play(m_songSelectionSound, 1f);
        setCoverIconInternal (true, _ref.m_cover, m_currentSong);

        if (pageType == EFreePlayPage.EVENT)
        {
            CEventManager.EventItem e = CGlobalMgr.EventMgr.getEventInfoBySongId(m_currentSong.id);
            if (e != null)
            {
                _ref.eventSongTimer.setTime(e.timeendtime.Ticks);
            }
            else
            {
                _ref.eventSongTimer.setTime(0);
            }
        }
    }

    public void loadSongAsset()
    {
    }

    /// <summary>
    /// Cycles to the current song's next map and wraps, so with three maps a counter of 2 goes to
    /// 0. A single-map song plays the fail sound and only refreshes the level button. The new map's
    /// level name becomes m_currentLeveName, so other songs open at the same level, and for BPM,
    /// LEVEL, SCORE and MISS the list is re-sorted through SortSong, which also calls resetSong.
    /// </summary>
    public void setSongLevel()
    {
        CGlobalMgr.FreePlay.get().songID = m_currentSong.id;
        if (m_songs[m_songCounter].Maps.Count == 1)
        {
            CSFX_Mgr.Play(m_failSound, 1f);
            _ref.m_levelBtn.setSongData(m_currentSong, m_levelCounter);
        }
        else
        {
            CSFX_Mgr.Play(m_changeSongSound, 1f);
            m_levelCounter++;
            if (m_levelCounter >= m_currentSong.Maps.Count)
            {
                m_levelCounter = 0;
            }
            _ref.m_levelBtn.setSongData(m_currentSong, m_levelCounter);

            if (m_currentMap != null)
            {
                _ref.m_songBar.setLevel(m_currentMap);
                m_currentLeveName = m_currentMap.LevelName;
            }

            //sort song list
            CSaveFactory2.MapData md = CGlobalMgr.SaveMgr.saveData.Maps[m_currentMap.id];
            switch (sortType)
            {
                case EFreePlaySort.BPM:
                case EFreePlaySort.LEVEL:
                case EFreePlaySort.SCORE:
                case EFreePlaySort.MISS:
                    SortSong(sortType, sortAscend);
                    break;
            }
        }
    }

    /// <summary>
    /// Sends FreePlayUIClear with obj to every component on this GameObject and its children.
    /// </summary>
    public void UIClear(UnityEngine.Object obj)
    {
        BroadcastMessage("FreePlayUIClear", obj);
    }
    void FreePlayUIClear()
    {

    }

    /// <summary>
    /// Scene objects assigned in the Inspector through the serialized public _ref field.
    /// </summary>
    [System.Serializable]
    public class ReferenceObject
    {
        public CFP_SongMove_Float m_songMove_float;

        public Camera cam;
        public CFP_Cover m_cover;
        public CFP_Cover m_coverUp;
        public CFP_Cover m_coverLow;

        public CFP_SongBar m_songBar;
        public CFP_SongList m_songList;
        public CFP_StartOverlay m_startOverlay;
        public CUI_Button m_toTitle;

        public CFP_SongAssetMgr songAseetMgr;
        public CFP_LevelBtn m_levelBtn;
        public CFP_EventSongTimer eventSongTimer;
        public CFP_EventNoSongMgr noevent;
    }

    private class audioClipData
    {
        public string id;
        public AudioClip ac;
    }
}
