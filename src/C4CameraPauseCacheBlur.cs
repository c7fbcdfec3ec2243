/*
 * Turns a camera's view into a still, blurred and tinted image, then fades it back out. Starting a
 * blur makes the camera render one frame into a temporary texture, optionally turn off lower-depth
 * cameras, and stop drawing its layers. It then blurs that image once per frame, totalBlurFrameNum
 * times, by ping-ponging between two pooled textures, and draws the latest result to the screen
 * every frame. A restore puts back the camera's mask and clear flags, fades the image out over
 * fadeOutDuration, then releases the textures. State orders these phases, and a request made
 * mid-phase waits in delayMethodToCall until the phase ends.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Camera))]
[DisallowMultipleComponent]
public class C4CameraPauseCacheBlur : MonoBehaviour
{
    /// <summary>
    /// 镜头模糊缓冲
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private Shader blurCacheShader;
    //特效材质
    private Material _blurMat = null;
    /// <summary>
    /// Built on first use from blurCacheShader, falling back to a lookup by shader name when none
    /// was serialized. HideAndDontSave keeps the material out of the scene and saving, so OnDestroy
    /// destroys it explicitly. Passes are picked by index: 0 for each blur step, 1 for the
    /// on-screen image while blurred, 2 for the fade-out, and 3 then 4 for the stencil mask and
    /// cache copy.
    /// </summary>
    private Material blurMat
    {
        get
        {
            if (this._blurMat == null)
            {
                if (this.blurCacheShader == null)
                {
                    this.blurCacheShader = Shader.Find("Hidden/C4CameraPauseCacheBlur");
                }
                //实例化材质
                this._blurMat = new Material(this.blurCacheShader)
                {
                    hideFlags = HideFlags.HideAndDontSave
                };
            }
            return this._blurMat;
        }
    }
    //镜头变量
    private Camera _cam = null;
    /// <summary>
    /// Cached on first read; RequireComponent ensures a Camera is on this object.
    /// </summary>
    private Camera Cam
    {
        get
        {
            if (this._cam == null)
            {
                this._cam = this.GetComponent<Camera>();
            }
            return this._cam;
        }
    }
    //处理状态枚举
    private State _state = State.Disable;
    /// <summary>
    /// Readable from outside, but only this class changes it.
    /// </summary>
    public State ProcessState
    {
        get { return _state; }
        private set { _state = value; }
    }

    [Tooltip("should log cache events in console?")]
    public bool shouldLogDebugMessage;

    [Tooltip("pick the least depth option for this camera's cache, NoDepth(0bit) -> DepthOnly(16bit) -> DepthAndStencil(24bit)")]
    public Depth cacheRenderingDepth = Depth.Auto;
    /// <summary>
    /// Its parity decides which of the two textures holds the final image when fading out.
    /// </summary>
    [Range(1, 60), Tooltip("number of frame to process blur(1 blur per frame), it is frame dependent")]
    public int totalBlurFrameNum = 10;
    /// <summary>
    /// Stays -1 until calculateCacheRTWidthHeight runs, which CallStartBlurNow and the screen-size
    /// check both do before any texture is requested.
    /// </summary>
    int cacheRTWidth = -1;
    int cacheRTHeight = -1;
    [Range(0.01f, 4f), Tooltip("the lower the memory usage, the more blurry the final image, but it makes the final image blocky")]
    public float memoryMBAllocateToCache = 0.5f;
    [Tooltip("you can tint the final blurred image with a color, set it to white if you just want blur")]
    public Color finalPauseColorTint = new Color(0.88f, 0.88f, 0.88f, 1f);
    [Tooltip("will make Blit sample correct portion of the screen")]
    public bool correctToTargetAspect = false;
    public float targetAspect = 16f / 9f;

    //缓存图像渲染纹理
    RenderTexture blurCacheRTA;
    /// <summary>
    /// The two ping-pong textures: each blur step requests one, blurs the other into it and
    /// releases the source, so only one is held between frames.
    /// </summary>
    RenderTexture blurCacheRTB;

    /// <summary>
    /// Starts at -1 so the first Update counts as a size change and computes the cache size.
    /// </summary>
    int previousScreenWidth = -1;
    int previousScreenHeight = -1;

    //原始图层
    LayerMask originalLayerMask;

    //原始清空类型
    CameraClearFlags originalClearFlags;

    /// <summary>
    /// Number of blur steps done; when even the latest image is in blurCacheRTA, when odd in
    /// blurCacheRTB.
    /// </summary>
    int blurFrameCounter = 0;
    //开始渐变时间
    float fadeOutStartTime;

    [Tooltip("cameras earlier than this will not affect final result when pausing, so enable this toggle can save battery")]
    public bool autoDisableEarlyCameraWhenPausing = true;
    /// <summary>
    /// Records a camera that was turned off for the pause so restore can turn it back on.
    /// </summary>
    struct EarlyCamRestore
    {
        public Camera cam;
        public float camDepth;
    }
    /// <summary>
    /// Filled on the first cached frame, emptied by CallStartRestore; OnDestroy re-enables whatever
    /// is still listed.
    /// </summary>
    List<EarlyCamRestore> earlyCamList = new List<EarlyCamRestore>();

    //渐变时间
    public float fadeOutDuration = 1f;

    public UnityEvent OnBlurringFullyFinalized;
    public UnityEvent OnRestoreFullyFinished;

    //缓存等级
    public enum Depth
    {
        /// <summary>
        /// Non-Auto values are bit counts passed straight to RenderTexture.GetTemporary; Auto is
        /// resolved in determineCacheRTDepth.
        /// </summary>
        Auto = -1,
        NoDepth = 0,
        DepthOnly = 16,
        DepthAndStencil = 24
    }

    //渲染步骤
    public enum State
    {
        /// <summary>
        /// Phases run Disable, FirstFrameCache, BlurringBlit, BlurFinBlit, FadingOut, then back to
        /// Disable.
        /// </summary>
        Disable = 0,
        FirstFrameCache,
        BlurringBlit,
        BlurFinBlit,
        FadingOut
    }
    /// <summary>
    /// Holds at most one deferred request. OnPostRender compares it with CallStartBlurNow or
    /// CallStartRestore to decide which phase end runs it.
    /// </summary>
    System.Action delayMethodToCall;



    /// <summary>
    /// Either call may be deferred rather than acting at once if the current phase does not allow
    /// it.
    /// </summary>
    public void SetBlurCacheEnable(bool shouldEnable)
    {
        if (shouldEnable)
        {
            CallStartBlurNow();
        }
        else
        {
            CallStartRestore();
        }
    }



    void Update()
    {
        detectUpdateScreenWidthHeightChange();
    }

    //while OnPreRender is called, camera.pixelRect is obselette and cant be used
    void OnPreRender()
    {
        if (ProcessState == State.Disable) return;
        if (ProcessState == State.FirstFrameCache)
        {
            // The depth is chosen before targetTexture is replaced, so Auto still sees the
            // camera's own target. Rendering into this texture makes the frame land in the cache
            // instead of on screen.
            blurCacheRTA = RenderTexture.GetTemporary (cacheRTWidth, cacheRTHeight, determineCacheRTDepth());
            Cam.targetTexture = blurCacheRTA;
            //if original camera clear flag is depth or nothing
            if (originalClearFlags == CameraClearFlags.Depth || originalClearFlags == CameraClearFlags.Nothing)
            {
                // Runs only when the camera keeps what is already in the buffer instead of
                // clearing it; the stencil pass comes before the copy into the cache.
                Graphics.Blit(null, null as RenderTexture, blurMat, 3);     //setup stencil mask
                Graphics.Blit(null, blurCacheRTA, blurMat, 4);              //blit to cache
            }
        }
        if (ProcessState == State.FadingOut)
        {
            // The camera renders to the screen again with its restored mask and clear flags, and
            // OnPostRender lays the fading cache over it.
            Cam.targetTexture = null;
        }
    }
    //while OnPreRender is called, camera.pixelRect is obselette and cant be used
    void OnPostRender()
    {
        if (ProcessState == State.Disable) return;
        if (ProcessState == State.FirstFrameCache)
        {
            // Each enabled camera with a lower depth draws before this one, so it is turned off
            // and recorded for restore.
            if (autoDisableEarlyCameraWhenPausing)
            {
                Camera[] allCam = Camera.allCameras;
                for (int i = 0; i < allCam.Length; i++)
                {
                    if (allCam[i].depth < Cam.depth)
                    {
                        EarlyCamRestore ecr = new EarlyCamRestore();
                        ecr.cam = allCam[i];
                        ecr.camDepth = allCam[i].depth;
                        earlyCamList.Add(ecr);
                        allCam[i].enabled = false;
                    }
                }
            }

            // The camera now draws no layers and clears to a solid color, so the screen shows only
            // what this script blits. Because the state changes here, this same call falls into
            // the blur branch below and does the first blur step at once.
            ProcessState = State.BlurringBlit;
            Cam.cullingMask = 0;
            Cam.clearFlags = CameraClearFlags.SolidColor;
        }
        if (ProcessState == State.FadingOut)
        {
            // t runs from 0 to 1 over fadeOutDuration: the tint eases toward white and alpha
            // toward zero. With a duration of 1 and 0.25 s elapsed, alpha is 0.75.
            float fadeElapsed = Time.time - fadeOutStartTime;
            if (fadeElapsed < fadeOutDuration)
            {
                float t = fadeElapsed / fadeOutDuration;
                Color c = Color.Lerp(this.finalPauseColorTint, Color.white, t);
                c.a = Mathf.Lerp(1f, 0f, t);
                blurMat.color = c;
                // After blurring, blurFrameCounter equals totalBlurFrameNum, so the same parity
                // picks the texture holding the last blur result.
                if (totalBlurFrameNum % 2 == 0)
                {
                    Graphics.Blit(blurCacheRTA, null as RenderTexture, blurMat, 2);
                }
                else
                {
                    Graphics.Blit(blurCacheRTB, null as RenderTexture, blurMat, 2);
                }
            }
            else
            {
                // When the fade ends, the textures are freed, the event fires, and a blur
                // requested during the fade starts right away.
                DebugLog("restore fade out fin");
                ReleaseAllRT();
                if(OnRestoreFullyFinished != null)
                {
                    OnRestoreFullyFinished.Invoke();
                }
                ProcessState = State.Disable;
                if (delayMethodToCall == CallStartBlurNow)
                {
                    delayMethodToCall.Invoke();
                    delayMethodToCall = null;
                }
            }
        }
        //doing the first blit blur, cache..BlurringBlit..BlurringBlit..BlurringBlit..BlurringBlit..BlurringBlit...BlurFinBlit...FadingOut..FadingOut..FadingOut
        else
        {
            // One blur step per frame. With a count of 3: A into B, then B into A, then A into B,
            // ending in B.
            if (blurFrameCounter < totalBlurFrameNum)
            {
                if (blurFrameCounter % 2 == 0)
                {
                    blurCacheRTB = RenderTexture.GetTemporary(cacheRTWidth, cacheRTHeight);
                    Cam.targetTexture = blurCacheRTB;
                    Graphics.Blit(blurCacheRTA, blurCacheRTB, blurMat, 0);
                    RenderTexture.ReleaseTemporary(blurCacheRTA);
                    blurCacheRTA = null;
                }
                else
                {
                    blurCacheRTA = RenderTexture.GetTemporary(cacheRTWidth, cacheRTHeight);
                    Cam.targetTexture = blurCacheRTA;
                    Graphics.Blit(blurCacheRTB, blurCacheRTA, blurMat, 0);
                    RenderTexture.ReleaseTemporary(blurCacheRTB);
                    blurCacheRTB = null;
                }
                blurFrameCounter++;
            }
            else if (ProcessState == State.BlurringBlit)
            {
                DebugLog("Blur fin");
                if (OnBlurringFullyFinalized != null){
                    OnBlurringFullyFinalized.Invoke();
                }
                ProcessState = State.BlurFinBlit;
                if (delayMethodToCall == CallStartRestore)
                {
                    StartCoroutine(delayCall());
                }
            }

            // Every blurring or finished frame redraws the current image with a tint weighted by
            // progress. With 10 steps and 5 done the tint is halfway from white; in BlurFinBlit it
            // is the full tint.
            Cam.targetTexture = null;
            RenderTexture.active = null;
            blurMat.color = Color.Lerp(Color.white, this.finalPauseColorTint, (((float)blurFrameCounter) / ((float)totalBlurFrameNum)));

            RenderTexture blurCache;
            if (blurFrameCounter % 2 == 0) blurCache = blurCacheRTA;
            else blurCache = blurCacheRTB;
            Graphics.Blit(blurCache, null as RenderTexture, blurMat, 1);//blit finalize
        }
    }
    /// <summary>
    /// Puts back camera settings and other cameras so a destroyed component does not leave them
    /// paused.
    /// </summary>
    void OnDestroy()
    {
        ReleaseAllRT();
        Destroy(_blurMat);
        // The camera's mask and clear flags are read when a blur begins and put back by its
        // restore, so they are put back here only while a blur is under way.
        if (ProcessState != State.Disable)
        {
            Cam.cullingMask = (int)originalLayerMask;
            Cam.clearFlags = originalClearFlags;
        }
        for (int i = 0; i < earlyCamList.Count; i++)
        {
            earlyCamList[i].cam.enabled = true;
        }
    }


    /// <summary>
    /// Runs the deferred call after the frame finishes rendering, then clears it.
    /// </summary>
    IEnumerator delayCall()
    {
        yield return new WaitForEndOfFrame();
        delayMethodToCall.Invoke();
        delayMethodToCall = null;
    }

    /// <summary>
    /// Size and screen dimensions are updated even when the start is deferred, so the Update check
    /// does not treat the current size as a change. A deferred start runs only when a fade-out
    /// finishes.
    /// </summary>
    void CallStartBlurNow()
    {
        calculateCacheRTWidthHeight();
        previousScreenWidth = Screen.width;
        previousScreenHeight = Screen.height;

        if(ProcessState != State.Disable)
        {
            DebugLogWarning("Still processing, override delay call when complete, so this command will start right after current process finished");
            delayMethodToCall = CallStartBlurNow;
            return;
        }

        DebugLog("Start blur now");
        delayMethodToCall = null;
        ReleaseAllRT();

        blurFrameCounter = 0;
        // Saved here and written back by CallStartRestore and OnDestroy.
        originalLayerMask = Cam.cullingMask;
        originalClearFlags = Cam.clearFlags;
        ProcessState = State.FirstFrameCache;

        // With a 2.0 screen against a 16:9 target, x becomes about 0.889; with a 4:3 screen, y
        // becomes 0.75.
        Vector2 aspectScale = Vector2.one;
        float screenAspect = (((float)Screen.width) / ((float)Screen.height));
        if (screenAspect > targetAspect)
        {
            aspectScale.x = targetAspect / screenAspect;
        }else if(screenAspect < targetAspect)
        {
            aspectScale.y = screenAspect / targetAspect;
        }

        if (correctToTargetAspect){
            blurMat.SetVector("_AspectFix", aspectScale);
        }
        else
        {
            blurMat.SetVector("_AspectFix", new Vector2(1f,1f));
        }

    }

    /// <summary>
    /// Acts only in BlurFinBlit; otherwise it is stored and run when blurring finishes. A request
    /// made while Disable is cleared when the next blur starts.
    /// </summary>
    void CallStartRestore()
    {
        if (ProcessState != State.BlurFinBlit)
        {
            DebugLogWarning("Still processing, override delay call when complete, so this command will start right after current process finished");
            delayMethodToCall = CallStartRestore;
            return;
        }
        
        for (int i = 0; i < earlyCamList.Count; i++)
        {
            earlyCamList[i].cam.enabled = true;
        }
        earlyCamList.Clear();

        DebugLog("Start restore now");
        delayMethodToCall = null;
        Cam.cullingMask = this.originalLayerMask;
        ProcessState = State.FadingOut;
        fadeOutStartTime = Time.time;
        Cam.clearFlags = originalClearFlags;
    }

    #region Helper

    /// <summary>
    /// A mid-blur resize restarts everything: forcing BlurFinBlit makes CallStartRestore act now,
    /// and forcing Disable makes CallStartBlurNow start a fresh cache at the new size rather than
    /// deferring.
    /// </summary>
    void detectUpdateScreenWidthHeightChange()
    {
        if (previousScreenWidth != Screen.width || previousScreenHeight != Screen.height)
        {
            previousScreenWidth = Screen.width;
            previousScreenHeight = Screen.height;
            calculateCacheRTWidthHeight();

            if (ProcessState != State.Disable && ProcessState != State.FadingOut)
            {
                ProcessState = State.BlurFinBlit;
                CallStartRestore();
                ProcessState = State.Disable;
                CallStartBlurNow();
            }
        }
    }
    /// <summary>
    /// Nulling each field lets this be called repeatedly and lets later code test for a held
    /// texture.
    /// </summary>
    void ReleaseAllRT()
    {
        if (blurCacheRTA != null)
        {
            RenderTexture.ReleaseTemporary(blurCacheRTA);
            blurCacheRTA = null;
        }
        if (blurCacheRTB != null)
        {
            RenderTexture.ReleaseTemporary(blurCacheRTB);
            blurCacheRTB = null;
        }
    }

    /// <summary>
    /// Memory is turned into a pixel count at 4 bytes per pixel, then split by aspect. For 0.5 MB
    /// on 1920x1080: 125000 pixels, height 265, width 471.
    /// </summary>
    void calculateCacheRTWidthHeight()
    {
        float screenAspect = (((float)Screen.width) / ((float)Screen.height));
        this.cacheRTHeight = (int)Mathf.Sqrt((this.memoryMBAllocateToCache * 1000000f) / 4f / screenAspect);
        this.cacheRTWidth = (int)(cacheRTHeight * screenAspect);
    }

    //if the setting is using auto, return depth 24 if the camera is not rendering into render texture, else return pixel depth into render target to align
    int determineCacheRTDepth()
    {
        if (cacheRenderingDepth != Depth.Auto) return (int)cacheRenderingDepth;
        if (Cam.targetTexture == null) return (int)Depth.DepthAndStencil;
        return Cam.targetTexture.depth;
    }
    /// <summary>
    /// Both log helpers print only when shouldLogDebugMessage is on.
    /// </summary>
    void DebugLog(string message)
    {
        if (shouldLogDebugMessage) Debug.Log(message);
    }
    void DebugLogWarning(string message)
    {
        if (shouldLogDebugMessage) Debug.LogWarning(message);
    }
    #endregion
}
