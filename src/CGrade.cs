using UnityEngine;

/// <summary>
/// A grade badge prefab: its sprite and its particle effect.
/// </summary>
public class CGrade : MonoBehaviour {
	public SpriteRenderer sp;
	public ParticleSystem particle;
}
