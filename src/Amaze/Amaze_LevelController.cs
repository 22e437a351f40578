/*
 * Builds and updates a level's visuals and owns its live cell state. Init(int) resolves which
 * level prefab to load, possibly a saved random pick, and instantiates it. It then draws a
 * white-on-transparent border mask along floor edges and a point-filtered texture with one square
 * per cell. Colors come from the ball settings through UpdateColors, and CheckBackGoundColor keeps
 * the wall color distinct from the painted color. PaintBlock is called as the ball lands on each
 * cell. It decrements the level's countFloor, redraws that square and reports the win to the main
 * controller. The _size computed here is the cell size the ball later reads in its own Init.
 */
using UnityEngine;

namespace Amaze
{
    public class Amaze_LevelController : MonoBehaviour
    {
        [Header("Main Controller")]
        public Amaze_MainController mc;

        [Header("Levels")]
        public Amaze_Level level;

        /// <summary>
        /// Pixel width of one cell on the 440-pixel-wide board, set by GenerateBorderMask.
        /// </summary>
        public float _size;

        [Header("Textures")]
        public Texture2D borderMask;

        public Texture2D gameSprite;

        [Header("Colors")]
        public Color colorWall;
        public Color colorFloor;
        public Color colorFloorPainted;

        [Space(5)]
        public Color colorCell_Floor;
        public Color colorCell_FloorPainted;

        [Header("UI")]
        public UITexture gameSpriteUI;
        
        public UI2DSprite backGoundUI;

        [Header("Border")]
        public UI2DSprite borderSpriteUI;
        public Sprite[] borderSprites;
        public float maxBackGoundSimilarity;

        /// <summary>
        /// Top margin in mask pixels that centres the grid vertically in the 760-pixel mask.
        /// </summary>
        int offsetY;

        [Header("Other")]
        public int squareSize = 10;
        
        /// <summary>
        /// Sums the absolute RGB differences between the wall color and the painted color. If the
        /// sum is at or below the threshold, it draws another background color and checks again.
        /// Example: (0.2, 0.3, 0.4) against (0.25, 0.3, 0.35) gives 0.1.
        /// </summary>
        public void CheckBackGoundColor()
        {
            float _similarity = 0;
            _similarity += Mathf.Abs(colorWall.r - colorFloorPainted.r);
            _similarity += Mathf.Abs(colorWall.g - colorFloorPainted.g);
            _similarity += Mathf.Abs(colorWall.b - colorFloorPainted.b);

            if (_similarity <= maxBackGoundSimilarity)
            {
                // Random.Range with ints excludes 100, and SetBackGroundColor wraps the result by
                // the number of background colors.
                mc.ballSettings.SetBackGroundColor(Random.Range(0, 100));
                colorWall = mc.ballSettings.GetCurrent_BackGoundColor();
                CheckBackGoundColor();
            }
        }

        public void UpdateColors(bool isUpdateBackGroundColor = true)
        {
            colorFloorPainted = mc.ballSettings.GetCurrent_Color();

            colorWall = mc.ballSettings.GetCurrent_BackGoundColor();
            CheckBackGoundColor();
            if (isUpdateBackGroundColor == true)
            {
                backGoundUI.color = colorWall;
            }

            // Painted cells get an outline at 70% of the painted color's brightness, with full
            // alpha.
            colorCell_FloorPainted.r = Mathf.Clamp01(colorFloorPainted.r * 0.7f);
            colorCell_FloorPainted.g = Mathf.Clamp01(colorFloorPainted.g * 0.7f);
            colorCell_FloorPainted.b = Mathf.Clamp01(colorFloorPainted.b * 0.7f);
            colorCell_FloorPainted.a = 1;
        }

        public void Init(int _level)
        {
            UpdateColors();

            // Border sprites cycle with the level number.
            borderSpriteUI.sprite2D = borderSprites[_level % borderSprites.Length];

            if (level != null)
            {
                // Destroy takes effect at the end of the frame, so the old level object still
                // exists while the new one is created.
                Destroy(level.gameObject);
            }

            // Above minLevelRandom, a random level from minLevelRandom up to but not including
            // maxlevelRandom is chosen once. It is stored in PlayerPrefs, so a restart replays the
            // same level until GameOverWin resets the key to -1.
            if (_level > mc.minLevelRandom)
            {
                if (PlayerPrefs.GetInt("Amaze_CurrentRandomLevel", -1) == -1)
                {
                    _level = Random.Range(mc.minLevelRandom, mc.maxlevelRandom);
                    PlayerPrefs.SetInt("Amaze_CurrentRandomLevel", _level);
                }
                else
                {
                    _level = PlayerPrefs.GetInt("Amaze_CurrentRandomLevel");
                }
            }

            // Loads the prefab named after the level number and parents it under this object.
            level = Instantiate(ResourcesLoader.LoadGameObject("Amaze_Level_" + _level), transform).GetComponent<Amaze_Level>();
            Init(level);
        }

        void Init(Amaze_Level _level)
        { 
            level = _level;
            GenerateBorderMask();
            GenerateGameSprite();
        }

        /// <summary>
        /// Fills a rectangle centred on the point, with integer half-sizes on both sides, so the
        /// width is 2 * (size / 2) + 1. Example: size 6 covers 7 pixels. The 10-pixel x offset is
        /// the side margin of the 460-wide mask, and y is flipped because texture rows start at the
        /// bottom.
        /// </summary>
        void BorderMask_SetPixels(float _centerX, float _centerY, float _sizeX, float _sizeY)
        {
            int _iCenterX = (int)_centerX;
            int _iCenterY = (int)_centerY;
            int _iSizeX = (int)_sizeX;
            int _iSizeY = (int)_sizeY;

            int _halfSizeX = _iSizeX/2;
            int _halfSizeY = _iSizeY/2;

            for (int _x = -_halfSizeX; _x <= _halfSizeX; _x++)
            {
                for (int _y = -_halfSizeY; _y <= _halfSizeY; _y++)
                {
                    borderMask.SetPixel(10 + _iCenterX + _x, borderMask.height - offsetY - (_iCenterY + _y), Color.white);
                }
            } 
        }

        void GenerateBorderMask()
        {
            // 460 by 760 holds the 440-pixel board plus a 10-pixel margin on each side. Every
            // pixel is cleared to transparent first.
            borderMask.Resize(460, 760);
             
            
            Color _defaultColor = new Color(0, 0, 0, 0);
            for (int i = 0; i < borderMask.width; i++)
            {
                for (int j = 0; j < borderMask.height; j++)
                {
                    borderMask.SetPixel(i, j, _defaultColor);
                }
            }
            
            // Example: 8 columns give 55-pixel cells, and 10 rows of 55 pixels leave offsetY =
            // (760 - 550) / 2 = 105.
            _size = 440f/level.sizeX;

            offsetY = (int)((760 - level.sizeY * _size)/2f);

            int _borderSize = 2;
            int _addBorderSize = 6;

            for (int i = 0; i < level.sizeX; i++)
            {
                for (int j = 0; j < level.sizeY; j++)
                {
                    //Left
                    if (i == 0)
                    { 
                        // A floor cell on the grid's outer edge gets a border there. Inside the
                        // grid, a border is drawn wherever two neighbouring cells have different
                        // states.
                        if (level.cells[j * level.sizeX + i] == Amaze_CellState.Floor)
                        { 
                            BorderMask_SetPixels(0, _size * j + _size/2, _addBorderSize, _size + _borderSize);
                        }
                    }

                    //Right
                    if (i == level.sizeX-1)
                    { 
                        if (level.cells[j * level.sizeX + i] == Amaze_CellState.Floor)
                        { 
                            BorderMask_SetPixels(_size * (i + 1), _size * j + _size/2, _addBorderSize, _size + _borderSize);
                        }
                    }
                    else
                    {
                        if (level.cells[j * level.sizeX + i] != level.cells[j * level.sizeX + i + 1])
                        {
                            BorderMask_SetPixels(_size * (i + 1), _size * j + _size/2, _addBorderSize, _size + _borderSize);
                        }
                    }

                    //Top
                    if (j == 0)
                    { 
                        if (level.cells[j * level.sizeX + i] == Amaze_CellState.Floor)
                        { 
                            BorderMask_SetPixels(_size * i + _size/2, 0, _size + 5, _addBorderSize);
                        }
                    }

                    //Bottom
                    if (j == level.sizeY-1)
                    { 
                        if (level.cells[j * level.sizeX + i] == Amaze_CellState.Floor)
                        { 
                            BorderMask_SetPixels(_size * i + _size/2, _size * (j + 1), _size + _borderSize, _addBorderSize);
                        }
                    }
                    else
                    {
                        if (level.cells[j * level.sizeX + i] != level.cells[(j+1) * level.sizeX + i])
                        {
                            BorderMask_SetPixels(_size * i + _size/2, _size * (j + 1), _size + _borderSize, _addBorderSize);
                        }
                    }
                }
            }

            borderMask.Apply();
        } 

        /// <summary>
        /// Despite its parameter names, it takes the square's top-left corner. Wall squares are
        /// filled solid. Floor and painted squares get their fill color, with a one-pixel outline
        /// in the matching cell color. Colors that match neither are drawn solid. Rows are flipped
        /// so that grid row 0 is the texture's top row.
        /// </summary>
        void GameSprite_DrawSquare(int _centerX, int _centerY, int _sizeX, int _sizeY, Color _color)
        { 
            for (int _x = 0; _x < _sizeX; _x++)
            {
                for (int _y = 0; _y < _sizeY; _y++)
                {
                    if (_x == 0 || _y == 0 || _x == _sizeX-1 || _y == _sizeY-1)
                    {   
                        if (_color != colorWall)
                        {
                            if (_color == colorFloor)
                            { 
                                gameSprite.SetPixel
                                (
                                    _centerX + _x, 
                                    gameSprite.height - (_centerY + _y) - 1, 
                                    colorCell_Floor
                                );
                            }
                            else if (_color == colorFloorPainted)
                            {
                                gameSprite.SetPixel
                                (
                                    _centerX + _x, 
                                    gameSprite.height - (_centerY + _y) - 1, 
                                    colorCell_FloorPainted
                                );
                            }
                            // Skips the solid write, so the outline pixel keeps the cell color.
                            continue;
                        }
                    }

                    gameSprite.SetPixel(_centerX + _x, gameSprite.height - (_centerY + _y) - 1, _color);
                }
            }
        }

        void GenerateGameSprite()
        {          
            // Destroying the previous level's texture before creating a new one keeps textures
            // from piling up across levels.
            if (gameSprite != null)
            {
                Destroy(gameSprite);
            }
            gameSprite = new Texture2D(level.sizeX * squareSize, level.sizeY * squareSize);
            // Point filtering and clamping keep the one-pixel outlines sharp when the small
            // texture is stretched to 440 pixels.
            gameSprite.filterMode = FilterMode.Point;
            gameSprite.wrapMode = TextureWrapMode.Clamp;
            
            for (int i = 0; i < level.sizeX; i++)
            {
                for (int j = 0; j < level.sizeY; j++)
                {
                    if (level.cells[j * level.sizeX + i] == Amaze_CellState.Wall)
                    {
                        GameSprite_DrawSquare(i * squareSize, j * squareSize, squareSize, squareSize, colorWall);
                    }
                    else
                    {
                        GameSprite_DrawSquare(i * squareSize, j * squareSize, squareSize, squareSize, colorFloor);
                    }
                }
            }

            gameSprite.Apply();
            
            gameSpriteUI.mainTexture = gameSprite;

            gameSpriteUI.width = 440; 
            // Height keeps the texture's aspect ratio. Example: 8 by 10 cells with squareSize 10
            // give 80 by 100 pixels, so the height is 440 / 0.8 = 550, the same board height the
            // border mask uses.
            gameSpriteUI.height = (int)(440f / ((float)gameSpriteUI.mainTexture.width / (float)gameSpriteUI.mainTexture.height));
        }
 
        /// <summary>
        /// Returns true for floor and painted cells and false for walls or any other state. Only
        /// the first visit to a floor cell lowers countFloor, and reaching zero calls GameOverWin
        /// before the square is redrawn.
        /// </summary>
        public bool PaintBlock(int x, int y)
        {  
            if (level.cells[y * level.sizeX + x] == Amaze_CellState.Floor || level.cells[y * level.sizeX + x] == Amaze_CellState.FloorPainted)
            {
                if (level.cells[y * level.sizeX + x] == Amaze_CellState.Floor)
                {
                    level.countFloor -= 1;
                    if (level.countFloor <= 0)
                    {
                        mc.GameOverWin();
                    }
                }

                GameSprite_DrawSquare(x * squareSize, y * squareSize, squareSize, squareSize, colorFloorPainted);
                gameSprite.Apply();
            
                level.cells[y * level.sizeX + x] = Amaze_CellState.FloorPainted;
                return true;
            }

            return false;
        }
    }
}
