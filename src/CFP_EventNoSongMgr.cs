/*
 * Set is a coroutine that disables the listed components and objects, then loads the noevent asset
 * through CLoadPkgMgr. If the asset loaded, it is instantiated under the free play scene object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CFP_EventNoSongMgr : MonoBehaviour
{

    public GameObject[] goDisable;

    public MonoBehaviour[] componDisable;

    public GameObject[] goActive;

    public CFP_UIAnimation uianim;

    public IEnumerator Set()
    {
        for (int i = 0; i < componDisable.Length; i++)
        {
            componDisable[i].enabled = false;
        }
        for (int i = 0; i < goDisable.Length; i++)
        {
            goDisable[i].SetActive(false);
        }

        CLoadPkgMgr.CLoadPkgAsynOp<GameObject> lc = new CLoadPkgMgr.CLoadPkgAsynOp<GameObject>();
        // Yielding on the load coroutine means lc.obj is read only after loading ends.
        yield return StartCoroutine(lc.getAsyn("noevent", true));

        if (lc.obj != null)
        {
            GameObject go = Instantiate(lc.obj);
            go.transform.parent = CFreePlaySceneMgr.InstanceGameObject.transform;
        }

        Debug.Log(lc.obj);
    }
}
