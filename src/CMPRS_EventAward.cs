/*
 * Shows a reward icon and caption; a null sprite keeps the current icon, and each caption line is
 * cut to its first 14 characters before the lines are joined again.
 */
using UnityEngine;

public class CMPRS_EventAward : MonoBehaviour {

    public SpriteRenderer icon;
    public TextMesh textmesh;

    public void setContent(Sprite sp, string text)
    {
        if (sp != null)
        {
            icon.sprite = sp;
        }
        string[] textSp = text.Split('\n');
        for (int i = 0; i < textSp.Length; i++)
        {
            if (textSp[i].Length > 14)
                textSp[i] = textSp[i].Substring(0, 14);//只截取14个字
        }
        textmesh.text = string.Join("\n", textSp);
    }
}
