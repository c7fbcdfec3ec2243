/*
 * Clamps a float or uint in place to min–max, warning in the editor and development builds when it
 * changes the value.
 */
using UnityEngine;

public static class IxriTroPostProcessUtil
{
	public static void Clamp(ref float input, float min, float max)
	{
		// Max is tested first, so when min exceeds max, input above max ends at max: min 5, max 3
		// and input 4 gives 3.
		if (input > max)
		{
			if (ShouldDebugLog)
				Debug.LogWarning(input + " is larger than " + max + ", auto Clamp applied");
			input = max;
		}
		else if (input < min)
		{
			if (ShouldDebugLog)
				Debug.LogWarning(input + " is smaller than " + min + ", auto Clamp applied");
			input = min;
		}
	}
	public static void Clamp(ref uint input, uint min, uint max)
	{
		if (input > max)
		{
			if (ShouldDebugLog)
				Debug.LogWarning(input + " is larger than " + max + ", auto Clamp applied");
			input = max;
		}
		else if (input < min)
		{
			if (ShouldDebugLog)
				Debug.LogWarning(input + " is smaller than " + min + ", auto Clamp applied");
			input = min;
		}
	}

	
	private static bool ShouldDebugLog
	{
		// True in the editor and in development builds.
		get {return Application.isEditor || Debug.isDebugBuild; }
	}
}
