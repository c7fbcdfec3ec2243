using UnityEngine;

public class CPlatfromObject : MonoBehaviour {
    
    public enum Platfrom
    { 
        GPG,
        IOS,
    }
    [System.Serializable]
    public class PlatfromObj
    {
        public Platfrom platfrom;
        public GameObject obj;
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
                if (entry.obj != null)
                    entry.obj.SetActive(true);
            }
            else if (entry.obj != null)
            {
                Destroy(entry.obj);
            }
        }
        Destroy(this);
    }
}
