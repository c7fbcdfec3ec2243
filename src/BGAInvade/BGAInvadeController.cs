/*
 * Drives a background scene's rotating and bobbing children, a legacy Animation and missile
 * spawning from events raised by the sibling CMP_BGAnim. Start caches every RotateZ and SinMove
 * under this object, stops and disables the Animation, and subscribes to the play, pause and
 * perfect events. Play and pause set shouldUpdateAll and start or stop the clip. Update then
 * pushes that flag each frame to all cached scripts and to the Animation's enabled state. Perfect
 * events spawn a missile from the child IxriTroGOSpawnInOrder only while shouldSpawnMissile is
 * set.
 */
using UnityEngine;

namespace BGAInvade
{
    public class BGAInvadeController : MonoBehaviour
    {

        RotateZ[] allRotateZScripts;
        SinMove[] allSinMoveScripts;

        Animation animationBGAInvade;

        IxriTroGOSpawnInOrder missileSpawnScript;

        float currentTime;

        public bool shouldSpawnMissile;

        //master flag
        public bool shouldUpdateAll = true;

        void Start()
        {
            allRotateZScripts = GetComponentsInChildren<RotateZ>();
            allSinMoveScripts = GetComponentsInChildren<SinMove>();

            animationBGAInvade = GetComponent<Animation>();

            missileSpawnScript = GetComponentInChildren<IxriTroGOSpawnInOrder>();

            // The clip stays stopped until a play event rewinds and starts it. Update re-enables
            // the component from shouldUpdateAll, which starts true.
            animationBGAInvade.Stop();
            animationBGAInvade.enabled = false;

            //observe CMP_BGAnim
            CMP_BGAnim cmp_BGanim = GetComponent<CMP_BGAnim>();

            cmp_BGanim.onPlay += PlayNow;
            cmp_BGanim.onPause += PauseNow;

            cmp_BGanim.onPerfect += SpawnMissle;
        }

        private void PlayNow()
        {
            shouldUpdateAll = true;
            var anim = animationBGAInvade;

            if (anim != null)
            {
                anim.Rewind();
                // Speed is bars per second scaled by 12/96 and then 1.65. At 60 bars per minute
                // this gives 1 * 0.125 * 1.65 = 0.20625.
                anim[anim.clip.name].speed = CSingleton<CMapPlayer>.Instance.m_mapAsset.m_barPerMin / 60 * 12f / 96f * 1.65f;

                // The start time uses the same scale, so bar 8 starts the clip at 8 * 0.125 * 1.65
                // = 1.65 s. Only at bar 0 is mapTimeOffset added.
                if (CSingleton<CMapPlayer>.Instance.barTime != 0)
                {
                    anim[anim.clip.name].time = ((float)CSingleton<CMapPlayer>.Instance.barTime) * 12f / 96f * 1.65f;
                }
                else
                {
                    anim[anim.clip.name].time = ((float)CSingleton<CMapPlayer>.Instance.barTime) * 12f / 96f * 1.65f + CSingleton<CMapPlayer>.Instance.mapTimeOffset;
                }

                anim.Play();
            }
        }

        //need to notify all the script are paused
        private void PauseNow()
        {
            shouldUpdateAll = false;

            animationBGAInvade.Stop();
        }

        private void SpawnMissle(INote note)
        {
            if (shouldSpawnMissile)
            {
                missileSpawnScript.SpawnPrefab();
            }
        }

        void Update()
        {
            setShouldUpdateToAllScript(shouldUpdateAll);
        }

        //to stop animation of these script
        private void setShouldUpdateToAllScript(bool shouldUpdate)
        {
            //Rotate
            foreach (RotateZ rotateScript in allRotateZScripts)
            {
                rotateScript.shouldUpdate = shouldUpdate;
            }

            //Sine
            foreach (SinMove sinScript in allSinMoveScripts)
            {
                sinScript.shouldUpdate = shouldUpdate;
            }

            // This reads the field rather than the parameter. Update passes that same field, so
            // the two agree.
            animationBGAInvade.enabled = shouldUpdateAll;
        }
    }
}
