/*
 * Cycles localised tip text. Loop shows the string for IDs[index], moves index on with wraparound,
 * and waits timeToNext seconds. ResetLanguage restarts the loop on Start and on every enable, so
 * the text is fetched again in the current language. Index is kept between restarts.
 */
using UnityEngine;
using System.Collections;

public class CStartUp_DownloadTips : MonoBehaviour {
	public TextMesh sp;
	public string[] IDs;
	int index = 0;

	public float timeToNext = 1;
	// Use this for initialization
	void Start () {
		ResetLanguage();

	}

	void OnEnable() {
		
		ResetLanguage();
	}

	public void ResetLanguage() {

		StopCoroutine("Loop");
		StartCoroutine("Loop");
	}

	IEnumerator Loop() {
		while (true) {
			sp.text = CMultiLangMgr.getString(IDs[index]);
			index = (index + 1) % IDs.Length;
			yield return new WaitForSeconds(timeToNext);
		}
	}

}
