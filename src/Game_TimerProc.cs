/*
 * Counts frames on the base object's timer and draws them as minutes, seconds and hundredths. Meas
 * adds one frame per call and pins the count at MaxTime. Get_Timer_STR builds the text from
 * Get_MM, Get_SS and Get_XX, or returns a fixed string once the cap is reached. View_Timer picks a
 * label and colour from the limit, record and black flags, which Noble resets along with a 16
 * point font size.
 */
using System.Drawing;

namespace RenreRa
/*
    public Game_TimerProc()
     タイマーの初期化処理
*/

/*
    string Get_MM()
     MMを得る
    string Get_SS()
     SSを得る
    string Get_XX()
     XXを得る
    bool Check_Max()
     計測最大値経過判定
     最大値を超えたか

    void Set_Limit(bool In_bVal)
     文字を赤くするか
    bool Check_Limit()
     文字を赤くするか取得
    void Init_Limit()
     文字を赤くするかを初期化

    void Set_FontSize(int In_iVal)
     フォントサイズ
    int Get_FontSize()
     フォントサイズ取得   
    void Init_FontSize()
     フォントサイズを初期化
*/
//タイマー
{
    public class Game_TimerProc : Game_ObjProc
    {
        /// <summary>
        /// Cap on the frame count; Meas clamps to it and Check_Max reports reaching it.
        /// </summary>
        private int MaxTime = 180000;

        //文字を赤くするかフラグ
        private bool bLimit;

        //フォントサイズ
        private int iFontSize;

        //ベストならTrue
        private bool bRecord;

        //背景が白ならTrue
        private bool bBlack;


        //変数の初期化
        public override void Init_State(){}

        public string Get_MM()
        {
            // Whole minutes: frames over frames per second gives seconds, then over 60, and
            // integer division drops the remainder at each step.
            return (Get_Timer() / DEF.FPS / 60).ToString("00");
        }

        public string Get_SS()
        {
            // Seconds within the current minute; with 30 frames per second, 1900 frames gives
            // 1900/30 = 63 seconds, and 63 % 60 = 3, shown as "03".
            return (Get_Timer() / DEF.FPS % 60).ToString("00");
        }

        public string Get_XX()
        {
            // Multiplying by 100 before dividing keeps the fraction of a second: with 30 frames
            // per second, 1900 frames gives 190000/30 = 6333, and 6333 % 100 = 33.
            return (Get_Timer() * 100 / DEF.FPS % 100).ToString("00");
        }

        private bool Check_Max()
        {
            // Uses >=, so a count equal to the cap already counts as reached.
            return Get_Timer() >= MaxTime;
        }

        public void Set_Limit(bool In_bVal){ bLimit = In_bVal; }
        public bool Check_Limit() { return bLimit; }
        public void Init_Limit() { Set_Limit(false); }

        public void Set_FontSize(int In_iVal) { iFontSize = In_iVal; }
        public int Get_FontSize() { return iFontSize; }
        public void Init_FontSize() { Set_FontSize(16); }

        public void Set_Record(bool In_bVal) { bRecord = In_bVal; }
        public bool Check_Record() { return bRecord; }
        public void Init_Record() { Set_Record(false); }

        public void Set_Black(bool In_bVal) { bBlack = In_bVal; }
        public bool Check_Black() { return bBlack; }
        public void Init_Black() { Set_Black(false); }

        ///コンストラクタ
        public Game_TimerProc()
        {
            Init();
            Noble();
        }

        //タイマーの初期化
        public void Noble()
        {
            Init_Limit();
            Init_Record();
            Init_Black();
            Init_FontSize();
        }

        //時間計測
        public void Meas()
        {
            Add_Timer(1);
            // After the clamp the count stays at the cap, so the displayed text stops changing
            // once it is reached.
            if (Check_Max())
            {
                Set_Timer(MaxTime);
            }
        }

        //タイマー描画
        public void View_Timer(Graphics g)
        {
            int iPosX = Get_PX();
            int iPosY = Get_PY();
            int iSize = Get_FontSize();
            string str = Get_Timer_STR();

            // One font for whichever label is drawn.
            using (Font fnt = new Font("Meiryo", iSize, FontStyle.Bold))
            {
                //制限表示
                if (Check_Limit())
                {
                    // The limit label takes priority over the record and normal labels and is red
                    // whatever the black flag says.
                    str = "LIMIT: " + str;
                    g.DrawString(str, fnt, Brushes.Red, iPosX, iPosY);
                    return;
                }

                //ベスト表示
                if (Check_Record())
                {
                    str = "BEST : " + str;
                    // The black flag chooses black text when set and white text otherwise.
                    if (Check_Black())
                    {
                        g.DrawString(str, fnt, Brushes.Black, iPosX, iPosY);
                    }
                    else
                    {
                        g.DrawString(str, fnt, Brushes.White, iPosX, iPosY);
                    }
                    return;
                }

                //通常
                str = "TIME : " + str;
                if (Check_Black())
                {
                    g.DrawString(str, fnt, Brushes.Black, iPosX, iPosY);
                }
                else
                {
                    g.DrawString(str, fnt, Brushes.White, iPosX, iPosY);
                }
            }
        }

        //タイマーの取得
        public string Get_Timer_STR()
        {
            string str = "99:59:99";

            // At or past the cap the minute, second and hundredth parts are not computed and the
            // fixed text is returned.
            if (Check_Max() == false)
            {
                str = Get_MM() + ":" + Get_SS() + "." + Get_XX();
            }

            return str;
        }
    }
}
