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
        foreach (var q in platfromObj)
        {
            if (q.platfrom == ptf)
            {
                if (q.obj != null)
                    q.obj.SetActive(true);
            }
            else if (q.obj != null)
            {
                Destroy(q.obj);
            }
        }
        Destroy(this);
    }
}
