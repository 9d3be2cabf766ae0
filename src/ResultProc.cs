/*
 * Runs the stage result screen as a small state machine. Init loads the background, menu,
 * sub-stage labels and time display; then each frame Meas dispatches on iMode, and View draws the
 * shared panels with a mode-specific overlay on top. The modes move from pre-roll to wait, then
 * through any pending unlock reports one at a time, then to an optional replay-save prompt, and
 * finally to the idle menu. The menu choice writes the next game state and sub state into Const.
 * Report flags, the result score and the medal option mask are read from Const and written back to
 * it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RenreRa
{
	//ResultProcクラス
	//【処理内容】結果を表示する処理
	public class ResultProc : CommonProc
	{
		//----変数宣言----
		private int iMode;						//モード
		
		/// <summary>
		/// Used only as a formatted time display: it shows random values during the pre-roll, then
		/// the result score.
		/// </summary>
		private Game_TimerProc Timer_Now;		//タイマー
		
		private Game_MenuProc Menu;				//メニュー
		/// <summary>
		/// Set when the wait phase finds the result score equal to the current score; it turns on
		/// the HISCORE label.
		/// </summary>
		private bool bRecord;
		/// <summary>
		/// True means "yes" is highlighted in the replay prompt; Load_Report and Load_Replay reset
		/// it to true.
		/// </summary>
		private bool bSelect;
		/// <summary>
		/// Holds the single report flag taken by Pop_Report, or 0 when none is pending.
		/// </summary>
		private int iReport;
		private string sSubNumber;
		private string sSubTitle;

		public Image imgBG;
		
		//、iMode
		private void Set_Mode(int In_iVal)
		{
			iMode = In_iVal;
		}
		private int Get_Mode()
		{
			return iMode;
		}
		private void Init_Mode()
		{
			Set_Mode(DEF.R_PRE);
		}

		//、プレイ記録、取得
		public void Set_Record(bool In_bVal)
		{
			bRecord = In_bVal;
		}
		public bool Check_Record()
		{
			return bRecord;
		}
		public void Init_Record()
		{
			Set_Record(false);
		}

		//、選択、取得
		public void Set_Select(bool In_bVal)
		{
			bSelect = In_bVal;
		}
		public bool Check_Select()
		{
			return bSelect;
		}
		public void Init_Select()
		{
			Set_Select(true);
		}

		//、iReport
		private void Set_Report(int In_iVal)
		{
			iReport = In_iVal;
		}
		private int Get_Report()
		{
			return iReport;
		}
		private bool Check_Report()
		{
			return Get_Report() > 0;
		}
		private void Init_Report()
		{
			Set_Report(0);
		}
		private void Pop_Report()
		{
			// Takes the first entry of iRep, in list order, whose bits are set in the stored mask.
			// It keeps that entry in iReport and writes the mask back with those bits removed; XOR
			// clears them because they are known to be set. Only one report is taken per call:
			// with MEDAL and GALLERY pending, the first call yields MEDAL and leaves GALLERY for
			// the next. With no match, iReport stays 0.
			Init_Report();

			int iTemp = Const.Get_ResultReport();

			int[] iRep = new int[]
			{
				DEF.REPORT_MEDAL,
				DEF.REPORT_TIMEATTACK,
				DEF.REPORT_STORYEND,
				DEF.REPORT_OMAKE,
				DEF.REPORT_SUPERREPLAY,
				DEF.REPORT_GALLERY,
				DEF.REPORT_COMPLETE,
				DEF.REPORT_SOUNDTEST
			};

			for (int i = 0; i < iRep.Length; i++)
			{
				if ((iTemp & iRep[i]) != 0)
				{
					Set_Report(iRep[i]);
					Const.Set_ResultReport(iTemp ^ iRep[i]);
					break;
				}
			}
		}

		private void Init_SubNumber()
		{
			// Captured once at Init for the time panel; Get_Tweet reads Const directly instead.
			sSubNumber = Const.Now_SubNumber();
		}
		private string Get_SubNumber()
		{
			return sSubNumber;
		}

		private void Init_SubTitle()
		{
			sSubTitle = Const.Now_SubTitle();
		}
		private string Get_SubTitle()
		{
			return sSubTitle;
		}
		
		//----固有メソッド----
		public override void Init()
		{
			// World 7 selects bg[1].dat; every other world selects bg[0].dat.
			int iTemp = Const.Get_World() == 7 ? 1 : 0;

			//背景取得
			imgBG = Image.FromFile("data/result/bg[" + iTemp.ToString("0") + "].dat");

			//BGM再生
			BGM.Play(DEF.BGM_GAME);
			
			//モード
			Init_Mode();
			
			//記録・取得
			Init_Record();

			//選択
			Init_Select();

			//リポート
			Init_Report();
			
			//メニュー
			Menu = new Game_MenuProc();
			Menu.Init_Pause();
			
			Init_SubNumber();
			Init_SubTitle();
			
			//タイマー取得
			Timer_Now = new Game_TimerProc();

			//タイマーの位置
			Timer_Now.Set_Pos(250, 88);
			//タイマーのフォントサイズ
			Timer_Now.Set_FontSize(30);
			
			//アニメーション処理
			Load_Pre();
		}

		public override void Meas()
		{
			// Modes not listed here do nothing on a frame.
			switch (Get_Mode())
			{
				case DEF.R_PRE:
					Meas_Pre();
					break;
				case DEF.R_WAIT:
					Meas_Wait();
					break;
				case DEF.R_REPORT:
					Meas_Report();
					break;
				case DEF.R_REPLAY:
					Meas_Replay();
					break;
				case DEF.R_IDLE:
					Meas_Idle();
					break;
			}
		}
		
		public override void View(Graphics g)
		{
			// Draws in this order: background, time panel, medal row, menu, then the mode overlay
			// last so its fades cover everything else.
			g.DrawImage(imgBG, 0, 0);

			View_Stage_Timer(g);
			View_Stage_Medal(g);

			Menu.View(g);

			switch (Get_Mode())
			{
				case DEF.R_PRE:
					View_Pre(g);
					break;
				case DEF.R_REPORT:
					View_Report(g);
					break;
				case DEF.R_REPLAY:
					View_Replay(g);
					break;
			}

		}
		
		private bool Check_View_Stage_Medal_Color(int option)
		{
			// True when the option is enabled now and its bit is not in the result option mask.
			return Const.Check_NowOption(option) && ((Const.Get_ResultOption() & option) == 0);
		}
		private bool Check_View_Stage_Medal_White(int option)
		{
			// True when the option is enabled and its bit is in the result mask. During R_PRE it
			// holds only on even timer values, so the medal blinks; in other modes it stays
			// steady. Meas_Pre sets the mask to 0 when the pre-roll ends, so after that this check
			// fails and Color decides.
			return Const.Check_NowOption(option) && ((Get_Timer() % 2 == 0 || Get_Mode() != DEF.R_PRE) && (Const.Get_ResultOption() & option) != 0);
		}

		private void View_Stage_Timer(Graphics g)
		{
			int iX = Timer_Now.Get_PX();
			int iY = Timer_Now.Get_PY();
			//フレーム
			int iW = 380;
			int iH = 140;

			//サイズ
			int iS = Timer_Now.Get_FontSize();

			//得点表示準備
			string sN = "TIME : " + Timer_Now.Get_Timer_STR();

			//考察：透過背景は、影響を受けやすい。常に一定にしておくべき
			using (SolidBrush brBack = new SolidBrush(Color.FromArgb(128, Color.White)))
			using (Font fnt = new Font("Meiryo", 20, FontStyle.Bold))
			using (Font fntTime = new Font("Meiryo", iS, FontStyle.Bold))
			{
				// With the timer at (250, 88), the panel spans x 240 to 620 and y 8 to 148.
				g.FillRectangle(brBack, iX - 10, iY - 80, iW, iH);
				g.DrawRectangle(Pens.Black, iX -10, iY - 80, iW, iH);
				g.DrawString(Get_SubNumber(), fnt, Brushes.Black, iX, iY - 70);
				g.DrawString(Get_SubTitle(), fnt, Brushes.Black, iX, iY - 40);
				// A white copy offset by one pixel is drawn first so the black text gets a light
				// shadow; the HISCORE label does the same with red.
				g.DrawString(sN, fntTime, Brushes.White, iX + 1, iY + 1);
				g.DrawString(sN, fntTime, Brushes.Black, iX, iY);

				if (Check_Record())
				{
					g.DrawString("HISCORE", fnt, Brushes.White, iX + 227, iY - 75 + 2);
					g.DrawString("HISCORE", fnt, Brushes.Red, iX + 225, iY - 75);
				}
			}
		}

		private void View_Stage_Medal(Graphics g)
		{
			//メダル取得状況、初期設定
			int iX = 350;
			int iY = 20;
			int iR = 25;
			int iG = 32;

			// Each of the four medals is drawn white when flashing, in its own colour when earned,
			// and gray otherwise. The 32-pixel step places the 25-pixel circles at x 350, 382, 414
			// and 446.
			if (Check_View_Stage_Medal_White(DEF.SAVE_SPEED))
			{
				g.FillEllipse(Brushes.White, iX, iY, iR, iR);
			}
			else if (Check_View_Stage_Medal_Color(DEF.SAVE_SPEED))
			{
				g.FillEllipse(Brushes.Aqua, iX, iY, iR, iR);
			}
			else
			{
				g.FillEllipse(Brushes.Gray, iX, iY, iR, iR);
			}
			g.DrawEllipse(Pens.Orange, iX, iY, iR, iR);
			iX += iG;

			if (Check_View_Stage_Medal_White(DEF.SAVE_NOMIS))
			{
				g.FillEllipse(Brushes.White, iX, iY, iR, iR);
			}
			else if (Check_View_Stage_Medal_Color(DEF.SAVE_NOMIS))
			{
				g.FillEllipse(Brushes.Green, iX, iY, iR, iR);
			}
			else
			{
				g.FillEllipse(Brushes.Gray, iX, iY, iR, iR);
			}
			g.DrawEllipse(Pens.Orange, iX, iY, iR, iR);
			iX += iG;

			if (Check_View_Stage_Medal_White(DEF.SAVE_MEDAL))
			{
				g.FillEllipse(Brushes.White, iX, iY, iR, iR);
			}
			else if (Check_View_Stage_Medal_Color(DEF.SAVE_MEDAL))
			{
				g.FillEllipse(Brushes.Yellow, iX, iY, iR, iR);
			}
			else
			{
				g.FillEllipse(Brushes.Gray, iX, iY, iR, iR);
			}
			g.DrawEllipse(Pens.Orange, iX, iY, iR, iR);
			iX += iG;

			if (Check_View_Stage_Medal_White(DEF.SAVE_OTHE1))
			{
				g.FillEllipse(Brushes.White, iX, iY, iR, iR);
			}
			else if (Check_View_Stage_Medal_Color(DEF.SAVE_OTHE1))
			{
				g.FillEllipse(Brushes.Red, iX, iY, iR, iR);
			}
			else
			{
				g.FillEllipse(Brushes.Gray, iX, iY, iR, iR);
			}
			g.DrawEllipse(Pens.Orange, iX, iY, iR, iR);
		}

		public override void Dist()
		{
			// Only the background image is released here.
			imgBG.Dispose();
		}

		//----非公開プロシージャ----
		//、アニメーション
		private void Load_Pre()
		{
			Set_Mode(DEF.R_PRE);
			// The pre-roll lasts until this 60 runs out.
			Set_Timer(60);
		}
		private void Meas_Pre()
		{
			Update_Timer();

			// Every pre-roll frame shows a new random time from 0 to 179999 until the real score
			// replaces it below.
			Timer_Now.Set_Timer(new Random().Next(0, 180000));

			// Z skips the intro by zeroing the timer, so the block below runs on this same
			// frame.
			if (Key.Check(DEF.KEY_Z) == 1)
			{
				Init_Timer();
			}
			
			if (Get_Timer() <= 0)
			{
				Load_Wait();
				// This overrides the 25 set by Load_Wait, so the first wait phase runs from 90.
				// Later entries into the wait phase start from 25 or from zero.
				Set_Timer(90);
				// Clearing the result option mask stops the medal blinking (see the White check).
				Const.Set_ResultOption(0);
				Timer_Now.Set_Timer(Const.Get_ResultScore());
				SE.Play(DEF.SE_DENN);
			}
		}
		private void View_Pre(Graphics g)
		{
			// Fades a white cover out over the pre-roll: a timer of 50 gives alpha 128, 45 gives
			// 64, and 40 or below draws nothing.
			int iVal = (int)((Get_Timer() - 40d) / 20 * 256);

			if (iVal > 0)
			{
				using (SolidBrush br = new SolidBrush(Color.FromArgb(iVal, Color.White)))
				{
					g.FillRectangle(br, 0, 0, DEF.WIN_W, DEF.WIN_H);
				}
			}
		}

		//、アニメーション
		private void Load_Wait()
		{
			Set_Mode(DEF.R_WAIT);
			Set_Timer(25);
		}
		private void Meas_Wait()
		{
			Update_Timer();

			// Equal scores mean a record. At timer 60 the HISCORE label turns on with a sound, and
			// at 37 a second sound plays; otherwise a single sound plays at 70.
			if (Const.Get_ResultScore() == Const.Get_NowScore())
			{
				if (Get_Timer() == 30 * 2)
				{
					Set_Record(true);
					SE.Play(DEF.SE_ANS3);
				}
				else if (Get_Timer() == 37)
				{
					SE.Play(DEF.SE_WAAA);
				}
			}
			else if (Get_Timer() == 35 * 2)
			{
				SE.Play(DEF.SE_WAAA);
			}

			// Order matters here: pending reports come before the replay prompt, and the prompt
			// comes before the idle menu.
			if (Get_Timer() <= 0)
			{
				Pop_Report();

				if (Check_Report())
				{
					Load_Report();
					return;
				}
				else if (Const.G_Key.Check_Replay())
				{
					Load_Replay();
					return;
				}
				else Load_Idle();

			}
		}

		//、アニメーション
		private void Load_Report()
		{
			Set_Mode(DEF.R_REPORT);

			Init_Select();

			SE.Play(DEF.SE_ANS3);
			
			// The overlay fades in over these 20 ticks, and Z is accepted only once they have run
			// out.
			Set_Timer(20);
		}
		private void Meas_Report()
		{
			Update_Timer();

			if (Get_Timer() == 1)
			{
				SE.Play(DEF.SE_WAAA);
			}

			if (Get_Timer() <= 0)
			{
				if (Key.Check(DEF.KEY_Z) == 1)
				{
					// Returns to the wait phase with the timer zeroed, so on the next frame
					// Meas_Wait pops the next report at once. After the last report it falls
					// through to the replay prompt or the idle menu.
					Load_Wait();
					Init_Timer();
				}
			}
		}
		private void View_Report(Graphics g)
		{
			// A timer of 20 gives alpha 0, 10 gives 64, and 0 gives 128.
			int iVal = (int)((20d - Get_Timer()) / 20 * 128);

			if (iVal > 0)
			{
				using (SolidBrush br = new SolidBrush(Color.FromArgb(iVal, Color.BlueViolet)))
				{
					g.FillRectangle(br, 0, 0, DEF.WIN_W, DEF.WIN_H);
				}
			}
			
			string[] sList;

			switch (Get_Report())
			{
				case DEF.REPORT_STORYEND:
					sList = new string[]
					{
						"ストーリーモードをクリアしました！",
						"おめでとうございます！"
					};
					break;
				case DEF.REPORT_OMAKE:
					sList = new string[]
					{
						"【OMAKE】が解放されました！",
						"怪盗メダルを集めて",
						"コレクションを手に入れよう！"
					};
					break;
				case DEF.REPORT_SUPERREPLAY:
					sList = new string[]
					{
						"【倍速】でリプレイを",
						"再生できるようになりました！",
						"目にも留まらぬ速さで駆け抜けるぞ！"
					};
					break;
				case DEF.REPORT_GALLERY:
					sList = new string[]
					{
						"【ギャラリー】が解放されました！",
						"若かりしあの頃を振り返ろう！",
						"（【OMAKE】から確認できます）"
					};
					break;
				case DEF.REPORT_SOUNDTEST:
					sList = new string[]
					{
						"【サウンドテスト】が解放されました！",
						"あなたの好きな曲は、何ですか？",
						"（【OMAKE】から確認できます）"
					};
					break;
				case DEF.REPORT_COMPLETE:
					sList = new string[]
					{
						"すべての【怪盗メダル】を集めました！",
						"お見事！　お見事でございます！！",
						"これで貴方も、立派な怪盗です！"
					};
					break;
				case DEF.REPORT_TIMEATTACK:
					sList = new string[]
					{
						"【タイムアタック】が解放されました！",
						"近道を駆使して、目指せスピードスター！",
						"（怪盗メダルの条件も確認できます）"
					};
					break;
				case DEF.REPORT_MEDAL:
					sList = new string[]
					{
						"【怪盗メダル】を集めよう！",
						"「○○秒以内にゴール」「お宝をゲット」",
						"などの条件を満たすと手に入るぞ！"
					};
					break;
				// Any other report value shows three blank lines.
				default:
					sList = new string[]
					{
						"",
						"",
						""
					};
					break;
			}

			using (Font fnt = new Font("Meiryo", 24, FontStyle.Bold))
			{
				for (int i = 0; i < sList.Length; i++)
				{
					// Lines are centred on x 320, starting at y 180 and spaced 36 pixels apart.
					g.DrawString(sList[i], fnt, Brushes.White, 320, 180 + i * 36, Const.Get_Center());
				}
			}
		}

		//、リプレイ確認
		private void Load_Replay()
		{
			Set_Mode(DEF.R_REPLAY);
			Init_Select();
			SE.Play(DEF.SE_CON4);
		}

		private void Meas_Replay()
		{
			// Left selects yes and right selects no; the sound plays only when the selection
			// actually changes.
			if (Key.Check(DEF.KEY_LEFT) == 1)
			{
				if (Check_Select() == false)
				{
					Set_Select(true);
					SE.Play(DEF.SE_BTN1);
				}
			}
			else if (Key.Check(DEF.KEY_RIGHT) == 1)
			{
				if (Check_Select() == true)
				{
					Set_Select(false);
					SE.Play(DEF.SE_BTN1);
				}
			}

			if (Key.Check(DEF.KEY_Z) == 1)
			{
				// Z with yes saves the replay. Either answer clears the replay flag and moves to
				// the idle menu.
				if (Check_Select() == true)
				{
					Const.G_Key.Save_Replay();
					SE.Play(DEF.SE_ANS3);
				}

				Const.G_Key.Set_RepFlag(false);
				Load_Idle();
			}
		}

		private void View_Replay(Graphics g)
		{
			using (SolidBrush br = new SolidBrush(Color.FromArgb(160, Color.Black)))
			{
				g.FillRectangle(br, 0, 0, DEF.WIN_W, DEF.WIN_H);
			}
			
			string[] sList = new string[]
			{
				"リプレイが無事に撮れました！",
				"保存しますか？"
			};

			using (Font fnt = new Font("Meiryo", 28, FontStyle.Bold))
			{
				for (int i = 0; i < sList.Length; i++)
				{
					g.DrawString(sList[i], fnt, Brushes.White, 20, 50 + i * 40);
				}
			}

			int iOpa;

			if (Check_Select())
			{
				iOpa = 255;
			}
			else
			{
				iOpa = 128;
			}

			using (Font fnt = new Font("Meiryo", 32, FontStyle.Bold))
			using (SolidBrush brYes = new SolidBrush(Color.FromArgb(iOpa, Color.White)))
			using (SolidBrush brNo = new SolidBrush(Color.FromArgb(353 + 20 - iOpa, Color.White)))
			{
				g.DrawString("はい", fnt, brYes, 130, 240);
				g.DrawString("いいえ", fnt, brNo, 360, 240);
			}
		}

		//---アイドル処理---
		private void Load_Idle()
		{
			// Meas_Idle reads input only once Menu.Zero_Timer reports true, after the 10 set
			// below.
			Set_Timer(60);
			Set_Mode(DEF.R_IDLE);

			// The menu variant depends on GameSub: R_T, R_E, or any other sub state.
			if (Const.Get_GameSub() == DEF.R_T)
			{
				Menu.Set_State(DEF.MEN_RESULT_T);
			}
			else if (Const.Get_GameSub() == DEF.R_E)
			{
				Menu.Set_State(DEF.MEN_RESULT_E);
			}
			else
			{
				Menu.Set_State(DEF.MEN_RESULT_S);
			}

			Menu.Set_Timer(10);
		}

		private void Meas_Idle()
		{
			Menu.Meas();

			if (Menu.Zero_Timer())
			{
				//キーダウン処理
				//、上
				if (Key.Check(DEF.KEY_UP) == 1)
				{
					Menu.Up_Pause();
					SE.Play(DEF.SE_BTN1);
				}
				//、下
				else if (Key.Check(DEF.KEY_DOWN) == 1)
				{
					Menu.Down_Pause();
					SE.Play(DEF.SE_BTN1);
				}
				
				//決定ボタン
				if (Key.Check(DEF.KEY_Z) == 1)
				{
					// Choice 0 starts time attack for R_T, returns to the title for R_E, and
					// otherwise moves to the next world's demo with sub state world times 10
					// (world 3 gives 30). Choice 1 posts for R_E and otherwise returns to stage
					// select, using T_STG_T for R_T. Choice 2 returns to the title, and choice 3
					// posts.
					switch (Menu.Get_Pause())
					{
						case 0:
							if (Const.Get_GameSub() == DEF.R_T)
							{
								//OMAKEを終了
								Const.Set_GameState(DEF.GAME_GAMESTART);
								Const.Set_GameSub(DEF.G_MODE_TIMEAT);
							}
							else if (Const.Get_GameSub() == DEF.R_E)
							{
								//TITLEに復帰
								Const.Set_GameState(DEF.GAME_TITLE);
								Const.Set_GameSub(DEF.T_TITLE);
							}
							else
							{
								//次の巻
								Const.Next_World();
								Const.Set_GameState(DEF.GAME_DEMO);
								Const.Set_GameSub(Const.Get_World() * 10);
							}
							break;
						case 1:
							if (Const.Get_GameSub() == DEF.R_E)
							{
								// Load_Wait re-enters the wait phase, so once it runs out,
								// reports, the replay prompt and the idle menu are checked again
								// and the menu is rebuilt.
								Load_Wait();

								Const.Tweet(Get_Tweet());
							}
							else
							{
								//TITLEに復帰
								Const.Set_GameState(DEF.GAME_TITLE);

								Const.Set_GameSub(Const.Get_GameSub() == DEF.R_T ? DEF.T_STG_T : DEF.T_STAGE);
							}
							break;
						case 2:
							//TITLEに復帰
							Const.Set_GameState(DEF.GAME_TITLE);
							Const.Set_GameSub(DEF.T_TITLE);
							break;
						case 3:
							Load_Wait();

							Const.Tweet(Get_Tweet());
							break;
					}

					// After any Z press the menu state is cleared, whatever the choice.
					Menu.Set_State(DEF.MEN_NONE);
				}
			}
		}

		private string Get_Tweet()
		{
			// Builds the post text from Const's current sub number and title and the time shown on
			// the display.
			string sN = "";
			sN += "【怪盗レオン】";
			sN += Const.Now_SubNumber() + "「" + Const.Now_SubTitle() + "」MISSION CLEAR!!\n";
			sN += "TIME：" + Timer_Now.Get_Timer_STR() + "\n";
			sN += "http://game.example/ \n";
			sN += "#怪盗レオン"; 
			sN += " @sample_userさんから";
			sN += " " + "pic.twitter.com/dujEPzlAdL" +"\n";
			return sN;
		}
	}

}
