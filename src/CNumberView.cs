/*
 * Draws a number string with one SpriteRenderer per character, right-aligned: digits[0] shows the
 * last character and each next renderer sits spacing units further left. setUp maps each
 * numberSprite index to its digit character and adds '.', '/', '+' and '-'. Setting number lays
 * the characters out, and setting color tints every renderer. With ExecuteInEditMode, Awake also
 * runs setUp in the editor.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class CNumberView : MonoBehaviour
{
    public string startUpNuber;
    public SpriteRenderer[] digits;
    public string spriteSetName;

    [SerializeField] Sprite[] numberSprite;
    [SerializeField] Sprite dotSprite;
    [SerializeField] Sprite slashSprite;
    [SerializeField] Sprite plusSprite;
    [SerializeField] Sprite minusSprite;

    bool setuped = false;
    string _number;
    Color _color;
    public string number
    {
        set
        {
            setNumber(value);
            _number = value;
        }
        get
        {
            return _number;
        }
    }
    public Color color
    {
        set
        {
            foreach (var item in digits)
            {
                item.color = value;
            }
            _color = value;
        }
        get
        {
            return _color;
        }
    }
    public Color startUpColor = Color.white;
    public float spacing = 130.0f;
    Dictionary<char,Sprite> sprite = new Dictionary<char,Sprite>();

    public void setUp()
    {
        // Set first because setUp assigns number below, which calls setNumber, which would call
        // setUp again if this were still false.
        setuped = true;
        sprite = new Dictionary<char, Sprite>();
        for (int i = 0; i < numberSprite.Length; i++)
        {
            sprite[i.ToString()[0]] = numberSprite[i];
        }
        sprite['.'] = dotSprite;
        sprite['/'] = slashSprite;
        sprite['+'] = plusSprite;
        sprite['-'] = minusSprite;

        for (int i = 0; i < digits.Length; i++)
        {
            digits[i].transform.localPosition = new Vector3(spacing * -1.0f * i ,0,0);
            if (_number == null)
            {
                digits[i].gameObject.SetActive(false);
            }
        }
        if (_number == null)
        {
            number = startUpNuber;
        }

        if (_color != startUpColor)
        { 
            color = startUpColor;
        }
    }

    void Awake()
    {
            setUp();
    }

    void setNumber(string num)
    {
        if (!setuped)
        {
            setUp();
        }
        int i = 0;
        // Walks the string from its end: for "12.5", digits[0] gets '5', digits[1] '.', digits[2]
        // '2' and digits[3] '1'. Spaces and characters with no sprite hide their slot but still
        // use it. Leftmost characters beyond digits.Length are dropped, and renderers past the
        // string's length are hidden.
        for (i = 0; i < num.Length && i < digits.Length; i++)
        {
            if (num[num.Length - i - 1] != ' ')
            {
                if (sprite.ContainsKey(num[num.Length - i - 1]))
                {
                    digits[i].sprite = sprite[num[num.Length - i -1]];
                    digits[i].gameObject.SetActive(true);
                }
                else
                {
                    digits[i].gameObject.SetActive(false);
                }
            }
            else
            {
                digits[i].gameObject.SetActive(false);
            }
        }
        for (; i < digits.Length; i++)
        {
            digits[i].gameObject.SetActive(false);
        }
    }
}
