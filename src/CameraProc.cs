/*
 * Holds a 2D camera as a position plus a separate offset, and Get_X and Get_Y return their sums.
 * It also keeps a mode that Change_Mode switches between DEF.CAM_MODE1 and DEF.CAM_MODE2. One
 * shared instance is reached through the static Create property. Init sets the position and offset
 * to zero and the mode to the first value. Reset clears only the offset and keeps the position and
 * mode.
 */
using System;

namespace RenreRa
{
	public class CameraProc
    {
        #region CameraProc

        //==================================
        ///  フィールド

        private int iPX;
        private int iPY;
        /// <summary>
        /// The offset is kept apart from the position so that Reset can zero it without moving the
        /// position.
        /// </summary>
        private int iOX;
        private int iOY;
        /// <summary>
        /// Holds DEF.CAM_MODE1 after Init; Change_Mode swaps it with DEF.CAM_MODE2.
        /// </summary>
        private int iMode;

        #endregion

        #region PX & PY & Pos

        //==================================
        ///  PX & PY & Pos

        /* カメラ座標設定・取得 */
        public void Set_PX(int In_iVal)
        {
            this.iPX = In_iVal;
        }
        public void Set_PY(int In_iVal)
        {
            this.iPY = In_iVal;
        }
        public int Get_PX()
        {
            return this.iPX;
        }
        public int Get_PY()
        {
            return this.iPY;
        }

        /* カメラ座標追加 */
        public void Add_PX(int In_iVal)
        {
            // Adds to the current value with no bounds; the Add_ methods move relative to where
            // the camera is.
            this.Set_PX(this.Get_PX() + In_iVal);
        }
        public void Add_PY(int In_iVal)
        {
            this.Set_PY(this.Get_PY() + In_iVal);
        }

        /* カメラ座標設定・追加・初期化 */
        public void Set_Pos(int x, int y)
        {
            this.Set_PX(x);
            this.Set_PY(y);
        }
        public void Add_Pos(int x, int y)
        {
            this.Add_PX(x);
            this.Add_PY(y);
        }
        public void Init_Pos()
        {
            this.Set_Pos(0x00, 0x00);
        }

        #endregion

        #region OX & OY & Ofs

        //==================================
        ///  OX & OY & Ofs

        /* カメラオフセット設定・取得 */
        public void Set_OX(int In_iVal)
        {
            this.iOX = In_iVal;
        }
        public void Set_OY(int In_iVal)
        {
            this.iOY = In_iVal;
        }
        public int Get_OX()
        {
            return this.iOX;
        }
        public int Get_OY()
        {
            return this.iOY;
        }

        /* カメラオフセット追加 */
        public void Add_OX(int In_iVal)
        {
            this.Set_OX(this.Get_OX() + In_iVal);
        }
        public void Add_OY(int In_iVal)
        {
            this.Set_OY(this.Get_OY() + In_iVal);
        }

        /* カメラオフセット設定・追加・初期化 */
        public void Set_Ofs(int x, int y)
        {
            this.Set_OX(x);
            this.Set_OY(y);
        }
        public void Add_Ofs(int x, int y)
        {
            this.Add_OX(x);
            this.Add_OY(y);
        }
        public void Init_Ofs()
        {
            this.Set_Ofs(0x00, 0x00);
        }

        //==================================
        public int Get_X()
        {
            // The effective coordinate is position plus offset; for example, PX 100 and OX -20
            // give 80.
            return (this.Get_PX() + this.Get_OX());
        }

		public int Get_Y()
        {
            return (this.Get_PY() + this.Get_OY());
        }

        #endregion

        #region カメラモード

        //==================================
        ///  カメラモード

        /* カメラモード設定・取得 */
        public void Set_Mode(int In_iVal)
        {
            this.iMode = In_iVal;
        }
        public Int32 Get_Mode()
        {
            return this.iMode;
        }

        /* 初期化 */
        public void Init_Mode()
        {
            this.Set_Mode(DEF.CAM_MODE1);
        }

        /* カメラモード変更 */
        public void Change_Mode()
        {
            // Flips between the two modes. Any other value matches no case and is left unchanged.
            switch (this.Get_Mode())
            {
                case DEF.CAM_MODE1:
                    this.Set_Mode(DEF.CAM_MODE2);
                    break;
                case DEF.CAM_MODE2:
                    this.Set_Mode(DEF.CAM_MODE1);
                    break;
            }
        }

        #endregion



        #region CameraProc2

        //==================================
        ///  インスタンス

        private static CameraProc MeCalc = new CameraProc();

        //==================================  
        ///  コンストラクタ

        public CameraProc()
        {
        }

        //==================================  
        ///  外部アクセスメソッド

        #region メソッド

        /* クラス作成 */
        public static CameraProc Create
        {
            // Returns the instance created by the static field, so every caller of Create shares
            // one camera's state.
            get { return MeCalc; }
        }

        /* カメラ初期化 */
        public void Init()
        {
            // Position and mode are set here, and the offset through Reset, so Init and Reset zero
            // the offset in the same way.
            this.Init_Pos();
            this.Init_Mode();

            this.Reset();
        }

        /* カメラリセット */
        public void Reset()
        {
            this.Init_Ofs();
        }

        #endregion

        #endregion
    }
}
