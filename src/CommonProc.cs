/*
 * Abstract base for the program's processing classes. Every subclass gets fields that point at the
 * shared ConstProc, BGMProc, SEProc, KeyProc and CameraProc instances. Each must implement Init,
 * Meas, View and Dist, with View drawing onto a Graphics. It also provides a countdown timer that
 * never goes below zero.
 */
using System.Drawing;
using System.Drawing.Printing;

namespace RenreRa
{
	public abstract class CommonProc
    {
        #region CommonProc

        //==================================
        ///  フィールド

        private int iTimer;

        #endregion



        #region CommonProc2

        //==================================
        ///  継承様クラス

        protected ConstProc Const = ConstProc.Create;
        protected BGMProc BGM = BGMProc.Create;
        protected SEProc SE = SEProc.Create;

        protected KeyProc Key = KeyProc.Create;
        protected CameraProc Camera = CameraProc.Create;

        //==================================  
        ///  コンストラクタ

        protected CommonProc()
        {
        }

        //==================================  
        ///  外部アクセスメソッド

        #region メソッド

		public abstract void Init();
		public abstract void Meas();
		public abstract void View(Graphics g);
		public abstract void Dist();

        #endregion

        #region タイマー

        //==================================  
        ///  タイマー

        /* タイマー設定・変化・初期化 */
        protected void Set_Timer(int In_iVal)
        {
            this.iTimer = In_iVal;
            int min = 0x00;
            // A negative value is stored, then replaced through one recursive call with 0, which
            // passes the test and ends.
            if (this.Get_Timer() < min)
            {
                this.Set_Timer(min);
            }
        }
        protected int Get_Timer()
        {
            return this.iTimer;
        }
        protected void Update_Timer()
        {
            // Counts down by one per call and then holds at 0, for example 2, 1, 0, 0.
            this.Set_Timer(this.Get_Timer() - 0x01);
        }
        protected void Init_Timer()
        {
            this.Set_Timer(0x00);
        }

        #endregion

        #endregion
    }
}
