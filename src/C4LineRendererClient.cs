/*
 * Turns the player's score history into a line graph. The score map comes from the CMapPlayer
 * singleton. When that map is empty, or after a run with hp at or below zero, it is padded with
 * zero-value samples. The samples are then averaged into 5-second buckets and scaled into a
 * boundWidth by boundHeight box. The resulting points go to the C4LineRenderer on the same object.
 * Each frame, Update writes show and alpha into the renderer's shared material.
 */
using UnityEngine;

public class C4LineRendererClient : MonoBehaviour
{

    private C4LineRenderer c4LineRenderer;
    private Material mat;
    public float show;
    public float alpha;
    public int pointCount = 20;
    public float lineWidth = 10f;
    public float boundWidth = 600f;
    public float boundHeight = 250f;
    /// <summary>
    /// Starting at -1 makes the first Update write alpha even when alpha is 0.
    /// </summary>
    float alphaOld = -1;
    private void Start()
    {
        initLineRenderer();
    }

    private void initLineRenderer()
    {
        var scoreMap = CSingleton<CMapPlayer>.Instance.m_scoreMap;
        // An empty map gets three zero samples at times 0, 10 and 20. That gives the later code a
        // last entry to read; 20/5 yields 4 points.
        if (scoreMap.Count == 0)
        {
            CMapPlayer.ScoreMapUnit smu = new CMapPlayer.ScoreMapUnit();
            smu.time = 0;
            smu.value = 0;
            scoreMap.Add(smu);

            CMapPlayer.ScoreMapUnit smu1 = new CMapPlayer.ScoreMapUnit();
            smu1.time = 10;
            smu1.value = 0;
            scoreMap.Add(smu1);

            CMapPlayer.ScoreMapUnit smu2 = new CMapPlayer.ScoreMapUnit();
            smu2.time = 20;
            smu2.value = 0;
            scoreMap.Add(smu2);
        }
        if (CSingleton<CMapPlayer>.Instance.m_hp <= 0)
        {
            // After a failed run, the curve is extended to the end of the chart. Every note in the
            // three note lists that is later than the last recorded sample adds a zero sample.
            scoreMap.Sort();
            //做补充处理
            CMapAsset mapAsset = CSingleton<CMapPlayer>.Instance.m_mapAsset;
            float maxTime=0f;//现存的数据中时间最长的，曲谱的值
            float lastSampleTime = scoreMap[scoreMap.Count - 1].time;//现存的数据中时间最长的，实际曲线中的值
            for (int i = 0; i < mapAsset.m_notes.m_notes.Count; i++)
            {
                if (mapAsset.m_notes.m_notes[i].m_time > maxTime)
                {
                    maxTime = mapAsset.m_notes.m_notes[i].m_time;
                }
                if (mapAsset.m_notes.m_notes[i].m_time > lastSampleTime)
                {
                    CMapPlayer.ScoreMapUnit smu = new CMapPlayer.ScoreMapUnit();
                    smu.time = mapAsset.m_notes.m_notes[i].m_time;
                    smu.value = 0;
                    scoreMap.Add(smu);
                }
            }
            for (int i = 0; i < mapAsset.m_notesLeft.m_notes.Count; i++)
            {
                if (mapAsset.m_notesLeft.m_notes[i].m_time > maxTime)
                {
                    maxTime = mapAsset.m_notesLeft.m_notes[i].m_time;
                }
                if (mapAsset.m_notesLeft.m_notes[i].m_time > lastSampleTime)
                {
                    CMapPlayer.ScoreMapUnit smu = new CMapPlayer.ScoreMapUnit();
                    smu.time = mapAsset.m_notesLeft.m_notes[i].m_time;
                    smu.value = 0;
                    scoreMap.Add(smu);
                }
            }
            for (int i = 0; i < mapAsset.m_notesRight.m_notes.Count; i++)
            {
                if (mapAsset.m_notesRight.m_notes[i].m_time > maxTime)
                {
                    maxTime = mapAsset.m_notesRight.m_notes[i].m_time;
                }
                if (mapAsset.m_notesRight.m_notes[i].m_time > lastSampleTime)
                {
                    CMapPlayer.ScoreMapUnit smu = new CMapPlayer.ScoreMapUnit();
                    smu.time = mapAsset.m_notesRight.m_notes[i].m_time;
                    smu.value = 0;
                    scoreMap.Add(smu);
                }
            }
        }

        // The map is sorted again because samples appended from the three lists can be out of
        // order.
        scoreMap.Sort();
        
        float interval = 5f;
        // Example: a last time of 20 gives 4 points, and a last time of 23 gives ceil(4.6), which
        // is 5.
        pointCount = Mathf.CeilToInt(scoreMap[scoreMap.Count - 1].time / interval);
        c4LineRenderer = GetComponent<C4LineRenderer>();
        c4LineRenderer.pointDatas = new C4LineRenderer.PointData[pointCount];
        int[] pointDataCountNum = new int[pointCount];
        for (int i = 0; i < scoreMap.Count; i++)
        {
            // A sample at time t lands in bucket ceil(t/5)-1, clamped to 0. So t=0 and t=5 go to
            // bucket 0, while t=5.1 and t=10 go to bucket 1.
            int index = Mathf.CeilToInt(scoreMap[i].time / interval) - 1;
            index = Mathf.Max(index, 0);
            c4LineRenderer.pointDatas[index].localPos.y += scoreMap[i].value;
            pointDataCountNum[index]++;
        }

        for (int i = 0; i < pointCount; i++)
        {
            // A bucket with samples gets their mean times boundHeight. An empty bucket copies the
            // previous bucket's height, or 0 if it is the first bucket.
            if (pointDataCountNum[i] != 0)
            {
                c4LineRenderer.pointDatas[i].localPos.y /= pointDataCountNum[i];
                c4LineRenderer.pointDatas[i].localPos.y *= boundHeight;
            }
            else
            {
                if (i > 0)
                    c4LineRenderer.pointDatas[i].localPos.y = c4LineRenderer.pointDatas[i - 1].localPos.y;
                else
                    c4LineRenderer.pointDatas[i].localPos.y = 0f;
            }
            c4LineRenderer.pointDatas[i].localPos.x = i * boundWidth / (pointCount - 1);
            c4LineRenderer.pointDatas[i].width = lineWidth;
        }
        // Init must run after pointDatas is fully filled. The material is read afterwards because
        // Init is what assigns it to the renderer.
        c4LineRenderer.Init();
        mat = c4LineRenderer.GetComponent<MeshRenderer>().sharedMaterial;
    }

    private void Update()
    {
        // With fewer than two points, Init assigns no material, so the lookup is retried every
        // frame.
        if (mat == null)
        {
            mat = c4LineRenderer.GetComponent<MeshRenderer>().sharedMaterial;
        }

        if (mat != null)
        {
            // show is written every frame, while alpha is written only when it changes.
            mat.SetFloat("_MaskTexcoordU", show);
        }

        if (mat != null && alphaOld != alpha)
        {
            alphaOld = alpha;
            mat.SetFloat("_MasterAlphaControl", alpha);
        }
    }
}
