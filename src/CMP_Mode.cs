/*
 * Holds the options for one play: assist toggles, note speed, lane narrowing, background mode, the
 * event flag, and the reward and damage multipliers. Each multiplier sits in a serialized field as
 * its value XORed with _l. The value is decoded on every read, so the stored field differs from
 * the live number unless _l is zero. Retry is allowed only when the play is not an event.
 */
using System;
using UnityEngine;

[Serializable]
public class CMP_Mode
{
	public CMP_Mode()
	{
		// Field initializers run first, so _l is already 5 here. Each multiplier is therefore
		// stored as 0 ^ 5 = 5 and reads back as 0.
		this.ExpMultiple = 0;
		this.HealMultipleP = 0;
		this.HealMultipleG = 0;
		this.HpMultiple = 0;
		this.FragMultiple = 0;
	}

	public bool canRetry
	{
		get
		{
			return !this.isEvent;
		}
	}

	public int ExpMultiple
	{
		get
		{
			// Setting 3 stores 3 ^ 5 = 6, and reading XORs 6 with 5 to give 3 again. If _l changed
			// after a set, every multiplier would read back as a different number.
			return this._not_expMultiple ^ this._l;
		}
		set
		{
			this._not_expMultiple = (value ^ this._l);
		}
	}

	public int HpMultiple
	{
		get
		{
			return this._not_hpMultiple ^ this._l;
		}
		set
		{
			this._not_hpMultiple = (value ^ this._l);
		}
	}

	public int HealMultipleP
	{
		get
		{
			return this._not_healMultipleP ^ this._l;
		}
		set
		{
			this._not_healMultipleP = (value ^ this._l);
		}
	}

	public int HealMultipleG
	{
		get
		{
			return this._not_healMultipleG ^ this._l;
		}
		set
		{
			this._not_healMultipleG = (value ^ this._l);
		}
	}

	public int damageMultiple
	{
		get
		{
			return this._not_damageMultiple ^ this._l;
		}
		set
		{
			this._not_damageMultiple = (value ^ this._l);
		}
	}

	public int FragMultiple
	{
		get
		{
			return this._not_fragMultiple ^ this._l;
		}
		set
		{
			this._not_fragMultiple = (value ^ this._l);
		}
	}

	public bool LAuto;

	public bool RAuto;

	public bool PAuto;

	public bool Easy;

	public bool Mirror;

	public bool Bleed;

	public int Accel;

	public float speed = 1f;

	public float Ospeed = 1f;

	public int Narrow = 100;

	public CMP_Mode.BGAMode EnableBGA = CMP_Mode.BGAMode.ON;

	public bool isEvent;

	[HideInInspector]
	[SerializeField]
	public int _not_expMultiple;

	[HideInInspector]
	[SerializeField]
	public int _not_hpMultiple;

	[SerializeField]
	[HideInInspector]
	public int _not_healMultipleP;

	[SerializeField]
	[HideInInspector]
	public int _not_healMultipleG;

	[SerializeField]
	[HideInInspector]
	public int _not_damageMultiple;

	[SerializeField]
	[HideInInspector]
	public int _not_fragMultiple;

	[SpaceAttribute(10f)]
	[SerializeField]
	private int _l = 5;

	public enum BGAMode
	{
		OFF,
		ON,
		COVER
	}
}
