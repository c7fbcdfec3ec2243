using UnityEngine;

public class CPlatfromObjectPosition : MonoBehaviour {
    
    public enum Platfrom
    { 
        GPG,
        IOS,
    }
    [System.Serializable]
    public class PlatfromObj
    {
        public Platfrom platfrom;
        public float posX;
    }
    public PlatfromObj[] platfromObj;
    
    
    void Start () {
        Platfrom ptf = Platfrom.GPG;
#if UNITY_IOS   
        ptf = Platfrom.IOS;
#endif   
        foreach (var entry in platfromObj)
        {
            if (entry.platfrom == ptf)
            {
                Vector3 v = transform.localPosition;
                v.x = entry.posX;
                transform.localPosition = v;
                break;
            }
        }
        Destroy(this);
    }
}
