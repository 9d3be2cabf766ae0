/*
 * Runs a line-shaped red object: Noble centers a line of one cell width or height (vertical,
 * horizontal or diagonal, chosen by the map code) on its spawn point and records that centered
 * point as home. For the _M1 codes, Meas slides the line away from home at right angles to itself
 * and snaps it back each time the timer restarts, while _M0 lines stay put. View_Hit draws the
 * line with a flickering alpha.
 */
namespace RenreRa
{
    public class Game_RedProc : Game_ObjProc
    {
        #region フィールド
        private int iH_X;
        private int iH_Y;
        private double dRad;
        private int iH_W;
        private int iH_H;
        #endregion
        #region プロパティ
        #endregion
        #region メソッド
        public override void Init_State()
        {
            this.Set_State(1);
        }
        private void Set_H_X(int In_iVal)
        {
            this.iH_X = In_iVal;
        }
        public int Get_H_X()
        {
            return this.iH_X;
        }
        private void Set_H_Y(int In_iVal)
        {
            this.iH_Y = In_iVal;
        }
        public int Get_H_Y()
        {
            return this.iH_Y;
        }
        private void Set_Rad(double In_dVal)
        {
            this.dRad = In_dVal;
        }
        public double Get_Rad()
        {
            return this.dRad;
        }
        private void Init_Rad()
        {
            this.Set_Rad(0);
        }
        private void Set_H_W(int In_iVal)
        {
            this.iH_W = In_iVal;
        }
        private void Init_H_W()
        {
            this.Set_H_W(0);
        }
        public int Get_H_W()
        {
            return this.iH_W;
        }
        private void Set_H_H(int In_iVal)
        {
            this.iH_H = In_iVal;
        }
        public int Get_H_H()
        {
            return this.iH_H;
        }
        private void Init_H_H()
        {
            this.Set_H_H(0);
        }
        #endregion
        #region コンストラクタ/デストラクタ
        public Game_RedProc(int map, int px, int py)
        {
            this.Init();
            this.Noble(map, px, py);
        }
        /// <summary>
        /// The map code is stored as the state and picks the line direction. Load_Red has to run
        /// before H_X/H_Y are recorded, so that home is the centered position.
        /// </summary>
        public void Noble(int map, int px, int py)
        {
            this.Set_State(map);
            this.Set_Map(px, py);
            this.Add_PX(32);
            this.Init_H_W();
            this.Init_H_H();
            this.Init_Rad();
            this.Load_Red();
            this.Set_H_X(this.Get_PX());
            this.Set_H_Y(this.Get_PY());
        }
        /// <summary>
        /// Turns the direction into a line of one cell size in each axis and shifts the position
        /// back by half of it so the line is centered. For example, (+1, -1) gives the extents
        /// (MAP_W, -MAP_H).
        /// </summary>
        public void Load_Red()
        {
            int vX = 0;
            int vY = 0;
            switch (this.Get_State())
            {
                case DEF.MAP_RED_P0_M0:
                case DEF.MAP_RED_P0_M1:
                    vX = 0; 
                    vY = +1;
                    break;
                case DEF.MAP_RED_P1_M0:
                case DEF.MAP_RED_P1_M1:
                    vX = +1; 
                    vY = -1;
                    break;
                case DEF.MAP_RED_P2_M0:
                case DEF.MAP_RED_P2_M1:
                    vX = +1; 
                    vY = 0;
                    break;
                case DEF.MAP_RED_P3_M0:
                case DEF.MAP_RED_P3_M1:
                    vX = +1;
                    vY = +1;
                    break;
            }
            vX *= DEF.MAP_W;
            vY *= DEF.MAP_H;
            this.Add_Pos(-vX / 2, -vY / 2);
            this.Set_H_W(vX);
            this.Set_H_H(vY);
        }
        #endregion
        #region MEAS_Red
        /// <summary>
        /// Restarts the timer at 64 whenever it reaches zero or less. The offset (64 - timer) × 6
        /// is 0 at 64, then grows by 6 for each unit the timer drops, and at timer 1 it is 378.
        /// Each _M1 direction is at right angles to its line, for example (+1, +1) for the (+1, -1)
        /// diagonal.
        /// </summary>
        public void Meas()
        {

            int iMax = 64;
            this.Update_Timer();
            if (this.Get_Timer() <= 0)
            {
                this.Set_Timer(iMax);
            }
            int iVal = (iMax - this.Get_Timer()) * 6;
            int iX = this.Get_H_X();
            int iY = this.Get_H_Y();
            switch (this.Get_State())
            {
                case DEF.MAP_RED_P0_M1:
                    iX += iVal;
                    break;
                case DEF.MAP_RED_P1_M1:
                    iX += iVal;
                    iY += iVal;
                    break;
                case DEF.MAP_RED_P2_M1:
                    iY += iVal;
                    break;
                case DEF.MAP_RED_P3_M1:
                    iX -= iVal;
                    iY += iVal;
                    break;
            }
            this.Set_Pos(iX, iY);
        }
        public void View_Hit(System.Drawing.Graphics g)
        {
            if (this.Check_View())
            {
                int i_A = 48;
                // Even timer values double the alpha from 48 to 96, which makes the line pulse.
                if (this.Get_Timer() % 2 == 0)
                {
                    i_A *= 2;
                }

                int In_iDist_X = this.Get_View_PX() + 32;
                int In_iDist_Y = this.Get_View_PY() + 32;

                using (System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.FromArgb(i_A, System.Drawing.Color.Red), 6))
                    g.DrawLine(
                        pen,
                        In_iDist_X,
                        In_iDist_Y,
                        In_iDist_X + this.Get_H_W(),
                        In_iDist_Y + this.Get_H_H()
                    );
            }
        }
        #endregion
    }
}
