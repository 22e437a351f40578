/*
 * Stores one level as a row-major cells array with its size, start cell and count of non-wall
 * cells. Transpose and Rotate90 are one-shot editor commands. Each copies cells into the
 * column-first tempCells grid as [x, y], builds a reoriented grid, swaps the sizes, moves the
 * start cell, and calls Save. Save flattens tempCells back into cells and recounts countFloor, so
 * tempCells must be filled and the sizes swapped before it runs.
 */
using UnityEngine;

namespace Amaze
{
    public class Amaze_Level : MonoBehaviour
    {
        [Header("Size")]
        public int sizeX;
        public int sizeY;

        [Header("Start Position")]
        public int startX;
        public int startY;

        [Header("Count Floor")]
        public int countFloor;

        /// <summary>
        /// Work grid indexed [x, y], read only by Save.
        /// </summary>
        public Amaze_CellState[,] tempCells;

        public Amaze_CellState[] cells;

        [Header("Is Transposed")]
        public bool isTransposed = false;
        /// <summary>
        /// Flags that make Transpose and Rotate90 run at most once per level.
        /// </summary>
        public bool isRotated = false;

        int tempInt;

        [ContextMenu("Transpose")] 
        public void Transpose()
        {
            if (isTransposed == true)
            {
                return;
            }

            // Unpacks row-major cells into the [x, y] work grid.
            tempCells = new Amaze_CellState[sizeX, sizeY];

            for (int i = 0; i < sizeY; i++)
            {
                for (int j = 0; j < sizeX; j++)
                {
                    tempCells[j, i] = cells[i * sizeX + j];
                }
            }

            Amaze_CellState[,] _transposed = new Amaze_CellState[sizeY, sizeX];

            for (int i = 0; i < sizeY; i++)
            {
                for (int j = 0; j < sizeX; j++)
                {
                    // Here _transposed is indexed [y, x]. Once the sizes are swapped, Save reads it as
                    // [newX, newY], which transposes the grid.
                    _transposed[i, j] = tempCells[j, i];
                }
            }

            tempInt = startX;
            startX = startY;
            startY = tempInt;

            tempInt = sizeX;
            sizeX = sizeY;
            sizeY = tempInt;

            tempCells = _transposed;

            Save();
            isTransposed = true;
        }   
        
        [ContextMenu("Rotate90")]
        public void Rotate90()
        { 
            if (isRotated == true)
            {
                return;
            }

            tempCells = new Amaze_CellState[sizeX, sizeY];

            for (int i = 0; i < sizeY; i++)
            {
                for (int j = 0; j < sizeX; j++)
                {
                    tempCells[j, i] = cells[i * sizeX + j];
                }
            }

            tempInt = sizeX;
            sizeX = sizeY;
            sizeY = tempInt;


            // An old cell (x, y) ends up at (oldSizeY - 1 - y, x), so the start cell follows the
            // same rule. Example: on a 3-wide, 2-tall level, start (0, 0) becomes (1, 0) on the
            // new 2-wide grid.
            int _startXNew = sizeX-1 - startY;
            int _startYNew = startX;

            startX = _startXNew;
            startY = _startYNew;
              

            Amaze_CellState[,] _rotated = new Amaze_CellState[sizeX, sizeY];
            for (int i = 0; i < sizeY; i++)
            {
                for (int j = 0; j < sizeX; j++)
                {
                    // For each new cell (j, i) this reads the old cell (i, oldSizeY - 1 - j);
                    // sizeX already holds the old sizeY.
                    _rotated[j, i] = tempCells[i, sizeX - 1 - j];
                }
            }
            
            tempCells = _rotated;

            Save();
            isRotated = true;
        }

        /// <summary>
        /// Rebuilds cells from tempCells, using the current sizeX and sizeY. countFloor counts
        /// every non-wall cell, painted ones included.
        /// </summary>
        public void Save()
        {
            countFloor = 0;
            cells = new Amaze_CellState[sizeX * sizeY];

            for (int i = 0; i < sizeY; i++)
            {
                for (int j = 0; j < sizeX; j++)
                {
                    cells[i * sizeX + j] = tempCells[j, i];
                    if (cells[i * sizeX + j] != Amaze_CellState.Wall)
                    {
                        countFloor++;
                    }
                }
            }
        }

        /// <summary>
        /// Logs the grid row by row, with 1 for walls and 0 for any other state.
        /// </summary>
        [ContextMenu("DebugCells")]
        public void DebugCells()
        { 
            string _tempStr = string.Empty;
            for (int i = 0; i < cells.Length; i++)
            {
                if (cells[i] == Amaze_CellState.Wall)
                {
                    _tempStr += '1';
                }
                else
                {
                    _tempStr += '0';
                }

                if ((i + 1) % sizeX == 0)
                {
                    _tempStr += "\n";
                }
            }

            Debug.Log(_tempStr);
        }
    }
}
