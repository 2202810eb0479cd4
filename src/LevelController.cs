using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class LevelController : MonoBehaviour {
	public GameObject[] blockPrefabs;		// one of them, at random, fills each cell of the grid.
	public GameObject spiderPrefab;
	public Vector3 spiderStart;
	public float blockWidth = 3f;
	public float blockHeight = 1.5f;
	public float topRow = 12f;				// the height of the grid's top row.
	public float newLevelPause = 2f;		// how long the "Entering Level" banner stays.

	private List<GameObject> blocks = new List<GameObject>();
	private GameObject spider;

	// Awake comes before any ball's Start, which looks for the spider.
	public virtual void Awake() {
		LayLevel();
		spider = Instantiate(spiderPrefab, spiderStart, Quaternion.identity);
	}

	// horSize x verSize blocks at level 1; each side grows by numBlocksIncPerLevel a level, up to MaxHorSize x maxVerSize.
	private void LayLevel() {
		int growth = (GUISettingss.level - 1) * GUISettingss.numBlocksIncPerLevel;
		int columns = Mathf.Min(GUISettingss.horSize + growth, GUISettingss.MaxHorSize);
		int rows = Mathf.Min(GUISettingss.verSize + growth, GUISettingss.maxVerSize);
		for (int row = 0; row < rows; row++) {
			for (int column = 0; column < columns; column++) {
				Vector3 position = new Vector3((column - (columns - 1) * 0.5f) * blockWidth, topRow - row * blockHeight, 0);
				blocks.Add(Instantiate(blockPrefabs[Random.Range(0, blockPrefabs.Length)], position, Quaternion.identity));
			}
		}
	}

	public virtual IEnumerator PrepareNewLevel() {
		GUISettingss.isNewLevel = true;
		GUISettingss.level++;
		PlayerController player = (PlayerController) GameObject.Find("Player").GetComponent(typeof(PlayerController));
		yield return player.ResetToOneBall();
		// The ball is parked on the mushroom a frame before the next level is laid where it stood.
		GUISettingss.isStarting = true;
		yield return null;

		foreach (GameObject block in blocks)
			Destroy(block);
		blocks.Clear();
		LayLevel();

		spider.transform.position = spiderStart;
		((EnemyController) spider.GetComponent(typeof(EnemyController))).ResetEnemy();

		yield return new WaitForSeconds(newLevelPause);
		GUISettingss.isNewLevel = false;
	}
}
