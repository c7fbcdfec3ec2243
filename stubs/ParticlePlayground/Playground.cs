// Stands in for the Particle Playground plug-in (ParticlePlayground): the brush detail type of a brush preset field.
namespace ParticlePlayground
{
	public enum BRUSHDETAILC
	{
	}
}
