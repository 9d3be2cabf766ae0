using System.Drawing;

namespace RenreRa
{
    /// <summary>
    /// ゲーム開始画面用
    /// </summary>
    public class Game_ReadyProc
    {
        /// <summary>
        /// 処理本体の状態値
        /// </summary>
        private int iState;

        /// <summary>
        /// 画像の拡大縮小処理
        /// </summary>
        private double dScale;
        /// <summary>
        /// 画像表示位置
        /// </summary>
        private int iPX;
        private int iPY;

        /// <summary>
        /// 表示時間
        /// </summary>
        private int iTimer;
        /// <summary>
        /// 表示フラグ
        /// </summary>
        private bool bView;
        /// <summary>
        /// 背景画像
        /// </summary>
        public Image imgBG;

        /// <summary>
        /// 状態値の更新
        /// </summary>
        /// <param name="In_iVal">状態値</param>
        public void Set_State(int In_iVal)
        {
            iState = In_iVal;
        }

        /// <summary>
        /// 状態値の取得
        /// </summary>
        /// <returns>状態値</returns>
        public int Get_State()
        {
            return iState;
        }

        /// <summary>
        /// 画像拡大縮小の更新-横のみ，0以上が前提
        /// </summary>
        /// <param name="In_dVal">拡大縮小率</param>
        public void Set_Scale(double In_dVal)
        {
            dScale = In_dVal;
        }
        /// <summary>
        /// 画像拡大縮小の取得
        /// </summary>
        /// <returns>拡大縮小率</returns>
        private double Get_Scale()
        {
            return dScale;
        }
        /// <summary>
        /// 画像拡大縮小の初期化
        /// </summary>
        private void Init_Scale()
        {
            Set_Scale(1);
        }

        /// <summary>
        /// 画像の左上頂点の横座標位置の更新
        /// </summary>
        private void Set_PX(int In_iPos)
        {
            iPX = In_iPos;
        }
        /// <summary>
        /// 画像の左上頂点の縦座標位置の更新
        /// </summary>
        private void Set_PY(int In_iPos)
        {
            iPY = In_iPos;
        }
        /// <summary>
        /// 画像の左上頂点の横座標位置の取得
        /// </summary>
        private int Get_PX()
        {
            return iPX;
        }
        /// <summary>
        /// 画像の左上頂点の縦座標位置の取得
        /// </summary>
        private int Get_PY()
        {
            return iPY;
        }
        /// <summary>
        /// 画像の左上頂点の位置の初期化
        /// </summary>
        private void Init_Pos()
        {
            // This is the top-left corner of the image on the drawing surface.
            Set_Pos(80, 180);
        }

        /// <summary>
        /// 画像の左上頂点の位置の更新
        /// </summary>
        /// <param name="x">横座標位置</param>
        /// <param name="y">縦座標位置</param>
        public void Set_Pos(int x, int y)
        {
            Set_PX(x);
            Set_PY(y);
        }

        /// <summary>
        /// 残り状態切り替え時間の更新
        /// </summary>
        /// <param name="In_iVal">残り状態切り替え時間</param>
        public void Set_Timer(int In_iVal)
        {
            iTimer = In_iVal;

            // A negative value is stored as 0. Repeated Meas calls at 0 therefore keep the timer
            // at 0 rather than counting below it. The inner call with 0 does not recurse again.
            int temp = 0;
            if (Get_Timer() < temp)
            {
                Set_Timer(temp);
            }
        }
        /// <summary>
        /// 残り状態切り替え時間の取得
        /// </summary>
        /// <returns>残り状態切り替え時間</returns>
        public int Get_Timer()
        {
            return iTimer;
        }
        /// <summary>
        /// 残り状態切り替え時間の1減少
        /// </summary>
        private void Update_Timer()
        {
            Set_Timer(Get_Timer() - 1);
        }
        /// <summary>
        /// 残り状態切り替え時間の初期化
        /// </summary>
        private void Init_Timer()
        {
            Set_Timer(0);
        }

        /// <summary>
        /// 画像表示の更新
        /// </summary>
        /// <param name="In_bVal">表示フラグ</param>
        public void Set_View(bool In_bVal)
        {
            bView = In_bVal;
        }
        /// <summary>
        /// 画像表示の確認
        /// </summary>
        /// <returns>表示フラグ</returns>
        private bool Check_View()
        {
            return bView;
        }
        /// <summary>
        /// 画像表示の初期化
        /// </summary>
        private void Init_View()
        {
            Set_View(false);
        }


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Game_ReadyProc()
        {
            Init();
        }
        /// <summary>
        /// 初期化
        /// </summary>
        public void Init()
        {
            Init_View();
            Init_Pos();
            Init_Timer();

            // Loading image 0 first leaves imgBG non-null, so View and Dist have an image to use.
            // Load(-1) then hides it with the timer at 0, so the first Meas call starts the
            // sequence.
            Load(DEF.RDY_READY);
            Load(DEF.RDY_INIT);

            // Scale starts at 1, which draws the image at its own size.
            Init_Scale();
        }

        /// <summary>
        /// 初期化（状態値別）
        /// </summary>
        /// <param name="num">状態値</param>
        public void Load(int num)
        {
            Set_State(num);

            if (num >= 0)
            {
                if (imgBG != null)
                {
                    // The previous image is disposed before it is replaced, because repeated Load
                    // calls would otherwise keep each old image alive.
                    imgBG.Dispose();
                }
                imgBG = Image.FromFile("data//gamestart/ready[" + num + "].dat");
                Set_View(true);
                Set_Timer(15);
            }
            else
            {
                Set_View(false);
                Set_Timer(0);
            }

        }

        /// <summary>
        /// 演算
        /// </summary>
        public void Meas()
        {
            // The order is -1 to 0 to 1 to -2. Each visible state lasts 15 Meas calls: Load sets
            // 15, and the 15th decrement reaches 0.
            Update_Timer();

            if (Get_Timer() <= 0)
            {
                switch (Get_State())
                {
                    case DEF.RDY_INIT:
                        Load(DEF.RDY_READY);
                        break;
                    case DEF.RDY_READY:
                        Load(DEF.RDY_GO);
                        break;
                    case DEF.RDY_GO:
                        // -2 hides the image and falls to the default case, so the sequence stays
                        // ended until Init or Load is called again.
                        Load(DEF.RDY_NONE);
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// 表示
        /// </summary>
        /// <param name="g">描画先</param>
        public void View(Graphics g)
        {
            if (Check_View())
            {
                // Only the width is scaled and the height is kept. The cast truncates, so width
                // 201 at scale 0.5 draws 100 pixels wide.
                g.DrawImage(imgBG, Get_PX(), Get_PY(),
                    (int)(imgBG.Width * Get_Scale()), imgBG.Height);
            }
        }
        /// <summary>
        /// 破棄
        /// </summary>
        public void Dist()
        {
            imgBG.Dispose();
        }

    }
}
