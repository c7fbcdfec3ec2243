/// <summary>
/// Fixed game rules: score grades, the rank limits and the package lookup used by codes.
/// </summary>
public static class CGameSetting
{
    /// <summary>
    /// Lowest score for each grade from O down to E, in EGameGrade order; anything lower is F.
    /// </summary>
    static readonly int[] g_gradeScore = { 990000, 980000, 950000, 900000, 850000, 800000, 700000, 600000, 500000 };

    const int RANK_LIMIT_FREE = 30;
    const int RANK_LIMIT_FULL = 999;

    public class PackageMap
    {
        public string packageName;
    }

    public static EGameGrade getGrade(int score)
    {
        for (int i = 0; i < g_gradeScore.Length; i++)
        {
            if (score >= g_gradeScore[i])
            {
                return (EGameGrade)i;
            }
        }
        return EGameGrade.F;
    }

    /// <summary>
    /// The free version stops at a lower rank than the full version.
    /// </summary>
    public static int getRankLimit()
    {
        return CPlayerInfo.isFullVersion() ? RANK_LIMIT_FULL : RANK_LIMIT_FREE;
    }

    /// <summary>
    /// The package with this ID in the package list, or null when there is none.
    /// </summary>
    public static PackageMap getPackageMap(string id)
    {
        foreach (CSongPackageList.CSongPackageData p in CSongPackageList.g_packageList.packages)
        {
            if (p.packageID == id)
            {
                return new PackageMap() { packageName = p.packageID };
            }
        }
        return null;
    }
}
