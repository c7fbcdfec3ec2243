/*
 * Shows a map level by using the EMapLevelName value as a shared index into three sprite arrays,
 * so each array needs an entry for every level passed in.
 */
using UnityEngine;

public class CMPRS_NameBar : MonoBehaviour {

    [SerializeField]
	Sprite[] levelName;
    [SerializeField]
    Sprite[] levelSqare;
    [SerializeField]
    Sprite[] levelSubSquare;
    [SerializeField]
    SpriteRenderer LevelNameSp;
    [SerializeField]
    SpriteRenderer levelSqareSp;
    [SerializeField]
    SpriteRenderer levelSubSquareSp;


	public void SetLevel(EMapLevelName level){

		int idx = (int) level;
		LevelNameSp.sprite = levelName [idx];
		levelSqareSp.sprite = levelSqare [idx];
		levelSubSquareSp.sprite = levelSubSquare [idx];
	} 
}
