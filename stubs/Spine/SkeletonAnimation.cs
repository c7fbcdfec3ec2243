// Stands in for the Spine runtime's SkeletonAnimation component (Spine.Unity); only its enabled flag is used.
namespace Spine.Unity
{
	public class SkeletonAnimation : UnityEngine.MonoBehaviour
	{
	}
}
