/*
 * Runs a level editor. Start builds a fixed pool of 400 switcher cells as a 20x20 grid and hides
 * it. BtnGenerate shows the top-left levelSizeX by levelSizeY block, resets those cells to Wall
 * and sizes the grid. The user then paints the cells, and BtnSave copies their states into a new
 * level object and calls its Save. The sizes come from the inspector or from the two sliders
 * through OnSliderValueChanged.
 */
using UnityEngine;

namespace Amaze
{
	public class Amaze_LM : MonoBehaviour
	{
		[Header("Level Size")]
		public int levelSizeX;
		public int levelSizeY;
		int square;

		[Header("Switchers")]
		public GameObject switcherPrefab;

		public Amaze_LM_Switcher[] allSwitchers;

		public Amaze_LM_Switcher[,] switchers;

		public UIGrid gridSwitchers;

		[Header("UI")]
		public GameObject btnGenerate;
		public GameObject btnSave;
		public UISlider sliderSizeX;
		public UISlider sliderSizeY;
		public UILabel textSize;

		[Header("Level")]
		public GameObject levelPrefab;
		Amaze_Level level;

		void Start()
		{
			allSwitchers = new Amaze_LM_Switcher[400];

			for (int i = 0; i < 20 * 20; i++)
			{
				// The pool is created once, as children of the grid, and is reused by every later
				// generation.
				allSwitchers [i] = Instantiate (switcherPrefab, gridSwitchers.transform).GetComponent<Amaze_LM_Switcher> ();
			}

			gridSwitchers.gameObject.SetActive (false);

			switchers = new Amaze_LM_Switcher[20, 20];

			int poolIndex = 0;

			for (int y = 0; y < 20; y++)
			{
				for (int x = 0; x < 20; x++)
				{
					// The fill is row-major, so the pool index is y * 20 + x; for example, cell
					// (3, 1) gets pool entry 23.
					switchers [x, y] = allSwitchers [poolIndex];

					poolIndex++;
				}
			}

			btnSave.SetActive (false);
		}

		public void BtnGenerate()
		{
			gridSwitchers.gameObject.SetActive (true);
			btnSave.SetActive (true);

			// Cell size is 440 divided by the width, truncated; for a width of 12 that is 440 / 12
			// = 36.67, so 36. Height uses the same value, so cells stay square whatever levelSizeY
			// is.
			int square = (int)(440f / levelSizeX);

			for (int y = 0; y < 20; y++)
			{
				for (int x = 0; x < 20; x++)
				{
					if (x < levelSizeX && y < levelSizeY) {
						switchers [x, y].gameObject.SetActive (true);
						switchers [x, y].widget.width = square;

						// Each generation wipes earlier painting, because every visible cell
						// starts as Wall.
						switchers [x, y].SetState (Amaze_LM_Switcher_State.Wall);
					} else {
						switchers [x, y].gameObject.SetActive (false);
					}
				}
			}

			gridSwitchers.cellWidth = square;
			gridSwitchers.cellHeight = square;
			// Rows wrap after levelSizeX cells, so the grid lays out the visible block as
			// levelSizeX columns.
			gridSwitchers.maxPerLine = levelSizeX;

			gridSwitchers.enabled = true;
		}

		public void BtnSave()
		{
			level = Instantiate (levelPrefab).GetComponent<Amaze_Level> ();
			level.gameObject.name = "Amaze_Level_";

			level.sizeX = levelSizeX;
			level.sizeY = levelSizeY;
			level.tempCells = new Amaze_CellState[levelSizeX, levelSizeY];

			for (int y = 0; y < levelSizeY; y++)
			{
				for (int x = 0; x < levelSizeX; x++)
				{
					// Start cells are saved as Floor and also set the start position. With several
					// Start cells, the last one in the row-by-row scan wins. With none, startX and
					// startY keep the prefab's values.
					if (switchers [x, y].state == Amaze_LM_Switcher_State.Wall) {
						level.tempCells [x, y] = Amaze_CellState.Wall;
					} else if (switchers [x, y].state == Amaze_LM_Switcher_State.Floor) {
						level.tempCells [x, y] = Amaze_CellState.Floor;
					} else if (switchers [x, y].state == Amaze_LM_Switcher_State.Start) {
						level.tempCells [x, y] = Amaze_CellState.Floor;

						level.startX = x;
						level.startY = y;
					}
				}
			}

			level.Save ();
		}

		public void OnSliderValueChanged()
		{
			// Maps a slider value from 0 to 1 onto a size from 4 to 20; for example, 0.5 gives 4 +
			// 8 = 12.
			levelSizeX = 4 + (int)(sliderSizeX.value * 16f);
			levelSizeY = 4 + (int)(sliderSizeY.value * 16f);

			textSize.text = string.Format("({0}x{1})", levelSizeX, levelSizeY);

			// Very tall or very wide ratios are flagged with "!". For example, 6x12 gives 0.5 and
			// is flagged, and 20x12 gives 1.67 and is flagged too.
			if (((float)levelSizeX / (float)levelSizeY) <= 0.6f) {
				textSize.text = string.Format("! ({0}x{1}) !", levelSizeX, levelSizeY);
			}

			if (((float)levelSizeX / (float)levelSizeY) >= 1.66f) {
				textSize.text = string.Format("! ({0}x{1}) !", levelSizeX, levelSizeY);
			}
		}
	}
}
