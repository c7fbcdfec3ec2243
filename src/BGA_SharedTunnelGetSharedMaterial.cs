/*
 * Points every listed opaque and glow renderer at one material copy held by the master manager, so
 * the manager can recolour all tunnel pieces through a single material. The first instance whose
 * Start runs clones the materials of its first renderers, and later instances find the copies
 * already set and reuse them.
 */
using UnityEngine;

public class BGA_SharedTunnelGetSharedMaterial : MonoBehaviour
{
	// for get the dynamic material (which is placed in .sharedMaterial)
	// and assign this to redner that using material.(instance)
	[SerializeField]
	MeshRenderer[] allOpaqueRendererWithSharedMaterial;
	[SerializeField]
	MeshRenderer[] allGlowRendererWithSharedMaterial;

	void Start ()
	{
		// Both arrays need at least one element, since element 0 supplies the material that gets
		// cloned.
		Material sharedMaterial = allOpaqueRendererWithSharedMaterial[0].sharedMaterial;

		if (!CSingleton<BGA_SharedTunnelMasterManager>.Instance.OpaqueTunnelSharedMaterial)
		{
			CSingleton<BGA_SharedTunnelMasterManager>.Instance.OpaqueTunnelSharedMaterial = Instantiate(sharedMaterial);					
		}

		foreach (var renderer in allOpaqueRendererWithSharedMaterial)
		{
			renderer.sharedMaterial = CSingleton<BGA_SharedTunnelMasterManager>.Instance.OpaqueTunnelSharedMaterial;
		}

		Material glowSharedMaterial = allGlowRendererWithSharedMaterial[0].sharedMaterial;

		if (!CSingleton<BGA_SharedTunnelMasterManager>.Instance.GlowTunnelSharedMaterial)
		{
			CSingleton<BGA_SharedTunnelMasterManager>.Instance.GlowTunnelSharedMaterial = Instantiate(glowSharedMaterial);					
		}
		
		
		foreach (var renderer in allGlowRendererWithSharedMaterial)
		{
			renderer.sharedMaterial = CSingleton<BGA_SharedTunnelMasterManager>.Instance.GlowTunnelSharedMaterial ;
		}
	}
}
