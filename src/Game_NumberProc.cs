/*
 * Shows a number sprite from column sx of the sheet, 32 pixels right of its map position. While
 * the column is above 0, Meas does nothing. Once it reaches 0 or below, Meas runs the 32-step
 * timer: each call subtracts 2 from PY while the timer is positive, then lowers the column by one
 * per call.
 */
using System;
using System.Windows.Forms;
using System.Web;

namespace RenreRa {
	public class Game_NumberProc : Game_ObjProc {
	//----- リアル管理領域 ------------------------------
		
		public override void Init_State() { Set_State(DEF.MAP_NUMBER_0); }
		
		public Boolean Check_ZeroNumber() {
			return Get_SX() <= 0;
		}

	//----- 外部メソッド領域 ------------------------------
		//++++++ コンストラクタ ++++++
		public Game_NumberProc(int sx, int px, int py) {
			Init();
			Noble(sx, px, py);
		}
		
		//++++++ メソッド ++++++
		public void Noble(int sx, int px, int py) {
			Set_Map(px, py);
			Add_PX(32);
			
			// Matrix33 scales alpha in a ColorMatrix; 1 draws the sprite fully opaque.
			CMCalc.Matrix33 = 1;
			IACalc.SetColorMatrix(CMCalc);
			
			Set_Cut_XY(sx, 0);
			Set_Cut_WH(64, 64);
			
			Set_Timer(32);
		}
		
		public void Meas() {
			if(Check_ZeroNumber()) {
				Update_Timer();
				if(Get_Timer() <= 0) {
					Add_SX(-1);
				} else {
					Add_PY(-2);
				}
			}
		}
	}
}
