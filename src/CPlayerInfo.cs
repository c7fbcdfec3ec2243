/*
 * Computes and applies player experience and rank, decides whether a song is playable from the
 * saved player data, and tracks a double-exp timer in seconds. Each method works on
 * CGlobalMgr.SaveMgr.saveData.PlayerInfo. addExp and addDoubleExpTime save afterwards, while
 * checkDoubleExp only changes memory.
 */
using System;
using UnityEngine;

public class CPlayerInfo : MonoBehaviour
{
    public static int CalcExp(int level, int score, float multiple, bool withRanklock)
    {
        EGameGrade grade = CGameSetting.getGrade(score);
        float gradeFac = 1f;
        if (grade == EGameGrade.O) {
            gradeFac = 2f;
        } else if (grade == EGameGrade.Y) {
            gradeFac = 1.5f;
        } else if (grade == EGameGrade.X) {
            gradeFac = 1.2f;
        }

        // Base exp grows with score and with the level clamped to 3..15. For example, score 500000
        // at level 3 gives 0.5 * 45 * 3.28 + 40, which is about 114, before the grade and (1 +
        // multiple) factors.
        float exp = score / 1000000f * 45f * Mathf.Pow(Mathf.Clamp(level, 3, 15), 1.08f) + 40f;

        exp *= gradeFac;

        exp *= 1f + multiple;

        // With ranklock, the result is 0 at the rank limit; otherwise the method walks rank by
        // rank and pays off each rank's remainder. For example, rank 10 with 1000 exp gaining 200:
        // rank 10 needs 1065, so 65 is used and rank 11 begins at 0. The remaining 135 is below
        // 1133, so the gain is 200.
        if (withRanklock)
        {
            CSaveFactory2.PlayerInfo playerInfo = CGlobalMgr.SaveMgr.saveData.PlayerInfo;
            int expTemp = playerInfo.Experience;
            int rankTemp = playerInfo.Rank;
            if (rankTemp == CGameSetting.getRankLimit())
            {
                return 0;
            }
            int gainExp = 0;
            while (rankTemp + 1 < CGameSetting.getRankLimit())
            {
                int needExp = getDeltaExp(rankTemp);
                if (expTemp + exp > needExp)
                {
                    gainExp += Mathf.Max(needExp - expTemp, 0);
                    exp -= Mathf.Max(needExp - expTemp, 0);
                    expTemp = 0;
                    rankTemp++;
                }
                else
                {
                    break;
                }
            }
            gainExp += (int)Mathf.Min(exp, getDeltaExp(rankTemp) - expTemp);
            return gainExp;
        }
        return (int)exp;
    }

    /// <summary>
    /// Gives the exp needed to leave a rank; the value rises toward 2000. Rank 0 needs 1, rank 10
    /// needs 1065 and rank 100 needs 1999.
    /// </summary>
    public static int getDeltaExp(int Rank)
    {
        return (int)(2000f - Mathf.Exp(-0.076f * (Rank - 100)));
    }

    /// <summary>
    /// Rolls over as many ranks as the exp covers. Reaching the limit pins the rank there with zero
    /// exp, and the save is then written.
    /// </summary>
    public static void addExp(int exp)
    {
        CSaveFactory2.PlayerInfo playerInfo = CGlobalMgr.SaveMgr.saveData.PlayerInfo;
        playerInfo.Experience += exp;
        while (playerInfo.Experience >= CPlayerInfo.getDeltaExp(playerInfo.Rank))
        {
            playerInfo.Experience -= CPlayerInfo.getDeltaExp(playerInfo.Rank);
            playerInfo.Rank++;
        }
        if (playerInfo.Rank >= CGameSetting.getRankLimit())
        {
            playerInfo.Rank = CGameSetting.getRankLimit();
            playerInfo.Experience = 0;
        }
        CGlobalMgr.SaveMgr.Save();
    }

    public static bool checkPackageAvailable(string packageName)
    {
        CSaveFactory2.PlayerInfo playerInfo = CGlobalMgr.SaveMgr.saveData.PlayerInfo;
        return playerInfo.isPackageOwned(packageName);
    }

    /// <summary>
    /// Purchased and shared songs need their package owned, and free songs need a high enough rank.
    /// Hidden songs need the package or any one of their maps owned as an item; any other type is
    /// unavailable.
    /// </summary>
    public static bool checkSongAvailable( CSongList.SongData sd )
    {
        switch( sd.Type )
        {
            case CSongList.SongType.PURCHASE:
                return checkPackageAvailable(sd.Package);

            case CSongList.SongType.SHARE_FB:
                return checkPackageAvailable(sd.Package);

            case CSongList.SongType.FREE:
                return CGlobalMgr.SaveMgr.saveData.PlayerInfo.Rank >= sd.Rank;

            case CSongList.SongType.HIDDEN:
                if (CGlobalMgr.SaveMgr.saveData.PlayerInfo.isPackageOwned(sd.Package) == true)
                {
                    return true;
                }

                for (int i = 0; i < sd.Maps.Count; i++)
                {
                    if (CGlobalMgr.SaveMgr.saveData.PlayerInfo.isItemOwned(sd.Maps[i].id) == true)
                    {
                        return true;
                    }
                }
                return false;
        }

        return false;
    }

    public static void addDoubleExpTime(int second)
    {
        CSaveFactory2.SaveData save = CGlobalMgr.SaveMgr.saveData;

        // A negative remainder, which checkDoubleExp can leave once time runs out, is cleared
        // first so the added seconds count in full.
        if (save.PlayerInfo.DoubleExpTimeLeft < 0)
        {
            save.PlayerInfo.DoubleExpTimeLeft = 0;
        }

        save.PlayerInfo.DoubleExpTimeLeft += second;
        save.PlayerInfo.LastDoubleEXPTime = DateTime.UtcNow.Ticks / 10000000L;

        CGlobalMgr.SaveMgr.Save();
    }

    public static void checkDoubleExp()
    {
        //  refresh offline time out
        CSaveFactory2.SaveData save = CGlobalMgr.SaveMgr.saveData;

        long currentTime = DateTime.UtcNow.Ticks / 10000000L;
        // Ticks are 100 ns, so currentTime is in whole seconds. Seconds elapsed since the last
        // stamp are taken off the timer, and the stamp then moves to now so the same time is not
        // counted twice.
        if (save.PlayerInfo.LastDoubleEXPTime < currentTime)
        {
            save.PlayerInfo.DoubleExpTimeLeft -= (currentTime - save.PlayerInfo.LastDoubleEXPTime);
        }

        save.PlayerInfo.LastDoubleEXPTime = currentTime;
    }

    public static bool isFullVersion()
    {
        return CGlobalMgr.SaveMgr.saveData.PlayerInfo.FullVersion == CGlobalMgr.SaveMgr.saveData.PlayerInfo.FULL;
    }
}
