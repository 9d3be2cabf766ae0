/*
 * Runs the in-game overlay menus: pause, miss and three result screens. Setting the state calls
 * Update, which shows or hides the menu, restarts the sub-timer, swaps in the matching option list
 * and puts the cursor back on option 0. Each frame, Meas counts the main timer down to zero, then
 * loops the sub-timer through 360 steps. View draws an optional dimming layer and the panel, which
 * slides in while the timer falls. Once the timer reaches zero it also draws the options and a
 * bobbing cursor. Init loads the image that View needs, and Dist disposes of it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Web;

namespace RenreRa {
	public class Game_MenuProc {
	//----- ローカル変数領域 ------------------------------
		
		//----- リアル管理 : 状態 -----
		private int iState;
		
		//----- リアル管理 : タイマー -----
		private int iTimer;
		/// <summary>
		/// iTimer times the slide-in, and iSubTimer drives the cursor bob once the slide-in is
		/// done.
		/// </summary>
		private int iSubTimer;
		
		//----- リアル管理 : 描画 -----
		private int iPX, iPY;
		private Boolean bView;
		/// <summary>
		/// Source rectangle of the panel within imgBG.
		/// </summary>
		private int iSX, iSY, iSW, iSH;
		
		//----- リアル管理 : ポーズ -----
		private int iPause;
		
		/// <summary>
		/// Array order sets the index Get_Pause returns for each option, and each array's length
		/// sets Max_Pause.
		/// </summary>
		string[] s_Pause
			= {
				"ゲームに戻る", "リトライ（このエリアから）", "リトライ（最初から）", "ステージ・セレクトに戻る"
			};
		string[] s_Miss
			= {
				"リトライ（このエリアから）", "リトライ（最初から）", "ステージ・セレクトに戻る", "タイトルに戻る"
			};
		string[] s_Result_S
			= {
				"次のステージへ", "ステージ・セレクトに戻る", "タイトルに戻る", "結果をTwitterに投稿する"
			};
		string[] s_Result_E
			= {
				"タイトルに戻る", "結果をTwitterに投稿する"
			};
		string[] s_Result_T
			= {
				"リトライ", "ステージ・セレクトに戻る", "タイトルに戻る", "結果をTwitterに投稿する"
			};
		/// <summary>
		/// List currently shown; an empty array in states without a menu.
		/// </summary>
		string[] sString;
		
		//----- リアル管理 : 画像 -----
		public Image imgBG;
		
	//----- リアル管理 : 状態 -----
		public void Set_State(int In_iVal) { iState = In_iVal; Update(); }
		public int Get_State() { return iState; }
		public void Init_State() { Set_State(DEF.MEN_NONE); }
		
	//----- リアル管理 : タイマー -----
		public void Set_Timer(int In_iVal) {
			// Both timers clamp at 0: setting -3 stores -3, then the recursive call stores 0, so
			// counting down from 0 stays at 0.
			iTimer = In_iVal;
			int wk_iMin = 0;
			if(Get_Timer() < wk_iMin) { Set_Timer(wk_iMin); }
		}
		public int Get_Timer() { return iTimer; }
		public void Add_Timer(int In_iVal) { Set_Timer(Get_Timer() + In_iVal); }
		public void Update_Timer() { Add_Timer(-1); }
		private void Init_Timer() { Set_Timer(0); }
		public Boolean Zero_Timer() { return Get_Timer() <= 0; }
		
		
		public void Set_SubTimer(int In_iVal) {
			iSubTimer = In_iVal;
			int wk_iMin = 0;
			if(Get_SubTimer() < wk_iMin) { Set_SubTimer(wk_iMin); }
		}
		public int Get_SubTimer() { return iSubTimer; }
		public void Add_SubTimer(int In_iVal) { Set_SubTimer(Get_SubTimer() + In_iVal); }
		public void Update_SubTimer() { Add_SubTimer(-1); }
		private void Init_SubTimer() { Set_SubTimer(0); }
		public Boolean Zero_SubTimer() { return Get_SubTimer() <= 0; }
		
	//----- リアル管理 : 描画 -----
		
		private void Set_PX(int In_iPos) { iPX = In_iPos; }
		private void Set_PY(int In_iPos) { iPY = In_iPos; }
		private int Get_PX() { return iPX; }
		private int Get_PY() { return iPY; }

		public void Init_Pos() { Set_Pos(40,150);}
		public void Set_Pos(int x, int y) { Set_PX(x); Set_PY(y); }
		public void Set_View(Boolean In_bVal) { bView = In_bVal; }

		private Boolean Check_View() { return bView; }

		private void Init_View() { Set_View(false); }

		private void Set_SX(int In_iVal) { iSX = In_iVal; }
		private void Set_SY(int In_iVal) { iSY = In_iVal; }
		private void Set_SW(int In_iVal) { iSW = In_iVal; }
		private void Set_SH(int In_iVal) { iSH = In_iVal; }
		public int Get_SX() { return iSX; }
		public int Get_SY() { return iSY; }
		public int Get_SW() { return iSW; }
		public int Get_SH() { return iSH; }

		public void Set_Cut_XY(int x, int y) { Set_SX(x); Set_SY(y); }
		public void Set_Cut_WH(int w, int h) { Set_SW(w); Set_SH(h); }
		
		private void Init_Cut() {
			Set_Cut_XY(0, 0);
			// The panel is the top-left 519×140 area of imgBG.
			Set_Cut_WH(519, 140);
		}
		
	//----- リアル管理 : ポーズ -----
		private void Set_Pause(int In_iVal) {
			// Clamps the cursor without wrapping. A value below 0 becomes 0, and one above the
			// maximum becomes the maximum; in MEN_RESULT_E, Down at 1 gives 2, which is stored
			// back as 1.
			iPause = In_iVal;
			if(Check_Up()) {
				if(!Check_Down()) {
					Set_Pause(Max_Pause());
				}
			} else {
				Set_Pause(Min_Pause());
			}
		}
		public int Get_Pause() { return iPause; }
		private void Add_Pause(int In_iVal) { Set_Pause(Get_Pause() + In_iVal); }
		public void Up_Pause() { Add_Pause(-1); }
		public void Down_Pause() { Add_Pause(1); }
		
		private Boolean Check_Up() { return Get_Pause() >= Min_Pause(); }
		private Boolean Check_Down() { return Get_Pause() <= Max_Pause(); }
		

		private int Min_Pause() { return 0; }
		/// <summary>
		/// States without a list give 0.
		/// </summary>
		private int Max_Pause() {
			int wk_iMax = 0;
			switch(Get_State()) {
				case DEF.MEN_PAUSE:     wk_iMax = s_Pause.Length-1;	break;
				case DEF.MEN_MISS:      wk_iMax = s_Miss.Length-1;	break;
				case DEF.MEN_RESULT_S:  wk_iMax = s_Result_S.Length-1;break;
				case DEF.MEN_RESULT_E:  wk_iMax = s_Result_E.Length-1;break;
				case DEF.MEN_RESULT_T:  wk_iMax = s_Result_T.Length-1;break;
			}
			return wk_iMax;
		}
		
		public void Init_Pause() { Set_Pause(0); }
		
		private void Update_String() {
			string[] wk_sString = new string[0];
			switch(Get_State()) {
				case DEF.MEN_PAUSE:     wk_sString = s_Pause;		break;
				case DEF.MEN_MISS:      wk_sString = s_Miss;		break;
				case DEF.MEN_RESULT_S:  wk_sString = s_Result_S;	break;
				case DEF.MEN_RESULT_E:  wk_sString = s_Result_E;	break;
				case DEF.MEN_RESULT_T:  wk_sString = s_Result_T;	break;
			}
			sString = wk_sString;
		}
		private string Get_String(int index) { return sString[index]; }

	//----- 外部メソッド領域 ------------------------------
		//++++++ コンストラクタ ++++++
		public Game_MenuProc() { Init(); }

		//++++++ メソッド ++++++
		public void Init() {
			imgBG = Image.FromFile("data//gamestart/menu[0].dat");
			
			// Init_State calls Update through Set_State; the option arrays are already set by
			// field initialisers when it runs.
			Init_State();
			Init_Timer();
			Init_SubTimer();
			
			Init_View();
			Init_Pos();
			Init_Cut();
			
			Init_Pause();
		}
		
		public void Update() {
			switch(Get_State()) {
				case DEF.MEN_PAUSE:
				case DEF.MEN_MISS:
				case DEF.MEN_RESULT_S:
				case DEF.MEN_RESULT_E:
				case DEF.MEN_RESULT_T: {
					Set_View(true);
					// Restarting the sub-timer at 0 makes Meas reload it to 360 on the first frame
					// after the slide-in.
					Init_SubTimer();
				} break;
				default: {
					Set_View(false);
				} break;
			}
			Update_String();
			Init_Pause();
		}
		
		public void Meas() {
			Update_Timer();
			// The sub-timer runs only after the slide-in ends, counting from 360 down to 0 and
			// reloading.
			if(Zero_Timer()) {
				Update_SubTimer();
				if(Zero_SubTimer()) {
					Set_SubTimer(360);
				}
			}
		}
		public void View(Graphics g) {
			if(Check_View()) {
				// The miss menu skips the black layer of alpha 64 over the whole window.
				if(Get_State() != DEF.MEN_MISS) {
					using(SolidBrush wk_br = new SolidBrush(System.Drawing.Color.
							FromArgb(64, System.Drawing.Color.Black)))
						g.FillRectangle(wk_br, 0, 0, DEF.WIN_W, DEF.WIN_H);
				}
				View_Box(g);
				if(Zero_Timer()) {
					View_Msg(g);
					View_Cur(g);
				}
			}
		}
		private void View_Box(Graphics g) {
			// The panel starts timer²×10 pixels left of its resting place: with a timer of 5 it is
			// 250 pixels left, and at 0 it sits at PX.
			Rectangle wk_rSrc
				= new Rectangle(Get_PX()-Get_Timer()*Get_Timer()*10,
								Get_PY(),
								Get_SW(),
								Get_SH());
			g.DrawImage(imgBG, wk_rSrc,
						  Get_SX(), Get_SY(),
						  Get_SW(), Get_SH(),
						  GraphicsUnit.Pixel);
		}
		private void View_Msg(Graphics g) {
			// Text starts 58 pixels right of the panel to leave room for the 48-pixel cursor; rows
			// are 27 pixels apart.
			int wk_iX = Get_PX()+10 + 48;
			int wk_iY = Get_PY()+15;
			using(Font wk_fnt = new Font("Meiryo", 20, FontStyle.Bold)) {
				for(int i = Min_Pause(); i<= Max_Pause(); i++) {
					// The selected option is drawn opaque; the others use alpha 128.
					int wk_iCol = (i == Get_Pause()) ? 255 : 128;
					using(SolidBrush wk_br = new SolidBrush(System.Drawing.Color.
							FromArgb(wk_iCol, System.Drawing.Color.Black)))
						g.DrawString(Get_String(i), wk_fnt, wk_br, wk_iX, wk_iY);
					wk_iY += 27;
				}
			}
		}
		private void View_Cur(Graphics g) {
			// A full 360-step sub-timer loop gives 10 bob periods of 36 steps, each moving the
			// cursor up to 5 pixels either way.
			double wk_dRange = Get_SubTimer()/180.0*Math.PI*2*5;
			int wk_iX = Get_PX()+10;
			int wk_iY = Get_PY()+10 + 27 * Get_Pause()
				+ (int)(5*Math.Sin(wk_dRange));
			// The cursor is the 48×48 cell at (50, 145) of the same image, below the
			// 140-pixel-high panel area.
			int wk_iSX = 50;
			int wk_iSY = 145;
			int wk_iSW = 48;
			int wk_iSH = 48;
			Rectangle wk_rSrc = new Rectangle(wk_iX,wk_iY,wk_iSW,wk_iSH);
			g.DrawImage(imgBG, wk_rSrc,
						  wk_iSX, wk_iSY,
						  wk_iSW, wk_iSH,
						  GraphicsUnit.Pixel);
		}
		
	//----- 外部メソッド領域 ------------------------------
		
		public void Dist() {
			// imgBG is not reloaded, so the menu must not be drawn after this.
			imgBG.Dispose();
		}
	}
}
