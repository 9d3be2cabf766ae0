/*
 * Moves a light object around a fixed home point and draws its hit area as a translucent yellow
 * circle. Noble places the object through the inherited map setters and stores the result as the
 * home point. Meas then sets the position each frame to that home plus a sine or cosine offset of
 * the inherited timer, and the state picks the pattern. View_Hit draws the circle around the
 * current view position.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Web;

namespace RenreRa {
	public class Game_LightProc : Game_ObjProc {
	//----- ローカル変数領域 ------------------------------
	
		//----- リアル管理変数 -----
		private int iH_X;
		/// <summary>
		/// Home point written only by Noble; Meas adds a fresh offset to it each frame, so offsets
		/// never build up.
		/// </summary>
		private int iH_Y;

		/// <summary>
		/// Diameter of the hit circle in pixels, set by Load_Light.
		/// </summary>
		private int iHit;

		//----- リアル管理 : 本体 -----
		public override void Init_State() { Set_State(1); }

		private void Set_H_X(int In_iVal) { iH_X = In_iVal; }
		public int Get_H_X() { return iH_X; }

		private void Set_H_Y(int In_iVal) { iH_Y = In_iVal; }
		public int Get_H_Y() { return iH_Y; }

		//----- リアル管理 : 正面当たり判定 -----
		private void Set_Hit(int In_iVal) { iHit = In_iVal; }
		public int Get_Hit() { return iHit; }
		private void Init_Hit() { Set_Hit(0); }

	//----- 外部メソッド領域 ------------------------------
		//++++++ コンストラクタ ++++++
		public Game_LightProc(int map, int px, int py) {
			Init();
			Noble(map, px, py);
		}
		
		//++++++ メソッド ++++++
		public void Noble(int map, int px, int py) {
			Set_State(map);
			Set_Map(px, py);
			Add_PX(32);
			
			Init_Hit();
			Load_Light();
			
			// Taken after Set_Map and the 32-pixel shift, so the swing is centred on the shifted
			// position.
			Set_H_X(Get_PX());
			Set_H_Y(Get_PY());
		}
		public void Load_Light() {
			Set_Hit(70*2);
		}
		public void Meas() {
			Update_Timer();
			// Once the timer is 1 or below it is set back to 361, so the phase keeps looping.
			if(Get_Timer() <= 1) {
				Set_Timer(360+1);
			}
			int wk_iX = Get_H_X();
			int wk_iY = Get_H_Y();
			// One sine period takes 90 timer steps; a timer of 45 gives π/2, so sin is 1 and the
			// offset is the full 100 pixels.
			double wk_dRad = Get_Timer()/180.0*2*Math.PI;
			double wk_dRange = 100;
			// States 1 and 4 swing vertically in opposite phase, 2 and 5 swing horizontally, and 3
			// and 6 trace a radius-100 circle in opposite directions; any other state stays at
			// home. The int casts truncate toward zero.
			switch(Get_State()) {
			case DEF.MAP_LIGHT_1:
				wk_iY += (int)(wk_dRange*Math.Sin( wk_dRad));
				break;
			case DEF.MAP_LIGHT_2:
				wk_iX += (int)(wk_dRange*Math.Sin(-wk_dRad));
				break;
			case DEF.MAP_LIGHT_3:
				wk_iX += (int)(wk_dRange*Math.Cos(-wk_dRad));
				wk_iY += (int)(wk_dRange*Math.Sin(-wk_dRad));
				break;
			case DEF.MAP_LIGHT_4:
				wk_iY += (int)(wk_dRange*Math.Sin(-wk_dRad));
				break;
			case DEF.MAP_LIGHT_5:
				wk_iX += (int)(wk_dRange*Math.Sin( wk_dRad));
				break;
			case DEF.MAP_LIGHT_6:
				wk_iX += (int)(wk_dRange*Math.Cos( wk_dRad));
				wk_iY += (int)(wk_dRange*Math.Sin( wk_dRad));
				break;
			}
			Set_Pos(wk_iX, wk_iY);
		}
		
		public void View_Hit(Graphics g) {
			// Nothing is drawn while the timer is 0 or below.
			if(Get_Timer() <= 0) {
			} else {
				int wk_iHit = Get_Hit();
				// Centres the circle 32 pixels right and down of the view position; with a hit of
				// 140, x is view X minus 38.
				int wk_iX = Get_View_PX()-wk_iHit/2+32;
				int wk_iY = Get_View_PY()-wk_iHit/2+32;
				// The test pads each side by a full diameter, so a circle partly off-screen still
				// draws. The non-short-circuit & evaluates all four tests.
				if(wk_iX+wk_iHit >= DEF.VIEW_X_MIN &
				   wk_iX-wk_iHit <= DEF.VIEW_X_MAX &
				   wk_iY+wk_iHit >= DEF.VIEW_Y_MIN &
				   wk_iY-wk_iHit <= DEF.VIEW_Y_MAX	) {
					using(SolidBrush wk_br = new SolidBrush(System.Drawing.Color.
							FromArgb(128, 255, 255, 0)))
						g.FillEllipse(wk_br, wk_iX, wk_iY, wk_iHit, wk_iHit);
				}
			}
		}
	}
}
