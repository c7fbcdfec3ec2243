/*
 * At Start, scatters random sprites over the columns that Rabi_GroundSpawner marked as ground.
 * Each ground column gets a decoration with chance spawnPossibility, placed at x equal to the
 * column index and z 15 on the BGA layer and randomly flipped, under one root parented to the main
 * controller.
 */
using UnityEngine;

public class Rabi_DecorationSpawner : MonoBehaviour {
	public Rabi_GroundSpawner groundSpawner;
	public Sprite[] possibleDecorationSprite;
	private GameObject allDecorationRoot;

	[Range(0f, 1f)]
	public float spawnPossibility = 0.33f;

	private void Start() {
		allDecorationRoot = new GameObject("All decoration root");
		allDecorationRoot.transform.parent = CSingleton<ZENMELIN_RabiBGAMainController>.Instance.transform;

		for (int i = 0; i < groundSpawner.isGrounds.Length; i++) {
			// Random.value lies in [0,1], so with 0.33 about a third of the columns pass, and with
			// 1 every column passes.
			if (Random.value > spawnPossibility) {
				continue;
			}

			if (!groundSpawner.isPositionXGround(i)) {
				continue;
			}

			Vector3 spawnPosition = new Vector3(i, 0, 15);
			GameObject decoration = new GameObject("DecorationSpriteGO");
			decoration.layer = LayerMask.NameToLayer("BGA");
			decoration.transform.position = spawnPosition;
			decoration.transform.parent = allDecorationRoot.transform;

			SpriteRenderer renderer = decoration.AddComponent<SpriteRenderer>();
			renderer.sprite = getRandomSprite();
			renderer.flipX = Random.value > 0.5f;

		}

	}

	private Sprite getRandomSprite() {
		// Random.Range with int bounds excludes the upper bound, which keeps the index inside the
		// array.
		int randomIndex = Random.Range(0, possibleDecorationSprite.Length);
		return possibleDecorationSprite[randomIndex];
	}
}
