/*
 * Builds a one-dimensional road in Awake. isGrounds marks which integer x columns are solid: a
 * solid stretch at the start, then random three-column gaps, each followed by a forced solid
 * column. Two stacked sprite objects are created for each solid column, with flat, edge or pillar
 * art chosen from the neighbours. Trigger markers are placed at gap edges to make the player jump
 * and enemies turn around. Because this runs in Awake, the other spawners can read isGrounds from
 * their Start.
 */
using UnityEngine;

public class Rabi_GroundSpawner : MonoBehaviour {
	public int roadLength = 300;
	public Sprite[] groundPossible;
	public Sprite[] topRightConnerPossible;
	public Sprite[] rightWallPossible;
	public Sprite inner;
	public Sprite pillarTop;
	public Sprite pillarInner;
	public int forceGroundNumberFromStart = 24;
	[HideInInspector]
	public bool[] isGrounds;
	[Range(0f, 1f)]
	public float isGroundChance = 0.9f;

	/// <summary>
	/// Set after a gap so the next column is solid, which keeps each gap exactly three wide and
	/// stops two gaps from touching.
	/// </summary>
	private bool nextForceGround = false;
	private GameObject groundParent;
	private GameObject jumpLocationGOParent;
	private GameObject enemyTurnAroundGOParent;


	public bool isPositionXGround(int x) {
		// Callers must pass x in the range 0 to isGrounds.Length - 1.
		return isGrounds[x];
	}

	private void Awake() {
		groundParent = new GameObject("GroundParent");
		groundParent.transform.parent = CSingleton<ZENMELIN_RabiBGAMainController>.Instance.transform;
		jumpLocationGOParent = new GameObject("JumpLocationParent");
		jumpLocationGOParent.transform.parent = CSingleton<ZENMELIN_RabiBGAMainController>.Instance.transform;
		enemyTurnAroundGOParent = new GameObject("EnemyTurnAroundLocationParent");
		enemyTurnAroundGOParent.transform.parent = CSingleton<ZENMELIN_RabiBGAMainController>.Instance.transform;

		isGrounds = new bool[roadLength];
		// Requires forceGroundNumberFromStart to be at most roadLength.
		for (int i = 0; i < forceGroundNumberFromStart; i++) {
			isGrounds[i] = true;
		}

		// Stopping at Length - 2 keeps the i + 1 and i + 2 writes in range. The last two columns
		// keep the array default of false.
		for (int i = forceGroundNumberFromStart; i < isGrounds.Length - 2; i++) {
			// With 0.9, about one candidate column in ten starts a gap.
			bool isGround = Random.value < isGroundChance;
			if (nextForceGround) {
				isGround = true;
				nextForceGround = false;
			}

			if (isGround) {
				isGrounds[i] = true;
			}
			else {
				isGrounds[i] = false;
				isGrounds[i + 1] = false;
				isGrounds[i + 2] = false;
				// Skips the two columns just cleared, and the loop's i++ then lands on the
				// forced-ground column. For example, a gap at 40 clears 40 to 42 and makes 43
				// solid.
				i += 2;
				nextForceGround = true;
			}
		}

		// Columns 0 and Length - 1 are never drawn, which keeps the neighbour lookups at i - 1 and
		// i + 1 in range.
		for (int i = 1; i < isGrounds.Length - 1; i++) {
			if (!isGrounds[i]) {
				continue;
			}

			// we have 2 layer of ground
			GameObject g1 = new GameObject("ground GO - top layer");
			g1.layer = LayerMask.NameToLayer("BGA");
			g1.transform.position = new Vector3(i, -0.5f, 0);
			SpriteRenderer r1 = g1.AddComponent<SpriteRenderer>();

			GameObject g2 = new GameObject("ground GO - second layer");
			g2.layer = LayerMask.NameToLayer("BGA");
			g2.transform.position = new Vector3(i, -1.5f, 0);
			SpriteRenderer r2 = g2.AddComponent<SpriteRenderer>();

			g1.transform.parent = groundParent.transform;
			g2.transform.parent = groundParent.transform;

			//2 cases, normal
			if (isGrounds[i - 1] && isGrounds[i + 1]) {
				// Solid on both sides: surface art over inner fill.
				r1.sprite = getRandomSpriteFromArray(groundPossible);
				r2.sprite = inner;
			}
			//1st. right wall
			else if (!isGrounds[i - 1] && isGrounds[i + 1]) {
				// Gap on the left: the corner and wall art are mirrored. Only a turn-around marker
				// is placed here, not a jump marker.
				r1.sprite = getRandomSpriteFromArray(topRightConnerPossible);
				r1.flipX = true;
				r2.sprite = getRandomSpriteFromArray(rightWallPossible);
				r2.flipX = true;
				spawnEnemyTurnAroundLocator(g1);
			}
			//2nd. left wall
			else if (!isGrounds[i + 1] && isGrounds[i - 1]) {
				// Gap on the right: the player gets a jump marker at the edge, and enemies get a
				// turn-around marker.
				r1.sprite = getRandomSpriteFromArray(topRightConnerPossible);
				r2.sprite = getRandomSpriteFromArray(rightWallPossible);
				spawnJumpLocationGoAtTopRight(g1);
				spawnEnemyTurnAroundLocator(g1);
			}
			//3rd. pillar
			else {
				// Gaps on both sides: a one-column pillar with a jump marker but no turn-around
				// marker.
				r1.sprite = pillarTop;
				r2.sprite = pillarInner;
				spawnJumpLocationGoAtTopRight(g1);
			}

		}

	}

	private void spawnJumpLocationGoAtTopRight(GameObject go) {
		//create jump go
		GameObject jumpGo = new GameObject("Jump Location");
		// The marker sits one up and one right of the tile, which places it above the first gap
		// column.
		jumpGo.transform.position = go.transform.position + Vector3.up + Vector3.right;
		BoxCollider2D col = jumpGo.AddComponent<BoxCollider2D>();
		col.isTrigger = true;
		jumpGo.AddComponent<Rabi_JumpLocation>();
		jumpGo.transform.parent = jumpLocationGOParent.transform;
	}

	private void spawnEnemyTurnAroundLocator(GameObject go) {
		//create enemy turn around go
		GameObject turnGo = new GameObject("Enemy turn around locator");
		// The marker sits at y = 0.5, one unit above the edge tile and near the enemies' spawn
		// height of 1.
		turnGo.transform.position = go.transform.position + Vector3.up;
		BoxCollider2D col = turnGo.AddComponent<BoxCollider2D>();
		col.isTrigger = true;
		turnGo.AddComponent<Rabi_EnemyTurnAroundLocator>();
		turnGo.transform.parent = enemyTurnAroundGOParent.transform;
	}

	private Sprite getRandomSpriteFromArray(Sprite[] array) {
		// int Random.Range excludes the upper bound, so every element can be picked and the index
		// stays in range.
		return array[Random.Range(0, array.Length)];
	}
}
