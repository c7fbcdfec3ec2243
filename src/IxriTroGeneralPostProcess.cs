using UnityEngine;

/// <summary>
/// Camera image effect of the BGA stages. Nothing is rendered here.
/// </summary>
[RequireComponent(typeof(Camera))]
public class IxriTroGeneralPostProcess : MonoBehaviour
{
    public bool _Random_ChromaticAberrationFlicking;
}
