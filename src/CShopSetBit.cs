/*
 * Animates a shop currency counter toward a new total. It writes the rounded-down running value
 * into the shop UI manager's bit or fragment count and plays a tick sound as it moves. SetBit
 * applies the new target at the end of the frame, and Update does nothing until the shop scene's
 * setup has ended.
 */
using UnityEngine;
using System.Collections;

public class CShopSetBit : MonoBehaviour {
    public enum Curreny
    {
        BIT = 0,
        FRAG,
    };
	
	public AudioClip m_fx;
	float now = -1;
	float target;
	float lastTickValue;
	public Curreny toChange = Curreny.BIT;
	
	public void SetBit(int bit)
	{
		StartCoroutine(waitOneFrame(bit));
	}
	
	IEnumerator waitOneFrame(int bit)
	{
		yield return new WaitForEndOfFrame();
		target = bit;
		
	}
	
	void Update()
	{
		
		if(!CSingleton<CShopSceneMgr>.Instance.m_setupEnd)
			return;
		if(Mathf.Approximately(now,target))
			return;
		// The counter covers 10×deltaTime of the remaining gap each frame, so at 60 fps going from
		// 0 to 600 the first step reaches 100.
		now = Mathf.Lerp(now,target,10*Time.deltaTime);
		if(Mathf.Approximately(now,target))
			now = target;
		
		if(toChange == Curreny.BIT)
			CSingleton<C4_ShopUI_MasterManager>.Instance.userBitCount = (int)now;
		else if(toChange == Curreny.FRAG)
			CSingleton<C4_ShopUI_MasterManager>.Instance.userFragCount = (int)now;
		
		// The tick sound plays at most every third frame, and only after the value has moved at
		// least one unit since the last tick.
		if(Time.frameCount%3 == 0 && Mathf.Abs(now-lastTickValue)>=1)
		{
			CSFX_Mgr.Play(m_fx, 1);
			lastTickValue = now;
		}
	}
}
