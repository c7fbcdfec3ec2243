/*
 * Holds the avatar catalogue as a ScriptableObject: a list of AvatorInfo entries, each with its
 * shop data and a list of skills. Callers look an entry up by id through the indexer, and the sum
 * methods on AvatorInfo fold that entry's skills into one percentage per effect. Each skill
 * carries one sub-object per effect, but its type decides which one counts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The avatar catalogue asset. g_avatorList loads it from Resources on first use.
/// </summary>
public class CAvatorList : ScriptableObject
{
    static CAvatorList g_list;
    public static CAvatorList g_avatorList
    {
        get
        {
            // When the load finds no asset, g_list stays null and the next access tries to load
            // again.
            if (g_list == null)
            {
                g_list = Resources.Load<CAvatorList>("_avatorlist");
            }
            return g_list;
        }
    }

    public enum EAvatorType
    {
        CHAR,
        BACK,
        TITLE,
        FRONT
    }

    public enum EAvatorCurrency
    {
        BIT,
        FRAG
    }

    public enum EAvatorSkill
    {
        NONE,
        EXP_BOOST,
        EXP_BOOST_GENRE,
        HP_BOOST,
        HEAL_BOOST,
        HEAL_BOOST_TYPE,
        DAMAGE
    }

    /// <summary>
    /// All values are percentages. Only the boost matching type is given out by its getter.
    /// </summary>
    [Serializable]
    public class AvatorSkill
    {
        [Serializable]
        public class ExpBoost
        {
            public int percent;
        }
        [Serializable]
        public class ExpGenreBoost
        {
            public int percent;
            public string genre;
        }
        [Serializable]
        public class HpBoost
        {
            public int percent;
        }
        [Serializable]
        public class HealBoost
        {
            public int percent;
        }
        [Serializable]
        public class HealBoostType
        {
            public int percent;
            public ENoteHitGrade type;
        }
        [Serializable]
        public class DamageBonus
        {
            public int percent;
        }

        /// <summary>
        /// Picks which one of the sub-objects below the getters hand out; the others are ignored,
        /// even when filled in.
        /// </summary>
        public EAvatorSkill type;
        public ExpBoost expBoost;
        public ExpGenreBoost expGenreBoost;
        public HpBoost hpBoost;
        public HealBoost healBoost;
        public HealBoostType healBoostType;
        public DamageBonus damageBonus;

        /// <summary>
        /// A skill whose type matches but whose sub-object is null also returns null here, so the
        /// sums below skip it.
        /// </summary>
        public ExpBoost GetEXPBoost() { return type == EAvatorSkill.EXP_BOOST ? expBoost : null; }
        public ExpGenreBoost GetEXPGenreBoost() { return type == EAvatorSkill.EXP_BOOST_GENRE ? expGenreBoost : null; }
        public HpBoost GetHpBoost() { return type == EAvatorSkill.HP_BOOST ? hpBoost : null; }
        public HealBoost GetHealBoost() { return type == EAvatorSkill.HEAL_BOOST ? healBoost : null; }
        public HealBoostType GetHealBoostType() { return type == EAvatorSkill.HEAL_BOOST_TYPE ? healBoostType : null; }
        public DamageBonus GetDamageBonus() { return type == EAvatorSkill.DAMAGE ? damageBonus : null; }
    }

    [Serializable]
    public class AvatorInfo
    {
        public string id;
        public string name;
        public EAvatorType type;
        public string prefabId;
        public Sprite thumb;
        public int available;
        public string v_name;
        public bool showinShop;
        public EAvatorCurrency curreny;
        public int price;
        public List<AvatorSkill> skills = new List<AvatorSkill>();

        /// <summary>
        /// The sums of the skills' percentages; a genre boost counts only for a song of its genre.
        /// </summary>
        public int getExpBoost(string genre)
        {
            // Example: an EXP_BOOST of 10 and an EXP_BOOST_GENRE of 5 for genre A give 15 for a
            // song of genre A and 10 for a song of any other genre.
            int p = 0;
            foreach (AvatorSkill s in skills)
            {
                if (s.GetEXPBoost() != null) p += s.expBoost.percent;
                if (s.GetEXPGenreBoost() != null && s.expGenreBoost.genre == genre) p += s.expGenreBoost.percent;
            }
            return p;
        }

        /// <summary>
        /// Adds up the HP_BOOST percentages; 0 when the avatar has none.
        /// </summary>
        public int getHpBoost()
        {
            int p = 0;
            foreach (AvatorSkill s in skills)
            {
                if (s.GetHpBoost() != null) p += s.hpBoost.percent;
            }
            return p;
        }

        public int getHealBoostP()
        {
            return getHealBoost(ENoteHitGrade.PERFECT);
        }

        public int getHealBoostG()
        {
            return getHealBoost(ENoteHitGrade.GOOD);
        }

        /// <summary>
        /// A plain HEAL_BOOST counts for every grade, a HEAL_BOOST_TYPE only for its own grade:
        /// HEAL_BOOST 10 plus HEAL_BOOST_TYPE 5 for PERFECT gives 15 from getHealBoostP and 10 from
        /// getHealBoostG.
        /// </summary>
        int getHealBoost(ENoteHitGrade grade)
        {
            int p = 0;
            foreach (AvatorSkill s in skills)
            {
                if (s.GetHealBoost() != null) p += s.healBoost.percent;
                if (s.GetHealBoostType() != null && s.healBoostType.type == grade) p += s.healBoostType.percent;
            }
            return p;
        }

        public int getDamageBonus()
        {
            int p = 0;
            foreach (AvatorSkill s in skills)
            {
                if (s.GetDamageBonus() != null) p += s.damageBonus.percent;
            }
            return p;
        }
    }

    public List<AvatorInfo> avators = new List<AvatorInfo>();

    /// <summary>
    /// Find returns the first entry with this id, so a later duplicate id is never reached, and
    /// null when no entry has it.
    /// </summary>
    public AvatorInfo this[string id] { get { return avators.Find(a => a.id == id); } }

    /// <summary>
    /// Hands back the catalogue's own list, so changes made through it change the asset's data in
    /// memory.
    /// </summary>
    public List<AvatorInfo> mList()
    {
        return avators;
    }
}
