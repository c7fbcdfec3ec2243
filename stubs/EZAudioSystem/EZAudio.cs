// Stands in for the EZAudio plug-in (EZAudioSystem): src only imports the namespace.
namespace EZAudioSystem
{
	internal static class EZAudio
	{
	}
}
