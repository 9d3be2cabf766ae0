/*
 * Opening scene: Init stops the BGM and sets the base timer to 120, Meas advances it with
 * Update_Timer and switches to the title once it is at or below zero, and View fades two rows of
 * characters in and out by the timer value. Holding Z for more than five frames calls Update_Timer
 * three times per frame instead of once, and a fresh Z press while the timer is above 50 sets it
 * to 50.
 */
using System.Drawing;

namespace RenreRa
/*
    public override void Init()
     初期化を行う（ゲーム実行前に１度だけ行います）
    public override void Meas()
     毎フレーム更新を行う
    public override void View(Graphics g)
     一枚の絵を生成する
    public override void Dist()
     ゲーム終了時の処理を行う
*/
{
    public class OpProc : CommonProc
    {
        //初期化
        public override void Init()
        {
            BGM.Stop_Zero();
            Set_Timer(120);
        }

        //更新
        public override void Meas()
        { 
            Update_Timer();

            // KeyProc counts held frames, capped at 120, so this is true only while Z is held past
            // five frames.
            if (5 < Key.Check(DEF.KEY_Z))
            {
                Update_Timer();
                Update_Timer();
            }

            if (50 < Get_Timer())
            {
                // A count of exactly 1 happens only on the first frame of a press, so holding Z
                // does not keep resetting the timer to 50.
                if (Key.Check(DEF.KEY_Z) == 1)
                {
                    Set_Timer(50);
                    return;
                }
            }
            else if(Get_Timer() <= 0)
            {
                // Sets both the game state and its sub-state, which the form's Meas_Change checks
                // on its next frame.
                Const.Set_GameState(DEF.GAME_TITLE);
                Const.Set_GameSub(DEF.T_TITLE);

                return;
            }            
        }

        //表示
        public override void View(Graphics g)
        {
            //つくりてっく
            string[] s1 = { "つ", "く", "り", "て", "っ", "く" };
            // One font for every glyph of the frame.
            using (Font fnt = new Font("Meiryo", 32, FontStyle.Bold))
            {
                for (int i = 0; i < s1.Length; i++)
                {
                    // Adding i * 2 shifts each later character ahead in the fade. Rising: xx 29
                    // gives (29-22)*255/14 = 127; falling: xx 100 gives (110-100)*255/18 = 141.
                    int xx = Get_Timer() + i * 2;
                    int yy = 0;
                    if (xx <= (30 + 7))
                    {
                        yy = (xx - 22) * 255 / 14;
                    }
                    else
                    {
                        yy = ((30 + 80) - xx) * 255 / 18;
                    }

                    if (yy < 0) { yy = 0; }
                    // Color.FromArgb throws for alpha outside 0 to 255, so the value is clamped.
                    if (255 < yy) { yy = 255; }

                    // Both brushes share one alpha; the gray copy is drawn 2 pixels down and right
                    // of the white one.
                    using (SolidBrush brGray = new SolidBrush(Color.FromArgb(yy, Color.Gray)))
                    using (SolidBrush brWhite = new SolidBrush(Color.FromArgb(yy, Color.White)))
                    {
                        g.DrawString(s1[i], fnt, brGray, 152 + i * 56,182);
                        g.DrawString(s1[i], fnt, brWhite, 150 + i * 56,180);
                    }
                }
            }

            string[] s2 = { "h", "t", "t", "p", ":",
                            "/", "/", "l", "e", "o", "n", ".", "e", "x", "a", "m", "p", "l", "e",
                            "/", "~", "g", "a", "m", "e", "m", "a", "k", "e", "r", "/" };

            using (Font fnt = new Font("Meiryo", 12, FontStyle.Bold))
            {
                for (int i = 0; i < s2.Length; i++)
                {
                    // Integer i / 2 gives pairs of characters the same offset; this fade uses six
                    // steps each way, so timer 30 with i = 1 gives (30-26)*255/6 = 170.
                    int xx = Get_Timer() + i / 2;
                    int yy = 0;
                    if (xx <= (30 + 7))
                    {
                        yy = (xx - 26) * 255 / 6;
                    }
                    else
                    {
                        yy = ((30 + 62) - xx) * 255 / 6;
                    }

                    // Clamped for the same alpha range as the row above.
                    if (yy < 0) { yy = 0; }
                    if (255 < yy) { yy = 255; }


                    using (SolidBrush brGray = new SolidBrush(Color.FromArgb(yy, Color.Gray)))
                    {
                        g.DrawString(s2[i], fnt, brGray, 100 + i * 14, 250);
                    }
                }
            }
        }

        //解放
        public override void Dist() { }
    }
}
