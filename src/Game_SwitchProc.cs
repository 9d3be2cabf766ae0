/*
 * Builds a map switch object: the constructor resets the base object, then Noble stores the switch
 * kind as the object's state, places it on the map, shifts it 32 pixels along X, and picks the
 * sprite sheet cell for that kind before setting a 64 by 64 cut size.
 */
namespace RenreRa
/*
    public Game_SwitchProc(int map, int px, int py)
     スイッチの初期化処理
*/
{
    public class Game_SwitchProc : Game_ObjProc
    {
        //変数の初期化
        public override void Init_State()
        {
            Set_State(DEF.MAP_SWITCH_A);
        }

        ///コンストラクタ
        //通常のスイッチ
        public Game_SwitchProc(int map, int px, int py)
        {
            Init();
            Noble(map, px, py);
        }

        //通常のスイッチの初期化
        public void Noble(int map, int px, int py)
        {
            Set_State(map);
            Set_Map(px, py);
            Add_PX(32);
            Load_Switch();
            Set_Cut_WH(64, 64);
        }

        //読込
        public void Load_Switch()
        {
            // A state other than the five kinds listed leaves the cut position unchanged;
            // Init_State sets kind A as the state.
            switch (Get_State())
            {
                //通常
                case DEF.MAP_SWITCH_A: Set_Cut_XY(2, 2); break;
                case DEF.MAP_SWITCH_B: Set_Cut_XY(2, 3); break;
                case DEF.MAP_SWITCH_C: Set_Cut_XY(3, 2); break;
                case DEF.MAP_SWITCH_D: Set_Cut_XY(1, 7); break;
                case DEF.MAP_SWITCH_E: Set_Cut_XY(2, 7); break;
            }
        }
    }
}
