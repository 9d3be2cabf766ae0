/*
 * Runs a rope object whose horizontal length is H_X units of 32 pixels, pointing right or left
 * according to the alignment set by RightAlg. Check_Max compares the second counter, H_Y, against
 * that length. View_Hit draws the rope as a 4-pixel white line with a 2-pixel black line over it.
 */
namespace RenreRa
{
    public class Game_RopeProc : Game_ObjProc
    {
        #region フィールド
        private int iH_X;
        private int iH_Y;
        private int iHit;
        #endregion
        #region プロパティ
        #endregion
        #region メソッド
        public override void Init_State()
        {
            this.Set_State(0);
        }
        #region H_X
        private void Set_H_X(int In_iVal)
        {
            this.iH_X = In_iVal;
        }
        public int Get_H_X()
        {
            return this.iH_X;
        }
        public void Add_H_X(int In_iVal)
        {
            this.Set_H_X(this.Get_H_X() + In_iVal);
        }
        #endregion
        #region H_Y
        private void Set_H_Y(int In_iVal)
        {
            this.iH_Y = In_iVal;
        }
        public int Get_H_Y()
        {
            return this.iH_Y;
        }
        public void Add_H_Y(int In_iVal)
        {
            this.Set_H_Y(this.Get_H_Y() + In_iVal);
        }
        public void Init_H_Y()
        {
            this.Set_H_Y(0);
        }
        #endregion
        #region Hit
        private void Set_Hit(int In_iVal)
        {
            this.iHit = In_iVal;
        }
        public int Get_Hit()
        {
            return this.iHit;
        }
        private void Init_Hit()
        {
            this.Set_Hit(0);
        }
        #endregion
        /// <summary>
        /// True once H_Y has reached the current length H_X; with both at 0 after Noble it is
        /// already true.
        /// </summary>
        public bool Check_Max()
        {
            return this.Get_H_Y() >= this.Get_H_X();
        }
        #endregion
        #region コンストラクタ/デストラクタ
        public Game_RopeProc(int px, int py)
            : base()
        {
            this.Init();
            this.Noble(px, py);
        }
        /// <summary>
        /// The rope starts with zero length facing right, so nothing visible is drawn until Add_H_X
        /// makes it longer.
        /// </summary>
        public void Noble(int px, int py)
        {
            this.Set_Map(px, py);
            this.Add_PX(32);
            this.Init_Hit();
            this.Set_H_X(0);
            this.Init_H_Y();
            this.Set_RightAlg();
            this.Set_Hit(32);
            this.Set_Cut_XY(2, 1);
            this.Set_Cut_WH(64, 64);
        }
        #endregion
        #region MEAS_Rope
        public void Meas()
        {
        }
        public void View_Hit(System.Drawing.Graphics g)
        {
            int In_iVal = this.Check_RightAlg() ? 1 : -1;

            int In_iDist_X = this.Get_PX() - Camera.Get_X() + 32;
            int In_iDist_Y = this.Get_PY() - Camera.Get_Y() + 32;
            // Each length unit spans 32 pixels, and the sign follows the alignment: for example,
            // H_X 3 facing left gives -96.
            int In_iSizeH = this.Get_H_X() * 32 * In_iVal;

            int In_Y = -30;
            using (System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.FromArgb(128, System.Drawing.Color.White), 4))
                g.DrawLine(
                    pen,
                    In_iDist_X,
                    In_iDist_Y + In_Y,
                    In_iDist_X + In_iSizeH,
                    In_iDist_Y + In_Y
                );
            // Drawn after the wider white stroke so that the black line sits on top and the white
            // shows as an edge.
            using (System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.FromArgb(128, System.Drawing.Color.Black), 2))
                g.DrawLine(
                    pen,
                    In_iDist_X,
                    In_iDist_Y + In_Y,
                    In_iDist_X + In_iSizeH,
                    In_iDist_Y + In_Y
                );
        }
        #endregion
    }
}
