/*
 * Animates a shutter map object that starts closed: each Meas call moves its timer up by 4 while
 * the state is open and down by 4 otherwise, holding the timer at no more than 64.
 */
namespace RenreRa
{
    //クラス定義
    public class Game_ShutterProc : Game_ObjProc
    {
        //初期化
        public override void Init_State()
        {
            Set_State(DEF.MAP_SHUTTER_C);
        }

        //開いているかどうか
        public bool Check_Open()
        {
            return Get_State() == DEF.MAP_SHUTTER_O;
        }

        //コンストラクタ
        public Game_ShutterProc(int px, int py)
        {
            Init();
            Noble(px, py);
        }

        //初動作
        public void Noble(int px, int py)
        {
            Set_Map(px, py);
            Add_PX(32);
            CMCalc.Matrix33 = 1f;
            IACalc.SetColorMatrix(CMCalc);
            Set_Cut_XY(0, 7);
            Set_Cut_WH(64, 64);
            // The timer starts at zero, the same value it returns toward while the shutter stays
            // closed.
            Set_Timer(0);
        }

        //動作
        public void Meas()
        {
            if (Check_Open())
            {
                Add_Timer(4);
            }
            else
            {
                Add_Timer(-4);
            }
            // For example, an open shutter with timer 62 reaches 66 and is set back to 64; this
            // check caps only the upper end.
            int m = 64;
            if (Get_Timer() > m)
            {
                Set_Timer(m);
            }
        }
    }
}
