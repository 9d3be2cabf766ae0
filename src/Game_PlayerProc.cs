/*
 * Runs the player character on top of Game_ObjProc: it keeps the per-tick counters, moves the
 * character, snaps it to flat or sloped ground, and draws it. Construction calls Reset and then
 * Noble, which per character sets the sprite, acceleration and extra-jump limit, and caches every
 * sprite cell plain and mirrored. Each tick, Meas advances or clears the timers, and the movement
 * and Calib_/Back_ methods change position, gravity (AG) and state. When drawing, Update_Anime
 * picks the sprite cell for the current state, and View_Player draws either a single sprite or a
 * faded trail of afterimages. The red/green/blue bits decide the color code and the ColorMatrix
 * diagonal, so a bit change shows on screen only after Update_Color.
 */
using System;

namespace RenreRa
{
    public class Game_PlayerProc : Game_ObjProc
    {
        #region フィールド
        /// <summary>
        /// Counts down to zero and is reset to 30 by Init_ColorTimer, by every Change_* call and by
        /// every Move_Color_* step.
        /// </summary>
        private int iColorTimer;
        /// <summary>
        /// While above zero, Update_AG adds only 1 to AG per tick instead of 2, which makes a held
        /// jump rise higher.
        /// </summary>
        private int iJumpTimer;
        private int iJumpCount;
        /// <summary>
        /// Number of extra jumps allowed by Check_JumpCount; 0 means Check_AirKicker is false.
        /// </summary>
        private int iJumpMaxCount;
        /// <summary>
        /// One-hot or mixed color flags: index 0 is red, 1 is green, 2 is blue.
        /// </summary>
        private bool[] bC_Bit;
        private int iColor;

        /// <summary>
        /// When set, color moves go twice as far and animate twice as fast, and the non-trail
        /// sprite is drawn at half alpha.
        /// </summary>
        private bool bSecret;   //見えない

        /// <summary>
        /// Holds the character index that was passed to Noble.
        /// </summary>
        private int iCharaState;
        private int iCursorTimer;

        /// <summary>
        /// Must be set again every tick to keep the float effect, because Meas clears it right
        /// after reading it.
        /// </summary>
        private bool bFloat;
        private int iFloatTimer;

        private int iRope;

        private int iDashTimer;
        /// <summary>
        /// Trail positions as [index, 0 = x / 1 = y]; index 0 is the newest.
        /// </summary>
        private int[,] iShadowPos;

        /// <summary>
        /// Cached sprite cells as [mirror (0 plain, 1 flipped), column, row], filled by Load_Org.
        /// </summary>
        private System.Drawing.Bitmap[,,] imgOrg;
        #endregion
        #region プロパティ
        #endregion
        #region メソッド
        public override void Init_State()
        {
            this.Set_State(DEF.OBJ_IDLE);
        }
        #region AG
        /// <summary>
        /// Gravity is 1 per tick while the jump timer runs and 2 per tick after it ends. For
        /// example, AG -16 with the timer still running becomes -15.
        /// </summary>
        private void Update_AG()
        {
            this.Add_AG(1);
            if (!this.Check_JumpTimer())
            {
                this.Add_AG(1);
            }
        }
        /// <summary>
        /// A negative AG means the character is moving up. The _B ground checks and Move_Down use
        /// this sign.
        /// </summary>
        public bool Check_Upper()
        {
            return this.Get_AG() < 0;
        }
        #endregion
        #region ColorTimer
        public void Update_ColorTimer()
        {
            this.Set_ColorTimer(this.Get_ColorTimer() - 1);
        }
        /// <summary>
        /// A value below zero is stored, then replaced by one recursive call with 0, so the timer
        /// never stays negative; the same clamp is used in the jump, jump-count and dash setters.
        /// </summary>
        private void Set_ColorTimer(int In_iVal)
        {
            this.iColorTimer = In_iVal;
            int o = 0;
            if (this.Get_ColorTimer() < o)
            {
                this.Set_ColorTimer(o);
            }
        }
        private int Get_ColorTimer()
        {
            return this.iColorTimer;
        }
        public bool Zero_ColorTimer()
        {
            return this.Get_ColorTimer() <= 0;
        }
        public void Init_ColorTimer()
        {
            // At one Update_ColorTimer call per tick, Zero_ColorTimer becomes true 30 ticks after
            // the last reset.
            this.Set_ColorTimer(30);
        }
        #endregion
        #region JumpTimer
        private void Update_JumpTimer()
        {
            this.Set_JumpTimer(this.Get_JumpTimer() - 1);
        }
        private void Set_JumpTimer(int In_iVal)
        {
            this.iJumpTimer = In_iVal;
            int o = 0;
            if (this.Get_JumpTimer() < o)
            {
                this.Set_JumpTimer(o);
            }
        }
        private int Get_JumpTimer()
        {
            return this.iJumpTimer;
        }
        private bool Check_JumpTimer()
        {
            return this.Get_JumpTimer() > 0;
        }
        public void Init_JumpTimer()
        {
            this.Set_JumpTimer(0);
        }
        #endregion
        #region JumpCount
        private void Set_JumpCount(int In_iVal)
        {
            this.iJumpCount = In_iVal;
            int o = 0;
            if (this.Get_JumpCount() < o)
            {
                this.Set_JumpCount(o);
            }
        }
        private int Get_JumpCount()
        {
            return this.iJumpCount;
        }
        private void Next_JumpCount()
        {
            this.Set_JumpCount(this.Get_JumpCount() + 1);
        }
        public void Init_JumpCount()
        {
            this.Set_JumpCount(0);
        }
        /// <summary>
        /// True while more jumps are allowed. With max 2, Move_ShortJump can raise the count from 0
        /// to 1 and then to 2, and after that this returns false until Init_JumpCount runs.
        /// </summary>
        public bool Check_JumpCount()
        {
            return this.Get_JumpCount() < this.Get_JumpMaxCount();
        }
        public void Set_JumpMaxCount(int In_iVal)
        {
            this.iJumpMaxCount = In_iVal;
        }
        private int Get_JumpMaxCount()
        {
            return this.iJumpMaxCount;
        }
        public bool Check_AirKicker()
        {
            return this.Get_JumpMaxCount() > 0;
        }
        #endregion
        #region Color_Bit
        private void Init_C_Bit()
        {
            // After Reset only the green bit is set, so Update_Color afterwards gives COL_0F0.
            this.bC_Bit = new bool[]{
                false, true, false
            };
        }
        private void Set_C_Bit(int index, bool In_bVal)
        {
            this.bC_Bit[index] = In_bVal;
        }
        private bool Check_C_Bit(int index)
        {
            return this.bC_Bit[index];
        }
        /// <summary>
        /// Each Change_* makes the bits one-hot and resets the color timer; Color and the tint stay
        /// the same until Update_Color runs.
        /// </summary>
        public void Change_Red()
        {
            this.Set_C_Bit(0, true);
            this.Set_C_Bit(1, false);
            this.Set_C_Bit(2, false);
            this.Init_ColorTimer();
        }
        public void Change_Green()
        {
            this.Set_C_Bit(0, false);
            this.Set_C_Bit(1, true);
            this.Set_C_Bit(2, false);
            this.Init_ColorTimer();
        }
        public void Change_Blue()
        {
            this.Set_C_Bit(0, false);
            this.Set_C_Bit(1, false);
            this.Set_C_Bit(2, true);
            this.Init_ColorTimer();
        }
        private bool Check_Red()
        {
            return this.Check_C_Bit(0);
        }
        private bool Check_Green()
        {
            return this.Check_C_Bit(1);
        }
        private bool Check_Blue()
        {
            return this.Check_C_Bit(2);
        }
        #endregion
        #region Color
        public void Set_Color(int In_iVal)
        {
            this.iColor = In_iVal;
        }
        public int Get_Color()
        {
            return this.iColor;
        }
        public bool Check_Color(int In_iVal)
        {
            return this.Get_Color() == In_iVal;
        }
        /// <summary>
        /// Turns a color code back into the three bits, the reverse of Update_Color. A code not
        /// listed in the switch leaves the bits as they are.
        /// </summary>
        public void Update_C_Bit(int In_iColor)
        {
            switch (In_iColor)
            {
                default:
                    break;
                case DEF.COL_000:
                    this.Set_C_Bit(0, false);
                    this.Set_C_Bit(1, false);
                    this.Set_C_Bit(2, false);
                    break;
                case DEF.COL_00F:
                    this.Set_C_Bit(0, false);
                    this.Set_C_Bit(1, false);
                    this.Set_C_Bit(2, true);
                    break;
                case DEF.COL_0F0:
                    this.Set_C_Bit(0, false);
                    this.Set_C_Bit(1, true);
                    this.Set_C_Bit(2, false);
                    break;
                case DEF.COL_0FF:
                    this.Set_C_Bit(0, false);
                    this.Set_C_Bit(1, true);
                    this.Set_C_Bit(2, true);
                    break;
                case DEF.COL_F00:
                    this.Set_C_Bit(0, true);
                    this.Set_C_Bit(1, false);
                    this.Set_C_Bit(2, false);
                    break;
                case DEF.COL_F0F:
                    this.Set_C_Bit(0, true);
                    this.Set_C_Bit(1, false);
                    this.Set_C_Bit(2, true);
                    break;
                case DEF.COL_FF0:
                    this.Set_C_Bit(0, true);
                    this.Set_C_Bit(1, true);
                    this.Set_C_Bit(2, false);
                    break;
                case DEF.COL_FFF:
                    this.Set_C_Bit(0, true);
                    this.Set_C_Bit(1, true);
                    this.Set_C_Bit(2, true);
                    break;
            }
        }
        /// <summary>
        /// Maps the three bits to one of eight color codes, then tints the sprite by setting the
        /// ColorMatrix red, green and blue scales to 0.75 when a bit is on and 0.25 when it is off.
        /// For example, red alone gives (0.75, 0.25, 0.25).
        /// </summary>
        public void Update_Color()
        {
            if (this.Check_Red())
            {
                if (this.Check_Green())
                {
                    if (this.Check_Blue())
                    {
                        this.Set_Color(DEF.COL_FFF);
                    }
                    else
                    {
                        this.Set_Color(DEF.COL_FF0);
                    }
                }
                else if (this.Check_Blue())
                {
                    this.Set_Color(DEF.COL_F0F);
                }
                else
                {
                    this.Set_Color(DEF.COL_F00);
                }
            }
            else if (this.Check_Green())
            {
                if (this.Check_Blue())
                {
                    this.Set_Color(DEF.COL_0FF);
                }
                else
                {
                    this.Set_Color(DEF.COL_0F0);
                }
            }
            else if (this.Check_Blue())
            {
                this.Set_Color(DEF.COL_00F);
            }
            else
            {
                this.Set_Color(DEF.COL_000);
            }
            CMCalc.Matrix00 = this.Check_Red() ? 0.75F : 0.25F;
            CMCalc.Matrix11 = this.Check_Green() ? 0.75F : 0.25F;
            CMCalc.Matrix22 = this.Check_Blue() ? 0.75F : 0.25F;
        }
        #endregion
        #region Secret
        public void Set_Secret(bool In_bVal)
        {
            this.bSecret = In_bVal;
        }
        public bool Check_Secret()
        {
            return this.bSecret;
        }
        #endregion
        #region CharaState
        public void Set_CharaState(int In_iVal)
        {
            this.iCharaState = In_iVal;
        }
        public int Get_CharaState()
        {
            return this.iCharaState;
        }
        public bool Check_CharaState(int In_iVal)
        {
            return this.Get_CharaState() == In_iVal;
        }
        #endregion
        #region Cursor
        /// <summary>
        /// Any value of 360 or more becomes 0, not value minus 360. Steps of 12 divide 360 exactly,
        /// so one full swing takes 30 Update_CursorTimer calls.
        /// </summary>
        public void Set_CursorTimer(int In_iVal)
        {
            this.iCursorTimer = In_iVal;
            int iMax = 360;
            if (this.Get_CursorTimer() >= iMax)
            {
                this.Set_CursorTimer(0);
            }
        }
        public int Get_CursorTimer()
        {
            return this.iCursorTimer;
        }
        public void Update_CursorTimer()
        {
            this.Set_CursorTimer(this.Get_CursorTimer() + 12);
        }
        private void Init_CursorTimer()
        {
            this.Set_CursorTimer(0);
        }
        #endregion
        #region Float
        public void Set_Float(bool In_bVal)
        {
            this.bFloat = In_bVal;
        }
        public bool Check_Float()
        {
            return this.bFloat;
        }
        public void Init_Float()
        {
            this.Set_Float(false);
        }
        /// <summary>
        /// Counting starts at 0 and runs up to 29, and reaching 30 drops the value back to 10, so
        /// after the first pass it cycles through 10 to 29. Check_FloatTimer is false only for the
        /// first four values (0 to 3).
        /// </summary>
        public void Set_FloatTimer(int In_iVal)
        {
            this.iFloatTimer = In_iVal;
            int iMax = 30;
            if (this.Get_FloatTimer() >= iMax)
            {
                this.Set_FloatTimer(10);
            }
        }
        public int Get_FloatTimer()
        {
            return this.iFloatTimer;
        }
        public bool Check_FloatTimer()
        {
            return this.Get_FloatTimer() > 3;
        }
        public void Update_FloatTimer()
        {
            this.Set_FloatTimer(this.Get_FloatTimer() + 1);
        }
        public void Init_FloatTimer()
        {
            this.Set_FloatTimer(0);
        }
        #endregion
        #region Rope
        public void Set_Rope(int In_iVal)
        {
            this.iRope = In_iVal;
        }
        public int Get_Rope()
        {
            return this.iRope;
        }
        /// <summary>
        /// -1 is the rope index after Reset; Calib_Rope stores a real index.
        /// </summary>
        public void Init_Rope()
        {
            this.Set_Rope(-1);
        }
        #endregion
        #region DashTimer
        public void Update_DashTimer()
        {
            this.Set_DashTimer(this.Get_DashTimer() - 1);
        }
        private void Set_DashTimer(int In_iVal)
        {
            this.iDashTimer = In_iVal;
            int o = 0;
            if (this.Get_DashTimer() < o)
            {
                this.Set_DashTimer(o);
            }
        }
        private int Get_DashTimer()
        {
            return this.iDashTimer;
        }
        public bool Zero_DashTimer()
        {
            return this.Get_DashTimer() <= 0;
        }
        public void Init_DashTimer()
        {
            this.Set_DashTimer(0);
        }
        #endregion
        #region ShadowPos
        /// <summary>
        /// The trail keeps two past positions. View_Player adds a midpoint between each pair, so
        /// five sprites are drawn.
        /// </summary>
        private int Len_ShadowPos()
        {
            return 2;
        }
        private void Set_ShadowPos(int index, int x, int y)
        {
            this.iShadowPos[index, 0] = x;
            this.iShadowPos[index, 1] = y;
        }
        private int Get_Shadow_PX(int index)
        {
            return this.iShadowPos[index, 0];
        }
        private int Get_Shadow_PY(int index)
        {
            return this.iShadowPos[index, 1];
        }
        private void Init_ShadowPos()
        {
            int iMax = this.Len_ShadowPos();
            this.iShadowPos = new int[iMax, 2];
            for (int i = 0; i < iMax; i++)
            {
                this.Set_ShadowPos(i, 0, 0);
            }
        }
        /// <summary>
        /// Shifts the history from oldest to newest: index 1 takes index 0, and then index 0 takes
        /// the current position. Running the loop upward would copy the same value into every slot.
        /// </summary>
        private void Update_ShadowPos()
        {
            int iMax = this.Len_ShadowPos();
            for (int i = iMax - 1; i >= 1; i--)
            {
                this.Set_ShadowPos(i, this.Get_Shadow_PX(i - 1), this.Get_Shadow_PY(i - 1));
            }
            this.Set_ShadowPos(0, this.Get_PX(), this.Get_PY());
        }
        /// <summary>
        /// The trail is shown while a dash is running or while hanging on a rope.
        /// </summary>
        private bool Check_ShadowPos()
        {
            return this.Get_DashTimer() > 0 || this.Get_State() == DEF.OBJ_ROPE;
        }
        /// <summary>
        /// Collapses every trail slot onto the current position, so a new dash starts its trail at
        /// the player and not at positions left over from an earlier dash.
        /// </summary>
        public void Reset_ShadowPos()
        {
            int x = this.Get_PX();
            int y = this.Get_PY();
            int iMax = this.Len_ShadowPos();
            for (int i = 0; i < iMax; i++)
            {
                this.Set_ShadowPos(i, x, y);
            }
        }
        #endregion
        #region Org
        /// <summary>
        /// Cuts a 6×6 grid of cells of size SW×SH out of imgBg and stores two copies of each, the
        /// second flipped horizontally, so drawing needs no per-frame flip. It runs after the Load
        /// call in Noble.
        /// </summary>
        private void Load_Org()
        {
            int iMaxBgX = 6;
            int iMaxBgY = 6;
            this.imgOrg = new System.Drawing.Bitmap[2, iMaxBgX, iMaxBgY];
            for (int x = 0; x < iMaxBgX; x++)
            {
                for (int y = 0; y < iMaxBgY; y++)
                {
                    System.Drawing.Rectangle rBg = new System.Drawing.Rectangle(x * this.Get_SW(), y * this.Get_SH(), this.Get_SW(), this.Get_SH());
                    this.imgOrg[0, x, y] = this.imgBg.Clone(rBg, this.imgBg.PixelFormat);
                    this.imgOrg[1, x, y] = this.imgBg.Clone(rBg, this.imgBg.PixelFormat);
                    this.imgOrg[1, x, y].RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipX);
                }
            }
        }
        #endregion
        #endregion
        #region コンストラクタ/デストラクタ
        public Game_PlayerProc(int index)
            : base()
        {
            this.Init();
            this.Noble(index);
        }
        /// <summary>
        /// Reset runs first so that no timer, bit or trail state survives a character change. Only
        /// the P_LEON branch calls Update_Color here.
        /// </summary>
        public void Noble(int index)
        {
            this.Reset();
            switch (index)
            {
                case DEF.P_LEON:
                    this.Load(0, 0, 0, 64, 64);
                    this.Set_Acc(22, 16);
                    this.Set_JumpMaxCount(0);
                    this.Update_Color();
                    break;
                case DEF.P_TGMI:
                    this.Load(1, 0, 0, 64, 64);
                    this.Set_Acc(20, 16);
                    this.Set_JumpMaxCount(2);
                    break;
            }
            this.Set_CharaState(index);
            this.Load_Org();
        }
        /// <summary>
        /// Init_ShadowPos allocates the trail array, so Reset has to run before Update_ShadowPos,
        /// Reset_ShadowPos or View_Player.
        /// </summary>
        public void Reset()
        {
            this.Set_Cut_XY(0, 0);
            this.Init_State();
            this.Init_Mirror();
            this.Init_Timer();
            this.Init_AG();
            this.Init_AnimeTimer();
            this.Init_JumpCount();
            this.Init_JumpTimer();
            this.Init_ColorTimer();
            this.Init_DashTimer();
            this.Init_C_Bit();
            this.Init_CursorTimer();
            this.Init_FloatTimer();
            this.Init_Float();
            this.Init_Rope();
            this.Init_ShadowPos();
        }
        #endregion
        #region MEAS_Player
        /// <summary>
        /// Order matters: the float flag is read and then cleared; the trail is recorded before any
        /// movement this tick; the NYAA pose returns to OBJ_IDLE once Update_Timer has brought the
        /// timer to zero or below. In OBJ_C_IDLE the animation advances only through the
        /// Move_Color_* calls.
        /// </summary>
        public void Meas()
        {
            if (this.Check_Float())
            {
                this.Update_FloatTimer();
            }
            else
            {
                this.Init_FloatTimer();
            }
            this.Init_Float();
            this.Update_ShadowPos();
            this.Update_Timer();
            this.Update_DashTimer();
            this.Update_CursorTimer();
            if (this.Get_State() == DEF.OBJ_NYAA && this.Get_Timer() <= 0)
            {
                this.Set_State(DEF.OBJ_IDLE);
            }
            this.Update_JumpTimer();
            if (this.Get_State() != DEF.OBJ_C_IDLE)
            {
                this.Update_AnimeTimer();
            }
        }
        public void Move_Right()
        {
            this.Add_PX(this.Get_AX());
            this.Set_RightAlg();
        }
        public void Move_Left()
        {
            this.Add_PX(-this.Get_AX());
            this.Set_LeftAlg();
        }
        /// <summary>
        /// A fixed 33-pixel diagonal step down and to the left, at any acceleration. The dash timer
        /// of 2 keeps the trail visible until two Meas calls have counted it down.
        /// </summary>
        public void Move_Up_FastDown()
        {
            int iVal = 33;
            this.Add_PX(-iVal);
            this.Add_PY(+iVal);
            this.Update_AnimeTimer();
            this.Set_LeftAlg();
            this.Set_DashTimer(2);
        }
        /// <summary>
        /// On an up slope, moving right climbs at half of AX and moving left descends at two thirds
        /// of AX, using integer division. For example, AX 22 gives a rise of 11 or a drop of 14.
        /// </summary>
        public void Move_Up_Right()
        {
            int iVal = this.Get_AX() / 2;
            this.Add_PX(iVal);
            this.Add_PY(-iVal);
            this.Set_RightAlg();
        }
        public void Move_Up_Left()
        {
            int iVal = this.Get_AX() * 2 / 3;
            this.Add_PX(-iVal);
            this.Add_PY(+iVal);
            this.Set_LeftAlg();
        }
        public void Move_Down_FastDown()
        {
            int iVal = 33;
            this.Add_PX(+iVal);
            this.Add_PY(+iVal);
            this.Update_AnimeTimer();
            this.Set_RightAlg();
            this.Set_DashTimer(2);
        }
        /// <summary>
        /// Down-slope moves mirror the up-slope ones: going right descends by two thirds of AX and
        /// going left climbs by half of it.
        /// </summary>
        public void Move_Down_Right()
        {
            int iVal = this.Get_AX() * 2 / 3;
            this.Add_PX(+iVal);
            this.Add_PY(+iVal);
            this.Set_RightAlg();
        }
        public void Move_Down_Left()
        {
            int iVal = this.Get_AX() / 2;
            this.Add_PX(-iVal);
            this.Add_PY(-iVal);
            this.Set_LeftAlg();
        }
        /// <summary>
        /// Horizontal control in the air is 5 pixels weaker than walking.
        /// </summary>
        public void Air_Right()
        {
            this.Add_PX(this.Get_AX() - 5);
            this.Set_RightAlg();
        }
        public void Air_Left()
        {
            this.Add_PX(-(this.Get_AX() - 5));
            this.Set_LeftAlg();
        }
        /// <summary>
        /// Starts a fall from rest: AG is cleared, and Move_Down applies one step and sets JUMP or
        /// DOWN.
        /// </summary>
        public void Set_Air()
        {
            this.Init_AG();
            this.Move_Down();
        }
        /// <summary>
        /// A full jump: AG starts at -AY, and the jump timer also runs for AY ticks to halve
        /// gravity. For example, with AY 16, AG goes -16, -15, and so on while the timer lasts.
        /// This does not use the extra-jump count.
        /// </summary>
        public void Move_Jump()
        {
            this.Set_AG(-this.Get_AY());
            this.Set_JumpTimer(this.Get_AY());
            this.Move_Down();
        }
        /// <summary>
        /// An extra jump uses up one jump count and starts 6 faster than a full jump, but sets no
        /// jump timer, so gravity is 2 per tick from the start.
        /// </summary>
        public void Move_ShortJump()
        {
            this.Next_JumpCount();
            this.Set_AG(-(this.Get_AY() + 6));
            this.Move_Down();
        }
        public void Stop_Jump()
        {
            this.Init_JumpTimer();
        }
        /// <summary>
        /// Sets the fall speed straight to AY and stops the jump-timer gravity bonus.
        /// </summary>
        public void Move_MaxDown()
        {
            this.Set_AG(this.Get_AY());
            this.Init_JumpTimer();
        }
        /// <summary>
        /// Moves first with the old AG and then updates it, so the state reflects the speed for the
        /// next tick. AG -1 moves up 1 pixel and then becomes 0 or 1, which gives OBJ_DOWN.
        /// </summary>
        public void Move_Down()
        {
            this.Add_PY(this.Get_AG());
            this.Update_AG();
            if (this.Check_Upper())
            {
                this.Set_State(DEF.OBJ_JUMP);
            }
            else
            {
                this.Set_State(DEF.OBJ_DOWN);
            }
        }
        /// <summary>
        /// Enters color mode: the character stops falling, takes the C_IDLE pose, and gets its
        /// jumps back.
        /// </summary>
        public void Calib_Color()
        {
            this.Init_AG();
            this.Init_JumpTimer();
            this.Set_State(DEF.OBJ_C_IDLE);
            this.Init_JumpCount();
            this.Init_ColorTimer();
        }
        private int Get_Acc_Color()
        {
            if (this.Check_Secret())
            {
                return 14;
            }
            return 7;
        }
        /// <summary>
        /// Each color step resets the color timer, so Zero_ColorTimer becomes true only after 30
        /// ticks without a step. In Secret mode the step is 14 pixels instead of 7 and the
        /// animation advances twice.
        /// </summary>
        public void Move_Color_Up()
        {
            this.Add_PY(-this.Get_Acc_Color());
            this.Init_ColorTimer();
            this.Update_AnimeTimer();
            if (this.Check_Secret())
            {
                this.Update_AnimeTimer();
            }
        }
        public void Move_Color_Down()
        {
            this.Add_PY(+this.Get_Acc_Color());
            this.Init_ColorTimer();
            this.Update_AnimeTimer();
            if (this.Check_Secret())
            {
                this.Update_AnimeTimer();
            }
        }
        public void Move_Color_Right()
        {
            this.Add_PX(+this.Get_Acc_Color());
            this.Init_ColorTimer();
            this.Update_AnimeTimer();
            if (this.Check_Secret())
            {
                this.Update_AnimeTimer();
            }
            this.Set_RightAlg();
        }
        public void Move_Color_Left()
        {
            this.Add_PX(-this.Get_Acc_Color());
            this.Init_ColorTimer();
            this.Update_AnimeTimer();
            if (this.Check_Secret())
            {
                this.Update_AnimeTimer();
            }
            this.Set_LeftAlg();
        }
        /// <summary>
        /// Attaches to a rope: the character is placed 32 pixels into its cell horizontally and at
        /// offset 63 vertically, with no falling or jump timer.
        /// </summary>
        public void Calib_Rope(int index)
        {
            this.Init_AG();
            this.Init_JumpTimer();
            this.Set_State(DEF.OBJ_ROPE);
            this.Init_ColorTimer();
            this.Set_Rope(index);
            this.Zero_Map_X();
            this.Add_PX(32);
            this.Zero_Map_Y();
            this.Add_PY(63);
        }
        /// <summary>
        /// The animation restarts at frame 0 and the pose lasts 30 timer units before Meas returns
        /// it to OBJ_IDLE.
        /// </summary>
        public void Set_Nyaa()
        {
            this.Set_AnimeTimer(0);
            this.Set_State(DEF.OBJ_NYAA);
            this.Set_Timer(30);
        }
        /// <summary>
        /// States counted as standing on the ground: idle, walk, NYAA and EYE.
        /// </summary>
        public bool Check_State_Graund()
        {
            bool vBit = false;
            switch (this.Get_State())
            {
                case DEF.OBJ_IDLE:
                case DEF.OBJ_WALK:
                case DEF.OBJ_NYAA:
                case DEF.OBJ_EYE:
                    vBit = true;
                    break;
            }
            return vBit;
        }
        /// <summary>
        /// Only idle, walking, jumping and falling can grab a rope; color mode, NYAA, EYE, an
        /// existing rope hold and any other state cannot.
        /// </summary>
        public bool Check_State_Rope()
        {
            bool vBit = false;
            switch (this.Get_State())
            {
                case DEF.OBJ_IDLE:
                case DEF.OBJ_WALK:
                case DEF.OBJ_JUMP:
                case DEF.OBJ_DOWN:
                    vBit = true;
                    break;
                case DEF.OBJ_C_IDLE:
                case DEF.OBJ_NYAA:
                case DEF.OBJ_ROPE:
                case DEF.OBJ_EYE:
                default:
                    break;
            }
            return vBit;
        }
        public bool Check_Graund_Normal_A()
        {
            // Flat ground is offset 63, the bottom row of a 64-pixel cell, the same value the
            // Calib_ and Back_ methods use.
            return this.Map_Y() == 63;
        }
        public bool Check_Graund_Up_A()
        {
            // An up-slope cell has its ground line at 63 - Map_X(), so it rises as X grows. For
            // example, at Map_X 10 the ground is at 53, and any Map_Y of 53 or more touches it.
            return this.Map_Y() >= 63 - this.Map_X();
        }
        public bool Check_Graund_Down_A()
        {
            // A down-slope cell has its ground line at Map_Y = Map_X(), so it falls as X grows.
            return this.Map_Y() >= this.Map_X();
        }
        /// <summary>
        /// The _B checks only land a character that is not rising, so a jump can pass up through
        /// ground lines.
        /// </summary>
        public bool Check_Graund_Normal_B()
        {
            return !this.Check_Upper() && this.Check_Graund_Normal_A();
        }
        public bool Check_Graund_Up_B()
        {
            return !this.Check_Upper() && this.Check_Graund_Up_A();
        }
        public bool Check_Graund_Down_B()
        {
            return !this.Check_Upper() && this.Check_Graund_Down_A();
        }
        public bool Check_Air_Normal_B()
        {
            return !this.Check_Upper() && !this.Check_Quat_Y();
        }
        /// <summary>
        /// Moves up one whole cell and then lands on flat ground there.
        /// </summary>
        public void Back_Graund()
        {
            this.Up_Map_Y();
            this.Calib_Graund_Normal();
        }
        public void Back_Jump()
        {
            this.Init_AG();
            this.Init_JumpTimer();
            this.Zero_Map_Y();
            this.Add_PY(63);
        }
        /// <summary>
        /// Pushed out toward the nearer side: when Check_Half_X is true it goes to the start of the
        /// next cell, and otherwise to one pixel before the current cell.
        /// </summary>
        public void Back_Shutter()
        {
            if (this.Check_Half_X())
            {
                this.Back_LeftEdge();
            }
            else
            {
                this.Back_RightEdge();
            }
        }
        public void Right_Map_X()
        {
            this.Add_PX(DEF.MAP_W);
        }
        public void Left_Map_X()
        {
            this.Add_PX(-DEF.MAP_W);
        }
        public void Zero_Map_X()
        {
            this.Add_PX(-this.Map_X());
        }
        public void Up_Map_Y()
        {
            this.Add_PY(-DEF.MAP_H);
        }
        public void Down_Map_Y()
        {
            this.Add_PY(DEF.MAP_H);
        }
        public void Zero_Map_Y()
        {
            this.Add_PY(-this.Map_Y());
        }
        public void Calib_Graund_Normal()
        {
            this.Init_AG();
            this.Set_State(DEF.OBJ_IDLE);
            this.Init_JumpCount();
            this.Init_JumpTimer();
            this.Zero_Map_Y();
            this.Add_PY(63);
        }
        /// <summary>
        /// Subtracting Map_Y() and then adding 64 - Map_X() - 1 puts the feet on the line that
        /// Check_Graund_Up_A tests, so the next check matches.
        /// </summary>
        public void Calib_Graund_Up()
        {
            this.Init_AG();
            this.Set_State(DEF.OBJ_IDLE);
            this.Init_JumpCount();
            this.Init_JumpTimer();
            this.Zero_Map_Y();
            this.Add_PY(64 - this.Map_X() - 1);
        }
        public void Calib_Graund_Down()
        {
            this.Init_AG();
            this.Set_State(DEF.OBJ_IDLE);
            this.Init_JumpCount();
            this.Init_JumpTimer();
            this.Zero_Map_Y();
            this.Add_PY(this.Map_X());
        }
        public void Back_RightEdge()
        {
            this.Zero_Map_X();
            this.Add_PX(-1);
        }
        public void Back_LeftEdge()
        {
            this.Zero_Map_X();
            this.Right_Map_X();
        }
        /// <summary>
        /// Maps each state to a sprite row (cut_Y) and to the number of ticks each frame is shown
        /// (In_iAnimeMax). NYAA and C_IDLE share row 2, and EYE uses the idle row 0 at a faster
        /// rate. A state not listed keeps row 0 at one tick per frame.
        /// </summary>
        public void Update_Anime()
        {
            int cut_X = 0;
            int cut_Y = 0;
            int In_iAnimeMax = 1;

            switch (this.Get_State())
            {
                case DEF.OBJ_IDLE:
                    cut_Y = 0;
                    In_iAnimeMax = 5;
                    break;
                case DEF.OBJ_WALK:
                    cut_Y = 1;
                    In_iAnimeMax = 2;
                    break;
                case DEF.OBJ_JUMP:
                    cut_Y = 3;
                    In_iAnimeMax = 1;
                    break;
                case DEF.OBJ_DOWN:
                    cut_Y = 4;
                    In_iAnimeMax = 1;
                    break;
                case DEF.OBJ_C_IDLE:
                    cut_Y = 2;
                    In_iAnimeMax = 3;
                    break;
                case DEF.OBJ_ROPE:
                    cut_Y = 5;
                    In_iAnimeMax = 1;
                    break;
                case DEF.OBJ_NYAA:
                    cut_Y = 2;
                    In_iAnimeMax = 2;
                    break;
                case DEF.OBJ_EYE:
                    cut_Y = 0;
                    In_iAnimeMax = 4;
                    break;
                default:
                    break;
            }

            // Frame column advances once every In_iAnimeMax ticks and wraps at 6 columns; e.g.
            // timer 17 in state 0 (max 5) gives 17/5=3, 3%6=3. The afterimage pass can rewind the
            // timer below 0; Set_AnimeTimer wraps that by 360, so the column is never negative.
            cut_X = this.Get_AnimeTimer() / In_iAnimeMax % 6;
            this.Set_Cut_XY(cut_X, cut_Y);
        }
        /// <summary>
        /// Builds five draw positions: index 0 is the current position, 2 and 4 are the two trail
        /// slots, and 1 and 3 are the midpoints between them. For example, x values 100, 80 and 60
        /// give 100, 90, 80, 70, 60. The loop draws the oldest first, with alpha 1/5, 1/4, 1/3, 1/2
        /// and 1. Because the loop ends at i = 0, the position, animation timer and alpha are back
        /// to their live values afterwards.
        /// </summary>
        public void View_Player(System.Drawing.Graphics g)
        {
            if (this.Check_ShadowPos())
            {
                //残像
                int iMax = this.Len_ShadowPos() * 2 + 1;
                int iTimer = this.Get_AnimeTimer();
                int[] Arr_X = new int[iMax];
                int[] Arr_Y = new int[iMax];
                Arr_X[0] = this.Get_PX();
                Arr_Y[0] = this.Get_PY();
                for (int i = 2; i < iMax; i += 2)
                {
                    Arr_X[i] = this.Get_Shadow_PX(i / 2 - 1);
                    Arr_Y[i] = this.Get_Shadow_PY(i / 2 - 1);
                    Arr_X[i - 1] = (Arr_X[i] + Arr_X[i - 2]) / 2;
                    Arr_Y[i - 1] = (Arr_Y[i] + Arr_Y[i - 2]) / 2;
                }
                for (int i = iMax - 1; i >= 0; i--)
                {
                    this.Set_AnimeTimer(iTimer - i);
                    this.Update_Anime();
                    this.Set_Pos(Arr_X[i], Arr_Y[i]);
                    CMCalc.Matrix33 = 1F / (i + 1);
                    this.View_ORG(g);
                }
            }
            else
            {
                if (this.Check_Secret())
                {
                    this.Reset_ShadowPos();
                    // Alpha goes back to 1 after the draw because CMCalc is shared with every
                    // later View_ORG call.
                    CMCalc.Matrix33 = .5F;
                    this.View_ORG(g);
                    CMCalc.Matrix33 = 1F;
                }
                else
                {
                    this.Reset_ShadowPos();
                    this.View_ORG(g);
                }
            }
            this.View_Float(g);
        }
        /// <summary>
        /// Skips the draw when the sprite rectangle lies wholly outside the window. Update_Anime
        /// only produces columns 0 to 5 and rows 0 to 5, which matches the 6×6 cache; Get_Mirror
        /// picks the plain or the flipped copy.
        /// </summary>
        public void View_ORG(System.Drawing.Graphics g)
        {
            if (this.Check_Image())
            {
                int In_iDist_X = this.Get_PX() - Camera.Get_X();
                int In_iDist_Y = this.Get_PY() - Camera.Get_Y();
                int In_iDist_W = this.Get_PW();
                int In_iDist_H = this.Get_PH();
                if (
                    In_iDist_X + In_iDist_W > 0 && In_iDist_X < DEF.WIN_W &&
                    In_iDist_Y + In_iDist_H > 0 && In_iDist_Y < DEF.WIN_H
                )
                {
                    System.Drawing.Rectangle dist = new System.Drawing.Rectangle(In_iDist_X, In_iDist_Y, In_iDist_W, In_iDist_H);
                    this.IACalc.SetColorMatrix(CMCalc);
                    g.DrawImage(this.imgOrg[this.Get_Mirror(), this.Get_SX(), this.Get_SY()], dist, 0, 0, this.Get_SW(), this.Get_SH(), System.Drawing.GraphicsUnit.Pixel, IACalc);
                }
            }
        }
        /// <summary>
        /// Draws three 30-pixel circles at x 30, 70 and 110 on y 440. The highlighted circle gets
        /// its full channel value and alpha 255. Red wins over green, and the blue circle is
        /// highlighted whenever neither red nor green is set, including when no bit is set.
        /// </summary>
        public void View_Color(System.Drawing.Graphics g_b)
        {
            int In_iDist_X = 30;
            int In_iDist_Y = 440;
            int In_iInterval_X = 40;
            int In_iMax = 255;

            int color_Other = 0;
            int color_Active = 128;
            int color_Normal_G = 128;
            int color_Normal_B = 128;
            int In_iDist = 30;
            int In_iDist_G = 30;
            int In_iDist_B = 30;

            int color_Max_X = 64;
            int color_Max_Y = 64;
            int color_Max_Z = 48;

            if (this.Check_Red())
            {
                color_Max_X = In_iMax;
                color_Active = In_iMax;
            }
            else if (this.Check_Green())
            {
                color_Max_Y = In_iMax;
                color_Normal_G = In_iMax;
            }
            else
            {
                color_Max_Z = In_iMax;
                color_Normal_B = In_iMax;
            }

            using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(color_Active, color_Max_X, color_Other, color_Other))) g_b.FillEllipse(brush, In_iDist_X - In_iDist / 2, In_iDist_Y - In_iDist / 2, In_iDist, In_iDist);
            g_b.DrawEllipse(System.Drawing.Pens.Black, In_iDist_X - In_iDist / 2, In_iDist_Y - In_iDist / 2, In_iDist, In_iDist);
            In_iDist_X += In_iInterval_X;
            using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(color_Normal_G, color_Other, color_Max_Y, color_Other))) g_b.FillEllipse(brush, In_iDist_X - In_iDist_G / 2, In_iDist_Y - In_iDist_G / 2, In_iDist_G, In_iDist_G);
            g_b.DrawEllipse(System.Drawing.Pens.Black, In_iDist_X - In_iDist / 2, In_iDist_Y - In_iDist / 2, In_iDist, In_iDist);
            In_iDist_X += In_iInterval_X;
            using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(color_Normal_B, color_Other, color_Other, color_Max_Z))) g_b.FillEllipse(brush, In_iDist_X - In_iDist_B / 2, In_iDist_Y - In_iDist_B / 2, In_iDist_B, In_iDist_B);
            g_b.DrawEllipse(System.Drawing.Pens.Black, In_iDist_X - In_iDist / 2, In_iDist_Y - In_iDist / 2, In_iDist, In_iDist);
        }
        public void View_Cur(System.Drawing.Graphics g)
        {
            int In_iDist_X = this.Get_PX() - Camera.Get_X() + 32;
            int In_iDist_Y = this.Get_PY() - Camera.Get_Y() - 10;

            // The cursor timer is in degrees, so the half-width swings through 10, 0, -10, 0; the
            // triangle narrows, flips over and widens again every 30 ticks.
            int use_D = (int)(10 * Math.Cos(this.Get_CursorTimer() * Math.PI / 180));
            int In_iDist_R = 12;
            System.Drawing.Point[] p = new System.Drawing.Point[]
          {
              new System.Drawing.Point(In_iDist_X, In_iDist_Y),
              new System.Drawing.Point(In_iDist_X - use_D, In_iDist_Y - In_iDist_R),
              new System.Drawing.Point(In_iDist_X + use_D, In_iDist_Y - In_iDist_R)
          };

            using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(192, 237, 125, 49))) g.FillPolygon(brush, p);
        }
        public void View_Float(System.Drawing.Graphics g)
        {
            // Drawn on even animation ticks only, which makes it flicker. The 0 to 180 degree
            // sweep draws the lower half of a 64×12 ellipse at the character's feet (PY + 52).
            if (this.Check_FloatTimer() && this.Get_AnimeTimer() % 2 == 0)
            {
                int iPieW = 64;
                int iPieH = 12;
                int iPieY = this.Get_PY() - Camera.Get_Y();
                iPieY += 64 - iPieH;
                using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(128, 0, 255, 255)))
                    g.FillPie(
                        brush,
                        this.Get_PX() - Camera.Get_X(),
                        iPieY,
                        iPieW,
                        iPieH,
                        0,
                        180
                    );
            }
        }
        /// <summary>
        /// Disposes every cached cell before calling the base Dist; after this, imgOrg cannot be
        /// drawn until Load_Org runs again.
        /// </summary>
        public void Dist_Player()
        {
            for (int i = 0; i < this.imgOrg.GetLength(0); i++)
            {
                for (int j = 0; j < this.imgOrg.GetLength(1); j++)
                {
                    for (int k = 0; k < this.imgOrg.GetLength(2); k++)
                    {
                        this.imgOrg[i, j, k].Dispose();
                    }
                }
            }
            this.Dist();
        }
        #endregion
    }
}
