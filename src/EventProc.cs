/*
 * Plays a comma-separated script file line by line over three character layers, a background, an
 * animation layer, a message window, a fade and the camera. Init must run once before anything
 * else, because it creates the layers that Reset uses. Read loads a file and sets the running flag
 * only if the file exists. Each frame, Meas advances every layer and the fade, then runs lines
 * until a message wait, a frame wait or the end of the script stops it. View draws the layers,
 * then the fade, then the message window.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;

namespace RenreRa
{
	//--------
	// イベントスクリプト再生
	//--------

	/// <summary>
	/// Plays one event script (data/event/NNN.dat, one DEF.E_* command a line) over character
	/// layers, a message window, a fade and the camera offset. DemoProc and Game_EveProc share it.
	/// </summary>
	public class EventProc
	{
		//--------
		// 描画レイヤー
		//--------

		// キャラクタ（スクリプトのスロット番号）、背景、アニメ
		private Eve_ChProc[] Ch;
		private Eve_ChProc Bg;
		private Eve_ChProc Anime;

		// メッセージウィンドウ
		private Eve_MsgProc Msg;

		// キャラクタに掛けるフィルタ（背景とアニメは無加工）
		private ColorMatrix cmFilter;
		/// <summary>
		/// Identity matrix passed to the background and animation layers, so only the characters
		/// get the script's filter.
		/// </summary>
		private ColorMatrix cmNone = new ColorMatrix();

		private BGMProc BGM = BGMProc.Create;
		private SEProc SE = SEProc.Create;
		private KeyProc Key = KeyProc.Create;
		private CameraProc Camera = CameraProc.Create;


		//--------
		// スクリプト
		//--------

		private string[] sText;
		/// <summary>
		/// Index of the next line to run; Read resets it to 0.
		/// </summary>
		private int iLine;
		/// <summary>
		/// True from a successful Read until the lines run out or a chained Read finds no file.
		/// </summary>
		private bool bState;

		private void Set_State( bool In_bVal ){ bState = In_bVal; }
		public bool Check_State(){ return bState; }

		private void Set_Line( int In_iVal ){ iLine = In_iVal; }
		private int Get_Line(){ return iLine; }
		private void Init_Line(){ Set_Line( 0 ); }


		//--------
		// 待ち（メッセージ、フレーム、ストップウォッチ）
		//--------

		private bool bMsgWait;
		private int iWait;
		/// <summary>
		/// Counts every Meas call, even with no script loaded; only E_SWT_SET sets it back to 0.
		/// </summary>
		private int iSwTimer;

		private void Set_MsgWait( bool In_bVal ){ bMsgWait = In_bVal; }
		private bool Check_MsgWait(){ return bMsgWait; }

		// Clamped at 0, so a stopwatch target already passed waits no frame.
		private void Set_Wait( int In_iVal ){ iWait = Math.Max( In_iVal, 0 ); }
		private int Get_Wait(){ return iWait; }

		private void Set_SwTimer( int In_iVal ){ iSwTimer = In_iVal; }
		private int Get_SwTimer(){ return iSwTimer; }


		//--------
		// フェード
		//--------

		private Color cFade;
		private int iFadeA;
		/// <summary>
		/// Added to the alpha every frame and clamped by Set_FadeA, so a step of 5 from 0 reaches
		/// 255 after 51 frames.
		/// </summary>
		private int iFadeAdd;

		private void Set_FadeA( int In_iVal ){ iFadeA = Math.Min( Math.Max( In_iVal, 0 ), 255 ); }
		private int Get_FadeA(){ return iFadeA; }

		private void Set_FadeColor( Color In_cVal ){ cFade = In_cVal; }
		private Color Get_FadeColor(){ return cFade; }

		private void Set_FadeAdd( int In_iVal ){ iFadeAdd = In_iVal; }
		private int Get_FadeAdd(){ return iFadeAdd; }

		private void Init_Fade(){ Set_FadeColor( Color.Black ); Set_FadeA( 0 ); Set_FadeAdd( 0 ); }


		//--------
		// フィルタ
		//--------

		private void Set_Filter( string In_sName )
		{
			switch( In_sName )
			{
				case DEF.E_FIL_RED:
					// Keeps red and scales green and blue by 0.3, so white (255,255,255) becomes
					// about (255,76,76).
					cmFilter = new ColorMatrix( new float[][] {
						new float[] { 1.0f, 0, 0, 0, 0 },
						new float[] { 0, 0.3f, 0, 0, 0 },
						new float[] { 0, 0, 0.3f, 0, 0 },
						new float[] { 0, 0, 0, 1, 0 },
						new float[] { 0, 0, 0, 0, 1 } } );
					break;

				case DEF.E_FIL_SEPIA:
					// Rows are the source channel, columns the result (GDI+ row vectors).
					cmFilter = new ColorMatrix( new float[][] {
						new float[] { 0.393f, 0.349f, 0.272f, 0, 0 },
						new float[] { 0.769f, 0.686f, 0.534f, 0, 0 },
						new float[] { 0.189f, 0.168f, 0.131f, 0, 0 },
						new float[] { 0, 0, 0, 1, 0 },
						new float[] { 0, 0, 0, 0, 1 } } );
					break;

				default:
					// Any other name, including E_FIL_NONE, gives the identity matrix, which
					// leaves the characters unchanged.
					cmFilter = new ColorMatrix();
					break;
			}
		}


		//--------
		// インスタンス
		//--------

		private static EventProc MeCalc = new EventProc();

		public EventProc(){ }

		public static EventProc Create
		{
			get { return MeCalc; }
		}


		//--------
		// 初期化
		//--------

		public void Init()
		{
			// Script slot numbers 0 to 2 index this array; any other slot throws
			// IndexOutOfRangeException.
			Ch = new Eve_ChProc[3];
			for( int i=0; i<Ch.Length; i++ )
			{ Ch[i] = new Eve_ChProc(); }
			Bg = new Eve_ChProc();
			Anime = new Eve_ChProc();
			Msg = new Eve_MsgProc();
			Set_Filter( DEF.E_FIL_NONE );

			Reset();
		}

		public void Reset()
		{
			Set_State( false );
			sText = new string[0];
			Init_Line();
			Set_MsgWait( false );
			Set_Wait( 0 );
			Set_SwTimer( 0 );

			Bg.Reset();
			for( int i=0; i<Ch.Length; i++ )
			{ Ch[i].Reset(); }
			Anime.Reset();
			Msg.Reset();

			Set_Filter( DEF.E_FIL_NONE );
			Init_Fade();
			// The camera offset is reset here as well, so the E_CAM_ADD_* moves made by one script
			// do not carry over to the next.
			Camera.Reset();
		}


		//--------
		// 読み込み（コマンドは Meas で実行）
		//--------

		public void Read( string In_sName )
		{
			// Because Read resets first, a chained E_LRD_SET also clears the layers, filter and
			// fade, and a missing file leaves the running flag false.
			Reset();

			string fName = "data/event/" + In_sName + ".dat";

			// Most stages have no script: nothing runs.
			if( !File.Exists( fName ) )
			{ return; }

			sText = File.ReadAllLines( fName, Encoding.GetEncoding( "shift_jis" ) );
			Set_State( true );
		}


		//--------
		// 処理
		//--------

		public void Meas()
		{
			// The layers, fade and stopwatch advance before the running check, so a fade keeps
			// moving after the script has ended.
			Bg.Meas();
			for( int i=0; i<Ch.Length; i++ )
			{ Ch[i].Meas(); }
			Anime.Meas();
			Msg.Meas();

			Set_FadeA( Get_FadeA() + Get_FadeAdd() );
			Set_SwTimer( Get_SwTimer() + 1 );

			if( !Check_State() )
			{ return; }

			if( Check_MsgWait() )
			{
				// Holding Z speeds the typing; a typed message needs a fresh press.
				if( Msg.Check_Timer() )
				{
					if( Key.Check( DEF.KEY_Z ) > 0 ){ Msg.Quick_Timer(); }
					return;
				}
				if( Key.Check( DEF.KEY_Z ) != 1 )
				{ return; }

				// After a new press, the message is cleared and lines run again in this same
				// frame.
				Set_MsgWait( false );
				Msg.Init_Msg();
			}

			// A wait of 3 set in frame F returns in F+1 and F+2, and lines run again in F+3.
			if( Get_Wait() > 0 )
			{
				Set_Wait( Get_Wait() - 1 );
				if( Get_Wait() > 0 ){ return; }
			}

			// Many lines can run in one frame; only a message, a positive wait, or the end of the
			// script breaks the loop.
			while( Check_State() && !Check_MsgWait() && Get_Wait() <= 0 )
			{
				Run_Line();
			}
		}

		// 一行実行
		private void Run_Line()
		{
			if( Get_Line() >= sText.Length )
			{ Set_State( false ); return; }

			// Only the command field is trimmed, and every argument keeps its spaces.
			string[] t = sText[Get_Line()].Split( new Char[] { ',' } );
			Set_Line( Get_Line() + 1 );

			// A command that matches no case is skipped without effect.
			switch( t[0].Trim() )
			{
				case DEF.E_MSG_NAM:
					// A name line with a missing or empty field clears the name.
					if( t.Length < 2 || t[1] == "" ){ Msg.Init_Name(); }
					else{ Msg.Set_Name( t[1] ); }
					break;

				case DEF.E_MSG_SET:
					// Commas inside a message become line breaks, so "Hello,World" is shown as two
					// lines.
					Msg.Set_Msg( String.Join( "\n", t, 1, t.Length - 1 ) );
					Set_MsgWait( true );
					break;

				case DEF.E_MSG_POS:
					// Numeric arguments go through int.Parse, which throws FormatException on text
					// that is not a number.
					Msg.Update_Pos( int.Parse( t[1] ) );
					break;

				case DEF.E_CHA_LRD:
					Ch[int.Parse( t[1] )].Load( int.Parse( t[2] ) );
					break;

				case DEF.E_CHA_SET:
					Ch[int.Parse( t[1] )].Set_Cut_XY( int.Parse( t[2] ), int.Parse( t[3] ), int.Parse( t[4] ) );
					break;

				case DEF.E_CHA_POS:
					Ch[int.Parse( t[1] )].Set_Pos( int.Parse( t[2] ), int.Parse( t[3] ) );
					break;

				case DEF.E_CHA_ADD:
					Ch[int.Parse( t[1] )].Add_Pos( int.Parse( t[2] ), int.Parse( t[3] ) );
					break;

				case DEF.E_CHA_MIR_T:
					Ch[int.Parse( t[1] )].On_Mirror();
					break;

				case DEF.E_CHA_MIR_F:
					Ch[int.Parse( t[1] )].Off_Mirror();
					break;

				case DEF.E_FIL_SET:
					Set_Filter( t[1] );
					break;

				case DEF.E_MSC_BGM:
				{
					int n;
					// A numeric argument plays the track by number; any other text plays it by
					// name.
					if( int.TryParse( t[1], out n ) ){ BGM.Play( n ); }
					else{ BGM.Play( t[1] ); }
					break;
				}

				case DEF.E_MSC_SE:
				{
					int n;
					if( int.TryParse( t[1], out n ) ){ SE.Play( n ); }
					else{ SE.Play( t[1] ); }
					break;
				}

				case DEF.E_CAM_ADD_X:
					Camera.Add_OX( int.Parse( t[1] ) );
					break;

				case DEF.E_CAM_ADD_Y:
					Camera.Add_OY( int.Parse( t[1] ) );
					break;

				case DEF.E_FAD_COL:
					// FromArgb with three values gives full alpha; View replaces it with the
					// current fade alpha.
					Set_FadeColor( Color.FromArgb( int.Parse( t[1] ), int.Parse( t[2] ), int.Parse( t[3] ) ) );
					break;

				case DEF.E_FAD_SET:
					Set_FadeA( int.Parse( t[1] ) );
					break;

				case DEF.E_FAD_ADD:
					Set_FadeAdd( int.Parse( t[1] ) );
					break;

				case DEF.E_TIM_SET:
					Set_Wait( int.Parse( t[1] ) );
					break;

				case DEF.E_SWT_SET:
					Set_SwTimer( 0 );
					break;

				case DEF.E_SWW_SET:
					// Waits the frames still missing since sw_timer_start.
					Set_Wait( int.Parse( t[1] ) - Get_SwTimer() );
					break;

				case DEF.E_BAG_SET:
					// Eve_ChProc centres a cell on its X: a full-screen cell goes mid-screen.
					Bg.Load( int.Parse( t[1] ) );
					Bg.Set_Pos( DEF.WIN_W / 2, 0 );
					Bg.Set_Cut_XY( 0, 0, 0 );
					break;

				case DEF.E_BAG_GAM:
					Bg.Reset();
					break;

				case DEF.E_ANM_LRD:
					Anime.Load( int.Parse( t[1] ) );
					Anime.Set_Cut_XY( int.Parse( t[2] ), int.Parse( t[3] ), 0 );
					break;

				case DEF.E_ANM_SCL:
					// InvariantCulture makes "1.5" parse the same on every system locale.
					Anime.Set_Scale( double.Parse( t[1], CultureInfo.InvariantCulture ) );
					break;

				case DEF.E_ANM_POS:
					Anime.Set_Pos( int.Parse( t[1] ), int.Parse( t[2] ) );
					break;

				case DEF.E_LRD_SET:
					// Starts the named script from its first line (a missing one ends here).
					Read( t[1] );
					break;
			}
		}


		//--------
		// 描画
		//--------

		public void View( Graphics g )
		{
			// Layers drawn later cover earlier ones, so the fade covers every layer except the
			// message window.
			Bg.View( g, cmNone );
			for( int i=0; i<Ch.Length; i++ )
			{ Ch[i].View( g, cmFilter ); }
			Anime.View( g, cmNone );

			if( Get_FadeA() > 0 )
			{
				using( SolidBrush b = new SolidBrush( Color.FromArgb( Get_FadeA(), Get_FadeColor() ) ) )
				{ g.FillRectangle( b, 0, 0, DEF.WIN_W, DEF.WIN_H ); }
			}

			Msg.View( g );
		}


		//--------
		// 解放
		//--------

		public void Dist()
		{
			Bg.Dist();
			for( int i=0; i<Ch.Length; i++ )
			{ Ch[i].Dist(); }
			Anime.Dist();
			Msg.Dist();
		}
	}
}
