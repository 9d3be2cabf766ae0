/*
 * Abstract base for map objects. It stores a pixel position, a crop cell on a chip sheet, a
 * facing, timers, acceleration and gravity values, and camera-follow helpers. Load reads a sheet
 * and crops one cell into imgCh[0] plus a mirrored copy in imgCh[1]; View draws the copy chosen by
 * the mirror flag through the color matrix. Subclasses supply Init_State and normally call Init,
 * then place the object and load its image. Position and drawing both depend on the shared camera
 * instance.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Security.Cryptography;
using System.Windows.Forms.VisualStyles;
using System.Drawing.Imaging;

namespace RenreRa
{
	/// <summary>
	/// Game_ObjProc の概要の説明です。
	/// </summary>
	public abstract class Game_ObjProc
	{
		protected CameraProc Camera = CameraProc.Create;
		//	初期化
		public Game_ObjProc()
		{
			// C# runs this base constructor before a subclass constructor body, so subclasses that
			// call Init themselves run it twice; the second run rebuilds the matrix, attributes
			// and image array.
			Init();
		}
		public void Init()
		{
			//	マトリックス
			CMCalc = new System.Drawing.Imaging.ColorMatrix();
			// Identity matrix leaves colors unchanged; Matrix33 scales alpha and is what
			// subclasses adjust.
			CMCalc.Matrix00 = 1.0F;
			CMCalc.Matrix11 = 1.0F;
			CMCalc.Matrix22 = 1.0F;
			CMCalc.Matrix33 = 1.0F;
			CMCalc.Matrix44 = 1.0F;
			// ImageAttributes
			IACalc = new System.Drawing.Imaging.ImageAttributes();

			//	変数の初期化
			Init_State();
			Init_Mirror();
			Init_Scale();
			Init_Pos();
			Init_Cut();	
			Init_Timer();
			Init_Acc();
			Init_AG();
			Init_AnimeTimer();

			//	画像読み込み用変数の初期化
			imgCh = new System.Drawing.Bitmap[2];
		}
		public abstract void Init_State();
		private int iState;
		public void Set_State(int In_iVal)
		{
			iState = In_iVal;
		}
		public int Get_State()
		{
			return iState;
		}

		/// <summary>
		/// 倍率[0.0-1.0]
		/// </summary>
		private double dScale;
		public void Set_Scale(double In_dVal)
		{
			dScale=In_dVal;
		}
		private double Get_Scale()
		{
			return dScale;
		}
		private void Init_Scale()
		{
			Set_Scale(1.0);
		}

		private int iMirror;
		private void Set_Mirror(int In_iVal)
		{
			iMirror = In_iVal;
		}
		protected int Get_Mirror()
		{
			return iMirror;
		}
		// 対応添え字を数値で表す
		private int Val_Mirror()
		{
			// Maps mirror 0 to 1 and mirror 1 to -1.
			return 1-(2*Get_Mirror());
		}
		protected void Init_Mirror()
		{
			Off_Mirror();
		}
		public void On_Mirror()
		{
			Set_Mirror(1);
		}
		public void Off_Mirror()
		{
			Set_Mirror(0);
		}
		// 処理対象を右に向ける
		public void Set_RightAlg()
		{
			Off_Mirror();
		}
		// 処理対象を左に向ける
		public void Set_LeftAlg()
		{
			On_Mirror();
		}
		public bool Check_RightAlg()
		{
			// 右向きならば、<Mirror>が0になっている
			return (Get_Mirror() == 0);
		}
		// 処理対象を逆に向ける
		public void Change_Alg()
		{
			// Toggles between 0 and 1; the value also indexes imgCh, so 0 draws the original crop
			// and 1 the flipped one.
			Set_Mirror(1-Get_Mirror());	// <Mirror>が0であれば1に、その逆を行う
		}

		//	座標
		private int iPX;
		private int iPY;
		private void Set_PX(int In_iPos){iPX = In_iPos;}
		private void Set_PY(int In_iPos){iPY = In_iPos;}
		public int Get_PX(){return iPX;}
		public int Get_PY(){return iPY;}
		/// <summary>
		/// Grid_* give the tile index and Map_* the offset inside the tile; C# truncates toward
		/// zero, so a position of -1 gives tile 0 and offset -1.
		/// </summary>
		public int Grid_X() {return Get_PX()/DEF.MAP_W;}
		public int Grid_Y() {return Get_PY()/DEF.MAP_H;}
		public int Map_X() {return Get_PX()%DEF.MAP_W;}
		public int Map_Y() {return Get_PY()%DEF.MAP_H;}
		public bool Check_Half_X() {return Map_X()>=32;}
		public bool Check_Half_Y() {return Map_Y()>=32;}
		public bool Check_Quat_X() {return Map_X()>=16;}
		public bool Check_Quat_Y() {return Map_Y()>=16;}
		public void Add_PX(int In_iVal) {Set_PX(Get_PX()+In_iVal);}
		public void Add_PY(int In_iVal) {Set_PY(Get_PY()+In_iVal);}
		/// <summary>
		/// Width and height drawn on screen equal the crop size, not a scaled size.
		/// </summary>
		public int Get_PW() {return iSW;}
		public int Get_PH() {return iSH;}

		private void Init_Pos()
		{
			Set_Pos(0,0);
		}
		public void Set_Pos(int x, int y)
		{
			Set_PX(x);
			Set_PY(y);
		}
		public void Add_Pos(int x, int y)
		{
			Add_PX(x);
			Add_PY(y);
		}
		/// <summary>
		/// Places the object at the left edge and bottom pixel row of tile (x,y); tile (0,0) gives
		/// (0, MAP_H-1).
		/// </summary>
		public void Set_Map(int x,int y)
		{
			Set_Pos(x*DEF.MAP_W, 
					(y+1)*DEF.MAP_H-1);
		}

		private int iSX;
		private int iSY;
		private int iSW;
		private int iSH;
		private void Set_SX(int In_iVal){iSX = In_iVal;}
		private void Set_SY(int In_iVal){iSY = In_iVal;}
		private void Set_SW(int In_iVal){iSW = In_iVal;}
		private void Set_SH(int In_iVal){iSH = In_iVal;}
		public int Get_SX(){return iSX;}
		public int Get_SY(){return iSY;}
		public int Get_SW(){return iSW;}
		public int Get_SH(){return iSH;}
		public void Add_SX(int In_iVal){Set_SX(Get_SX()+In_iVal);}
		public void Add_SY(int In_iVal){Set_SY(Get_SY()+In_iVal);}
		private void Init_Cut()
		{
			// An SX of -1 marks "no image": Check_Image fails, so Load_Character and View do
			// nothing until a cell is set.
			Set_Cut_XY(-1,-1);
			Set_Cut_WH(0,0);
		}
		public void Set_Cut_XY(int x,int y)
		{
			Set_SX(x);
			Set_SY(y);
		}
		// クロップする大きさを決める
		public void Set_Cut_WH(int w,int h)
		{
			Set_SW(w);
			Set_SH(h);
		}
		public bool Check_Image(){return Get_SX()>=0;}
		public int Get_View_PX() {return Get_PX()-Camera.Get_X();}
		public int Get_View_PY() {return Get_PY()-Camera.Get_Y();}
		public bool Check_View()
		{
			// Tests the camera-relative position against the DEF.VIEW bounds.
			return ((Get_View_PX() >= DEF.VIEW_X_MIN)
				&&	(Get_View_PX() <= DEF.VIEW_X_MAX)
				&&	(Get_View_PY() >= DEF.VIEW_Y_MIN)
				&&	(Get_View_PY() <= DEF.VIEW_Y_MAX));
		}

		//	タイマー
		private int iTimer;
		public void Set_Timer(int In_iVal)
		{
			iTimer = In_iVal;
			int Low = 0;
			// Clamps at 0, so Update_Timer keeps a finished timer at 0.
			if(Get_Timer() < Low)	{Set_Timer(Low);}
		}
		public int Get_Timer(){return iTimer;}
		public void Add_Timer(int In_iVal){Set_Timer(Get_Timer()+In_iVal);}
		public void Update_Timer(){Add_Timer(-1);}
		protected void Init_Timer(){Set_Timer(0);}
		
		//	加速度
		// 加速度を考慮するために、初期座標からAXとAY分ずれたところを本来の座標とする
		private int iAX;
		private int iAY;
		private void Set_AX(int In_iVal){iAX = In_iVal;}
		private void Set_AY(int In_iVal){iAY = In_iVal;}
		protected int Get_AX(){return iAX;}
		protected int Get_AY(){return iAY;}
		protected void Add_AX(int In_iVal){Set_AX(Get_AX()+In_iVal);}
		protected void Add_AY(int In_iVal){Set_AY(Get_AY()+In_iVal);}
		protected void Init_Acc()
		{
			Set_Acc(0,0);
		}
		public void Set_Acc(int x,int y)
		{
			Set_AX(x);
			Set_AY(y);
		}
		public void Add_Acc(int x,int y)
		{
			Add_AX(x);
			Add_AY(y);
		}

		//	重力
		private int iAG;
		protected void Set_AG(int In_iVal)
		{
			// Keeps iAG within -AY..AY, using the AY value at the time of the call. For example,
			// with AY 5, Set_AG(8) stores 5; since Init_Acc runs before Init_AG, AY is 0 during
			// Init and gravity starts at 0.
			iAG = In_iVal;
			int High = Get_AY();
			if(Get_AG() > High)	{
				Set_AG(High);
				return;
			}
			if(Get_AG() < -High){
				Set_AG(-High);
				return;
			}
		}
		protected int Get_AG(){return iAG;}
		protected void Add_AG(int In_iVal){Set_AG(Get_AG()+In_iVal);}
		protected void Init_AG(){Set_AG(0);}
		public void Float_AG(){Set_AG(2);}
		public bool Check_Max_AG()
		{
			return Get_AG() >= Get_AY();
		}

		private int iAnimeTimer;
		public void Set_AnimeTimer(int In_iVal)
		{
			// One adjustment wraps the value into 0..359, which is enough for a single step either
			// way: 360 becomes 0 and -1 becomes 359.
			int Big = 360;
			if(In_iVal >= Big)	{In_iVal -= Big;}
			else if(In_iVal < 0)	{In_iVal += Big;}
			iAnimeTimer = In_iVal;
		}
		public int Get_AnimeTimer(){return iAnimeTimer;}
		public void Update_AnimeTimer(){Set_AnimeTimer(Get_AnimeTimer()+1);}
		protected void Init_AnimeTimer(){Set_AnimeTimer(0);}

		//	画像読み込み変数
		public System.Drawing.Bitmap imgBg;	//	背景
		public System.Drawing.Bitmap[] imgCh;
		protected System.Drawing.Imaging.ColorMatrix CMCalc;
		public System.Drawing.Imaging.ImageAttributes IACalc;

		/***** 画像読み込みメソッド関連 *****/
		public void Load(int num,int x, int y,int sw, int sh)
		{
			// A negative num does nothing; otherwise the previous sheet is disposed before
			// chip[num].dat replaces it.
			if(num>=0){
				if(imgBg!=null)	{imgBg.Dispose();}
				imgBg = new System.Drawing.Bitmap("data/gamestart/chip["+num+"].dat");
				Load(imgBg,x,y,sw,sh);
			}
		}
		public void Update_Character(int x,int y)
		{
			Set_Cut_XY(x,y);
			Load_Character();
		}
		public void Load(System.Drawing.Bitmap bmp,int x,int y,int sw, int sh)
		{
			Set_Cut_WH(sw,sh);
			Set_Cut_XY(x,y);
			Load_Character(bmp);
		}
		public void Load_Character()
		{
			Load_Character(imgBg);
		}
		public void Load_Character(System.Drawing.Bitmap bmp)
		{
			if(Check_Image())
			{ 
				/***** 画像から指定部分だけクロップする処理 *****/
				Rectangle r;
				// Cell index times cell size; for example, SX 0, SY 5 with 64×128 cells gives the
				// rectangle (0,640,64,128).
				r = new Rectangle(Get_SX()*Get_SW(),Get_SY()*Get_SH(),Get_SW(),Get_SH());
				// Earlier crops are disposed before being replaced, so reloading does not keep old
				// bitmaps alive.
				for(int i=0;i<imgCh.Length;i++)	{if(imgCh[i]!=null)	{imgCh[i].Dispose();}}
				imgCh[0] = bmp.Clone(r,bmp.PixelFormat);			// クロップするだけで左右反転の処理を最後の引数部分に記入すると動かないので
				imgCh[1] = bmp.Clone(r,bmp.PixelFormat);			// imgChを２つに分けます
				imgCh[1].RotateFlip(RotateFlipType.RotateNoneFlipX);	// 1を左右反転
			}
		}


		//	Camera
		/// <summary>
		/// カメラのX座標を決める
		/// マップ全体を見て、現画面が外をスクロールしてないかを見る
		/// </summary>
		/// <param name="map_x">マップ上の列番号</param>
		/// <returns>カメラのX座標</returns>
		public int Get_Camera_CX(int map_x)
		{
			// 左端から288ピクセルほど離れた箇所に主人公が来るようにカメラが移動
			int x = Get_PX() - 288;	// 主人公をX軸の真ん中に持ってくる
			// The target puts the object 288 pixels from the left edge, clamped to the range
			// 100..(map_x+1)*MAP_W-100-WIN_W; Get_Camera_CY below uses the same scheme with 240
			// and 164.
			int Low = 100;								// X軸のカメラ移動可能な最小の値
			int High = (map_x+1)*DEF.MAP_W-Low-DEF.WIN_W;			// X軸のカメラ移動可能な最大の値
			if(x < Low)		{	x = Low;	}	// X軸最小であれば
			else if(x > High)	{	x = High;	}	// X軸最大であれば

			return x;
		}
		/// <summary>
		/// カメラのY座標を決める
		/// </summary>
		/// <param name="map_y">マップ上の行番号</param>
		/// <returns>カメラのY座標</returns>
		public int Get_Camera_CY(int map_y)
		{
			// 上から240ピクセルほど離れた箇所に主人公が来るようにカメラが移動
			int y = Get_PY() - 240;		// 主人公をY軸の真ん中に持ってくる
			int Low = 164;								// Y軸のカメラ移動可能な最小の値
			int High = (map_y+1)*DEF.MAP_H-Low-DEF.WIN_H;			// Y軸のカメラ移動可能な最大の値
			if(y < Low)	{	y = Low;	}				// Y軸最小であれば
			else if(y > High)	{	y = High;	}		// Y軸最大であれば

			return y;
		}
		/// <summary>
		/// カメラを、指定ブロック内の指定位置に「持っていく」
		/// </summary>
		/// <param name="map_x">マップ上の列番号(ゲームの主人公の位置から求める)</param>
		/// <param name="map_y">マップ上の行番号(ゲームの主人公の位置から求める)</param>
		public void Set_Camera(int map_x, int map_y)
		{
			// X-Y軸の、カメラ移動可能な最大最小の座標を求める
			int x = Get_Camera_CX(map_x);
			// Jumps the camera straight to the target, unlike Calib_Camera, which moves it in
			// steps.
			int y = Get_Camera_CY(map_y);
			// それに合わせて、CameraProcのPX-PYをいじり、カメラ位置を変更する
			Camera.Set_Pos(x,y);
		}

		// カメラを目標位置へ少しずつ近づける
		public void Calib_Camera(int map_x, int map_y)
		{
			// 目標のカメラ座標と現在のカメラ座標を比較して軸方向のズレを求める
			int x = Get_Camera_CX(map_x)-Camera.Get_PX();
			int y = Get_Camera_CY(map_y)-Camera.Get_PY();
			// Each call moves at most 100 pixels per axis, so a far target is reached over several
			// calls.
			int Low = 100;	// 1回で動かすズレの上限
			if(x < -Low)		{	x = -Low;	}
			else if(x > Low)	{	x = Low;	}
			if(y < -Low)		{	y = -Low;	}
			else if(y > Low)	{	y = Low;	}
			
			Camera.Add_Pos(x,y);	// 求めたカメラ位置のズレを現カメラ位置に足すことで修正
			
		}


		/***** 画像を表示するメソッド関連 *****/
		public void View(System.Drawing.Graphics g)
		{
			if(	Check_Image() )
			{
				View_Mode1(g);
			}
		}
		/// <summary>
		/// 静止画像はSetColorMatrixを用いて透明にする
		/// メソッド名の「モード1」はネーミングの仕事を放棄
		/// </summary>
		public void View_Mode1(System.Drawing.Graphics g)
		{
			// 変数に座標をセット
			int x = Get_PX()-Camera.Get_X();	// カメラ位置と現在位置の差を求めて X-Y座標を変換
			int y = Get_PY()-Camera.Get_Y();
			int w = Get_PW();
			int h = Get_PH();
			// カメラ外にある端の画像を表示しないように if文で条件分け
			if(x+w>0 && x<DEF.WIN_W	&& y+h>0 && y<DEF.WIN_H)
			{
				Rectangle dispRect = new Rectangle(x,y,w,h);

				//	ImageAttributes 抽出範囲
				IACalc.SetColorMatrix(CMCalc);
				// The source rectangle starts at 0,0 because imgCh already holds the cropped cell.
				g.DrawImage(imgCh[Get_Mirror()],dispRect,0,0,
						Get_SW(),Get_SH(),GraphicsUnit.Pixel,IACalc);
			}
		}
		public void Dist()
		{
			// Releases the sheet and both crops.
			imgBg.Dispose();
			for(int i=0;i<imgCh.Length;i++)	{imgCh[i].Dispose();}
		}
	}
}
