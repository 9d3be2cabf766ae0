/*
 * Draws a stage background that scrolls at half the camera's speed, two swaying light beams, a
 * pulsing red "siren" overlay and a colored full-window fade overlay. Load picks one background
 * image from the stage number and switches drawing on. Meas is meant to run once per frame: it
 * counts two timers down and derives the siren's opacity from the first. The View_* methods then
 * draw their layers from that shared state, and Init (run by the constructor) must come before any
 * of them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Security.Cryptography;
using System.Windows.Forms.VisualStyles;
using System.Drawing.Imaging;

namespace RenreRa
{
	/// <summary>
	/// Game_BgProc の概要の説明です。
	/// </summary>
	public class Game_BgProc
	{
		/// <summary>
		/// Red, green and blue levels for the fade overlay, each kept within 0..255 by Set_Color;
		/// Get_Color combines them with iAlpha.
		/// </summary>
		private int[] iColor = new int[3];
		/// <summary>
		/// Camera instance returned by CameraProc.Create; View subtracts its X so the background
		/// follows camera movement.
		/// </summary>
		private CameraProc Camera = CameraProc.Create;
		public Game_BgProc()
		{
			this.Init();
		}
		public void Init()
		{
			// After Init the view flag is off, alpha is 255 and the color is black, so View_Fade
			// covers the window with opaque black until a caller lowers the alpha.
			this.Init_View();	// フラグ初期化
			this.Init_Alpha();	// 透明度初期化
			this.Init_Color();	// 色初期化
			this.Init_Pos();	// 座標初期化

			//	クラスリセット
			Reset();
		}
		/// <summary>
		/// Restarts only the timers (20 and 60) and the siren (32); the view flag, alpha, color and
		/// position keep their values.
		/// </summary>
		public void Reset()
		{
			//	各変数初期化
			this.Init_Timer();
			this.Init_SubTimer();
			this.Init_Siren();
		}
		private int iPX;
		private int iPY;
		private void Set_PX(int In_iPos){iPX = In_iPos;}
		private void Set_PY(int In_iPos){iPY = In_iPos;}
		private int Get_PX(){return iPX;}
		private int Get_PY(){return iPY;}
		private void Init_Pos()
		{
			Set_Pos(0,0);
		}
		public void Set_Pos(int x, int y)
		{
			Set_PX(x);
			Set_PY(y);
		}

		private int iTimer;
		/// <summary>
		/// A negative value is stored first and then replaced by 0 through one recursive call, so
		/// the timer never stays below zero.
		/// </summary>
		public void Set_Timer(int In_iVal)
		{
			iTimer = In_iVal;
			int Low = 0;
			if(Get_Timer() < Low)	{
				Set_Timer(Low);
			}
		}
		public int Get_Timer(){return iTimer;}
		private void Update_Timer(){Set_Timer(Get_Timer()-1);}
		private void Init_Timer()
		{
			Set_Timer(20);
		}

		private bool bView;
		public void Set_View(bool In_bVal){bView = In_bVal;}
		private bool Check_View(){return bView;}
		private void Init_View()
		{
			Set_View(false);
		}

		public System.Drawing.Image imgBG;
		/// <summary>
		/// Stages 0-15, 400-415, 600-615 and 700-715 use image 1, stages 100-110 use 11, stages
		/// 200-215 and 300-315 use 21, and stages 500-515 use 31. For example, stage 305 loads
		/// "data//gamestart/bg[21].dat". Any other stage leaves num at -1, which hides the
		/// background and keeps whatever image was loaded before.
		/// </summary>
		public void Load(int now_stage)
		{
			int num = -1;
			switch(now_stage)
			{
			case 0:
			case 1:
			case 2:
			case 3:
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
			case 9:
			case 10:
			case 11:
			case 12:
			case 13:
			case 14:
			case 15:
				num = 1;
				break;
			case 100:
			case 101:
			case 102:
			case 103:
			case 104:
			case 105:
			case 106:
			case 107:
			case 108:
			case 109:
			case 110:
				num = 11;
				break;
			case 200:
			case 201:
			case 202:
			case 203:
			case 204:
			case 205:
			case 206:
			case 207:
			case 208:
			case 209:
			case 210:
			case 211:
			case 212:
			case 213:
			case 214:
			case 215:
			case 300:
			case 301:
			case 302:
			case 303:
			case 304:
			case 305:
			case 306:
			case 307:
			case 308:
			case 309:
			case 310:
			case 311:
			case 312:
			case 313:
			case 314:
			case 315:
				num = 21;
				break;
			case 400:
			case 401:
			case 402:
			case 403:
			case 404:
			case 405:
			case 406:
			case 407:
			case 408:
			case 409:
			case 410:
			case 411:
			case 412:
			case 413:
			case 414:
			case 415:
				num = 1;
				break;
			case 500:
			case 501:
			case 502:
			case 503:
			case 504:
			case 505:
			case 506:
			case 507:
			case 508:
			case 509:
			case 510:
			case 511:
			case 512:
			case 513:
			case 514:
			case 515:
				num = 31;
				break;
			case 600:
			case 601:
			case 602:
			case 603:
			case 604:
			case 605:
			case 606:
			case 607:
			case 608:
			case 609:
			case 610:
			case 611:
			case 612:
			case 613:
			case 614:
			case 615:
			case 700:
			case 701:
			case 702:
			case 703:
			case 704:
			case 705:
			case 706:
			case 707:
			case 708:
			case 709:
			case 710:
			case 711:
			case 712:
			case 713:
			case 714:
			case 715:
				num = 1;
				break;
			}

			//	毎ステージ背景作りなおしも非効率だが仕方ない
			if(num>=0){
				// Image.FromFile throws if the file cannot be opened; Set_View is only reached
				// after a successful load.
				imgBG = System.Drawing.Image.FromFile("data//gamestart/bg["+num+"].dat");

				Set_View(true);
			}else{
				Set_View(false);
			}
		}
		//	サイレン関係
		private int iSiren;
		/// <summary>
		/// Keeps the siren within Min_Siren..Max_Siren (0..64) by storing the value and then
		/// recursing once with the bound it crossed.
		/// </summary>
		public void Set_Siren(int In_iVal)
		{
			iSiren = In_iVal;
			int Low = Min_Siren();
			int High = Max_Siren();
			if(Get_Siren() > High)	{
				Set_Siren(High);
				return;
			}
			if(Get_Siren() < Low)	{
				Set_Siren(Low);
				return;
			}
		}
		public int Get_Siren(){return iSiren;}
		public int Min_Siren(){return 0;}
		public int Max_Siren(){return 64;}
		public void Add_Siren(int In_iVal){Set_Siren(Get_Siren() + In_iVal);}
		/// <summary>
		/// View_Siren draws nothing while this is false, that is, while the siren is at 0.
		/// </summary>
		public bool Check_Siren(){return Get_Siren() > 0;}
		public void Init_Siren()
		{
			Set_Siren(32);
		}
		
		//	透明度
		private int iAlpha;
		/// <summary>
		/// Keeps alpha within 0..255 the same way, so repeated Add_Alpha steps saturate at the
		/// bounds instead of wrapping.
		/// </summary>
		public void Set_Alpha(int In_iVal)
		{
			iAlpha = In_iVal;
			int Low = Min_Alpha();
			int High = Max_Alpha();
			if(Get_Alpha() > High)
			{
				Set_Alpha(High);
				return;
			}
			if(Get_Alpha() < Low)
			{
				Set_Alpha(Low);
				return;
			}
		}
		public int Get_Alpha(){return iAlpha;}
		public int Min_Alpha(){return 0;}
		public int Max_Alpha(){return 255;}
		public void Add_Alpha(int In_iVal){Set_Alpha(Get_Alpha() + In_iVal);}
		public bool Check_Alpha(){return Get_Alpha() > 0;}
		public void Init_Alpha()
		{
			Set_Alpha(255);
		}

		/*----- 色情報のIN-OUT関数 -----*/
		public void Set_Color(int red, int green, int blue)
		{
			iColor[0] = red;
			iColor[1] = green;
			iColor[2] = blue;
			int Low = 0;
			int High = 255;
			for(int i=0;i<iColor.Length;i++)
			{
				if(iColor[i] > High)
				{
					iColor[i] = High;
				}
				else if(iColor[i] < Low)
				{
					iColor[i] = Low;
				}
			}
		}
		/// <summary>
		/// The sum is clamped after adding, so Add_Color saturates at 0 or 255.
		/// </summary>
		public void Add_Color(int red, int green, int blue)
		{
			Set_Color(Get_Color(0)+red,Get_Color(1)+green,Get_Color(2)+blue);
		}
		private int Get_Color(int index)
		{
			return iColor[index];
		}
		//	色情報取得
		public System.Drawing.SolidBrush Get_Color()
		{
			// Returns a new brush every call; the caller owns it and must dispose it, as View_Fade
			// does with using.
			return (new SolidBrush(Color.FromArgb(Get_Alpha(),Get_Color(0),Get_Color(1),Get_Color(2))));
		}
		public void Init_Color()
		{
			Set_Color(0,0,0);
		}


		private int iSubTimer;
		public void Set_SubTimer(int In_iVal)
		{
			iSubTimer = In_iVal;
			int Low = 0;
			if(Get_SubTimer() < Low)	{Set_SubTimer(Low);}
		}
		public int Get_SubTimer(){return iSubTimer;}
		private void Update_SubTimer(){Set_SubTimer(Get_SubTimer()-1);}
		private void Init_SubTimer()
		{
			Set_SubTimer(60);
		}

		/// <summary>
		/// The main timer starts at 20 but refills to 30 each time it reaches 0; the sub timer
		/// starts at 60 and refills to 360.
		/// </summary>
		public void Meas()
		{
			this.Update_Timer();
			if(Get_Timer() <= 0)	{
				Set_Timer(30);
			}
			
			this.Update_SubTimer();
			if(Get_SubTimer() <= 0)	{
				Set_SubTimer(360);
			}

			//	サイレンの明暗表示
			int iBasisTime = 15;	//	標準の周期
			// Siren opacity is |(Timer-15)*64/15|, so it is bright at both ends of the 30-step
			// cycle and dark in the middle. For Timer 29, 14*64/15 = 59; for Timer 15 the result
			// is 0; for Timer 1, -896/15 truncates to -59, which becomes 59.
			int iBasisSiren = ((Get_Timer()-iBasisTime)*Max_Siren()/iBasisTime);
			if(iBasisSiren<0)
			{
				iBasisSiren *= -1;
			}
			Set_Siren(iBasisSiren);
		}

		/*------------------------------
			View関係
		------------------------------*/
		public void View(System.Drawing.Graphics g)
		{
			// The distance from the camera is taken modulo two window widths and then halved, so
			// the image moves at half speed and repeats every window width.
			int Par = 2;	//	この間隔でズレていく
			int PX = (Get_PX() - Camera.Get_X())%(DEF.WIN_W*Par)/Par;
			// C# remainders keep the sign of the dividend. For example, a position of 0 with
			// camera X 10 gives -10 % (2*WIN_W) = -10, halved to -5, which this shift turns into
			// WIN_W-6.
			if(PX < 0)
			{
				PX = DEF.WIN_W + PX - 1; 
			}
			if(Check_View())
			{
				// The second copy, one window width to the left, fills the space left of the first
				// as the offset wraps.
				g.DrawImage(imgBG,PX,Get_PY(),imgBG.Width,imgBG.Height );
				g.DrawImage(imgBG,PX-DEF.WIN_W,Get_PY(),imgBG.Width,imgBG.Height );
			}
		}

		public void View_Light(System.Drawing.Graphics g,int green)
		{
			int iR = 1600;	//	タータンの明かりの描画半径
			int iX = -600;	//	描画座標x1
			int iY = -250;	//	描画座標y
			//	sin(0~360)は-1~1の値を取ることから、
			//	半周期分影を伸ばすと見事に動いているかのように動く
			int delA = (int)(50*Math.Sin(Get_SubTimer()*5*Math.PI/180));
			System.Drawing.Brush brush = new SolidBrush(Color.FromArgb(32,255,green,96));
			// Each beam is a 10-degree wedge of a 1600-pixel circle; the beams swing in opposite
			// directions because one adds delA and the other subtracts it. With delA 50 the wedges
			// start at 315 and 215 degrees.
			g.FillPie(brush,iX,iY,iR,iR, 265+delA, 10);
			g.FillPie(brush,iX+350,iY,iR,iR, 265-delA, 10);
			brush.Dispose(); 
		}

		public void View_Siren(System.Drawing.Graphics g)
		{
			if(Check_Siren())
			{
				// Siren values 0..64 are used directly as the red fill's alpha, so the overlay is
				// never more than about a quarter opaque.
				using(SolidBrush brush = new SolidBrush(Color.FromArgb(Get_Siren(),Color.Red)))	{g.FillRectangle(brush,0,0,DEF.WIN_W,DEF.WIN_H);}
			}
		}

		public void View_Fade(System.Drawing.Graphics g)
		{
			if(Check_Alpha())
			{
				using(SolidBrush brush = Get_Color())	{g.FillRectangle(brush,0,0,DEF.WIN_W,DEF.WIN_H);}
			}
		}
		
		/// <summary>
		/// Releases the background image loaded by Load.
		/// </summary>
		public void Dist()
		{
			imgBG.Dispose();
		}
	}
}
