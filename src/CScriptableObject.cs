using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the game's data assets. getSubObject lists the assets that this one holds.
/// </summary>
public abstract class CScriptableObject : ScriptableObject
{
	public abstract List<Object> getSubObject();
}
