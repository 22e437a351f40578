/*
 * Moves a ball cell by cell across an Amaze_Level grid from swipe input, and keeps it sliding in
 * one direction until the next cell is off the grid or a wall. UpdateTouch turns per-frame finger
 * movement into a direction. MoveInDirection checks that direction with CanMove and starts a
 * position tween through Move. EndTweenMove paints the reached cell through the level controller,
 * shrinks the ball by the share of floor left, and calls MoveInDirection again with lastDir. The
 * isMoving flag is shared by all of these: it blocks new steps while one runs and switches the
 * move particles and sound. Init must run after the level controller has loaded a level, because
 * it copies that level, its start cell and its cell size.
 */
using UnityEngine;
using System.Linq;

namespace Amaze
{ 
    /// <summary>
    /// Integer grid cell or offset. It overloads + and - but not ==, so == between two Vec2 values
    /// compares references, not coordinates.
    /// </summary>
    [System.Serializable]
    public class Vec2
    {
        public int x;
        public int y;

        public Vec2(int x, int y)
        {
            this.x = x;
            this.y = y; 
        }

        public static Vec2 operator +(Vec2 v1, Vec2 v2)
        {
            return new Vec2(v1.x + v2.x, v1.y + v2.y);
        }
        
        public static Vec2 operator -(Vec2 v1, Vec2 v2)
        {
            return new Vec2(v1.x - v2.x, v1.y - v2.y);
        }
    }

    public class Amaze_Ball : MonoBehaviour
    {
        [Header("Main Controller")]
        public Amaze_MainController mc;

        [Header("Model")]
        public GameObject model;
        public float baseSize;
        public float levelSizeMultiplier;
        public float currentSizeMultiplier = 1;
        public float stretchMultiplier; 
        bool __isMoving;

        /// <summary>
        /// Grid y grows downward, so DirUp has y = -1. ResizeBall and RotateSprite compare against
        /// these shared instances by reference, so a separately built new Vec2(-1, 0) is not
        /// treated as DirLeft there.
        /// </summary>
        public static Vec2 DirLeft = new Vec2(-1, 0);
        public static Vec2 DirRight = new Vec2(1, 0);
        public static Vec2 DirDown = new Vec2(0, 1);
        public static Vec2 DirUp = new Vec2(0, -1);
        public static Vec2 DirZero = new Vec2(0, 0);
        public static Vec2 DirOne = new Vec2(1, 1);

        [Header("Level")]
        public Amaze_Level Level;
        /// <summary>
        /// Pixel size of one cell, copied from the level controller. Move scales grid offsets by
        /// it, and Init also uses it as levelSizeMultiplier.
        /// </summary>
        private float levelSize;
        private float halfSizeX;
        private float halfSizeY;
        public int maxCountFloor;

        [Header("Position On Level")]
        public Vec2 ballPos;
        public Vec2 lastDir;

        [Header("Tweens")]
        public TweenPosition moveTween;
        public TweenScale tweenScale;
        public float moveDuration = 0.08f;

        [Header("Ball Setting")]
        public SpriteRenderer ballSprite;
        public bool isRotateSprite;

        [Header("Particles")]
        public ParticleSystem particleMove;

        /// <summary>
        /// Module handles for the move particles; the isMoving setter and UpdateBallSetting change
        /// the live particle system through them.
        /// </summary>
        public ParticleSystem.MainModule particleMove_Main;
        public ParticleSystem.EmissionModule particleMove_Emission;

        [Header("Sounds")]
        public AudioSource soundMove;

        Vector3 tempVec;

        /// <summary>
        /// Finger position from the previous frame. A value of 0 on both axes means there is no
        /// previous sample, so the first frame of a touch only records a position.
        /// </summary>
        float mousePosX = 0;
        float mousePosY = 0;

        float oldMousePosX = 0;
        float oldMousePosY = 0;
        
        float deltaMouseX = 0;
        float deltaMouseY = 0;

        public bool canInput = true;
         
        /// <summary>
        /// Setting this toggles the trail emission and resumes or pauses the move sound, which
        /// Awake has started and paused.
        /// </summary>
        public bool isMoving
        {
            get
            { 
                return __isMoving;
            }

            set
            { 
                __isMoving = value;
                particleMove_Emission.enabled = value;
                if (value == true)
                {
                    if (soundMove.isPlaying == false)
                    { 
                        soundMove.UnPause();
                    }
                }
                else
                { 
                    soundMove.Pause();
                }
            }
        }

        /// <summary>
        /// Tweens the model scale from its current value to the size for the direction. Horizontal
        /// moves stretch x and vertical moves stretch y. DirZero shrinks the ball to nothing, and
        /// DirOne matches neither test, so it gives the unstretched size.
        /// </summary>
        public void ResizeBall(Vec2 _dirMove)
        {
            tweenScale.enabled = false;
            tweenScale.from = model.transform.localScale; 
            tempVec = Vector3.one;
            if (_dirMove == DirLeft || _dirMove == DirRight)
            {
                tempVec.x *= stretchMultiplier;
            }

            if (_dirMove == DirUp || _dirMove == DirDown)
            {
                tempVec.y *= stretchMultiplier;
            }
            
            if (_dirMove == DirZero)
            {
                tempVec = Vector3.zero;
            }
             
            // Example: baseSize 0.01, levelSize 55, currentSizeMultiplier 0.875 and
            // stretchMultiplier 1.2 moving left give a target of about (0.578, 0.481, 0.481).
            tweenScale.to = baseSize * levelSizeMultiplier * currentSizeMultiplier * tempVec;
            
            tweenScale.ResetToBeginning();
            tweenScale.PlayForward();
        }

        private void Awake()
        {
            particleMove_Main = particleMove.main;
            particleMove_Emission = particleMove.emission;

            // Starting and then pausing the clip lets the isMoving setter resume it later with
            // UnPause.
            soundMove.Play();
            soundMove.Pause();

            canInput = true;
        }

        public void UpdateBallSetting()
        {
            ballSprite.sprite = mc.ballSettings.GetCurrent_Sprite();
            isRotateSprite = mc.ballSettings.GetCurrent_IsRotate();
            particleMove_Main.startColor = mc.ballSettings.GetCurrent_BrightColor();
            model.transform.localRotation = Quaternion.identity;
        }

        /// <summary>
        /// Reads the level that the level controller has just created. The ball's size and position
        /// depend on that level's dimensions and the cell size.
        /// </summary>
        public void Init()
        {
            Level = mc.levelController.level;
            
            ballPos.x = Level.startX;
            ballPos.y = Level.startY;
            
            levelSize = mc.levelController._size;
            halfSizeX = Level.sizeX/2f;
            halfSizeY = Level.sizeY/2f; 
            
            maxCountFloor = Level.countFloor;

            currentSizeMultiplier = 1;
            levelSizeMultiplier = levelSize;

            // This placement is immediate, with duration 0, so the ball appears on the start cell
            // without animation, and EndTweenMove would not chain a roll from it.
            ResizeBall(DirOne);
            Move(ballPos, true);

            oldMousePosX = 0f;
            oldMousePosY = 0f;

            UpdateBallSetting();
        }
         
        private void Update()
        {
            if (mc.isStart)
            { 
                UpdateTouch();
            }
        }

        void UpdateTouch()
        {
            if (canInput)
            {
                // Any touch count other than one clears the previous sample, so lifting the finger
                // or adding a second one starts a fresh swipe.
                if (Input.touches.Length != 1)
                {
                    oldMousePosX = 0;
                    oldMousePosY = 0;
                    return;
                }

                mousePosX = Input.mousePosition.x;
                mousePosY = Input.mousePosition.y;

                if (oldMousePosX != 0 && oldMousePosY != 0)
                {
                    deltaMouseX = mousePosX - oldMousePosX;
                    deltaMouseY = mousePosY - oldMousePosY;

                    // A step needs at least 6 pixels of movement on one axis between two frames,
                    // and the larger axis decides the direction, with ties going vertical.
                    // Example: delta (10, -4) gives DirRight, and (3, 8) gives DirUp, because
                    // screen y grows upward while grid y grows downward.
                    if (Mathf.Abs(deltaMouseX) >= 6 || Mathf.Abs(deltaMouseY) >= 6)
                    {
                        if (Mathf.Abs(deltaMouseX) > Mathf.Abs(deltaMouseY))
                        { 
                            if (deltaMouseX > 0)
                            {
                                MoveInDirection(DirRight);
                            }
                            else
                            { 
                                MoveInDirection(DirLeft);
                            }
                        }
                        else
                        { 
                            if (deltaMouseY > 0)
                            { 
                                MoveInDirection(DirUp);
                            }
                            else
                            { 
                                MoveInDirection(DirDown);
                            }
                        }
                    }
                }

                // Updated every frame, so a swipe is measured frame to frame, not from where the
                // touch began.
                oldMousePosX = mousePosX;
                oldMousePosY = mousePosY;
            }
        }

        /// <summary>
        /// Sets ballPos and tweens to the local centre of that cell, with the grid centred on the
        /// origin and row 0 at the top. Example: with sizeX 8, sizeY 10 and levelSize 55, cell
        /// (0,0) gives x = (0 - 4) * 55 + 27.5 = -192.5 and y = (10 - 0 - 5) * 55 - 27.5 = 247.5.
        /// </summary>
        public void Move(Vec2 _newPos, bool isImmediate = false)
        {  
            ballPos = _newPos;
            moveTween.from = moveTween.transform.localPosition;
            Vector3 _toValue =  new Vector3
                                    (   
                                        _newPos.x - halfSizeX, 
                                        Level.sizeY - _newPos.y - halfSizeY,
                                        0
                                    )
                                    * levelSize 
                                 + new Vector3(1, -1, 0) * levelSize * 0.5f;
            moveTween.to = _toValue;
            if (isImmediate == true)
            { 
                moveTween.duration = 0;
            }
            else
            { 
                // A nonzero duration marks an animated step for EndTweenMove; only Init's
                // immediate placement uses 0.
                moveTween.duration = moveDuration + UnityEngine.Random.Range(0.00001f, 0.00002f);
            }

            // Resetting makes the reused tween start again from the new from value.
            moveTween.ResetToBeginning();
            moveTween.PlayForward();
        }

        /// <summary>
        /// Ends one step. It paints the current cell, tries to continue in lastDir, and reshapes
        /// the ball if it stopped.
        /// </summary>
        public void EndTweenMove()
        {
            isMoving = false;

            if (mc.levelController.PaintBlock(ballPos.x, ballPos.y))
            {
                // The ball shrinks linearly to 75% as floor gets painted. Example: 40 of 80 floor
                // cells left gives 0.75 + 0.25 * 0.5 = 0.875.
                currentSizeMultiplier = 0.75f + 0.25f * ((float)Level.countFloor / (float)maxCountFloor);
            }

            // Keeps rolling only after an animated step. The chained call sets isMoving to true
            // again if CanMove allows the next cell.
            if (moveTween.duration != 0)
            {
                MoveInDirection(lastDir);
            }

            // Still false here means the chained move was refused, so the ball has stopped. It
            // turns round again, or vanishes once no unpainted floor remains.
            if (isMoving == false)
            {
                if (Level.countFloor <= 0)
                {
                    ResizeBall(DirZero);
                }
                else
                {
                    ResizeBall(DirOne);
                }
            }
        }

        /// <summary>
        /// Resets, then turns the model about world Z. DirUp keeps the identity rotation, left
        /// turns +90, right -90 and down 180.
        /// </summary>
        public void RotateSprite(Vec2 dir)
        {
            model.transform.localRotation = Quaternion.identity;
                
            if (dir == DirLeft)
            { 
                model.transform.Rotate(Vector3.forward, 90, Space.World);
            }
            else if (dir == DirRight)
            { 
                model.transform.Rotate(Vector3.forward, -90, Space.World);
            }
            else if (dir == DirDown)
            { 
                model.transform.Rotate(Vector3.forward, 180, Space.World);
            }
        }

        public void MoveInDirection(Vec2 dir)
        { 
            if (CanMove(dir) == false)
            {
                return;
            }
            
            isMoving = true;
            lastDir = dir;

            // Skins that rotate point the sprite along the move; the others stretch it instead.
            if (isRotateSprite == true)
            { 
                RotateSprite(dir);
            }
            else
            { 
                ResizeBall(dir);
            }
            
            // Adding dir to ballPos makes each call move exactly one cell; the slide comes from
            // EndTweenMove repeating the call.
            Move(ballPos + dir);
        }

        /// <summary>
        /// Refuses a step while a step is running, for diagonal or zero directions, and for a
        /// target off the grid or on a wall.
        /// </summary>
        bool CanMove(Vec2 dir)
        {
            if (isMoving == true)
            {
                return false;
            }

            if (dir.x != 0 && dir.y != 0)
            {
                return false;
            }

            if (dir.x == 0 && dir.y == 0)
            {
                return false;
            }

            Vec2 _newPos = ballPos + dir;

            //out of screen. Check X
            if (_newPos.x < 0 || _newPos.x >= Level.sizeX)
            {
                return false;
            }

            //out of screen. Check Y
            if (_newPos.y < 0 || _newPos.y >= Level.sizeY)
            {
                return false;
            }

            //Block wall
            if (Level.cells[_newPos.y * Level.sizeX + _newPos.x] == Amaze_CellState.Wall)
            {
                return false;
            }

            return true;
        }
    }
}
