/*
 * Holds one map tile and picks its 64×64 cell on the sprite sheet from its state. Noble sets the
 * state, the position and a per-tile sheet row, then runs Load_Map. Several states only choose a
 * look: after picking their cell, Load_Map rewrites the state to MAP_NONE or to a base kind. Later
 * state checks therefore see that base kind, not the loaded one. Calib_Change turns MAP_CHANGE_B
 * into MAP_NORMAL_A, and Meas does nothing.
 */
using System.Windows.Forms;
using System.Web;

namespace RenreRa {
	public class Game_MapProc : Game_ObjProc {
	//----- ローカル変数領域 ------------------------------
		private int iNormal_SY;
		
	//----- リアル管理領域 ------------------------------
		//----- 本体 -----
		public override void Init_State() { Set_State(DEF.MAP_NORMAL_A); }
		
		/// <summary>
		/// Sheet row shared by the normal, up and down kinds; each kind keeps its own column while
		/// each tile can pick its row.
		/// </summary>
		private void Set_Normal_SY(int In_iVal) { iNormal_SY = In_iVal; }
		private int Get_Normal_SY() { return iNormal_SY; }

	//----- 外部メソッド領域 ------------------------------
		//++++++ コンストラクタ ++++++
		public Game_MapProc(int map, int px, int py, int normal) {
			Init();
			Noble(map, px, py, normal);
		}
		
		//++++++ メソッド ++++++
		public void Noble(int map, int px, int py, int normal) {
			Set_State(map);
			Set_Pos(px, py);
			Set_Normal_SY(normal);
			Set_Cut_WH(64, 64);
			// Must follow Set_State and Set_Normal_SY, since Load_Map reads both.
			Load_Map();
		}
		public void Load_Map() {
			switch(Get_State()) {
				// MAP_NONE and any unlisted state get the cut position (-1, -1).
				case DEF.MAP_NONE      : Set_Cut_XY(-1, -1); break;
				case DEF.MAP_GOAL      : Set_Cut_XY( 0,  3); break;
				case DEF.MAP_SWITCH_A  : Set_Cut_XY( 2,  2); break;
				case DEF.MAP_SWITCH_B  : Set_Cut_XY( 2,  3); break;
				case DEF.MAP_SWITCH_C  : Set_Cut_XY( 3,  2); break;
				// Shows its own cell, but from then on the tile counts as MAP_NONE.
				case DEF.MAP_CHANGE_A  : Set_Cut_XY( 3,  6); Set_State(DEF.MAP_NONE); break;
				case DEF.MAP_CHANGE_B  : Set_Cut_XY( 2,  0); break;
				case DEF.MAP_NORMAL_A  : Set_Cut_XY( 0,  Get_Normal_SY()); break;
				// A column-1 look of NORMAL_A. Because the state becomes NORMAL_A, calling
				// Load_Map again would switch the cell to column 0.
				case DEF.MAP_NORMAL_A2 : Set_Cut_XY( 1,  Get_Normal_SY()); Set_State(DEF.MAP_NORMAL_A);break;
				case DEF.MAP_UP_A      : Set_Cut_XY( 2,  Get_Normal_SY()); break;
				case DEF.MAP_DOWN_A    : Set_Cut_XY( 3,  Get_Normal_SY()); break;
				// Hint tiles show their cell, then count as MAP_NONE, like MAP_CHANGE_A and
				// MAP_MEDAL.
				case DEF.MAP_HINT_0    : Set_Cut_XY( 0, 4); Set_State(DEF.MAP_NONE);break;
				case DEF.MAP_HINT_1    : Set_Cut_XY( 1, 4); Set_State(DEF.MAP_NONE);break;
				case DEF.MAP_HINT_2    : Set_Cut_XY( 2, 4); Set_State(DEF.MAP_NONE);break;
				case DEF.MAP_HINT_3    : Set_Cut_XY( 3, 4); Set_State(DEF.MAP_NONE);break;
				case DEF.MAP_HINT_4    : Set_Cut_XY( 0, 5); Set_State(DEF.MAP_NONE);break;
				case DEF.MAP_HINT_5    : Set_Cut_XY( 1, 5); Set_State(DEF.MAP_NONE);break;
				case DEF.MAP_HINT_6    : Set_Cut_XY( 2, 5); Set_State(DEF.MAP_NONE);break;
				case DEF.MAP_HINT_7    : Set_Cut_XY( 3, 5); Set_State(DEF.MAP_NONE);break;
				case DEF.MAP_HINT_8    : Set_Cut_XY( 0, 6); Set_State(DEF.MAP_NONE);break;
				case DEF.MAP_HINT_9    : Set_Cut_XY( 1, 6); Set_State(DEF.MAP_NONE);break;
				case DEF.MAP_HINT_A    : Set_Cut_XY( 2, 6); Set_State(DEF.MAP_NONE);break;
				case DEF.MAP_HINT_B    : Set_Cut_XY( 3, 7); Set_State(DEF.MAP_NONE);break;
				case DEF.MAP_NORMAL_B  : Set_Cut_XY( 3, 1); break;
				// Column-0 look of NORMAL_B, which is stored as NORMAL_B afterwards.
				case DEF.MAP_NORMAL_B2 : Set_Cut_XY( 3, 0); Set_State(DEF.MAP_NORMAL_B);break;
				case DEF.MAP_MEDAL     : Set_Cut_XY( 3, 3); Set_State(DEF.MAP_NONE);break;
				default		: Set_Cut_XY(-1, -1); break;
			}
		}
		
		/// <summary>
		/// Changes only the state; the cut is left alone, so the tile keeps the CHANGE_B cell until
		/// Load_Map runs again.
		/// </summary>
		public void Calib_Change() {
			if(Get_State() == DEF.MAP_CHANGE_B) {
				Set_State(DEF.MAP_NORMAL_A);
			}
		}

		public void Meas() {
		}
	}
}
