/*
 * Plays a demo event script and then chooses the next game state. Init stops the music, loads the
 * script numbered by the absolute value of GameSub, and sets the timer. Meas advances the script
 * each frame. Once the script ends, or ESC is counted, Meas resets the script player and sets
 * GameState and GameSub from the old GameSub. View draws the script and a blinking skip hint only
 * while a script is running.
 */
using System;
using System.Drawing;

namespace RenreRa
{
    public class DemoProc : CommonProc
    {
        /// <summary>
        /// EventProc.Create returns one static instance, so anything left in it is seen by every
        /// other caller of Create; Meas resets it before leaving.
        /// </summary>
        private EventProc ECalc = EventProc.Create;

        private int iCount;
        private void Set_Count(int In_iVal) { iCount = In_iVal; }
        private int Get_Count() { return (iCount); }
        private void Add_Count() { Set_Count(Get_Count() + 1); }
        private void Init_Count() { Set_Count(0); }

        public override void Init()
        {
            Init_Count();

            BGM.Stop();

            // A negative GameSub comes from the debug menu; the sign is dropped for the file name,
            // so -12 and 12 both load "012".
            int iVal = Const.Get_GameSub();
            if (iVal < 0)
            {
                iVal *= -1;
            }
            String StFileName = iVal.ToString("000");
            ECalc.Read(StFileName);
            Set_Timer(140);
        }

        public override void Meas()
        {
            Update_Timer();
            ECalc.Meas();

            // The count returns to 0 on every frame the ESC check is not 1, so Get_Count() >= 1
            // below means only that this frame's check returned 1.
            if (Key.Check(DEF.KEY_ESC) == 1)
            {
                Add_Count();
            }
            else
            {
                Init_Count();
            }

            if ((ECalc.Check_State() == false) || (Get_Count() >= 1))
            {
                // Reset clears the running flag, so View draws nothing after this.
                ECalc.Reset();

                // The tests run in order: negative subs go back to the debug screen, and the two
                // after-stories go to OMAKE before the % 10 test. Story starts use World * 10, so
                // 30 leads to game start, while 31 leads to the result screen.
                if (Const.Get_GameSub() < 0)
                {
                    Const.Set_GameState(DEF.GAME_TITLE);
                    Const.Set_GameSub(DEF.T_DEBUG);
                }
                else if (Const.Get_GameSub() == DEF.GAME_DEMO_AFTER_1)
                {
                    Const.Set_GameState(DEF.GAME_TITLE);
                    Const.Set_GameSub(DEF.T_OMAKE);
                }
                else if (Const.Get_GameSub() == DEF.GAME_DEMO_AFTER_2)
                {
                    Const.Set_GameState(DEF.GAME_TITLE);
                    Const.Set_GameSub(DEF.T_OMAKE_2);
                }
                else if (Const.Get_GameSub() % 10 == 0)
                {
                    Const.Set_GameState(DEF.GAME_GAMESTART);
                    Const.Set_GameSub(DEF.G_MODE_NORMAL);
                }
                else
                {
                    Const.Set_GameState(DEF.GAME_RSLT);
                    if (Const.Check_Max_World() == true)
                    {
                        Const.Set_GameSub(DEF.R_E);
                    }
                    else
                    {
                        Const.Set_GameSub(DEF.R_S);
                    }
                }
            }
        }

        public override void View(Graphics g)
        {
            if (ECalc.Check_State() == true)
            {
                ECalc.View(g);

                // Of every 40 consecutive timer values, the 19 with remainders 21 to 39 show the
                // hint.
                if (Get_Timer() % 40 > 20)
                {
                    using (Font fnt = new Font("Meiryo", 12f))
                    {
                        g.DrawString("ESC:デモをスキップ", fnt, Brushes.White, 0f, 0f);
                    }
                }
            }
        }

        public override void Dist()
        {

        }
    }
}
