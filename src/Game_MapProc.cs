using System.Windows.Forms;
using System.Web;

namespace RenreRa {
	/// <summary>
	/// Map tile whose state picks a 64x64 cell of the tile sheet.
	/// </summary>
	public class Game_MapProc : Game_ObjProc {
	//----- ローカル変数領域 ------------------------------
		private int iNormal_SY;
		
	//----- リアル管理領域 ------------------------------
		//----- 本体 -----
		public override void Init_State() { Set_State(110); }
		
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
			Load_Map();
		}
		public void Load_Map() {
			switch(Get_State()) {
				// Cut (-1, -1) marks no tile; it is used for state 0 and any unknown state.
				case 0		: Set_Cut_XY(-1, -1); break;
				case 10		: Set_Cut_XY( 0,  3); break;
				case 30		: Set_Cut_XY( 2,  2); break;
				case 31		: Set_Cut_XY( 2,  3); break;
				case 32		: Set_Cut_XY( 3,  2); break;
				// Some states pick their cell and then fall back to a base state (0, 110 or 210).
				// After loading, the object behaves like that base state but keeps the special
				// image.
				case 35		: Set_Cut_XY( 3,  6); Set_State(0); break;
				case 36		: Set_Cut_XY( 2,  0); break;
				// States 110-130 take their row from the normal value passed in, so one state can
				// show different rows.
				case 110	: Set_Cut_XY( 0,  Get_Normal_SY()); break;
				case 111	: Set_Cut_XY( 1,  Get_Normal_SY()); Set_State(110);break;
				case 120	: Set_Cut_XY( 2,  Get_Normal_SY()); break;
				case 130	: Set_Cut_XY( 3,  Get_Normal_SY()); break;
				case 150	: Set_Cut_XY( 0, 4); Set_State(0);break;
				case 151	: Set_Cut_XY( 1, 4); Set_State(0);break;
				case 152	: Set_Cut_XY( 2, 4); Set_State(0);break;
				case 153	: Set_Cut_XY( 3, 4); Set_State(0);break;
				case 154	: Set_Cut_XY( 0, 5); Set_State(0);break;
				case 155	: Set_Cut_XY( 1, 5); Set_State(0);break;
				case 156	: Set_Cut_XY( 2, 5); Set_State(0);break;
				case 157	: Set_Cut_XY( 3, 5); Set_State(0);break;
				case 158	: Set_Cut_XY( 0, 6); Set_State(0);break;
				case 159	: Set_Cut_XY( 1, 6); Set_State(0);break;
				case 160	: Set_Cut_XY( 2, 6); Set_State(0);break;
				case 161	: Set_Cut_XY( 3, 7); Set_State(0);break;
				case 210	: Set_Cut_XY( 3, 1); break;
				case 211	: Set_Cut_XY( 3, 0); Set_State(210);break;
				case 240	: Set_Cut_XY( 3, 3); Set_State(0);break;
				default		: Set_Cut_XY(-1, -1); break;
			}
		}
		
		public void Calib_Change() {
			// Only state 36 changes here. The cut cell is not reloaded.
			if(Get_State() == 36) {
				Set_State(110);
			}
		}

		public void Meas() {
		}
	}
}
