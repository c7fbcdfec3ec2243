/*
 * Downloads news entries from a server, filtered by keywords, and caches each entry's image as a
 * JPG under the save directory. Start deletes cached images 15 or more days old, then runs
 * spriteCache. spriteCache queries the server, fills News from the JSON reply, downloads missing
 * images one at a time and builds sprites, then marks setup done if any entries arrived.
 * getNewsDisplay returns a random entry with a sprite, or a random defData entry when none can be
 * shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using MiniJSON;

public class C4News : MonoBehaviour
{
    [Serializable]
    public class CNewsDisplay
    {
        public Int64 id;
        public string type;
        public string url;
        public string message;
        public Sprite sprite = null;
    }

    public string Serverurl = string.Empty;
    public string[] Keywords;
    /// <summary>
    /// Filled only by spriteCache, and replaced only when the reply contains a news list.
    /// </summary>
    private List<CNewsDisplay> News = new List<CNewsDisplay>();
    public string playerPrefsKey = "Country";
    /// <summary>
    /// getNewsDisplay indexes this as the fallback, so it needs at least one entry.
    /// </summary>
    public CNewsDisplay[] defData;
    private bool setupEnded = false;

    /// <summary>
    /// Gives null rather than an empty list before setup finishes or when nothing was received.
    /// </summary>
    public List<CNewsDisplay> NewsDownloaded
    {
        get
        {
            if (setupEnded && News.Count > 0)
                return News;
            else
                return null;
        }
    }

    void Start()
    {
        // getImageDir creates the folder if missing, so listing it works on first run.
        string[] files = Directory.GetFiles(getImageDir());
        for (int i = 0; i < files.Length; i++)
        {
            // Age is whole days, truncated: 15.9 days gives 15 and the file is deleted; 14.9 gives
            // 14 and it is kept.
            long age = (DateTime.UtcNow.Ticks - File.GetLastWriteTimeUtc(files[i]).Ticks) / (TimeSpan.TicksPerDay);
            if (age >= 15)
                File.Delete(files[i]);
        }
        StartCoroutine(spriteCache());
    }
    public CNewsDisplay getNewsDisplay()
    {
        if (setupEnded)
        {
            // An entry whose sprite is not built yet is loaded from the cached file on demand; if
            // the file is absent, a default entry is returned instead.
            int r = UnityEngine.Random.Range(0, News.Count);
            var nd = News[r];
            if (nd.sprite != null)
                return nd;
            else
            {
                if (File.Exists(getImagePath(nd.id)))
                {
                    byte[] bs = File.ReadAllBytes(getImagePath(nd.id));
                    // LoadImage resizes the 1x1 texture to the image's own size; the pivot puts
                    // the sprite's origin at its top center.
                    Texture2D t = new Texture2D(1, 1);
                    t.LoadImage(bs);
                    nd.sprite = Sprite.Create(t, new Rect(Vector2.zero, new Vector2(t.width, t.height)), new Vector2(0.5f, 1.0f));
                    return nd;
                }
                else
                {
                    int ri = UnityEngine.Random.Range(0, defData.Length);
                    return defData[ri];
                }
            }
        }
        else
        {
            int ri = UnityEngine.Random.Range(0, defData.Length);
            return defData[ri];
        }
    }
    IEnumerator spriteCache()
    {
        // Builds a comma-separated keyword list: the serialized Keywords, the saved country if
        // present, the system language and the saved language, each URL-escaped, with no comma
        // after the last.
        var url = new System.Text.StringBuilder(Serverurl);
        url.Append("/get?key=");

        var keywords = new List<string>(Keywords);
        if (PlayerPrefs.HasKey(playerPrefsKey))
            keywords.Add(PlayerPrefs.GetString(playerPrefsKey));
        keywords.Add(Application.systemLanguage.ToString());
        keywords.Add(CGlobalMgr.SaveMgr.saveData.Setting.Language.ToString());
        for (var i = 0; i < keywords.Count; i++)
        {
            url.Append(WWW.EscapeURL(keywords[i]));
            if (i != (keywords.Count - 1))
                url.Append(",");
        }
        WWW gets = new WWW(url.ToString());

        yield return gets;

        // Expects a top-level JSON object whose "news" value is a list of objects with id, type,
        // message and url; entries that are not objects are skipped.
        if (string.IsNullOrEmpty(gets.error))
        {
            Dictionary<string, object> dicts = Json.Deserialize(gets.text) as Dictionary<string, object>;
            if (dicts.ContainsKey("news"))
            {
                var news = dicts["news"] as List<object>;
                if (news != null)
                {
                    News.Clear();
                    for (var i = 0; i < news.Count; i++)
                    {
                        CNewsDisplay no = new CNewsDisplay();
                        var obj = news[i] as Dictionary<string, object>;
                        if (obj != null)
                        {
                            no.id = (Int64)obj["id"];
                            no.type = obj["type"].ToString();
                            no.message = obj["message"].ToString();
                            no.url = obj["url"].ToString();
                            News.Add(no);
                        }

                    }
                }

            }

            // Images are fetched only when not already cached, one request at a time. An entry
            // whose image never arrives keeps a null sprite.
            for (var i = 0; i < News.Count; i++)
            {
                if (!File.Exists(getImagePath(News[i].id)))
                {
                    WWW load = new WWW(Serverurl + "/load?id=" + News[i].id);
                    yield return load;
                    if (string.IsNullOrEmpty(load.error))
                    {
                        // Each read of load.texture makes a new texture, so this one is destroyed after use.
                        Texture2D tex = load.texture;
                        // The downloaded texture is re-encoded as JPG so every cached file matches
                        // the .jpg name.
                        byte[] bs = tex.EncodeToJPG();
                        Destroy(tex);
                        File.WriteAllBytes(getImagePath(News[i].id), bs);
                    }
                }
                if (!File.Exists(getImagePath(News[i].id)))
                    continue;
                byte[] b = File.ReadAllBytes(getImagePath(News[i].id));
                Texture2D t = new Texture2D(1, 1);
                t.LoadImage(b);
                News[i].sprite = Sprite.Create(t, new Rect(Vector2.zero, new Vector2(t.width, t.height)), new Vector2(0.5f, 1.0f));
                while (News[i].sprite == null) yield return 0;
            }

            // Set even if some images are missing, since getNewsDisplay handles those entries.
            if (News.Count > 0)
            {
                setupEnded = true;
            }
        }
    }

    private string getImageDir()
    {
        string DIR = System.IO.Path.Combine(CSaveMgr<CSaveDataBase>.SAVE_DIR, "News");
        if (!Directory.Exists(DIR))
        {
            Directory.CreateDirectory(DIR);
        }
        return DIR;
    }
    /// <summary>
    /// Each entry's image file is named by its id.
    /// </summary>
    private string getImagePath(Int64 id)
    {
        return System.IO.Path.Combine(getImageDir(), id + ".jpg");
    }
    public void getGeographicalCoordinates()
    {
    }
}
