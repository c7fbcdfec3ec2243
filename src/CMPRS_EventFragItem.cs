/*
 * Shows one bonus row: a name sprite chosen by bonus type and a "+N" count, with the row hidden
 * entirely for NONE.
 */
using UnityEngine;

public class CMPRS_EventFragItem : MonoBehaviour {

    public enum EBONUS
    {
        NONE,
        BASE,
        PAID,
        CHAR,
        EVENT,
        OTHER
    }

    public Sprite[] bonusNameSprite;
    public SpriteRenderer bonusName;
    public CNumberView contentNumber;

    public void setBonusContent(string b,int content)
    {
        // Only an exact, case-sensitive EBONUS name parses. Anything else, such as "base", falls
        // back to OTHER.
        EBONUS eb=ToEnum<EBONUS>(b, EBONUS.OTHER);

        if (eb == EBONUS.NONE) {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);
        // The sprite array is indexed by the enum value, so it needs an entry at each index up to
        // 5, in EBONUS order.
        bonusName.sprite = bonusNameSprite[(int)eb];
        contentNumber.number = "+" + content;
    }

    public TEnum ToEnum<TEnum>(string strEnumValue, TEnum defaultValue)
    {
        if (!System.Enum.IsDefined(typeof(TEnum), strEnumValue))
            return defaultValue;

        return (TEnum)System.Enum.Parse(typeof(TEnum), strEnumValue);
    }
	
}
