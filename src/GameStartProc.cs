/*
 * Runs one play session through a world's stages. Init builds the players, background, menus,
 * timers and replay key buffer for the current world and mode. After that, Meas advances one frame
 * and View draws it. The stage state (pre fade-in, main, post fade-out, miss, goal, pause) picks
 * which Meas_* step runs, the Load_* methods move between states, and Load_Pre rebuilds the stage
 * through Reset_Game. In the main state Meas_Game fills G_Key from live keys or a loaded replay,
 * moves each player against tile codes from Get_CurrentState, and tests switches, colour tiles,
 * the medal, ropes, misses and the goal. The per-run flags (no-miss, medal, speed and the world
 * option) drive the HUD icons and are written to saved data at the last goal.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace RenreRa
{
	/// <summary>
	/// Keeps all session state in fields, so most methods read and write Player, Stage, G_Key and
	/// the flags directly. Stage and Event are only created by Reset_Game, which Init reaches
	/// through Load_Pre, so Meas, View and Dist need Init to have run first.
	/// </summary>
	public class GameStartProc : CommonProc
	{
		/// <summary>
		/// Background renderer. Its alpha drives the fade-in in Meas_Pre and the fade-outs in
		/// Meas_Post, Meas_Miss and Meas_Goal.
		/// </summary>
		private Game_BgProc Bg;
		/// <summary>
		/// One player in worlds 0, 5 and 6, two in every other world. iCamera indexes into it to
		/// pick the player that takes movement keys.
		/// </summary>
		private Game_PlayerProc[] Player = null;
		/// <summary>
		/// Replaced by a new Game_StageProc on every Reset_Game, so switch, rope and enemy changes
		/// from a failed attempt are dropped on restart.
		/// </summary>
		private Game_StageProc Stage;
		/// <summary>
		/// Also replaced in Reset_Game. Only normal mode loads an event into it (Load_Event), and
		/// while it reports an event, Meas_Main runs the event instead of the game.
		/// </summary>
		private Game_EveProc Event;
		private Game_ReadyProc Ready;
		private Game_MenuProc Menu;
		/// <summary>
		/// Elapsed time. It is advanced by Meas_Game, stored as the result score, and used as the
		/// index into the replay key buffer.
		/// </summary>
		private Game_TimerProc Timer_Now;
		/// <summary>
		/// Remaining time in limited worlds, recomputed each frame as iLimitTime minus Timer_Now.
		/// It shares Timer_Now's screen position because only one of the two is drawn.
		/// </summary>
		private Game_TimerProc Timer_Sub;
		/// <summary>
		/// Best-time display, drawn below the main timer in the non-normal modes. Update_Record
		/// fills it.
		/// </summary>
		private Game_TimerProc Timer_Rec;
		/// <summary>
		/// Created in Init_Font and disposed in Dist_Font, then reused by every View call instead
		/// of being allocated per frame.
		/// </summary>
		private Font fnt20;
		private Font fnt20B;

		/// <summary>
		/// Current STG_* stage state. Meas dispatches on it.
		/// </summary>
		private int iState;
		/// <summary>
		/// Index into Player of the player that gets direction keys and that the camera follows. It
		/// is only ever 0 or 1.
		/// </summary>
		private int iCamera;
		/// <summary>
		/// False with one player, so C cannot switch the view.
		/// </summary>
		private bool bCan_Camera = false;
		/// <summary>
		/// Counts down from 10 after each Reset_Game and is clamped at 0. View uses it to slide the
		/// switch counter in.
		/// </summary>
		private int iSubTimer;

		/// <summary>
		/// G_MODE_* play mode, taken from Const.Get_GameSub in Init. It selects the key source,
		/// events, HUD lines and exit paths.
		/// </summary>
		private int iMode;

		/// <summary>
		/// Time allowed for the world, in Timer_Now units. A value of 0 means there is no limit.
		/// </summary>
		private int iLimitTime = 0;
		/// <summary>
		/// Cleared on the first miss and never set again in the session, so it covers every stage
		/// of the run.
		/// </summary>
		private bool bNoMiss;
		/// <summary>
		/// One of SAVE_MEDAL_NONE, SAVE_MEDAL_GET (picked up this attempt) or SAVE_MEDAL_OK (kept
		/// by reaching a goal).
		/// </summary>
		private int iMedal;
		/// <summary>
		/// World-specific extra option. It is shown as the fourth HUD icon and saved as SAVE_OTHE1,
		/// and Update_Option recomputes it from the flags below.
		/// </summary>
		private bool bOpt1;
		/// <summary>
		/// Eight slots filled by AllCheck_Opt_Rainbow. The array is null until Init_Opt_Rainbow
		/// runs.
		/// </summary>
		private bool[] bOpt_Rainbow = null;
		private bool bOpt_Float;
		private bool bOpt_SwitchF;
		private bool bOpt_Enemy;
		private bool bOpt_ColorChange;
		private bool bOpt_Nyaaa;

		/// <summary>
		/// Key state that all game logic reads. In normal and time-attack modes it copies live keys
		/// and records them; in replay mode it plays stored keys back.
		/// </summary>
		private Game_KeyProc G_Key = null;
		private bool bReplaySave;
		/// <summary>
		/// Extra Meas_Game calls per frame during replay: -1 pauses, 0 is normal speed, 1 is double
		/// and 3 is quadruple.
		/// </summary>
		private int iReplaySpeed;

		/// <summary>
		/// True for the ASD control scheme, where A, S and D pick a colour directly. Replay mode
		/// overwrites it with the scheme stored in the replay.
		/// </summary>
		private bool bOperate;

		/// <summary>
		/// Meiryo at size 20, plain and bold, used for the area and switch counters and for the
		/// replay banner.
		/// </summary>
		private void Init_Font()
		{
			fnt20 = new Font("Meiryo", 20);
			fnt20B = new Font("Meiryo", 20, FontStyle.Bold);
		}

		/// <summary>
		/// Must follow Init_Font, since both fonts are disposed without a null check; Dist calls
		/// it.
		/// </summary>
		private void Dist_Font()
		{
			fnt20.Dispose();
			fnt20B.Dispose();
		}

		public void Set_State(int In_iVal)
		{
			iState = In_iVal;
		}

		public int Get_State()
		{
			return iState;
		}

		private void Set_Camera(int In_iVal)
		{
			iCamera = In_iVal;
		}

		private int Get_Camera()
		{
			return iCamera;
		}

		/// <summary>
		/// 1 - value flips between player 0 and player 1; for example 1 becomes 0.
		/// </summary>
		private void Change_Camera()
		{
			Set_Camera(1 - Get_Camera());
		}

		private void Set_Can_Camera(bool In_bVal)
		{
			bCan_Camera = In_bVal;
		}

		private bool Check_Can_Camera()
		{
			return bCan_Camera;
		}

		/// <summary>
		/// Called once per Meas_Game, so after Reset_Game the counter reaches 0 ten game frames
		/// into play.
		/// </summary>
		public void Update_SubTimer()
		{
			Set_SubTimer(Get_SubTimer() - 1);
		}

		/// <summary>
		/// Values below 0 are raised to 0 by a single recursive call (for example -1 becomes 0), so
		/// the counter never stays negative.
		/// </summary>
		private void Set_SubTimer(int In_iVal)
		{
			iSubTimer = In_iVal;
			int Low_iVal = 0;
			if (Get_SubTimer() < Low_iVal)
			{
				Set_SubTimer(Low_iVal);
			}
		}

		private int Get_SubTimer()
		{
			return iSubTimer;
		}

		public bool Zero_SubTimer()
		{
			return (Get_SubTimer() <= 0);
		}

		public void Init_SubTimer()
		{
			Set_SubTimer(10);
		}

		public void Set_Mode(int In_iVal)
		{
			iMode = In_iVal;
		}

		public int Get_Mode()
		{
			return iMode;
		}

		public int Get_LimitTime()
		{
			return iLimitTime;
		}

		/// <summary>
		/// True only for worlds given a limit by Init_LimitTime. It gates Timer_Sub, the warning
		/// beeps and the time-out miss.
		/// </summary>
		public bool Check_LimitTime()
		{
			return (Get_LimitTime() > 0);
		}

		/// <summary>
		/// World 3 gets 18000 and world 7 gets 36000. Every other world gets 0, which turns the
		/// limit off. This must run before Update_Record, which reads the limit.
		/// </summary>
		public void Init_LimitTime()
		{
			int iLimit = 0;
			switch (Const.Get_World())
			{
				case 3:
				{
					iLimit = 18000;
					break;
				}
				case 7:
				{
					iLimit = 36000;
					break;
				}
			}
			iLimitTime = iLimit;
		}

		public void Set_NoMiss(bool In_bVal)
		{
			bNoMiss = In_bVal;
		}

		public bool Check_NoMiss()
		{
			return bNoMiss;
		}

		/// <summary>
		/// Set once in Init and only cleared by Load_Miss, so restarting after a miss keeps the
		/// no-miss icon grey.
		/// </summary>
		public void Init_NoMiss()
		{
			Set_NoMiss(true);
		}

		public void Set_Medal(int In_iVal)
		{
			iMedal = In_iVal;
		}

		public int Get_Medal()
		{
			return iMedal;
		}

		/// <summary>
		/// Load_Pre also drops a GET medal back to NONE, so only a medal carried to a goal (OK)
		/// survives restarts.
		/// </summary>
		public void Init_Medal()
		{
			Set_Medal(DEF.SAVE_MEDAL_NONE);
		}

		public void Set_Opt1(bool In_bVal)
		{
			bOpt1 = In_bVal;
		}

		public bool Check_Opt1()
		{
			return bOpt1;
		}

		public void Init_Opt1()
		{
			Set_Opt1(false);
		}

		/// <summary>
		/// index must be 0 to 7, and the array must already be allocated by Init_Opt_Rainbow.
		/// </summary>
		public void Set_Opt_Rainbow(int index, bool In_bVal)
		{
			bOpt_Rainbow[index] = In_bVal;
		}

		public bool Check_Opt_Rainbow(int index)
		{
			return bOpt_Rainbow[index];
		}

		public int Len_Opt_Rainbow()
		{
			return bOpt_Rainbow.Length;
		}

		/// <summary>
		/// Allocates a fresh eight-slot array, so any earlier progress is discarded.
		/// </summary>
		public void Init_Opt_Rainbow()
		{
			bOpt_Rainbow = new bool[] { false, false, false, false, false, false, false, false };

			for (int i = 0; i < Len_Opt_Rainbow(); i++)
			{
				Set_Opt_Rainbow(i, false);
			}
		}

		/// <summary>
		/// Marks the slot for Player[0]'s current colour: colour value c fills slot c - 1, so
		/// colour 3 sets slot 2. It then returns true only when all eight slots are set. Colour
		/// values outside 1 to 8 mark nothing.
		/// </summary>
		public bool AllCheck_Opt_Rainbow()
		{
			bool bVal = true;

			for (int i = 0; i < Len_Opt_Rainbow(); i++)
			{
				if (Player[0].Get_Color() == i + 1)
				{
					Set_Opt_Rainbow(i, true);
				}
				if (!Check_Opt_Rainbow(i))
				{
					bVal = false;
				}
			}

			return bVal;
		}

		public void Set_Opt_Float(bool In_bVal)
		{
			bOpt_Float = In_bVal;
		}

		public bool Check_Opt_Float()
		{
			return bOpt_Float;
		}

		public void Init_Opt_Float()
		{
			Set_Opt_Float(false);
		}

		public void Set_Opt_SwitchF(bool In_bVal)
		{
			bOpt_SwitchF = In_bVal;
		}

		public bool Check_Opt_SwitchF()
		{
			return bOpt_SwitchF;
		}

		/// <summary>
		/// Starts true and is cleared in Meas_Judge_Switch_A when the TGMI character presses a
		/// switch. World 2's option follows it.
		/// </summary>
		public void Init_Opt_SwitchF()
		{
			Set_Opt_SwitchF(true);
		}

		public void Set_Opt_Enemy(bool In_bVal)
		{
			bOpt_Enemy = In_bVal;
		}

		public bool Check_Opt_Enemy()
		{
			return bOpt_Enemy;
		}

		/// <summary>
		/// Starts true, but Pre_Option sets it false in world 3. There, standing one cell below a
		/// MAP_ENEMY_3 sets it back (Check_HitEnemy).
		/// </summary>
		public void Init_Opt_Enemy()
		{
			Set_Opt_Enemy(true);
		}

		public void Set_Opt_ColorChange(bool In_bVal)
		{
			bOpt_ColorChange = In_bVal;
		}

		public bool Check_Opt_ColorChange()
		{
			return bOpt_ColorChange;
		}

		/// <summary>
		/// Set by any colour change, whether from a key or from a colour tile. Worlds 0 and 4 keep
		/// their option only while it stays false.
		/// </summary>
		public void Init_Opt_ColorChange()
		{
			Set_Opt_ColorChange(false);
		}

		public void Set_Opt_Nyaaa(bool In_bVal)
		{
			bOpt_Nyaaa = In_bVal;
		}

		public bool Check_Opt_Nyaaa()
		{
			return bOpt_Nyaaa;
		}

		/// <summary>
		/// Reset by Post_Option after each world 5 goal, so each stage is judged on its own.
		/// </summary>
		public void Init_Opt_Nyaaa()
		{
			Set_Opt_Nyaaa(false);
		}

		private void Set_ReplaySave(bool In_bVal)
		{
			bReplaySave = In_bVal;
		}

		private bool Check_ReplaySave()
		{
			return bReplaySave;
		}

		private void Init_ReplaySave()
		{
			Set_ReplaySave(false);
		}

		private void Set_ReplaySpeed(int In_iVal)
		{
			iReplaySpeed = In_iVal;
		}

		private int Get_ReplaySpeed()
		{
			return iReplaySpeed;
		}

		private void Add_ReplaySpeed(int In_iVal)
		{
			Set_ReplaySpeed(Get_ReplaySpeed() + In_iVal);
		}

		private void Init_ReplaySpeed()
		{
			Set_ReplaySpeed(0);
		}

		/// <summary>
		/// Works only once every world is cleared. It reads the live Key rather than G_Key, so the
		/// viewer controls playback while G_Key replays. Z, X and C set speeds 0, 1 and 3, and V
		/// toggles between -1 (paused) and 0.
		/// </summary>
		private void Update_ReplaySpeed()
		{
			if (Const.Check_AllClearWorld())
			{
				if (Key.Check(DEF.KEY_Z) == 1)
				{
					Set_ReplaySpeed(0);
				}
				else if (Key.Check(DEF.KEY_X) == 1)
				{
					Set_ReplaySpeed(1);
				}
				else if (Key.Check(DEF.KEY_C) == 1)
				{
					Set_ReplaySpeed(3);
				}
				else if (Key.Check(DEF.KEY_V) == 1)
				{
					if (Get_ReplaySpeed() < 0)
					{
						Set_ReplaySpeed(0);
					}
					else
					{
						SE.Play(DEF.SE_ANS3);
						Set_ReplaySpeed(-1);
					}
				}
			}
		}

		public void Set_Operate(bool In_bVal)
		{
			bOperate = In_bVal;
		}

		public bool Check_Operate()
		{
			return bOperate;
		}

		/// <summary>
		/// Reads the configured scheme. Init may replace it afterwards with the scheme stored in a
		/// replay.
		/// </summary>
		public void Init_Operate()
		{
			Set_Operate(Const.Get_Operate() == DEF.T_OPERATE_ASD);
		}

		/// <summary>
		/// Order matters here. The replay must be loaded before Load_Pre so that Reset_Game builds
		/// the stage with the replay's control scheme. Init_LimitTime must precede Update_Record.
		/// Bg, Menu, the players, the timers and all flags must exist before Load_Pre calls
		/// Reset_Game.
		/// </summary>
		public override void Init()
		{
			Init_Operate();

			//プレイヤー生成
			switch (Const.Get_World())
			{
				// Worlds 0 and 6 use only LEON and world 5 uses only TGMI. World 6 also allows a
				// second jump.
				case 0:
				{
					Player = new Game_PlayerProc[1];
					Player[0] = new Game_PlayerProc(DEF.P_LEON);
					break;
				}
				case 5:
				{
					Player = new Game_PlayerProc[1];
					Player[0] = new Game_PlayerProc(DEF.P_TGMI);
					break;
				}
				case 6:
				{
					Player = new Game_PlayerProc[1];
					Player[0] = new Game_PlayerProc(DEF.P_LEON);
					Player[0].Set_JumpMaxCount(2);
					break;
				}
				// Two players: TGMI at index 0 and LEON at index 1. Reset_Game makes index 1 the
				// starting camera.
				default:
				{
					Player = new Game_PlayerProc[2];
					Player[0] = new Game_PlayerProc(DEF.P_TGMI);
					Player[1] = new Game_PlayerProc(DEF.P_LEON);
					break;
				}
			}

			Init_ReplaySpeed();

			//フォント
			Init_Font();

			//プレイモード決定
			Set_Mode(Const.Get_GameSub());

			//ステージセレクトに送る
			Const.Set_Stage(0);

			//背景
			Bg = new Game_BgProc();

			//スタートタイマー
			Ready = new Game_ReadyProc();

			//一時停止メニュー
			Menu = new Game_MenuProc();

			//リプレイ
			G_Key = new Game_KeyProc(Check_Operate());
			// The replay carries its own control scheme, which replaces the configured one.
			if (Get_Mode() == DEF.G_MODE_REPLAY)
			{
				Set_Operate(G_Key.Load_Replay());
			}

			//踏破時間
			Init_LimitTime();

			//以上極まる
			Init_NoMiss();

			//メダル
			Init_Medal();
			Init_Opt1();
			Init_Opt_Rainbow();
			Init_Opt_Float();
			Init_Opt_SwitchF();
			Init_Opt_Enemy();
			Init_Opt_ColorChange();
			Init_Opt_Nyaaa();

			Init_ReplaySave();

			//現在タイム
			Timer_Now = new Game_TimerProc();
			Timer_Now.Set_Pos(440, 10);

			//仕掛けの残り時間
			Timer_Sub = new Game_TimerProc();
			Timer_Sub.Set_Pos(440, 10);
			// Limit mode only changes how Timer_Sub is drawn. Meas_Game sets its value directly
			// every frame rather than calling its Meas.
			Timer_Sub.Set_Limit(true);

			//記録
			Timer_Rec = new Game_TimerProc();
			Timer_Rec.Set_Pos(440, 40);
			Timer_Rec.Set_Record(true);
			// Needs Timer_Rec and iLimitTime, both set above.
			Update_Record();

			//各ステージ読み込み
			Load_Pre();
			// Called once here and not per stage. It starts the music and, in normal mode only,
			// the 100-tick opening subtitle and the first event.
			Load_Op();

			//オプション計算
			Pre_Option();
		}

		/// <summary>
		/// Shows the stored best time, or in a limited world the time that was left: a best of
		/// 12000 under a limit of 18000 shows 6000.
		/// </summary>
		private void Update_Record()
		{
			Timer_Rec.Set_Timer(Const.Get_NowScore());

			if (Check_LimitTime())
			{
				Timer_Rec.Set_Timer(Get_LimitTime() - Timer_Rec.Get_Timer());
			}
		}

		/// <summary>
		/// Reset_Game resets the players, so LEON's colour is saved before Load_Pre and restored
		/// after it. The event loads last so it sees the new stage index.
		/// </summary>
		private void Next_Stage()
		{
			//色情報保持
			int Old_Color = 0;
			// Stays -1 when no player is LEON, which skips the restore below.
			int iHaving = -1;
			for (int i = 0; i < Player.Length; i++)
			{
				if (Player[i].Check_CharaState(DEF.P_LEON))
				{
					iHaving = i;
					Old_Color = Player[iHaving].Get_Color();
				}
			}

			// Advances the stage index that Load_Pre, Bg.Load and Load_Event read.
			Const.Next_Stage();

			Load_Pre();

			//色情報復旧
			if (iHaving >= 0)
			{
				Player[iHaving].Update_C_Bit(Old_Color);
				Player[iHaving].Update_Color();
			}

			Load_Event();
		}

		private void Load_Event()
		{
			switch (Get_Mode())
			{
				case DEF.G_MODE_NORMAL:
				{
					// Event ids are 100 plus the stage index, so stage 2 loads event 102. The
					// other modes load no events.
					Event.Load(100 + Const.Now_Stage());
					break;
				}
			}
		}

		/// <summary>
		/// Requests the GAMESTART state again, unlike Load_Pre, which only rebuilds the current
		/// stage in place.
		/// </summary>
		private void Load_Retry()
		{
			Const.Set_GameState(DEF.GAME_GAMESTART);
		}

		/// <summary>
		/// Time attack returns to its own stage list (T_STG_T); every other mode returns to
		/// T_STAGE.
		/// </summary>
		private void Load_StageSelect()
		{
			Const.Set_GameState(DEF.GAME_TITLE);
			switch (Get_Mode())
			{
				case DEF.G_MODE_TIMEAT:
				{
					Const.Set_GameSub(DEF.T_STG_T);
					break;
				}
				default:
				{
					Const.Set_GameSub(DEF.T_STAGE);
					break;
				}
			}
		}

		private void Load_Title()
		{
			Const.Set_GameState(DEF.GAME_TITLE);
			Const.Set_GameSub(DEF.T_TITLE);
		}

		/// <summary>
		/// World values outside 0 to 7 start no track.
		/// </summary>
		private void Play_BGM()
		{
			switch (Const.Get_World())
			{
				case 0:
				{
					BGM.Play(DEF.BGM_STG6);
					break;
				}
				case 1:
				{
					BGM.Play(DEF.BGM_STG1);
					break;
				}
				case 2:
				{
					BGM.Play(DEF.BGM_STG2);
					break;
				}
				case 3:
				{
					BGM.Play(DEF.BGM_STG3);
					break;
				}
				case 4:
				{
					BGM.Play(DEF.BGM_STG4);
					break;
				}
				case 5:
				{
					BGM.Play(DEF.BGM_STG5);
					break;
				}
				case 6:
				{
					BGM.Play(DEF.BGM_TIME);
					break;
				}
				case 7:
				{
					BGM.Play(DEF.BGM_STG7);
					break;
				}
			}
		}

		/// <summary>
		/// Called on every Meas_Game and after Pre_Option and Post_Option, so the fourth icon
		/// tracks the run live. Worlds 0 and 4 hold while no colour change happened, world 1 while
		/// nothing floated, world 2 while TGMI pressed no switch, world 3 once the enemy spot was
		/// visited, and world 7 while Timer_Sub is at most 1830. Worlds 5 and 6 are not listed, so
		/// Opt1 keeps whatever Pre_Option or Post_Option set.
		/// </summary>
		private void Update_Option()
		{
			bool next = Check_Opt1();
			switch (Const.Get_World())
			{
				case 0:
				{
					next = !Check_Opt_ColorChange();
					break;
				}
				case 1:
				{
					next = !Check_Opt_Float();
					break;
				}
				case 2:
				{
					next = Check_Opt_SwitchF();
					break;
				}
				case 3:
				{
					next = Check_Opt_Enemy();
					break;
				}
				case 4:
				{
					next = !Check_Opt_ColorChange();
					break;
				}
				case 7:
				{
					next = (Timer_Sub.Get_Timer() <= 1830);
					break;
				}
			}
			Set_Opt1(next);
		}

		/// <summary>
		/// Applied once per session from Init: world 3 starts with the enemy flag off and world 5
		/// starts with the option on.
		/// </summary>
		private void Pre_Option()
		{
			switch (Const.Get_World())
			{
				case 3:
				{
					Set_Opt_Enemy(false);
					break;
				}
				case 5:
				{
					Set_Opt1(true);
					break;
				}
			}

			Update_Option();
		}

		/// <summary>
		/// Runs at every goal, before the last-stage check, so world 5's per-stage check and world
		/// 6's stage-4 condition also apply to intermediate stages.
		/// </summary>
		private void Post_Option()
		{
			switch (Const.Get_World())
			{
				case 5:
				{
					// World 5 keeps its option only if Set_Opt_Nyaaa was set during the stage (its
					// mission: the cat action in every area). The flag is then reset for the next
					// stage.
					if (!Check_Opt_Nyaaa())
					{
						Set_Opt1(false);
					}
					Init_Opt_Nyaaa();
					break;
				}
				case 6:
				{
					// Only stage index 4 counts in world 6, and only when Timer_Now reads 600 or
					// less at that goal.
					if ((Const.Get_Stage() == 4) && (Timer_Now.Get_Timer() <= 600))
					{
						SE.Play(DEF.SE_ANS3);
						Set_Opt1(true);
					}
					break;
				}
			}

			Update_Option();
		}

		/// <summary>
		/// Builds a new Stage and Event, so the map returns to its start state. Players are placed
		/// at the stage start, each later player 20 pixels further right (player 1 at +20).
		/// </summary>
		private void Reset_Game()
		{
			Init_SubTimer();

			Camera.Reset();

			Menu.Init_Pause();

			Stage = new Game_StageProc(Check_Operate());
			Event = new Game_EveProc();

			//プレイヤー情報
			for (int i = 0; i < Player.Length; i++)
			{
				Player[i].Reset();
				Player[i].Set_Map(Stage.Get_Player_X(), Stage.Get_Player_Y());
				Player[i].Add_PX(i * 20);
				if (Player[i].Check_CharaState(DEF.P_LEON))
				{
					Player[i].Update_Color();
				}
			}
			// With one player the camera stays on index 0. With two it starts on index 1 and C may
			// switch it.
			if (Player.Length == 1)
			{
				Set_Can_Camera(false);
				Set_Camera(0);
			}
			else
			{
				Set_Can_Camera(true);
				Set_Camera(1);
			}

			//背景
			Bg.Reset();
			Bg.Load(Const.Now_Stage());

			//初期カメラ位置
			Player[0].Set_Camera(Stage.Get_Max_X(), Stage.Get_Max_Y());
		}

		/// <summary>
		/// Camera calibration and Update_Timer are called every frame in every state, before the
		/// state step runs.
		/// </summary>
		public override void Meas()
		{
			Calib_Camera();
			Update_Timer();

			switch (Get_State())
			{
				case DEF.STG_PRE:
				{
					Meas_Pre();
					break;
				}
				case DEF.STG_MAIN:
				{
					Meas_Main();
					break;
				}
				case DEF.STG_POST:
				{
					Meas_Post();
					break;
				}
				case DEF.STG_MISS:
				{
					Meas_Miss();
					break;
				}
				case DEF.STG_GOAL:
				{
					Meas_Goal();
					break;
				}
				case DEF.STG_PAUSE:
				{
					Meas_Pause();
					break;
				}
			}
		}

		/// <summary>
		/// Follows the active player, passing the stage's maximum extents as the bounds.
		/// </summary>
		private void Calib_Camera()
		{
			Player[Get_Camera()].Calib_Camera(Stage.Get_Max_X(), Stage.Get_Max_Y());
		}

		/// <summary>
		/// Draw order: background and world light, stage layers, players, then enemies and lights
		/// over the players. The HUD is drawn only in the main state with no event running. After
		/// that come the fade, event, menu, ready banner and, in the opening, the subtitle.
		/// </summary>
		public override void View(Graphics g)
		{
			Bg.View(g);

			// Worlds 3 and 6 get a full light overlay; world 7 gets a partial one at alpha 96.
			switch (Const.Get_World())
			{
				case 3:
				case 6:
				{
					Bg.View_Light(g, 255);
					break;
				}
				case 7:
				{
					Bg.View_Light(g, 96);
					break;
				}
			}

			Stage.View_Red(g);
			Stage.View(g);
			Stage.View_Rope(g);

			for (int i = 0; i < Player.Length; i++)
			{
				Player[i].View_Player(g);
			}

			Stage.View_Enemy(g);
			Stage.View_Light(g);

			// (world + 1) % 4 == 0 selects worlds 3 and 7.
			if (((Const.Get_World() + 1) % 4) == 0)
			{
				Bg.View_Siren(g);
			}

			if ((Get_State() == DEF.STG_MAIN) && (!Event.Check_Event()))
			{
				Player[Get_Camera()].View_Cur(g);
				View_Map(g);

				string sVal = "";
				switch (Get_Mode())
				{
					case DEF.G_MODE_REPLAY:
					{
						// The speed keys are listed only when every world is cleared, matching the
						// check in Update_ReplaySpeed.
						sVal = "　ESC:リプレイを終了";
						if (Const.Check_AllClearWorld())
						{
							sVal += "　Z:再生速度リセット　X:2倍速　C:4倍速　";
							if (Get_ReplaySpeed() < 0)
							{
								sVal += "V:再開";
							}
							else
							{
								sVal += "V:一時停止";
							}
						}
						break;
					}
					default:
					{
						// A leading star shows the recording flag is still on, meaning no miss,
						// pause or buffer end has stopped it this run.
						if (G_Key.Check_Replay())
						{
							sVal = "☆ESC:メニューを開く";
						}
						else
						{
							sVal = "　ESC:メニューを開く";
						}
						break;
					}
				}
				using (Font fnt8 = new Font("Meiryo", 8)) g.DrawString(sVal, fnt8, Brushes.White, 0, 0);

				// In the view-scroll state (OBJ_EYE) the counters are replaced by the edge arrows.
				if (Player[Get_Camera()].Get_State() != DEF.OBJ_EYE)
				{
					for (int i = 0; i < Player.Length; i++)
					{
						if (Player[i].Check_CharaState(DEF.P_LEON) && (i == Get_Camera()))
						{
							Player[i].View_Color(g);
						}
					}

					// Stage and last index are shown 1-based with two digits, so index 2 of max 9
					// shows 03/10. Each text is drawn twice, one pixel apart.
					string lText = "エリア:" + (Const.Get_Stage() + 1).ToString("00") + "/" + (Const.Max_Stage() + 1).ToString("00");
					g.DrawString(lText, fnt20, Brushes.Red, 1 + 10, 1 + 10); 
					g.DrawString(lText, fnt20, Brushes.Red, 10, 10);

					if (Stage.Get_MaxSwitch() > 0)
					{
						lText = "ボタン:" + Stage.Get_NowSwitch().ToString("00") + "/" + Stage.Get_MaxSwitch().ToString("00");
						// Slides the counter in from the left as the sub timer falls: 10 gives 10
						// - 1000 = -990, 3 gives -80, and 0 gives 10.
						int mVal = 10 - Get_SubTimer() * Get_SubTimer() * 10;
						g.DrawString(lText, fnt20, Brushes.Red, 1 + mVal, 1 + 40);
						g.DrawString(lText, fnt20, Brushes.Red, mVal, 40);
					}
				}
				else
				{
					View_Eye(g);
				}

				View_Timer_Option(g);
				// The banner blinks: it shows while Timer_Now % 30 is below 15, which is half of
				// every 30 ticks. The speed line prints speed + 1, so only speeds 1 and 3 (2x and
				// 4x) appear.
				if (Get_Mode() == DEF.G_MODE_REPLAY && (Timer_Now.Get_Timer() % 30 < 15))
				{
					g.DrawString("リプレイ再生中", fnt20B, Brushes.Red, 320, 30, Const.Get_Center());

					int val = Get_ReplaySpeed() + 1;
					if (val >= 2)
					{
						g.DrawString(val + "倍速", fnt20B, Brushes.Red, 320, 55, Const.Get_Center());
					}
				}
			}

			Bg.View_Fade(g);

			if ((Get_State() != DEF.STG_PRE) && (Get_State() != DEF.STG_POST) && (!Event.Check_Event()))
			{
				View_Timer_Option(g);
			}

			Event.View(g);
			Menu.View(g);
			Ready.View(g);

			// The subtitle shows only in the pre state while the timer is above 0. Only Load_Op's
			// 100 sets that, in normal mode, so later stages start at 0 and show none.
			if ((Get_Timer() > 0) && (Get_State() == DEF.STG_PRE))
			{
				View_SubTitle(g);
			}
		}

		/// <summary>
		/// Draws four khaki arrowheads, 8 pixels deep, around (320,240). Their tips sit at
		/// (10,240), (630,240), (320,470) and (320,10), each pointing outward.
		/// </summary>
		private void View_Eye(Graphics g)
		{
			int sX = 320;
			int sY = 240;
			int hX = sX - 10;
			int hY = sY - 10;
			int mX = 8;
			int mY = 8;

			Point[][] pts = new Point[][]
			{
				new Point[]
				{
					new Point(sX - hX, sY),
					new Point(sX - hX + mX, sY + mY),
					new Point(sX - hX + mX, sY - mY)
				},
				new Point[]
				{
					new Point(sX + hX, sY),
					new Point(sX + hX - mX, sY + mY),
					new Point(sX + hX - mX, sY - mY)
				},
				new Point[]
				{
					new Point(sX, sY + hY),
					new Point(sX - mX, sY + hY - mY),
					new Point(sX + mX, sY + hY - mY)
				},
				new Point[]
				{
					new Point(sX, sY - hY),
					new Point(sX - mX, sY - hY + mY),
					new Point(sX + mX, sY - hY + mY)
				}
			};

			foreach (Point[] pt in pts)
			{
				g.FillPolygon(Brushes.Khaki, pt);
				g.DrawPolygon(Pens.Orange, pt);
			}
		}

		/// <summary>
		/// Draws a 120x90 minimap at (500,380) on a 1/16 scale. A point maps to the map centre plus
		/// its distance from (camera X + 288, camera Y + 208) divided by 16, so an object 320
		/// pixels right of that point lands 20 pixels right of centre. Dots outside the frame are
		/// skipped, and integer division truncates toward zero.
		/// </summary>
		private void View_Map(Graphics g)
		{
			int sX = 500;
			int sY = 380;
			int wth = 120;
			int hih = 90;

			//中
			int cX = sX + wth / 2;
			int cY = sY + hih / 2;

			int eX = sX + wth;
			int eY = sY + hih;

			int kX = Camera.Get_X() + 288;
			int kY = Camera.Get_Y() + 208;

			int gw = 6;
			int pn = 16;

			using (Brush bgBrush = new SolidBrush(Color.FromArgb(64, Color.Black))) g.FillRectangle(bgBrush, sX, sY, wth, hih);

			// Unpressed switches pulse: alpha rises from 0 at timer % 20 = 0 to 255 at 19.
			int alp = (Get_Timer() % 20) * 255 / 19;
			Brush shBrush = new SolidBrush(Color.FromArgb(alp, Color.Aqua));
			for (int i = 0; i < Stage.Len_Switch(); i++)
			{
				if (Stage.Get_Switch(i) == DEF.MAP_SWITCH_A)
				{
					int tX = cX + (Stage.Get_S_X(i) - kX) / pn;
					int tY = cY + (Stage.Get_S_Y(i) - kY) / pn;

					if ((sX < tX) && (tX < eX) && (sY < tY) && (tY < eY))
					{
						g.FillEllipse(shBrush, tX, tY, gw, gw);
					}
				}
			}
			shBrush.Dispose();

			// A medal X of 0 or less means there is no medal to show.
			if (Stage.Get_Medal_V_X() > 0)
			{
				int tX = cX + (Stage.Get_Medal_V_X() - kX) / pn;
				int tY = cY + (Stage.Get_Medal_V_Y() - kY) / pn;
				if ((sX < tX) && (tX < eX) && (sY < tY) && (tY < eY))
				{
					g.FillEllipse(Brushes.Yellow, tX, tY, gw, gw);
				}
			}

			int goX = cX + (Stage.Get_Goal_V_X() - kX) / pn;
			int goY = cY + (Stage.Get_Goal_V_Y() - kY) / pn;
			if ((sX < goX) && (goX < eX) && (sY < goY) && (goY < eY))
			{
				g.FillEllipse(Brushes.Green, goX, goY, gw, gw);
			}

			// LEON is drawn blue and the other character red.
			for (int i = 0; i < Player.Length; i++)
			{
				int tX = cX + (Player[i].Get_PX() - kX) / pn;
				int tY = cY + (Player[i].Get_PY() - kY) / pn;
				if ((sX < tX) && (tX < eX) && (sY < tY) && (tY < eY))
				{
					if (Player[i].Check_CharaState(DEF.P_LEON))
					{
						g.FillEllipse(Brushes.Blue, tX, tY, gw, gw);
					}
					else
					{
						g.FillEllipse(Brushes.Red, tX, tY, gw, gw);
					}
				}
			}

			g.DrawRectangle(Pens.White, sX, sY, wth, hih);
		}

		/// <summary>
		/// Draws the stage number and title three times over each other while the timer is below
		/// 90. Alpha grows by 25.5 per tick but is capped at 255, 127 and 85 for layers 0, 1 and 2.
		/// Size is 36 + (timer + 2i - 85) * 30, floored at 36, so at timer 88 layer 0 is 126 and
		/// layer 2 is 246. The number uses three quarters of that size.
		/// </summary>
		private void View_SubTitle(Graphics g)
		{
			for (int i = 0; i < 3; i++)
			{
				if (Get_Timer() < 90)
				{
					int alp = (Get_Timer() * 255) / 10;
					int tVal = 255 / (i + 1);
					if (alp > tVal)
					{
						alp = tVal;
					}
					Brush displayBrush = new SolidBrush(Color.FromArgb(alp, Color.White));

					int sVal = 36 + (Get_Timer() + i * 2 - 85) * 30;
					if (sVal < 36)
					{
						sVal = 36;
					}

					int tX = 320;
					int tY = 240;

					using (Font fnt = new Font("Meiryo", (sVal * 3) / 4)) g.DrawString(Const.Now_SubNumber(), fnt, displayBrush, tX, tY - 50, Const.Get_Center());
					using (Font fnt = new Font("Meiryo", sVal)) g.DrawString(Const.Now_SubTitle(), fnt, displayBrush, tX, tY + 10, Const.Get_Center());

					displayBrush.Dispose();
				}
			}
		}

		/// <summary>
		/// The main timer is Timer_Sub in limited worlds and Timer_Now otherwise. Non-normal modes
		/// add the record line and push the icons down 30 pixels. Four icons run from x = 500, 32
		/// apart: speed (aqua), no miss (green), medal held as GET or OK (yellow), world option
		/// (red). Each is grey when not earned.
		/// </summary>
		private void View_Timer_Option(Graphics g)
		{
			int sX = 500;
			int sY = 45;
			int wth = 16;
			int dW = 32;

			if (Check_LimitTime())
			{
				Timer_Sub.View_Timer(g);
			}
			else
			{
				Timer_Now.View_Timer(g);
			}

			if (Get_Mode() != DEF.G_MODE_NORMAL)
			{
				Timer_Rec.View_Timer(g);
				sY += 30;
			}

			if (Const.Check_NowSpeedStar(Timer_Now.Get_Timer()))
			{
				g.FillEllipse(Brushes.Aqua, sX, sY, wth, wth);
			}
			else
			{
				g.FillEllipse(Brushes.Gray, sX, sY, wth, wth);
			}
			g.DrawEllipse(Pens.Orange, sX, sY, wth, wth);
			sX += dW;

			if (Check_NoMiss())
			{
				g.FillEllipse(Brushes.Green, sX, sY, wth, wth);
			}
			else
			{
				g.FillEllipse(Brushes.Gray, sX, sY, wth, wth);
			}
			g.DrawEllipse(Pens.Orange, sX, sY, wth, wth);
			sX += dW;

			if (Get_Medal() != DEF.SAVE_MEDAL_NONE)
			{
				g.FillEllipse(Brushes.Yellow, sX, sY, wth, wth);
			}
			else
			{
				g.FillEllipse(Brushes.Gray, sX, sY, wth, wth);
			}
			g.DrawEllipse(Pens.Orange, sX, sY, wth, wth);
			sX += dW;

			if (Check_Opt1())
			{
				g.FillEllipse(Brushes.Red, sX, sY, wth, wth);
			}
			else
			{
				g.FillEllipse(Brushes.Gray, sX, sY, wth, wth);
			}
			g.DrawEllipse(Pens.Orange, sX, sY, wth, wth);
		}

		/// <summary>
		/// Releases the stage objects, players and fonts. Stage and Event come from Reset_Game, so
		/// Init must have run.
		/// </summary>
		public override void Dist()
		{
			Bg.Dist();
			Stage.Dist();
			Event.Dist();
			Ready.Dist();
			Menu.Dist();
			for (int i = 0; i < Player.Length; i++)
			{
				Player[i].Dist_Player();
			}
			Dist_Font();
		}

		/// <summary>
		/// Drops an unbanked medal, zeroes the timer, makes the background opaque, enters the pre
		/// state and rebuilds the stage. On the last stage it then calls Update_LastGoal on the new
		/// Stage, which must already exist.
		/// </summary>
		private void Load_Pre()
		{
			if (Get_Medal() == DEF.SAVE_MEDAL_GET)
			{
				Set_Medal(DEF.SAVE_MEDAL_NONE);
			}

			Set_Timer(0);
			Bg.Set_Alpha(255);
			Set_State(DEF.STG_PRE);
			Reset_Game();

			if (Const.Check_Max_Stage())
			{
				Stage.Update_LastGoal();
			}
		}

		/// <summary>
		/// Only normal mode sets the 100-tick opening timer and loads the first event.
		/// </summary>
		private void Load_Op()
		{
			Play_BGM();

			switch (Get_Mode())
			{
				case DEF.G_MODE_NORMAL:
				{
					Set_Timer(100);
					Load_Event();
					break;
				}
			}
		}

		/// <summary>
		/// Waits until the timer is 10 or less, which is immediate when it is 0. It then lowers the
		/// background alpha by 25 per frame and enters the main state at Min_Alpha.
		/// </summary>
		private void Meas_Pre()
		{
			if (Get_Timer() <= 10)
			{
				Bg.Add_Alpha(-25);
				if (Bg.Get_Alpha() <= Bg.Min_Alpha())
				{
					Load_Main();
				}
			}
		}

		private void Load_Main()
		{
			Set_State(DEF.STG_MAIN);
			Set_Timer(0);
		}

		/// <summary>
		/// The 120 reload keeps the timer cycling, which the minimap pulse reads. While an event
		/// runs, the game itself does not advance.
		/// </summary>
		private void Meas_Main()
		{
			if (Get_Timer() <= 0)
			{
				Set_Timer(120);
			}

			if (Event.Check_Event())
			{
				Event.Meas();
			}
			else
			{
				// Game steps per frame: 1 normally, and 1 + speed in replay, so -1 gives 0
				// (paused), 1 gives 2 and 3 gives 4. The state check stops further steps once a
				// miss, goal or exit has left the main state mid-loop.
				int l = 1;
				if (Get_Mode() == DEF.G_MODE_REPLAY)
				{
					Update_ReplaySpeed();
					l += Get_ReplaySpeed();
				}

				for (int i = 0; i < l; i++)
				{
					if (Get_State() == DEF.STG_MAIN)
					{
						Meas_Game();
					}
				}
			}
		}

		/// <summary>
		/// Time attack records keys the same way as normal play.
		/// </summary>
		private void Update_Key()
		{
			switch (Get_Mode())
			{
				case DEF.G_MODE_NORMAL:
				case DEF.G_MODE_TIMEAT:
				{
					Update_Key_Normal();
					break;
				}
				case DEF.G_MODE_REPLAY:
				{
					Update_Key_Replay();
					break;
				}
			}
		}

		/// <summary>
		/// Copies every live key into G_Key and, while the recording flag is on, stores it at index
		/// Timer_Now. Recording stops for good once Timer_Now reaches the buffer length.
		/// </summary>
		private void Update_Key_Normal()
		{
			int now = Timer_Now.Get_Timer();
			if (G_Key.Len_Replay() <= now)
			{
				G_Key.Set_RepFlag(false);
			}

			for (int K_COUNT = 0; K_COUNT < DEF.KEY_MAX; K_COUNT++)
			{
				G_Key.Set(K_COUNT, Key.Check(K_COUNT));
				if (G_Key.Check_Replay())
				{
					G_Key.Set_Replay(now, K_COUNT, Key.Check(K_COUNT));
				}
			}
		}

		/// <summary>
		/// Plays back the stored keys at index Timer_Now. When the buffer runs out the flag goes
		/// off, G_Key keeps the previous frame's values, and Meas_Game ends the replay in that same
		/// frame.
		/// </summary>
		private void Update_Key_Replay()
		{
			int now = Timer_Now.Get_Timer();
			if (G_Key.Len_Replay() <= now)
			{
				G_Key.Set_RepFlag(false);
			}

			if (G_Key.Check_Replay())
			{
				for (int K_COUNT = 0; K_COUNT < DEF.KEY_MAX; K_COUNT++)
				{
					G_Key.Set(K_COUNT, G_Key.Get_Replay(now, K_COUNT));
				}
			}
		}

		/// <summary>
		/// One game step. Keys are read first so everything below sees this frame's input. Miss is
		/// tested before goal, so a player who hits a hazard on the goal frame fails.
		/// </summary>
		public void Meas_Game()
		{
			Update_Key();

			Update_SubTimer();

			//リプレイ
			if ((Get_Mode() == DEF.G_MODE_REPLAY) && (!G_Key.Check_Replay()))
			{
				Const.Set_GameState(DEF.GAME_TITLE);
				Const.Set_GameSub(DEF.T_REPLAY);
				Set_State(DEF.STG_POST);
				return;
			}

			//オプション
			Update_Option();

			//タイム
			Timer_Now.Meas();

			//仕掛けの残り時間
			if (Check_LimitTime())
			{
				// Remaining time is limit minus elapsed. In the last 300 a beep sounds every 30
				// (300, 270, down to 0). From 1830 down to 301 there is one beep every 300: at
				// 1830, 1530, 1230, 930, 630 and 330.
				Timer_Sub.Set_Timer(Get_LimitTime() - Timer_Now.Get_Timer());
				if (Timer_Sub.Get_Timer() <= 300)
				{
					if (Timer_Sub.Get_Timer() % 30 == 0)
					{
						SE.Play(DEF.SE_BTN1);
					}
				}
				else if (Timer_Sub.Get_Timer() <= 1830)
				{
					if (Timer_Sub.Get_Timer() % 300 == 30)
					{
						SE.Play(DEF.SE_BTN1);
					}
				}
			}

			//スタートタイマー
			Ready.Meas();

			//背景
			Bg.Meas();

			//ステージ
			Stage.Meas();

			//視点切り替え確定
			if (Check_Can_Camera() && (Player[Get_Camera()].Get_State() != DEF.OBJ_C_IDLE) && (Player[Get_Camera()].Get_State() != DEF.OBJ_EYE) && (G_Key.Check(DEF.KEY_C) == 1))
			{
				// Reached only with two players, a fresh C press and the active player outside the
				// colour-tile and view-scroll states. In the NYAA state the click is skipped but
				// the view still switches.
				if (Player[Get_Camera()].Get_State() != DEF.OBJ_NYAA)
				{
					SE.Play(DEF.SE_BTN1);
				}
				Change_Camera();
			}

			//色
			for (int i = 0; i < Player.Length; i++)
			{
				// Only the active LEON player gets colour keys. Each player then moves and is
				// judged in index order, so player 1 sees switches pressed by player 0 in the same
				// frame.
				if ((Get_Camera() == i) && Player[i].Check_CharaState(DEF.P_LEON))
				{
					//色の切り替え
					Meas_Change_Color(i);
				}

				//プレイヤー移動
				Player[i].Meas();
				Meas_Move(i);
				Meas_Judge(i);
			}
			// Hold switches are judged once after all players have moved, because they stay
			// pressed while any player stands on one.
			Meas_Judge_Switch_D();
			for (int i = 0; i < Player.Length; i++)
			{
				//アニメを初期状態に戻す
				Player[i].Update_Anime();
			}

			if (Check_Miss())
			{
				Load_Miss();
			}
			else if (Check_Goal())
			{
				// A picked-up medal is banked only on reaching a goal.
				if (Get_Medal() == DEF.SAVE_MEDAL_GET)
				{
					Set_Medal(DEF.SAVE_MEDAL_OK);
				}
				Post_Option();

				// The last stage ends the session with results; earlier stages fade out and move
				// on.
				if (Const.Check_Max_Stage())
				{
					Load_Goal();
				}
				else
				{
					Load_Post();
				}
			}
			else if (G_Key.Check(DEF.KEY_R) == 1)
			{
				// R is tested for 1 before 20, so the first press restarts the stage. The
				// retry path is taken only when the value reaches 20.
				Load_Pre();
			}
			else if (G_Key.Check(DEF.KEY_R) == 20)
			{
				Load_Retry();
			}
			else if (Key.Check(DEF.KEY_ESC) == 1)
			{
				Load_Pause();
			}
		}

		/// <summary>
		/// The goal needs every switch cleared and every player grounded on a goal tile, so with
		/// two players both must be there.
		/// </summary>
		private bool Check_Goal()
		{
			bool bVal = true;

			if (!Stage.Check_Zero_NowSwitch())
			{
				bVal = false;
				return bVal;
			}

			for (int i = 0; i < Player.Length; i++)
			{
				int iState = Get_CurrentState(Player[i], 0, 0);
				if (iState != DEF.MAP_GOAL)
				{
					bVal = false;
					break;
				}

				if (!Player[i].Check_State_Graund())
				{
					bVal = false;
					break;
				}
			}

			return bVal;
		}

		/// <summary>
		/// Time-out is checked first. Otherwise players are tested in order, and the first hazard
		/// found moves the camera to that player and stops the search. Hazards are standing
		/// grounded on a C switch, entering a limit tile, touching a red line, and, unless hidden
		/// by a matching colour tile, an enemy's sight triangle or a light.
		/// </summary>
		private bool Check_Miss()
		{
			bool bVal = false;
			if (Check_LimitTime() && (Timer_Sub.Get_Timer() <= 0))
			{
				SE.Play(DEF.SE_DOWN);
				bVal = true;
			}
			else
			{
				for (int i = 0; i < Player.Length; i++)
				{
					if (Check_HitSwitch(i))
					{
						SE.Play(DEF.SE_SLEN);

						Set_Camera(i);

						bVal = true;
						break;
					}

					if (Get_CurrentState(Player[i], 0, 0) == DEF.MAP_LIMIT)
					{
						SE.Play(DEF.SE_DMG7);

						Set_Camera(i);

						bVal = true;
						break;
					}

					if (Check_HitRed(Player[i]))
					{
						SE.Play(DEF.SE_SLEN);

						Set_Camera(i);

						bVal = true;
						break;
					}

					if (!Player[i].Check_Secret())
					{
						if (Check_HitEnemy(Player[i]))
						{
							SE.Play(DEF.SE_SLEN);

							Set_Camera(i);

							bVal = true;
							break;
						}

						if (Check_HitLight(Player[i]))
						{
							SE.Play(DEF.SE_SLEN);

							Set_Camera(i);

							bVal = true;
							break;
						}
					}
				}
			}
			return bVal;
		}

		/// <summary>
		/// Only a grounded player on a SWITCH_C tile counts; passing over it in the air does not.
		/// </summary>
		private bool Check_HitSwitch(int index)
		{
			bool bVal = false;

			if (!Player[index].Check_State_Graund())
			{
				return bVal;
			}

			if (Get_CurrentState(Player[index], 0, 0) != DEF.MAP_SWITCH_C)
			{
				return bVal;
			}

			bVal = true;
			return bVal;
		}

		/// <summary>
		/// Each enemy's sight is a triangle with its tip 32 pixels below the enemy position and its
		/// far edge Get_E_Hit pixels ahead, spanning 58 pixels above and below. The player is
		/// sampled at three heights (PY + 24, PY and PY - 24). The player is seen when any sample
		/// gives a cross product of 0 or less against all three edges.
		/// </summary>
		private bool Check_HitEnemy(Game_PlayerProc In_P)
		{
			bool bVal = false;
			int pX = In_P.Grid_X();
			int pY = In_P.Grid_Y();

			for (int i = 0; i < Stage.Len_Enemy(); i++)
			{
				//空き地ルール
				if (Stage.Get_Enemy(i) == DEF.MAP_ENEMY_3)
				{
					// Standing on the cell one row below a MAP_ENEMY_3 turns on world 3's enemy
					// flag, with a sound the first time. This runs before the sight test, so it
					// still counts if that enemy also sees the player.
					int sWX = Stage.Grid_E_X(i);
					int sWY = Stage.Grid_E_Y(i) + 1;
					if ((sWX == pX) && (sWY == pY))
					{
						if (!Check_Opt_Enemy())
						{
							SE.Play(DEF.SE_ANS3);
							Set_Opt_Enemy(true);
						}
					}
				}

				int hit = Stage.Get_E_Hit(i);
				int hitY = -58;

				// Facing left negates both offsets. Negating hitY swaps the two far corners, which
				// keeps the vertex order and so keeps the sign test valid. Facing right with hit
				// 100 at (0,0), the corners are (0,32), (100,-26) and (100,90); point (50,32)
				// gives -2900, -5800 and -2900, so it is inside.
				if (!Stage.Check_E_RightAlg(i))
				{
					hit *= -1;
					hitY *= -1;	
				}

				double[] ePX = new double[]
				{
					Stage.Get_E_X(i),
					Stage.Get_E_X(i) + hit,
					Stage.Get_E_X(i) + hit,
				};

				double[] ePY = new double[]
				{
					Stage.Get_E_Y(i) + 32,
					Stage.Get_E_Y(i) + 32 + hitY,
					Stage.Get_E_Y(i) + 32 - hitY,
				};

				bool bEva = false;
				bool bFlag;
				for (int enVal = 0; enVal < 3; enVal++)
				{
					bFlag = true;
					double iX = In_P.Get_PX();
					double iY = In_P.Get_PY() + 24 * (1 - enVal);
					for (int ptVal = 0; ptVal < ePX.Length; ptVal++)
					{
						int j;
						if (ptVal < (ePX.Length - 1))
						{
							j = ptVal + 1;
						}
						else
						{
							j = 0;
						}

						double dX1 = iX - ePX[ptVal];
						double dY1 = iY - ePY[ptVal];
						double dX2 = ePX[j] - ePX[ptVal];
						double dY2 = ePY[j] - ePY[ptVal];
						if (Vec_Cross(dX1, dY1, dX2, dY2) > 0)
						{
							bFlag = false;
							break;
						}
					}

					if (bFlag)
					{
						bEva = true;
						break;
					}
				}

				if (bEva)
				{
					bVal = true;
					break;
				}
			}

			return bVal;
		}

		/// <summary>
		/// A light is a circle of diameter Get_L_Hit around its position, so a value of 64 hits
		/// within 32 pixels.
		/// </summary>
		private bool Check_HitLight(Game_PlayerProc In_P)
		{
			bool bVal = false;

			for (int i = 0; i < Stage.Len_Light(); i++)
			{
				double r = Stage.Get_L_Hit(i) / 2.0;
				double dX = Stage.Get_L_X(i) - In_P.Get_PX();
				double dY = Stage.Get_L_Y(i) - In_P.Get_PY();
				double tVal = Math.Sqrt(dX * dX + dY * dY);

				if (tVal <= r)
				{
					bVal = true;
					break;
				}
			}

			return bVal;
		}

		private double Vec_Dot(double ax, double ay, double bx, double by)
		{
			return (ax * bx) + (ay * by);
		}

		/// <summary>
		/// z component of the 2D cross product; its sign tells which side of b the vector a lies
		/// on.
		/// </summary>
		private double Vec_Cross(double ax, double ay, double bx, double by)
		{
			return (ax * by) - (bx * ay);
		}

		private double Vec_Abs(double ax, double ay)
		{
			return Math.Sqrt((ax * ax) + (ay * ay));
		}

		/// <summary>
		/// Each red line runs from (R_X, R_Y) to (R_W, R_H), and the player is hit within 20 pixels
		/// of it. The perpendicular distance is |cross| divided by the length. If the dot products
		/// from each end have opposite signs or one is 0, the foot of the perpendicular lies on the
		/// segment; otherwise a hit needs the player within 20 pixels of either end.
		/// </summary>
		private bool Check_HitRed(Game_PlayerProc In_P)
		{
			bool bVal = false;
			double dVal = 20;
			for (int i = 0; i < Stage.Len_Red(); i++)
			{
				double iX = Stage.Get_R_W(i) - Stage.Get_R_X(i);
				double iY = Stage.Get_R_H(i) - Stage.Get_R_Y(i);
				double jX = In_P.Get_PX() - Stage.Get_R_X(i);
				double jY = In_P.Get_PY() - Stage.Get_R_Y(i);
				double kX = In_P.Get_PX() - Stage.Get_R_W(i);
				double kY = In_P.Get_PY() - Stage.Get_R_H(i);
				double pVal = Math.Abs(Vec_Cross(iX, iY, jX, jY)) / Vec_Abs(iX, iY);

				if (pVal <= dVal)
				{
					double lVal = Vec_Dot(jX, jY, iX, iY);
					double mVal = Vec_Dot(kX, kY, iX, iY);
					if ((lVal * mVal) <= 0)
					{
						bVal = true;
						break;
					}
					else if (dVal > Vec_Abs(jX, jY) || dVal > Vec_Abs(kX, kY))
					{
						bVal = true;
						break;
					}
				}
			}

			return bVal;
		}

		/// <summary>
		/// Dispatches on the player's state. States not listed, such as OBJ_NYAA, get no movement
		/// here.
		/// </summary>
		private void Meas_Move(int index)
		{
			switch (Player[index].Get_State())
			{
				case DEF.OBJ_IDLE:
				case DEF.OBJ_WALK:
				{
					Meas_Move_Graund(index);
					break;
				}
				case DEF.OBJ_JUMP:
				case DEF.OBJ_DOWN:
				{
					Meas_Move_Air(index);
					break;
				}
				case DEF.OBJ_C_IDLE:
				{
					Meas_Move_Color(index);
					break;
				}
				case DEF.OBJ_EYE:
				{
					Meas_Move_Camera(index);
					break;
				}
				case DEF.OBJ_ROPE:
				{
					Meas_Move_Rope(index);
					break;
				}
			}
		}

		/// <summary>
		/// In the ASD scheme A, S and D set red, green or blue. Otherwise A steps red to blue to
		/// green to red, and S goes the other way, red to green to blue. Any press sets the
		/// colour-change flag, and Update_Color runs every frame whether or not a key was pressed.
		/// </summary>
		private void Meas_Change_Color(int index)
		{
			if (Check_Operate())
			{
				if (G_Key.Check(DEF.KEY_A) == 1)
				{
					SE.Play(DEF.SE_DOWN);
					Set_Opt_ColorChange(true);
					Player[index].Change_Red();
				}
				else if (G_Key.Check(DEF.KEY_S) == 1)
				{
					SE.Play(DEF.SE_DOWN);
					Set_Opt_ColorChange(true);
					Player[index].Change_Green();
				}
				else if (G_Key.Check(DEF.KEY_D) == 1)
				{
					SE.Play(DEF.SE_DOWN);
					Set_Opt_ColorChange(true);
					Player[index].Change_Blue();
				}
			}
			else if (G_Key.Check(DEF.KEY_A) == 1)
			{
				int color = Player[index].Get_Color();
				switch (color)
				{
					case DEF.COL_F00:
					{
						Player[index].Change_Blue();
						break;
					}
					case DEF.COL_0F0:
					{
						Player[index].Change_Red();
						break;
					}
					case DEF.COL_00F:
					{
						Player[index].Change_Green();
						break;
					}
				}
				SE.Play(DEF.SE_DOWN);
				Set_Opt_ColorChange(true);
			}
			else if (G_Key.Check(DEF.KEY_S) == 1)
			{
				int color = Player[index].Get_Color();
				switch (color)
				{
					case DEF.COL_F00:
					{
						Player[index].Change_Green();
						break;
					}
					case DEF.COL_0F0:
					{
						Player[index].Change_Blue();
						break;
					}
					case DEF.COL_00F:
					{
						Player[index].Change_Red();
						break;
					}
				}
				SE.Play(DEF.SE_DOWN);
				Set_Opt_ColorChange(true);
			}

			Player[index].Update_Color();
		}

		/// <summary>
		/// Secret is recomputed every frame. It is true only for the active LEON inside a colour
		/// tile of its own colour, and Check_Miss then ignores enemies and lights for that player.
		/// </summary>
		private void Meas_Judge(int index)
		{
			Meas_Judge_Switch_A(index);
			Meas_Judge_Medal(index);
			Meas_Judge_Rope(index);

			bool bSecret = false;
			if (Get_Camera() == index && Player[index].Check_CharaState(DEF.P_LEON))
			{
				bSecret = Meas_Judge_Color(index);
			}
			Player[index].Set_Secret(bSecret);
		}

		/// <summary>
		/// A grounded player on an unpressed switch presses it: the switch becomes B, the map
		/// changes and the count falls, and at zero the goal opens. Any player left inside NORMAL_A
		/// by the changed map is pushed out. At most one switch is pressed per call.
		/// </summary>
		private void Meas_Judge_Switch_A(int index)
		{
			if (!Player[index].Check_State_Graund())
			{
				return;
			}

			int pX = Player[index].Grid_X();
			int pY = Player[index].Grid_Y();
			for (int i = 0; i < Stage.Len_Switch(); i++)
			{
				if (Stage.Get_Switch(i) == DEF.MAP_SWITCH_A)
				{
					int sX = Stage.Grid_S_X(i);
					int sY = Stage.Grid_S_Y(i);

					if ((pX == sX) && (pY == sY))
					{
						Stage.Change_Switch(DEF.MAP_SWITCH_B, i);

						Stage.Update_Number();
						Stage.Update_ChangeMap();

						Stage.Add_NowSwitch(-1);
						if (Stage.Check_Zero_NowSwitch())
						{
							Stage.Update_Goal();
							SE.Play(DEF.SE_ANS2);
						}
						else
						{
							SE.Play(DEF.SE_DOWN);
						}

						for (int j = 0; j < Player.Length; j++)
						{
							if (Get_CurrentState(Player[j], 0, 0) == DEF.MAP_NORMAL_A)
							{
								Player[j].Back_Shutter();
							}
						}

						// A press by TGMI loses world 2's option.
						if (Player[index].Check_CharaState(DEF.P_TGMI))
						{
							Set_Opt_SwitchF(false);
						}

						break;
					}
				}
			}
		}

		/// <summary>
		/// Hold switches: while any grounded player stands on one, every D/E switch shows E and the
		/// shutters open. The sound plays only on the first frame, while the switch was still D.
		/// Otherwise all return to D, the shutters close, and players caught inside a shutter are
		/// pushed back.
		/// </summary>
		private void Meas_Judge_Switch_D()
		{
			for (int i = 0; i < Player.Length; i++)
			{
				if (Player[i].Check_State_Graund())
				{
					int pX = Player[i].Grid_X();
					int pY = Player[i].Grid_Y();

					for (int j = 0; j < Stage.Len_Switch(); j++)
					{
						if ((Stage.Get_Switch(j) == DEF.MAP_SWITCH_D) || (Stage.Get_Switch(j) == DEF.MAP_SWITCH_E))
						{
							int sX = Stage.Grid_S_X(j);
							int sY = Stage.Grid_S_Y(j);

							if ((pX == sX) && (pY == sY))
							{
								if (Stage.Get_Switch(j) == DEF.MAP_SWITCH_D)
								{
									SE.Play(DEF.SE_DOWN);
								}
								Meas_Judge_Switch_D_Change(DEF.MAP_SWITCH_E);
								
								Stage.Update_Shutter(DEF.MAP_SHUTTER_O);

								return;
							}
						}
					}
				}
			}

			Meas_Judge_Switch_D_Change(DEF.MAP_SWITCH_D);

			Stage.Update_Shutter(DEF.MAP_SHUTTER_C);

			for (int i = 0; i < Player.Length; i++)
			{
				if (Stage.Check_HitShutter(Player[i].Grid_X(), Player[i].Grid_Y()))
				{
					Player[i].Back_Shutter();
				}
			}
		}

		private void Meas_Judge_Switch_D_Change(int state)
		{
			for (int i = 0; i < Stage.Len_Switch(); i++)
			{
				if ((Stage.Get_Switch(i) == DEF.MAP_SWITCH_D) || (Stage.Get_Switch(i) == DEF.MAP_SWITCH_E))
				{
					Stage.Change_Switch(state, i);
				}
			}
		}

		/// <summary>
		/// Matches on grid cells and is called for every player, so either player can collect the
		/// medal.
		/// </summary>
		private void Meas_Judge_Medal(int index)
		{
			int pX = Player[index].Grid_X();
			int pY = Player[index].Grid_Y();
			int mX = Stage.Get_Medal_X();
			int mY = Stage.Get_Medal_Y();

			if ((pX == mX) && (pY == mY))
			{
				Stage.Update_Medal();
				Set_Medal(DEF.SAVE_MEDAL_GET);
				SE.Play(DEF.SE_DENN);
			}
		}

		/// <summary>
		/// A player in rope state grabs a free rope (state 0) in the same cell facing the same way.
		/// The rope is marked 1 so it is not grabbed again, and only the first match is used.
		/// </summary>
		private void Meas_Judge_Rope(int index)
		{
			if (!Player[index].Check_State_Rope())
			{
				return;
			}

			int pX = Player[index].Grid_X();
			int pY = Player[index].Grid_Y();
			bool bAlg = Player[index].Check_RightAlg();

			for (int i = 0; i < Stage.Len_Rope(); i++)
			{
				if (Stage.Get_Rope_State(i) == 0)
				{
					int sX = Stage.Grid_Rope_X(i);
					int sY = Stage.Grid_Rope_Y(i);
					bool bAlg2 = Stage.Check_Rope_RightAlg(i);

					if ((pX == sX) && (pY == sY) && (bAlg == bAlg2))
					{
						Player[index].Calib_Rope(i);
						Stage.Set_Rope_State(i, 1);
						SE.Play(DEF.SE_BASH);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Tests the point 32 pixels right of and below the player position against each colour
		/// tile's MAP_W by MAP_H box, open on the far sides. Returns the first matching tile index,
		/// or -1.
		/// </summary>
		private int Get_HitColor(int index)
		{
			int iVal = -1;

			int pX = Player[index].Get_PX() + 32;
			int pY = Player[index].Get_PY() + 32;

			for (int i = 0; i < Stage.Len_Color(); i++)
			{
				int sX = Stage.Get_C_X(i);
				int sY = Stage.Get_C_Y(i);

				if (((sX <= pX) && (pX < sX + DEF.MAP_W)) && ((sY <= pY) && (pY < sY + DEF.MAP_H)))
				{
					iVal = i;
					break;
				}
			}

			return iVal;
		}

		/// <summary>
		/// In colour-tile state, a tile of the player's colour hides the player. A different colour
		/// is adopted once the colour timer reaches zero, which also hides the player. Leaving
		/// every tile while in that state throws the player out with a jump.
		/// </summary>
		private bool Meas_Judge_Color(int index)
		{
			bool bVal = false;

			bool bHit = false;
			int htVal = Get_HitColor(index);
			if (htVal >= 0)
			{
				bHit = true;
				// Entering a colour tile takes a fresh press of X, or holding X without
				// Z. States 4, 6 and 7 can't enter.
				if ((Player[index].Get_State() != DEF.OBJ_C_IDLE) && (Player[index].Get_State() != DEF.OBJ_ROPE) && (Player[index].Get_State() != DEF.OBJ_EYE) && (G_Key.Check(DEF.KEY_X) == 1 || ((G_Key.Check(DEF.KEY_X) > 0) && (G_Key.Check(DEF.KEY_Z) <= 0))))
				{
					Player[index].Calib_Color();
					Player[index].Set_Pos(Stage.Get_C_X(htVal), Stage.Get_C_Y(htVal));
					SE.Play(DEF.SE_PITA);
				}

				if (Player[index].Get_State() == DEF.OBJ_C_IDLE)
				{
					if (Player[index].Check_Color(Stage.Get_Color(htVal)))
					{
						bVal = true;
					}
					else if (Player[index].Zero_ColorTimer())
					{
						Player[index].Update_C_Bit(Stage.Get_Color(htVal));
						Player[index].Update_Color();
						Set_Opt_ColorChange(true);
						SE.Play(DEF.SE_CHNC);
						bVal = true;
					}
				}
			}

			if (!bHit)
			{
				int eVal = Player[index].Get_State();
				switch (eVal)
				{
					case DEF.OBJ_C_IDLE:
					{
						Meas_Player_Jump(index);
						break;
					}
				}
			}
			return bVal;
		}

		/// <summary>
		/// Shared by ground jumps, colour-tile exits and leaving a colour tile in Meas_Judge_Color.
		/// </summary>
		private void Meas_Player_Jump(int index)
		{
			//効果音
			Player[index].Move_Jump();
			SE.Play(DEF.SE_JMP1);
		}

		/// <summary>
		/// Handles the tile under the player first (walking and slopes), then actions. A fresh Z
		/// jumps. Otherwise, if the player is still supported, TGMI's X action, V for view-scroll
		/// and the slide are checked; without support the player starts falling.
		/// </summary>
		private void Meas_Move_Graund(int index)
		{
			int nowState = Get_CurrentState(Player[index], 0, 0);
			switch (nowState)
			{
				case DEF.MAP_NONE:
				case DEF.MAP_GOAL:
				case DEF.MAP_SWITCH_A:
				case DEF.MAP_SWITCH_B:
				case DEF.MAP_SWITCH_C:
				case DEF.MAP_SWITCH_D:
				case DEF.MAP_SWITCH_E:
				case DEF.MAP_NORMAL_B:
				{
					Meas_Move_Graund_Turn(index);
					break;
				}
				// Inside NORMAL_A the player cannot walk this frame.
				case DEF.MAP_NORMAL_A:
				{
					break;
				}
				case DEF.MAP_UP_A:
				{
					Meas_Move_Graund_Up(index);
					break;
				}
				case DEF.MAP_DOWN_A:
				{
					Meas_Move_Graund_Down(index);
					break;
				}
			}

			if (index == Get_Camera() && G_Key.Check(DEF.KEY_Z) == 1)
			{
				//ジャンプ
				Meas_Player_Jump(index);
			}
			else if (Check_Graund_Move_Graund(index))
			{
				if (index == Get_Camera())
				{
					if ((Player[index].Check_CharaState(DEF.P_TGMI)) && (G_Key.Check(DEF.KEY_X) == 1))
					{
						//ねこあ
						Meas_Move_Graund_Nyaa(index);
						// Set_Opt_Nyaaa is set right after this action. In world 5 that lets
						// Post_Option keep the option at the goal.
						Set_Opt_Nyaaa(true);
						if (Player[index].Check_CharaState(DEF.P_TGMI))
						{
							Set_Opt_Float(true);
						}
					}
					else if (G_Key.Check(DEF.KEY_V) == 1)
					{
						//透明
						Player[index].Set_State(DEF.OBJ_EYE);
						SE.Play(DEF.SE_ANS2);
					}
					else if ((Get_CurrentState(Player[index], 0, 1) == DEF.MAP_NORMAL_B) && (G_Key.Check(DEF.KEY_DOWN) == 1) && (Player[index].Zero_DashTimer()))
					{
						//スライディング
						Player[index].Move_MaxDown();
						// The slide needs a NORMAL_B tile directly below, a fresh ↓ press and a
						// dash timer at zero.
						Player[index].Move_Down();
						SE.Play(DEF.SE_KAZE);
					}
				}
			}
			else
			{
				Player[index].Set_Air();
			}
		}

		private void Meas_Move_Graund_Nyaa(int index)
		{
			Player[index].Set_Nyaa();
			SE.Play(DEF.SE_NYAA);
			Stage.Calib_Alg(Player[index].Get_PX());
		}

		/// <summary>
		/// Resets to idle first, so the player stays idle with no direction held. Only the active
		/// player walks.
		/// </summary>
		private void Meas_Move_Graund_Turn(int index)
		{
			Player[index].Set_State(DEF.OBJ_IDLE);

			if (index == Get_Camera())
			{
				if (G_Key.Check(DEF.KEY_RIGHT) > 0)
				{
					Meas_Move_Graund_Turn_Right(index);
					Player[index].Set_State(DEF.OBJ_WALK);
				}
				else if (G_Key.Check(DEF.KEY_LEFT) > 0)
				{
					Meas_Move_Graund_Turn_Left(index);
					Player[index].Set_State(DEF.OBJ_WALK);
				}
			}
		}

		/// <summary>
		/// On an up slope ↓ dashes, and right or left move along the slope. The dash takes priority
		/// over the direction keys.
		/// </summary>
		private void Meas_Move_Graund_Up(int index)
		{
			Player[index].Set_State(DEF.OBJ_IDLE);

			if (index == Get_Camera())
			{
				// A fresh press of ↓ always dashes. Holding ↓ keeps dashing only while the
				// dash timer is still running.
				if ((G_Key.Check(DEF.KEY_DOWN) > 0) && (!Player[index].Zero_DashTimer()) || (G_Key.Check(DEF.KEY_DOWN) == 1))
				{
					if (Player[index].Zero_DashTimer())
					{
						//ダッシュ効果音
						SE.Play(DEF.SE_BASH);
					}
					Meas_Move_Up_FastDown(index);
					Player[index].Set_State(DEF.OBJ_WALK);
				}
				else if (G_Key.Check(DEF.KEY_RIGHT) > 0)
				{
					Meas_Move_Up_Right(index);
					Player[index].Set_State(DEF.OBJ_WALK);
				}
				else if (G_Key.Check(DEF.KEY_LEFT) > 0)
				{
					Meas_Move_Up_Left(index);
					Player[index].Set_State(DEF.OBJ_WALK);
				}
			}
		}

		/// <summary>
		/// Same as the up-slope case, using the down-slope moves.
		/// </summary>
		private void Meas_Move_Graund_Down(int index)
		{
			Player[index].Set_State(DEF.OBJ_IDLE);

			if (index == Get_Camera())
			{
				if ((G_Key.Check(DEF.KEY_DOWN) > 0) && (!Player[index].Zero_DashTimer()) || (G_Key.Check(DEF.KEY_DOWN) == 1))
				{
					if (Player[index].Zero_DashTimer())
					{
						//ダッシュ効果音
						SE.Play(DEF.SE_BASH);
					}
					Meas_Move_Down_FastDown(index);
					Player[index].Set_State(DEF.OBJ_WALK);
				}
				else if (G_Key.Check(DEF.KEY_RIGHT) > 0)
				{
					Meas_Move_Down_Right(index);
					Player[index].Set_State(DEF.OBJ_WALK);
				}
				else if (G_Key.Check(DEF.KEY_LEFT) > 0)
				{
					Meas_Move_Down_Left(index);
					Player[index].Set_State(DEF.OBJ_WALK);
				}
			}
		}

		/// <summary>
		/// Decides whether the player is still supported. In a passable tile it depends on the cell
		/// below: NORMAL_A or NORMAL_B with the player's own checks, while any other code below
		/// means falling. Inside NORMAL_A the player is always supported; on slopes the player
		/// object decides.
		/// </summary>
		private bool Check_Graund_Move_Graund(int index)
		{
			bool bMove = false;

			int nowState = Get_CurrentState(Player[index], 0, 0);
			switch (nowState)
			{
				case DEF.MAP_NONE:
				case DEF.MAP_GOAL:
				case DEF.MAP_SWITCH_A:
				case DEF.MAP_SWITCH_B:
				case DEF.MAP_SWITCH_C:
				case DEF.MAP_SWITCH_D:
				case DEF.MAP_SWITCH_E:
				case DEF.MAP_NORMAL_B:
				{
					int code = Get_CurrentState(Player[index], 0, 1);
					switch (code)
					{
						case DEF.MAP_NORMAL_A:
						{
							bMove = Player[index].Check_Graund_Normal_A();
							break;
						}
						case DEF.MAP_NORMAL_B:
						{
							bMove = Player[index].Check_Graund_Normal_B();
							break;
						}
					}
					break;
				}
				case DEF.MAP_NORMAL_A:
				{
					bMove = true;
					break;
				}
				case DEF.MAP_UP_A:
				{
					bMove = Player[index].Check_Graund_Up_A();
					break;
				}
				case DEF.MAP_DOWN_A:
				{
					bMove = Player[index].Check_Graund_Down_A();
					break;
				}
			}
			return bMove;
		}

		/// <summary>
		/// Steps right, then undoes a step into a number block or shutter. Walking onto a passable
		/// tile above a down slope drops one row onto it. NORMAL_A or a down slope in the new cell
		/// stops the player at the edge, and an up slope is climbed.
		/// </summary>
		private void Meas_Move_Graund_Turn_Right(int index)
		{
			Player[index].Move_Right();

			//シャッターを巻き戻す
			if (Stage.Check_HitNumber(Player[index].Grid_X(), Player[index].Grid_Y()))
			{
				Player[index].Back_RightEdge();
				return;
			}
			else if (Stage.Check_HitShutter(Player[index].Grid_X(), Player[index].Grid_Y()))
			{
				Player[index].Back_Shutter();
				return;
			}

			int code = Get_CurrentState(Player[index], 0, 0);
			switch (code)
			{
				case DEF.MAP_NONE:
				case DEF.MAP_GOAL:
				case DEF.MAP_SWITCH_A:
				case DEF.MAP_SWITCH_B:
				case DEF.MAP_SWITCH_C:
				case DEF.MAP_SWITCH_D:
				case DEF.MAP_SWITCH_E:
				{
					int cVal = Get_CurrentState(Player[index], 0, 1);
					switch (cVal)
					{
						case DEF.MAP_DOWN_A:
						{
							Player[index].Down_Map_Y();
							Player[index].Calib_Graund_Down();
							break;
						}
					}
					break;
				}
				case DEF.MAP_NORMAL_B:
				{
					int cVal = Get_CurrentState(Player[index], 0, 1);
					switch (cVal)
					{
						case DEF.MAP_DOWN_A:
						{
							Player[index].Down_Map_Y();
							Player[index].Calib_Graund_Down();
							break;
						}
					}
					break;
				}
				case DEF.MAP_NORMAL_A:
				case DEF.MAP_DOWN_A:
				{
					Player[index].Back_RightEdge();
					break;
				}
				case DEF.MAP_UP_A:
				{
					Player[index].Calib_Graund_Up();
					break;
				}
			}
		}

		/// <summary>
		/// Mirror of the right turn: an up slope below is stepped down onto, while NORMAL_A or an
		/// up slope in the new cell blocks.
		/// </summary>
		private void Meas_Move_Graund_Turn_Left(int index)
		{
			Player[index].Move_Left();

			//シャッターを巻き戻す
			if (Stage.Check_HitNumber(Player[index].Grid_X(), Player[index].Grid_Y()))
			{
				Player[index].Back_LeftEdge();
				return;
			}
			else if (Stage.Check_HitShutter(Player[index].Grid_X(), Player[index].Grid_Y()))
			{
				Player[index].Back_Shutter();
				return;
			}

			int code = Get_CurrentState(Player[index], 0, 0);
			switch (code)
			{
				case DEF.MAP_NONE:
				case DEF.MAP_GOAL:
				case DEF.MAP_SWITCH_A:
				case DEF.MAP_SWITCH_B:
				case DEF.MAP_SWITCH_C:
				case DEF.MAP_SWITCH_D:
				case DEF.MAP_SWITCH_E:
				{
					int cVal = Get_CurrentState(Player[index], 0, 1);
					switch (cVal)
					{
						case DEF.MAP_UP_A:
						{
							Player[index].Down_Map_Y();
							Player[index].Calib_Graund_Up();
							break;
						}
					}
					break;
				}
				case DEF.MAP_NORMAL_B:
				{
					int cVal = Get_CurrentState(Player[index], 0, 1);
					switch (cVal)
					{
						case DEF.MAP_UP_A:
						{
							Player[index].Down_Map_Y();
							Player[index].Calib_Graund_Up();
							break;
						}
					}
					break;
				}
				case DEF.MAP_NORMAL_A:
				case DEF.MAP_UP_A:
				{
					Player[index].Back_LeftEdge();
					break;
				}
				case DEF.MAP_DOWN_A:
				{
					Player[index].Calib_Graund_Down();
					break;
				}
			}
		}

		/// <summary>
		/// Once the move leaves the slope into a passable tile, the player is set back on flat
		/// ground.
		/// </summary>
		private void Meas_Move_Up_Right(int index)
		{
			Player[index].Move_Up_Right();

			int code = Get_CurrentState(Player[index], 0, 0);
			switch (code)
			{
				case DEF.MAP_NONE:
				case DEF.MAP_GOAL:
				case DEF.MAP_SWITCH_A:
				case DEF.MAP_SWITCH_B:
				case DEF.MAP_SWITCH_C:
				case DEF.MAP_SWITCH_D:
				case DEF.MAP_SWITCH_E:
				case DEF.MAP_NORMAL_B:
				{
					Player[index].Calib_Graund_Normal();
					break;
				}
			}
		}

		/// <summary>
		/// Back_Graund corrects a move that ends inside NORMAL_A or NORMAL_B.
		/// </summary>
		private void Meas_Move_Up_Left(int index)
		{
			Player[index].Move_Up_Left();

			int code = Get_CurrentState(Player[index], 0, 0);
			switch (code)
			{
				case DEF.MAP_NORMAL_A:
				case DEF.MAP_NORMAL_B:
				{
					Player[index].Back_Graund();
					break;
				}
			}
		}

		private void Meas_Move_Up_FastDown(int index)
		{
			Player[index].Move_Up_FastDown();

			int code = Get_CurrentState(Player[index], 0, 0);
			switch (code)
			{
				case DEF.MAP_NORMAL_A:
				case DEF.MAP_NORMAL_B:
				{
					Player[index].Back_Graund();
					break;
				}
			}
		}

		private void Meas_Move_Down_FastDown(int index)
		{
			Player[index].Move_Down_FastDown();

			int code = Get_CurrentState(Player[index], 0, 0);
			switch (code)
			{
				case DEF.MAP_NORMAL_A:
				case DEF.MAP_NORMAL_B:
				{
					Player[index].Back_Graund();
					break;
				}
			}
		}

		private void Meas_Move_Down_Right(int index)
		{
			Player[index].Move_Down_Right();

			int code = Get_CurrentState(Player[index], 0, 0);
			switch (code)
			{
				case DEF.MAP_NORMAL_A:
				case DEF.MAP_NORMAL_B:
				{
					Player[index].Back_Graund();
					break;
				}
			}
		}

		private void Meas_Move_Down_Left(int index)
		{
			Player[index].Move_Down_Left();

			int code = Get_CurrentState(Player[index], 0, 0);
			switch (code)
			{
				case DEF.MAP_NONE:
				case DEF.MAP_GOAL:
				case DEF.MAP_SWITCH_A:
				case DEF.MAP_SWITCH_B:
				case DEF.MAP_SWITCH_C:
				case DEF.MAP_SWITCH_D:
				case DEF.MAP_SWITCH_E:
				case DEF.MAP_NORMAL_B:
				{
					Player[index].Calib_Graund_Normal();
					break;
				}
			}
		}

		/// <summary>
		/// Releasing Z, or being the inactive player, ends the rise early, so jump height follows
		/// how long Z is held. A fresh Z uses a remaining jump, and a fresh ↓ starts a fast fall
		/// unless the player is already at the maximum.
		/// </summary>
		private void Meas_Move_Air(int index)
		{
			Meas_Move_Air_Turn(index);

			if (G_Key.Check(DEF.KEY_Z) == 0 || (index != Get_Camera()))
			{
				Player[index].Stop_Jump();
			}

			//2段ジャンプ
			if ((Get_Camera() == index) && Player[index].Check_JumpCount())
			{
				if (G_Key.Check(DEF.KEY_Z) == 1)
				{
					Player[index].Move_ShortJump();
					SE.Play(DEF.SE_JMP2);
				}
			}

			if ((!Player[index].Check_Max_AG()) && (index == Get_Camera()) && (G_Key.Check(DEF.KEY_DOWN) == 1))
			{
				Player[index].Move_MaxDown();
				SE.Play(DEF.SE_KAZE);
			}

			// While rising only the tile above is checked, and while falling the occupied tile is
			// checked. The float applies only while falling with ↑ or Z held.
			if (Player[index].Check_Upper())
			{
				//上に重なったら落ちる
				Player[index].Move_Down();
				Meas_Move_Air_Calib_Jump(index);
			}
			else
			{
				if ((G_Key.Check(DEF.KEY_UP) > 0) || (G_Key.Check(DEF.KEY_Z) > 0))
				{
					//エアキッカー
					if ((Get_Camera() == index) && Player[index].Check_AirKicker())
					{
						Player[index].Set_Float(true);

						if (!Player[index].Check_FloatTimer() && G_Key.Check(DEF.KEY_UP) == 1)
						{
							// A fresh press of ↑ starts a float of 4. The sound plays every 10
							// ticks of the float timer, when its remainder is 4.
							Player[index].Set_FloatTimer(4);
						}

						if (Player[index].Check_FloatTimer())
						{
							Player[index].Float_AG();
							Set_Opt_Float(true);
							if (Player[index].Get_FloatTimer() % 10 == 4)
							{
								SE.Play(DEF.SE_JMP3);
							}
						}
					}
				}

				Player[index].Move_Down();
				Meas_Move_Air_Calib_Down(index);
			}
		}

		/// <summary>
		/// Only the active player steers in the air.
		/// </summary>
		private void Meas_Move_Air_Turn(int index)
		{
			if (index == Get_Camera())
			{
				if (G_Key.Check(DEF.KEY_RIGHT) > 0)
				{
					Meas_Move_Air_Turn_Right(index);
				}
				else if (G_Key.Check(DEF.KEY_LEFT) > 0)
				{
					Meas_Move_Air_Turn_Left(index);
				}
			}
		}

		/// <summary>
		/// After undoing steps into number blocks or shutters, NORMAL_A in the current cell stops
		/// the move. So does NORMAL_A in the cell above when Check_Half_Y is false.
		/// </summary>
		private void Meas_Move_Air_Turn_Right(int index)
		{
			Player[index].Air_Right();

			//シャッター・数字を巻き戻す
			if (Stage.Check_HitNumber(Player[index].Grid_X(), Player[index].Grid_Y()))
			{
				Player[index].Back_RightEdge();
				return;
			}
			else if (Stage.Check_HitShutter(Player[index].Grid_X(), Player[index].Grid_Y()))
			{
				Player[index].Back_Shutter();
				return;
			}

			//上や下にあるブロック
			int code = Get_CurrentState(Player[index], 0, 0);
			if (code == DEF.MAP_NORMAL_A)
			{
				Player[index].Back_RightEdge();
			}
			else if (!Player[index].Check_Half_Y())
			{
				int cVal = Get_CurrentState(Player[index], 0, -1);
				if (cVal == DEF.MAP_NORMAL_A)
				{
					Player[index].Back_RightEdge();
				}
			}
		}

		private void Meas_Move_Air_Turn_Left(int index)
		{
			Player[index].Air_Left();

			//シャッター・数字を巻き戻す
			if (Stage.Check_HitNumber(Player[index].Grid_X(), Player[index].Grid_Y()))
			{
				Player[index].Back_LeftEdge();
				return;
			}
			else if (Stage.Check_HitShutter(Player[index].Grid_X(), Player[index].Grid_Y()))
			{
				Player[index].Back_Shutter();
				return;
			}

			//上や下にあるブロック
			int code = Get_CurrentState(Player[index], 0, 0);
			if (code == DEF.MAP_NORMAL_A)
			{
				Player[index].Back_LeftEdge();
			}
			else if (!Player[index].Check_Half_Y())
			{
				int cVal = Get_CurrentState(Player[index], 0, -1);
				if (cVal == DEF.MAP_NORMAL_A)
				{
					Player[index].Back_LeftEdge();
				}
			}
		}

		/// <summary>
		/// The loop runs once with i = 0, checking the cell one row above. Solid ground there, or a
		/// slope the player's check accepts, ends the jump.
		/// </summary>
		private void Meas_Move_Air_Calib_Jump(int index)
		{
			for (int i = 0; i < 1; i++)
			{
				int code = Get_CurrentState(Player[index], 0, i - 1);

				switch (code)
				{
					case DEF.MAP_NONE:
					case DEF.MAP_GOAL:
					case DEF.MAP_SWITCH_A:
					case DEF.MAP_SWITCH_B:
					case DEF.MAP_SWITCH_C:
					case DEF.MAP_SWITCH_D:
					case DEF.MAP_SWITCH_E:
					{
						break;
					}
					case DEF.MAP_NORMAL_B:
					{
						break;
					}
					case DEF.MAP_NORMAL_A:
					{
						Player[index].Back_Jump();
						break;
					}
					case DEF.MAP_UP_A:
					{
						if (Player[index].Check_Graund_Up_A())
						{
							Player[index].Back_Jump();
						}
						break;
					}
					case DEF.MAP_DOWN_A:
					{
						if (Player[index].Check_Graund_Down_A())
						{
							Player[index].Back_Jump();
						}
						break;
					}
				}
			}
		}

		/// <summary>
		/// Landing: passable tiles do nothing. NORMAL_A pushes the player up and checks again
		/// recursively while the tile is still NORMAL_A. NORMAL_B and slopes land the player only
		/// when its own check agrees, and each landing can switch to walking if a direction is
		/// held.
		/// </summary>
		private void Meas_Move_Air_Calib_Down(int index)
		{
			int code = Get_CurrentState(Player[index], 0, 0);
			switch (code)
			{
				case DEF.MAP_NONE:
				case DEF.MAP_GOAL:
				case DEF.MAP_SWITCH_A:
				case DEF.MAP_SWITCH_B:
				case DEF.MAP_SWITCH_C:
				case DEF.MAP_SWITCH_D:
				case DEF.MAP_SWITCH_E:
				{
					break;
				}
				case DEF.MAP_NORMAL_A:
				{
					Player[index].Back_Graund();
					Meas_Move_Walk(index);
					Meas_Move_Air_Calib_Down(index);
					break;
				}
				case DEF.MAP_NORMAL_B:
				{
					if (Player[index].Check_Air_Normal_B())
					{
						Player[index].Back_Graund();
						Meas_Move_Walk(index);
					}
					break;
				}
				case DEF.MAP_UP_A:
				{
					if (Player[index].Check_Graund_Up_A())
					{
						Player[index].Calib_Graund_Up();
						Meas_Move_Walk(index);
					}
					break;
				}
				case DEF.MAP_DOWN_A:
				{
					if (Player[index].Check_Graund_Down_A())
					{
						Player[index].Calib_Graund_Down();
						Meas_Move_Walk(index);
					}
					break;
				}
			}
		}

		/// <summary>
		/// Only the active player is shown walking after landing.
		/// </summary>
		private void Meas_Move_Walk(int index)
		{
			if (G_Key.Check(DEF.KEY_RIGHT) > 0 || G_Key.Check(DEF.KEY_LEFT) > 0)
			{
				if (index == Get_Camera())
				{
					Player[index].Set_State(DEF.OBJ_WALK);
				}
			}
		}

		/// <summary>
		/// Inside colour tiles the player moves in four directions. A fresh Z jumps out, and
		/// releasing X drops the player out.
		/// </summary>
		private void Meas_Move_Color(int index)
		{
			Meas_Move_Color_Move(index);
			Player[index].Update_ColorTimer();

			if (G_Key.Check(DEF.KEY_Z) == 1)
			{
				//効果音
				Meas_Player_Jump(index);
			}
			else if (G_Key.Check(DEF.KEY_X) == 0)
			{
				Player[index].Set_Air();
			}
		}

		private void Meas_Move_Color_Move(int index)
		{
			if (G_Key.Check(DEF.KEY_RIGHT) > 0)
			{
				Meas_Move_Color_Move_Right(index);
			}
			else if (G_Key.Check(DEF.KEY_LEFT) > 0)
			{
				Meas_Move_Color_Move_Left(index);
			}

			if (G_Key.Check(DEF.KEY_DOWN) > 0)
			{
				Meas_Move_Color_Move_Down(index);
			}
			else if (G_Key.Check(DEF.KEY_UP) > 0)
			{
				Meas_Move_Color_Move_Up(index);
			}
		}

		/// <summary>
		/// Steps right, and undoes the step if the test point leaves every colour tile or enters
		/// NORMAL_A or a slope. Facing is set right only when the step is undone.
		/// </summary>
		private void Meas_Move_Color_Move_Right(int index)
		{
			Player[index].Move_Color_Right();

			int colorVal = Get_HitColor(index);
			if (colorVal < 0)
			{
				Player[index].Move_Color_Left();
				Player[index].Set_RightAlg();
				return;
			}

			int code = Get_CurrentState(Player[index], 0, 0);
			switch (code)
			{
				case DEF.MAP_NORMAL_A:
				case DEF.MAP_UP_A:
				case DEF.MAP_DOWN_A:
				{
					Player[index].Move_Color_Left();
					Player[index].Set_RightAlg();
					break;
				}
			}
		}

		private void Meas_Move_Color_Move_Left(int index)
		{
			Player[index].Move_Color_Left();

			int colorVal = Get_HitColor(index);
			if (colorVal < 0)
			{
				Player[index].Move_Color_Right();
				Player[index].Set_LeftAlg();
				return;
			}

			int code = Get_CurrentState(Player[index], 0, 0);
			switch (code)
			{
				case DEF.MAP_NORMAL_A:
				case DEF.MAP_UP_A:
				case DEF.MAP_DOWN_A:
				{
					Player[index].Move_Color_Right();
					Player[index].Set_LeftAlg();
					break;
				}
			}
		}

		private void Meas_Move_Color_Move_Up(int index)
		{
			Player[index].Move_Color_Up();

			int colorVal = Get_HitColor(index);
			if (colorVal < 0)
			{
				Player[index].Move_Color_Down();
				return;
			}

			int code = Get_CurrentState(Player[index], 0, 0);
			switch (code)
			{
				case DEF.MAP_NORMAL_A:
				case DEF.MAP_UP_A:
				case DEF.MAP_DOWN_A:
				{
					Player[index].Move_Color_Down();
					break;
				}
			}
		}

		/// <summary>
		/// Downward moves are also blocked by NORMAL_B, which the other three directions pass
		/// through.
		/// </summary>
		private void Meas_Move_Color_Move_Down(int index)
		{
			Player[index].Move_Color_Down();

			int colorVal = Get_HitColor(index);
			if (colorVal < 0)
			{
				Player[index].Move_Color_Up();
				return;
			}

			int code = Get_CurrentState(Player[index], 0, 0);
			switch (code)
			{
				case DEF.MAP_NORMAL_A:
				case DEF.MAP_UP_A:
				case DEF.MAP_DOWN_A:
				case DEF.MAP_NORMAL_B:
				{
					Player[index].Move_Color_Up();
					break;
				}
			}
		}

		/// <summary>
		/// View-scroll. While V is held, the arrows move the camera offset 20 pixels per frame,
		/// clamped so the camera stays at least 100 from the left and 164 from the top and within
		/// the matching bounds on the far sides. Losing the floor cancels the mode. After V is
		/// released an offset of 350 goes to 250, 150, then 50, and then resets.
		/// </summary>
		private void Meas_Move_Camera(int index)
		{
			if (G_Key.Check(DEF.KEY_V) == 0)
			{
				int cVal = 100;
				int ofsX = Camera.Get_OX();
				int ofsY = Camera.Get_OY();

				// After V is released, the offset returns in steps of 100 and the state resets
				// once both axes are within 100.
				if ((Math.Abs(ofsX) <= cVal) && (Math.Abs(ofsY) <= cVal))
				{
					Player[index].Set_State(DEF.OBJ_IDLE);
					Camera.Reset();
					return;
				}

				if (ofsX < (-1 * cVal))
				{
					Camera.Add_OX(cVal);
				}
				else if (ofsX > cVal)
				{
					Camera.Add_OX(-1 * cVal);
				}

				if (ofsY < (-1 * cVal))
				{
					Camera.Add_OY(cVal);
				}
				else if (ofsY > cVal)
				{
					Camera.Add_OY(-1 * cVal);
				}
			}
			else
			{
				if (Get_CurrentState(Player[index], 0, 1) == DEF.MAP_NONE)
				{
					Player[index].Set_Air();
					Camera.Reset();
					return;
				}

				if (G_Key.Check(DEF.KEY_RIGHT) > 0)
				{
					Camera.Add_OX(20);
				}
				else if (G_Key.Check(DEF.KEY_LEFT) > 0)
				{
					Camera.Add_OX(-20);
				}

				if (G_Key.Check(DEF.KEY_DOWN) > 0)
				{
					Camera.Add_OY(20);
				}
				else if (G_Key.Check(DEF.KEY_UP) > 0)
				{
					Camera.Add_OY(-20);
				}

				int nowX = Camera.Get_X();
				int nowY = Camera.Get_Y();

				int cVal1 = 100;
				int limX = (Stage.Get_Max_X() + 1) * DEF.MAP_W - cVal1 - DEF.WIN_W;
				int cVal2 = 164;  //124としたらブロック範囲が見えるようになる
				int limY = (Stage.Get_Max_Y() + 1) * DEF.MAP_H - cVal2 - DEF.WIN_H;

				if (nowX < cVal1)
				{
					Camera.Add_OX(cVal1 - nowX);
				}
				else if (nowX > limX)
				{
					Camera.Add_OX(limX - nowX);
				}

				if (nowY < cVal2)
				{
					Camera.Add_OY(cVal2 - nowY);
				}
				else if (nowY > limY)
				{
					Camera.Add_OY(limY - nowY);
				}
			}
		}

		/// <summary>
		/// Each frame on a rope adds 1 to the rope's Y hit and moves the player 32 pixels in its
		/// facing direction. When the rope reaches its maximum it is freed, moved 32 times its X
		/// hit that way and turned round, and the player drops.
		/// </summary>
		private void Meas_Move_Rope(int index)
		{
			int i = Player[index].Get_Rope();
			int alg = Player[index].Check_RightAlg() ? 1 : -1;

			Stage.Add_Rope_Hit_Y(i, 1);
			Player[index].Add_PX(32 * alg);

			if (Stage.Check_Rope_Max(i))
			{
				Stage.Set_Rope_State(i, 0);
				Stage.Init_Rope_Hit_Y(i);
				Stage.Add_Rope_X(i, 32 * Stage.Get_Rope_Hit_X(i) * alg);
				Stage.Change_Rope_Alg(i);
				Player[index].Set_Air();
			}
		}

		/// <summary>
		/// Tile code at the object's grid cell plus an offset: y + 1 is the cell below and -1 the
		/// cell above.
		/// </summary>
		private int Get_CurrentState(Game_ObjProc obj, int ofs_x, int ofs_y)
		{
			int sX = obj.Grid_X() + ofs_x;
			int sY = obj.Grid_Y() + ofs_y;

			return Stage.Get_State(sX, sY);
		}

		/// <summary>
		/// Starts the fade-out. Meas_Post raises alpha by 25 per frame and moves to the next stage
		/// at Max_Alpha.
		/// </summary>
		private void Load_Post()
		{
			Set_State(DEF.STG_POST);
			Camera.Reset();
		}

		private void Meas_Post()
		{
			Bg.Add_Alpha(25);
			if (Bg.Get_Alpha() >= Bg.Max_Alpha())
			{
				Next_Stage();
			}
		}

		/// <summary>
		/// In replay, a miss ends playback. Otherwise a 130-tick miss sequence starts: the music
		/// stops, the stage plays its miss and the no-miss flag drops. Recording is also turned
		/// off, which Meas_Goal_UpdateData checks before keeping the keys as a replay.
		/// </summary>
		private void Load_Miss()
		{
			switch (Get_Mode())
			{
				case DEF.G_MODE_REPLAY:
				{
					Const.Set_GameState(DEF.GAME_TITLE);
					Const.Set_GameSub(DEF.T_REPLAY);
					break;
				}
				default:
				{
					Set_State(DEF.STG_MISS);
					//メニューへ
					Set_Timer(130);
					//bgmとめる
					BGM.Stop_Zero();
					//missを表示する
					Ready.Load(DEF.RDY_NONE);
					
					Stage.Miss();
					Camera.Reset();
					//オプション1解除
					Set_NoMiss(false);

					G_Key.Set_RepFlag(false);
					break;
				}
			}
		}

		/// <summary>
		/// Timeline on the 130 timer: a sound at 115, then the red tint rises by 9 per frame from
		/// 120 to 91 and falls by 5 at 90 and below. A time-out goes to stage select at 0;
		/// otherwise the menu opens at 60.
		/// </summary>
		private void Meas_Miss()
		{
			Menu.Meas();

			if (Get_Timer() == 115)
			{
				SE.Play(DEF.SE_FIND);
			}

			Bg.Add_Alpha(25);
			if (Get_Timer() <= 90)
			{
				//もやもや
				Bg.Add_Color(-5, 0, 0);
			}
			else if (Get_Timer() <= 120)
			{
				Bg.Add_Color(9, 0, 0);
			}

			if (Check_LimitTime() && (Timer_Sub.Get_Timer() <= 0))
			{
				if (Get_Timer() <= 0)
				{
					//ステージセレクトへ
					Load_StageSelect();
				}
			}
			else
			{
				if (Get_Timer() == 60)
				{
					Menu.Set_State(DEF.MEN_MISS);
				}

				if (Menu.Get_State() == DEF.MEN_MISS)
				{
					if (Key.Check(DEF.KEY_UP) == 1)
					{
						Menu.Up_Pause();
						SE.Play(DEF.SE_BTN1);
					}
					else if (Key.Check(DEF.KEY_DOWN) == 1)
					{
						Menu.Down_Pause();
						SE.Play(DEF.SE_BTN1);
					}

					if (Key.Check(DEF.KEY_Z) == 1)
					{
						Bg.Set_Color(0, 0, 0);
						// Miss menu: 0 restarts the stage and the music Load_Miss stopped, 1
						// restarts the session, 2 goes to stage select and 3 to the title. The
						// tint is cleared before any choice.
						switch (Menu.Get_Pause())
						{
							case 0:
							{
								Load_Pre();
								Play_BGM();
								break;
							}
							case 1:
							{
								Load_Retry();
								break;
							}
							case 2:
							{
								Load_StageSelect();
								break;
							}
							case 3:
							{
								Load_Title();
								break;
							}
						}
						Menu.Set_State(DEF.MEN_NONE);
					}
				}
			}
		}

		/// <summary>
		/// Freezes both timers, stores Timer_Now as the result, and updates progress only in normal
		/// and time-attack modes before saving. The 150 timer drives Meas_Goal.
		/// </summary>
		private void Load_Goal()
		{
			Set_State(DEF.STG_GOAL);
			Bg.Set_Color(255, 255, 255);
			//ready処理をgoalへ
			Set_Timer(150);
			Ready.Load(DEF.RDY_GOAL);
			SE.Play(DEF.SE_PIII);
			Camera.Reset();

			Ready.Set_Scale(0);

			//記録確定
			Timer_Now.Set_Black(true);
			Timer_Rec.Set_Black(true);

			Const.Set_ResultScore(Timer_Now.Get_Timer());
			switch (Get_Mode())
			{
				case DEF.G_MODE_NORMAL:
				case DEF.G_MODE_TIMEAT:
				{
					Meas_Goal_UpdateData();
					break;
				}
			}

			Const.Save_Data();
		}

		/// <summary>
		/// The goal banner scales from 0 at timer 150 to 1.0 at 135 and stays there. At 0, normal
		/// mode goes to demo scene world * 10 + 5 (world 3 gives 35), replay returns to its menu,
		/// and time attack goes to results.
		/// </summary>
		private void Meas_Goal()
		{
			Bg.Add_Alpha(25);

			//0.0～1.0
			double sVal = (150 - Get_Timer()) / 15.0;
			if (sVal > 1.0)
			{
				sVal = 1.0;
			}
			Ready.Set_Scale(sVal);

			if (Get_Timer() <= 0)
			{
				switch (Get_Mode())
				{
					case DEF.G_MODE_NORMAL:
					{
						Const.Set_GameState(DEF.GAME_DEMO);
						Const.Set_GameSub(Const.Get_World() * 10 + 5);
						break;
					}
					case DEF.G_MODE_REPLAY:
					{
						Const.Set_GameState(DEF.GAME_TITLE);
						Const.Set_GameSub(DEF.T_REPLAY);
						break;
					}
					default:
					{
						Const.Set_GameState(DEF.GAME_RSLT);
						Const.Set_GameSub(DEF.R_T);
						break;
					}
				}
			}
		}

		/// <summary>
		/// bGall and bAllComp are read before the Add_NowOption calls so they can be compared with
		/// the values read afterwards. opVal keeps only options earned for the first time, though
		/// every earned option is still added. Report bits: world 0's first clear unlocks time
		/// attack and medals, and world 7's first clear unlocks the ending items. The gallery bit
		/// is set on its first opening with every world cleared or on world 7's first clear, and
		/// the sound test when everything has just become complete.
		/// </summary>
		private void Meas_Goal_UpdateData()
		{
			bool bGall = Const.Check_Gallery();
			bool bAllComp = (Const.Check_AllCompleteWorld());

			int opVal = 0;
			int tVal = Timer_Now.Get_Timer();

			if (Const.Check_NowSpeedStar(tVal))
			{
				if (!Const.Check_NowOption(DEF.SAVE_SPEED))
				{
					opVal |= DEF.SAVE_SPEED;
				}
				Const.Add_NowOption(DEF.SAVE_SPEED);
			}
			if (Check_NoMiss())
			{
				if (!Const.Check_NowOption(DEF.SAVE_NOMIS))
				{
					opVal |= DEF.SAVE_NOMIS;
				}
				Const.Add_NowOption(DEF.SAVE_NOMIS);
			}
			if (Get_Medal() == DEF.SAVE_MEDAL_OK)
			{
				if (!Const.Check_NowOption(DEF.SAVE_MEDAL))
				{
					opVal |= DEF.SAVE_MEDAL;
				}
				Const.Add_NowOption(DEF.SAVE_MEDAL);
			}
			if (Check_Opt1())
			{
				if (!Const.Check_NowOption(DEF.SAVE_OTHE1))
				{
					opVal |= DEF.SAVE_OTHE1;
				}
				Const.Add_NowOption(DEF.SAVE_OTHE1);
			}
			Const.Set_ResultOption(opVal);

			int reVal = 0;

			bool bNew1 = (Const.Get_World() == 0) && !Const.Check_NowClearWorld();
			bool bNew2 = (Const.Get_World() == 7) && !Const.Check_NowClearWorld();
			if (bNew1)
			{
				reVal = reVal | DEF.REPORT_TIMEATTACK | DEF.REPORT_MEDAL;
			}
			if (bNew2)
			{
				//ed
				reVal = reVal | DEF.REPORT_STORYEND | DEF.REPORT_OMAKE | DEF.REPORT_SUPERREPLAY;
			}

			bool aGall = Const.Check_Gallery();
			if (aGall)
			{
				if ((!bGall && Const.Check_AllClearWorld()) || bNew2)
				{
					//フラワーギャラリー
					reVal |= DEF.REPORT_GALLERY;
				}
			}
			bool bAllComp2 = Const.Check_AllCompleteWorld();
			if (!bAllComp)
			{
				if (bAllComp2)
				{
					//ゴールデンフラワー
					reVal = reVal | DEF.REPORT_SOUNDTEST | DEF.REPORT_COMPLETE;
				}
			}

			// A lower time is a new best: 5400 against a stored 6000 replaces it and refreshes the
			// record line.
			if (tVal < Const.Get_NowScore())
			{
				Const.Set_NowScore(tVal);
				Update_Record();
			}

			// A run still recording becomes the stored replay; otherwise the stored replay's flag
			// is turned off.
			if (G_Key.Check_Replay())
			{
				Const.G_Key = G_Key;
			}
			else
			{
				Const.G_Key.Set_RepFlag(false);
			}

			Const.Set_ResultReport(reVal);
		}

		/// <summary>
		/// In replay, ESC leaves playback. Otherwise the pause menu opens and recording stops.
		/// </summary>
		private void Load_Pause()
		{
			switch (Get_Mode())
			{
				case DEF.G_MODE_REPLAY:
				{
					Const.Set_GameState(DEF.GAME_TITLE);
					Const.Set_GameSub(DEF.T_REPLAY);
					break;
				}
				default:
				{
					Set_State(DEF.STG_PAUSE);
					Menu.Set_State(DEF.MEN_PAUSE);
					Menu.Set_Timer(10);
					SE.Play(DEF.SE_ANS2);

					G_Key.Set_RepFlag(false);
					break;
				}
			}
		}

		/// <summary>
		/// Menu keys wait for the menu timer set to 10 in Load_Pause. Pause menu: 0 resumes, 1
		/// restarts the stage, 2 restarts the session, 3 goes to stage select.
		/// </summary>
		private void Meas_Pause()
		{
			Ready.Meas();
			Menu.Meas();

			if (Menu.Zero_Timer())
			{
				if (Key.Check(DEF.KEY_UP) == 1)
				{
					Menu.Up_Pause();
					SE.Play(DEF.SE_BTN1);
				}
				else if (Key.Check(DEF.KEY_DOWN) == 1)
				{
					Menu.Down_Pause();
					SE.Play(DEF.SE_BTN1);
				}

				// Esc and X resume directly. Z acts on the selected menu item.
				if (Key.Check(DEF.KEY_ESC) == 1 || Key.Check(DEF.KEY_X) == 1)
				{
					Load_Main();
					Menu.Set_State(DEF.MEN_NONE);
					Camera.Reset();
				}
				else if (Key.Check(DEF.KEY_Z) == 1)
				{
					Camera.Reset();
					switch (Menu.Get_Pause())
					{
						case 0:
						{
							Load_Main();
							break;
						}
						case 1:
						{
							Load_Pre();
							break;
						}
						case 2:
						{
							Load_Retry();
							break;
						}
						case 3:
						{
							Load_StageSelect();
							break;
						}
					}
					Menu.Set_State(DEF.MEN_NONE);
				}
			}
		}
	}
}
