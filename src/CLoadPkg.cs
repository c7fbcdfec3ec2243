/*
 * A scriptable asset that wraps one Unity object in m_object and reports no sub-objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class CLoadPkg : CScriptableObject
{
    [SerializeField]
    public Object m_object;

    public override List<Object> getSubObject()
    {
        return null;
    }
}
