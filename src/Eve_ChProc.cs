/*
 * Draws one event character cut from one of six sprite sheets, with mirroring, scaling, camera
 * offset and a timed slide and fade. Init loads the sheets and each sheet's cell size. Load picks
 * a sheet, and Set_Cut_XY copies one cell into imgCh[0] plus a horizontally flipped copy into
 * imgCh[1] and starts the timer. Meas counts the timer down once per call, and View turns the
 * timer into a horizontal offset and brightness. Dist disposes every bitmap.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace RenreRa
{
	//--------
	// イベントキャラクタ
	//--------

	public class Eve_ChProc
	{
		//--------
		// 拡大
		//--------
		
		private double dScale;
		
		public void Set_Scale( double In_dVal ){ dScale = In_dVal; }
		
		private double Get_Scale(){ return dScale; }

		private void Init_Scale(){ Set_Scale( 1.0 ); }
		
		
		//--------
		// 反転
		//--------
		
		private int iMirror;

		private void Set_Mirror( int In_iVal ){ iMirror = In_iVal; }
		
		private int Get_Mirror(){ return iMirror; }
		
		/// <summary>
		/// Maps mirror 0 to 1 and 1 to -1, so the slide in View reverses direction when mirrored.
		/// </summary>
		private int Val_Mirror(){ return 1-2*Get_Mirror(); }
		
		private void Init_Mirror(){ Off_Mirror(); }
		
		public void On_Mirror(){ Set_Mirror( 1 ); }
		
		public void Off_Mirror(){ Set_Mirror( 0 ); }
		
		
		
		//--------
		// 位置
		//--------

		private int iPX;
		private int iPY;

		private void Set_PX( int In_iPos ){ iPX = In_iPos; }
		private void Set_PY( int In_iPos ){ iPY = In_iPos; }
		
		private int Get_PX(){ return iPX; }
		private int Get_PY(){ return iPY; }

		/// <summary>
		/// Drawn size is the cell size times the scale, truncated; a 200-wide cell at scale 1.5
		/// draws 300 wide.
		/// </summary>
		private int Get_PW(){ return ( int )( Get_SW() * Get_Scale() ); }
		private int Get_PH(){ return ( int )( Get_SH() * Get_Scale() ); }

		private void Add_PX( int In_iPos ){ Set_PX( Get_PX() + In_iPos ); }
		private void Add_PY( int In_iPos ){ Set_PY( Get_PY() + In_iPos ); }
		
		private void Init_Pos(){ Set_Pos( 0, 0 ); }
		
		public void Set_Pos( int x, int y ){ Set_PX( x ); Set_PY( y ); }

		public void Add_Pos( int x, int y ){ Add_PX( x ); Add_PY( y ); }

		
		
		//--------
		// 描画位置
		//--------

		private int iSX;
		private int iSY;
		private int iSW;
		private int iSH;

		private void Set_SX( int In_iVal ){ iSX = In_iVal; }
		private void Set_SY( int In_iVal ){ iSY = In_iVal; }
		private void Set_SW( int In_iVal ){ iSW = In_iVal; }
		private void Set_SH( int In_iVal ){ iSH = In_iVal; }
		
		private int Get_SX(){ return iSX; }
		private int Get_SY(){ return iSY; }
		private int Get_SW(){ return iSW; }
		private int Get_SH(){ return iSH; }
		
		/// <summary>
		/// An SX of -1 means no cell is selected, which makes Check_Image false so View draws
		/// nothing.
		/// </summary>
		private void Init_Cut(){ Set_SX( -1 ); Set_SY( -1 ); Set_Cut_WH( 0, 0 ); }

		private void Set_Cut_WH( int w, int h ){ Set_SW( w ); Set_SH( h ); }
		
		//--------
		// 絵ファイル
		//--------

		private int iFile;

		private void Set_File( int In_iVal ){ iFile = In_iVal; }
		
		private int Get_File(){ return iFile; }
		
		private void Init_File(){ Set_File( -1 ); }

		private bool Check_Image()
		{
			return Get_File() >= 0 && Get_SX() >= 0;
		}

		//--------
		// タイマー
		//--------

		private int iTimer;

		public void  Set_Timer( int In_iVal ){ iTimer = In_iVal; }
		public int Get_Timer(){ return iTimer; }
		
		private void Init_Timer(){ Set_Timer( 0 ); }

		private void Add_Timer( int In_iVal ){ Set_Timer( Get_Timer() + In_iVal ); }
		
		private void Update_Timer()
		{
			// A positive timer counts down to 0 and stops there, while a negative timer keeps
			// falling.
			if( Get_Timer() != 0 )
			{ Add_Timer( -1 ); }
			
			// Once a negative timer reaches -11, the cell is cleared and the character disappears.
			if( Get_Timer() <= -11 )
			{ Set_SX( -1 ); Set_SY( -1 ); }
		}
		
		
		//--------
		// 背景リスト
		//--------

		// デフォサイズ
		private int[,] iBgSize;

		private int Get_Bg_W( int index ){ return iBgSize[index,0]; }
		private int Get_Bg_H( int index ){ return iBgSize[index,1]; }

		/// <summary>
		/// Every sheet defaults to a 200x480 cell. Each file line with exactly four comma fields
		/// overrides it as index, width, height, and the fourth field is unused. A non-numeric
		/// field makes int.Parse throw, and an index outside the array throws as well.
		/// </summary>
		private void Load_BgSize( int max )
		{
			iBgSize = new int[max,2];
			for( int i=0; i<max; i++ )
			{ iBgSize[i,0] = 200; iBgSize[i,1] = 480; }
			
			string fName = "data/def_c.dat";
			
			if( !File.Exists( fName ) )
			{ return; }
			
			string[] In_Text;
			In_Text = File.ReadAllLines( fName, System.Text.Encoding.GetEncoding( "shift_jis" ) );
			
			if( In_Text.Length <= 0 )
			{
				return;
			}
		
			for( int i=0; i<In_Text.Length; i++ )
			{
				string text = In_Text[i];

				string[] textArr = text.Split( new Char[] { ',' } );

				if( textArr.Length == 4 )
				{
					int j = int.Parse( textArr[0] );
	
					iBgSize[j,0] = int.Parse( textArr[1] );
					iBgSize[j,1] = int.Parse( textArr[2] );
				}
			}
		}
		
		public Bitmap[] imgBg;
		public Bitmap[] imgCh;
		
		CameraProc Camera = CameraProc.Create;
		ImageAttributes IACalc;	// カラーマトリクスを保持する変数
		
		//--------
		// 初期化
		//--------
		
		public Eve_ChProc()
		{ Init(); }
		public void Init()
		{
			IACalc = new ImageAttributes();	// カラーマトリクスを保持する変数

			// キャラクタ用
			imgCh = new Bitmap[2];
			
			// ビットマップをセットする
			imgBg = new Bitmap[6];
			Load_BgSize( imgBg.Length );
			
			for( int i=0; i<imgBg.Length; i++ )
			{
				imgBg[i] = new Bitmap( "data/event/ch[" + i + "].dat" );
			}
			
			for( int i=0; i<imgCh.Length; i++ )
			{
				// These 1x1 placeholders let Set_Cut_XY and Dist dispose both slots without null
				// checks.
				imgCh[i] = imgBg[0].Clone( new Rectangle( 0, 0, 1, 1 ), imgBg[0].PixelFormat );
			}
			
			Reset();
		}
		
		
		//--------
		// リセット
		//--------

		public void Reset()
		{
			Init_File();
			Init_Mirror();
			Init_Scale();
			Init_Pos();
			Init_Cut();
			Init_Timer();
		}
		

		//--------
		// 読み込み
		//--------
		
		public void Load( int num )
		{
			// Clears the selected cell so nothing is drawn until Set_Cut_XY runs. A negative num
			// also keeps the old file index but leaves the cell size at 0.
			Init_Cut();
			
			if( num >= 0 )
			{
				Set_File( num );
				Set_Cut_WH( Get_Bg_W( num ), Get_Bg_H( num ) );
			}
		}

		public void Set_Cut_XY( int x, int y, int time )
		{
			// Negative coordinates while a cell is showing start a fade-out instead. For example,
			// time 10 sets the timer to -1, and after 10 Meas calls it reaches -11 and the cell is
			// cleared.
			if( x < 0 || y  < 0 )
			{
				if( Check_Image() )
				{ Set_Timer( time-11 ); return; }
			}
			
			Set_Timer( time );
			Set_SX( x );
			Set_SY( y );
			if( Check_Image() )
			{
				// Cells form a grid, so SX 2 with width 200 starts the copy at pixel 400.
				Rectangle area = new Rectangle( Get_SX()*Get_SW(), Get_SY()*Get_SH(), Get_SW(), Get_SH() );
				imgCh[0].Dispose();
				imgCh[1].Dispose();
				imgCh[0] = imgBg[Get_File()].Clone( area, imgBg[Get_File()].PixelFormat );
				imgCh[1] = imgBg[Get_File()].Clone( area, imgBg[Get_File()].PixelFormat );
				imgCh[1].RotateFlip( RotateFlipType.RotateNoneFlipX );
			}
		}
		
		
		//--------
		// 処理
		//--------

		public void Meas()
		{
			Update_Timer();
		}

		//--------
		// 描画
		//--------

		public void View( Graphics g, ColorMatrix filter )
		{
			if( Check_Image() )
			{
				// 	ずれ具合
				int x = Get_SW()/2 + Val_Mirror() * Get_Timer() * 3;
					
				// 明るさ
				double a = (10.0-Get_Timer())/10;
				if( a>1 ){ a = 2.0 - a; }
				if( a <0 ){ a = 0; }
					
				// 描画するエリア
				Rectangle area = new Rectangle( Get_PX()-x-Camera.Get_OX(), Get_PY()-Camera.Get_OY(), Get_PW(), Get_PH() );

				// Matrix33 scales alpha. Setting it writes into the caller's filter object.
				filter.Matrix33 = ( float )a;
				IACalc.SetColorMatrix( filter );
				
				// Indexing by the mirror flag picks the pre-flipped copy. The source rectangle is
				// always the whole cell.
				g.DrawImage
				(
					imgCh[Get_Mirror()],

					area,

					0, 0, Get_SW(), Get_SH(),

					GraphicsUnit.Pixel,
					IACalc

				);
			}
		}
		
		
		//--------
		// 解放
		//--------

		public void Dist()
		{
			for( int i=0; i<imgBg.Length; i++ )
			{ imgBg[i].Dispose(); }
			
			for( int i=0; i<imgCh.Length; i++ )
			{ imgCh[i].Dispose(); }
		}

	}
}
