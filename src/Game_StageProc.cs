/*
 * Loads one stage from a byte file into a grid of map cells plus growable arrays of stage objects,
 * then advances and draws them each frame. The constructor calls Init, which loads the two chip
 * bitmaps, stores the operate flag and then calls Reset. Reset empties every array and counter
 * before Init_Map reads the file, because Init_Map appends to those arrays and adds to the switch
 * counters. Meas advances the color, number, shutter, enemy, light and red objects. View draws the
 * grid in two passes with color blocks, switches and enemy ranges between them, and Dist releases
 * the bitmaps and enemies.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace RenreRa
{
	public class Game_StageProc
	{
		//////////////////////////////////////////////////////////////////////////////
		// メンバ変数
		//////////////////////////////////////////////////////////////////////////////
		// プロパティ
		protected ConstProc Const = ConstProc.Create;
		/// <summary>
		/// The camera position picks the visible cell range in View and turns rope world positions
		/// into screen positions in View_Rope.
		/// </summary>
		private CameraProc Camera = CameraProc.Create;

		// Mapの全長（マス数）
		private int iMax_X, iMax_Y;

		// Playerの情報
		private int iPlayer_X, iPlayer_Y;

		// Goalの情報
		private int iGoal_X, iGoal_Y;
		/// <summary>
		/// Pixel positions derived by Set_Goal_X and Set_Goal_Y from the grid cell, not set
		/// independently.
		/// </summary>
		private int iGoal_V_X, iGoal_V_Y;

		// Medalの情報
		private int iMedal_X, iMedal_Y;
		/// <summary>
		/// Pixel positions derived from the medal cell; after Init_Medal's (-2, -2) they hold
		/// -MAP_W and (int)(-0.6 * MAP_H), since the cast truncates toward zero.
		/// </summary>
		private int iMedal_V_X, iMedal_V_Y;

		// ゴールがONになるまでのスイッチ数
		private int iNowSwitch, iMaxSwitch;

		// テキスト表示に使う、マップ遷移先の座標
		private int[] iChangeMap_X, iChangeMap_Y;

		// Switchの配列
		private Game_SwitchProc[] Switch;

		// Enemyの配列
		private Game_EnemyProc[] Enemy;

		// Lightの配列
		private Game_LightProc[] Light;

		// Ropeの配列
		private Game_RopeProc[] Rope;

		// レッドの配列
		private Game_RedProc[] Red;

		// Mapの配列
		private Game_MapProc[,] Map;

		// Colorの配列
		private Game_ColorProc[] ColorMap;

		// Numberの配列
		private Game_NumberProc[] Number;

		// Shutterの配列
		private Game_ShutterProc[] Shutter;

		// 操作可能ステージかどうか
		private bool bOperate;

		// MapChip
		public Bitmap imgMap;

		// Number
		public Bitmap imgNumber;


		//////////////////////////////////////////////////////////////////////////////
		// メソッド
		//////////////////////////////////////////////////////////////////////////////

		// プロパティアクセッサ・セッタの呼び出し

		// X方向の最大値
		public void Set_Max_X(int In_iVal) { iMax_X = In_iVal; }
		public void Set_Max_Y(int In_iVal) { iMax_Y = In_iVal; }
		/// <summary>
		/// These bounds are what Check_NotOverflow tests, so Get_State and Update_State depend on
		/// them matching the allocated Map.
		/// </summary>
		public int Get_Max_X() { return iMax_X; }
		public int Get_Max_Y() { return iMax_Y; }

		// X, Y方向の最大値
		public void Set_Max(int x, int y)
		{
			Set_Max_X(x);
			Set_Max_Y(y);
		}

		// X, Y方向の最大値の初期化
		public void Init_Max() { Set_Max(60, 40); }

		// プレイヤーx座標
		public void Set_Player_X(int In_iVal) { iPlayer_X = In_iVal; }

		// プレイヤーy座標
		public void Set_Player_Y(int In_iVal) { iPlayer_Y = In_iVal; }

		public int Get_Player_X() { return iPlayer_X; }
		public int Get_Player_Y() { return iPlayer_Y; }

		// プレイヤー位置
		public void Set_Player(int x, int y)
		{
			Set_Player_X(x);
			Set_Player_Y(y);
		}

		// プレイヤー位置の初期化
		public void Init_Player() { Set_Player(10, 26); }

		// ゴール位置
		// x
		public void Set_Goal_X(int In_iVal)
		{
			iGoal_X = In_iVal;
			// One cell to the right of the cell index: goal column 3 gives 4 * MAP_W.
			iGoal_V_X = (In_iVal + 1) * DEF.MAP_W;
		}
		// y
		public void Set_Goal_Y(int In_iVal)
		{
			iGoal_Y = In_iVal;
			// The cast truncates, so goal row 2 gives (int)(3.4 * MAP_H).
			iGoal_V_Y = (int)((In_iVal + 1.4) * DEF.MAP_H);
		}

		// 値取得
		public int Get_Goal_X() { return iGoal_X; }
		public int Get_Goal_Y() { return iGoal_Y; }
		public int Get_Goal_V_X() { return iGoal_V_X; }
		public int Get_Goal_V_Y() { return iGoal_V_Y; }

		// 座標セット
		public void Set_Goal(int x, int y)
		{
			Set_Goal_X(x);
			Set_Goal_Y(y);
		}

		// ゴール解放
		public void Update_Goal()
		{
			int x = Get_Goal_X();
			int y = Get_Goal_Y();

			// Indexes Map directly with no range check, so it needs Map built and a goal inside
			// the grid; with no goal tile the goal stays at (0, 0) and that cell is changed. Each
			// call adds -1 again.
			Map[x, y].Add_SY(-1);
		}

		// 最後のゴール解放
		public void Update_LastGoal()
		{
			int x = Get_Goal_X();
			int y = Get_Goal_Y();

			// Same direct indexing as Update_Goal, but adds to SX instead of SY.
			Map[x, y].Add_SX(1);
		}

		// ゴール位置の初期化
		public void Init_Goal() { Set_Goal(0, 0); }

		// メダル位置
		// x
		public void Set_Medal_X(int In_iVal)
		{
			iMedal_X = In_iVal;
			iMedal_V_X = (In_iVal + 1) * DEF.MAP_W;
		}
		// y
		public void Set_Medal_Y(int In_iVal)
		{
			iMedal_Y = In_iVal;
			iMedal_V_Y = (int)((In_iVal + 1.4) * DEF.MAP_H);
		}

		// 値取得
		public int Get_Medal_X() { return iMedal_X; }
		public int Get_Medal_Y() { return iMedal_Y; }
		public int Get_Medal_V_X() { return iMedal_V_X; }
		public int Get_Medal_V_Y() { return iMedal_V_Y; }

		// 座標セット
		public void Set_Medal(int x, int y)
		{
			Set_Medal_X(x);
			Set_Medal_Y(y);
		}

		// メダル位置の初期化
		public void Init_Medal() { Set_Medal(-2, -2); }

		// メダル解放
		public void Update_Medal()
		{
			int x = Get_Medal_X();
			int y = Get_Medal_Y();

			// Update_State ignores off-grid cells, so once Init_Medal below has moved the medal to
			// (-2, -2) a repeat call changes nothing.
			Update_State(x, y, DEF.MAP_NONE);	// 該当する座標を草原に変更

			// Parks the medal off the grid so a collected medal is not found again.
			Init_Medal();
		}

		// スイッチするまでの回数をセット
		public void Set_NowSwitch(int In_iVal) { iNowSwitch = In_iVal; }

		// 値取得
		public int Get_NowSwitch() { return iNowSwitch; }

		// 加算
		public void Add_NowSwitch(int In_iVal)
		{
			// No lower or upper limit is applied; the count can go negative.
			Set_NowSwitch(Get_NowSwitch() + In_iVal);
		}

		// 0以下か調べる
		public bool Check_Zero_NowSwitch() { return Get_NowSwitch() <= 0; }

		// 値初期化
		public void Init_NowSwitch() { Set_NowSwitch(0); }

		// スイッチスイッチするまでの最大回数をセット
		public void Set_MaxSwitch(int In_iVal) { iMaxSwitch = In_iVal; }

		// 値取得
		public int Get_MaxSwitch() { return iMaxSwitch; }

		// 加算
		public void Add_MaxSwitch(int In_iVal)
		{
			Set_MaxSwitch(Get_MaxSwitch() + In_iVal);
		}
		public void Init_MaxSwitch() { Set_MaxSwitch(0); }

		// ChangeMap
		public int Get_ChangeMap_X(int index) { return iChangeMap_X[index]; }
		public int Get_ChangeMap_Y(int index) { return iChangeMap_Y[index]; }

		// 初期化
		private void Init_ChangeMap()
		{
			// Start with empty arrays so Len_ChangeMap returns 0 instead of failing on null.
			iChangeMap_X = new int[0];
			iChangeMap_Y = new int[0];
		}

		// ChangeMapの長さを返す
		public int Len_ChangeMap()
		{
			return iChangeMap_X.Length;
		}

		// ChangeMapを追加
		public void Add_ChangeMap(int x, int y)
		{
			int len = Len_ChangeMap();

			// The receiver is evaluated before the argument, so the old array is copied into the
			// new one, which is one longer and already stored in the field. With len 2 the new
			// array has size 3 and x lands at index 2.
			iChangeMap_X.CopyTo(iChangeMap_X = new int[len + 1], 0);
			iChangeMap_X[len] = x;

			// The Y array grows in step with X; Len_ChangeMap reads only the X length, so both
			// must always be added together.
			iChangeMap_Y.CopyTo(iChangeMap_Y = new int[len + 1], 0);
			iChangeMap_Y[len] = y;
		}

		// ChangeMapの方を更新
		public void Update_ChangeMap()
		{
			// Called once at the end of Init_Map, after every cell exists, because Update_State
			// works on built Map cells.
			for (int i = 0; i < Len_ChangeMap(); i++)
			{
				int x = Get_ChangeMap_X(i);
				int y = Get_ChangeMap_Y(i);

				// Get_State returns 0 for off-grid cells, so this choice is only meaningful for
				// listed cells inside the grid.
				int next_state = Get_State(x, y) == DEF.MAP_NONE ? DEF.MAP_CHANGE_B : DEF.MAP_CHANGE_A;
				Update_State(x, y, next_state);	// 該当する座標を変更
			}
		}


		// Switch

		// 初期化
		private void Init_Switch()
		{
			Switch = new Game_SwitchProc[0];
		}

		// Switchの長さを返す
		public int Len_Switch()
		{
			return Switch.Length;
		}

		// Switchを追加
		public void Add_Switch(int map, int x, int y)
		{
			// Len_Switch already reads the new, longer array here, so Len_Switch() - 1 is the
			// empty last slot.
			Switch.CopyTo(Switch = new Game_SwitchProc[Len_Switch() + 1], 0);
			Switch[Len_Switch() - 1] = new Game_SwitchProc(map, x, y);
		}

		// 色を変える
		public void Change_Switch(int state, int index)
		{
			Switch[index].Set_State(state);
			// Load_Switch runs after the new state is stored, so it sees the new value.
			Switch[index].Load_Switch();
		}

		// 内容取得
		public int Get_Switch(int index) { return Switch[index].Get_State(); } // 状態
		public int Get_S_X(int index) { return Switch[index].Get_PX(); } // x座標
		public int Get_S_Y(int index) { return Switch[index].Get_PY(); } // y座標
		public int Grid_S_X(int index) { return Switch[index].Grid_X(); } // マップのx座標
		public int Grid_S_Y(int index) { return Switch[index].Grid_Y(); } // マップのy座標

		// 描画
		private void View_Switch(Graphics g, int i)
		{
			// Draws the SW by SH source cell at column SX, row SY of imgMap, scaled into PW by PH
			// at the view position, with the switch's image attributes.
			if (Switch[i].Check_Image() && Switch[i].Check_View())
			{
				Rectangle rect = new Rectangle(
						Switch[i].Get_View_PX(),
						Switch[i].Get_View_PY(),
						Switch[i].Get_PW(),
						Switch[i].Get_PH()
					);

				g.DrawImage(
						imgMap,
						rect,
						Switch[i].Get_SX() * Switch[i].Get_SW(),
						Switch[i].Get_SY() * Switch[i].Get_SH(),
						Switch[i].Get_SW(),
						Switch[i].Get_SH(),
						GraphicsUnit.Pixel,
						Switch[i].IACalc
					);
			}
		}


		// エネミー

		// 初期化
		public void Init_Enemy()
		{
			Enemy = new Game_EnemyProc[0];
		}

		// エネミーの数を返す
		public int Len_Enemy()
		{
			return Enemy.Length;
		}

		// エネミーを追加
		public void Add_Enemy(int map, int x, int y)
		{
			// Same grow-by-one copy as Add_ChangeMap; each add copies the whole array.
			Enemy.CopyTo(Enemy = new Game_EnemyProc[Len_Enemy() + 1], 0);
			Enemy[Len_Enemy() - 1] = new Game_EnemyProc(map, x, y);
		}

		// 内容取得
		public int Get_Enemy(int index) { return Enemy[index].Get_State(); } // 色
		public int Get_E_X(int index) { return Enemy[index].Get_PX(); } // x座標
		public int Get_E_Y(int index) { return Enemy[index].Get_PY(); } // y座標
		public int Grid_E_X(int index) { return Enemy[index].Grid_X(); } // マップのx座標
		public int Grid_E_Y(int index) { return Enemy[index].Grid_Y(); } // マップのy座標
		public int Get_E_Hit(int index) { return Enemy[index].Get_Hit(); } // 発見範囲
		public bool Check_E_RightAlg(int index) { return Enemy[index].Check_RightAlg(); } // 向き

		// プレイヤーのｘ座標を見て向きを変える
		public void Calib_Alg(int px)
		{
			// Every enemy gets its timer set to 90, then faces the player: px at or right of the
			// enemy's x faces right, so px 100 against an enemy at 100 faces right.
			for (int i = 0; i < Len_Enemy(); i++)
			{
				Enemy[i].Set_Timer(90);
				if (px >= Get_E_X(i))
				{
					Enemy[i].Set_RightAlg();
				}
				else
				{
					Enemy[i].Set_LeftAlg();
				}
			}
		}


		// Light

		// 初期化
		public void Init_Light()
		{
			Light = new Game_LightProc[0];
		}

		// Lightの数を返す
		public int Len_Light()
		{
			return Light.Length;
		}

		// 追加
		public void Add_Light(int map, int x, int y)
		{
			// Grow-by-one copy; the new light goes in the last slot.
			Light.CopyTo(Light = new Game_LightProc[Len_Light() + 1], 0);
			Light[Len_Light() - 1] = new Game_LightProc(map, x, y);
		}

		// 内容取得
		public int Get_Light(int index) { return Light[index].Get_State(); } // 色
		public int Get_L_X(int index) { return Light[index].Get_PX(); } // x座標
		public int Get_L_Y(int index) { return Light[index].Get_PY(); } // y座標
		public int Get_L_Hit(int index) { return Light[index].Get_Hit(); } // 発見範囲


		// ロープ

		// 初期化
		public void Init_Rope()
		{
			Rope = new Game_RopeProc[0];
		}

		// Ropeの数を返す
		public int Len_Rope()
		{
			return Rope.Length;
		}

		// Rope設置
		public void Add_Rope(int x, int y)
		{
			// Ropes take no map code, unlike the other object types.
			Rope.CopyTo(Rope = new Game_RopeProc[Len_Rope() + 1], 0);
			Rope[Len_Rope() - 1] = new Game_RopeProc(x, y);
		}

		// 設置
		// 位置の調整
		public void Set_Rope_State(int index, int In_iVal) { Rope[index].Set_State(In_iVal); }
		public int Get_Rope_State(int index) { return Rope[index].Get_State(); }
		/// <summary>
		/// Start point of the rope; for reversed ropes Init_Map moves it right along the run.
		/// </summary>
		public int Get_Rope_X(int index) { return Rope[index].Get_PX(); } // 開始地点
		public int Get_Rope_Y(int index) { return Rope[index].Get_PY(); }
		public int Get_Rope_Hit(int index) { return Rope[index].Get_Hit(); } // 発見範囲
		public int Get_Rope_Hit_X(int index) { return Rope[index].Get_H_X(); }
		public void Add_Rope_X(int index, int In_iVal) { Rope[index].Add_PX(In_iVal); }
		public void Add_Rope_Hit_X(int index, int In_iVal) { Rope[index].Add_H_X(In_iVal); }
		public void Add_Rope_Hit_Y(int index, int In_iVal) { Rope[index].Add_H_Y(In_iVal); }
		public void Init_Rope_Hit_Y(int index) { Rope[index].Init_H_Y(); }
		public int Grid_Rope_X(int index) { return Rope[index].Grid_X(); }
		public int Grid_Rope_Y(int index) { return Rope[index].Grid_Y(); }
		public bool Check_Rope_RightAlg(int index) { return Rope[index].Check_RightAlg(); } // 向き取得
		public void Change_Rope_Alg(int index) { Rope[index].Change_Alg(); } // 向きを変える
		public bool Check_Rope_Max(int index) { return Rope[index].Check_Max(); } // 伸びきったかどうか


		// レッド

		// 初期化
		public void Init_Red()
		{
			Red = new Game_RedProc[0];
		}

		// Redの数を返す
		public int Len_Red()
		{
			return Red.Length;
		}

		// 追加
		public void Add_Red(int map, int x, int y)
		{
			Red.CopyTo(Red = new Game_RedProc[Len_Red() + 1], 0);
			Red[Len_Red() - 1] = new Game_RedProc(map, x, y);
		}

		// 内容取得
		public int Get_Red(int index) { return Red[index].Get_State(); } // 色
		public int Get_R_X(int index) { return Red[index].Get_PX(); }
		public int Get_R_Y(int index) { return Red[index].Get_PY(); }
		/// <summary>
		/// Returns the right edge, not a width: x 200 with hit width 64 gives 264.
		/// </summary>
		public int Get_R_W(int index) { return Get_R_X(index) + Red[index].Get_H_W(); }
		/// <summary>
		/// Returns the bottom edge, y plus hit height.
		/// </summary>
		public int Get_R_H(int index) { return Get_R_Y(index) + Red[index].Get_H_H(); }


		// マップ

		// 取得
		public int Get_State(int x, int y)
		{
			// Off-grid coordinates return 0 instead of throwing, so callers can probe neighbours
			// such as (i, j - 1) or cells past the edge; 0 there is indistinguishable from a
			// stored state of 0.
			int col = 0;

			// 範囲内なら
			if (Check_NotOverflow(x, y))
				col = Map[x, y].Get_State();

			return col;
		}

		// オーバーフローしてないをチェック
		public bool Check_NotOverflow(int x, int y)
		{
			// Upper bounds are exclusive, matching the Map dimensions set from the file.
			return 0 <= x && x < Get_Max_X() && 0 <= y && y < Get_Max_Y();
		}

		// 状態の更新
		public void Update_State(int x, int y, int state)
		{
			// 範囲内なら
			if (Check_NotOverflow(x, y))
			{
				Map[x, y].Set_State(state);
				Map[x, y].Load_Map();
				// State is stored first so Load_Map and Calib_Change both act on the new value;
				// off-grid calls do nothing.
				Map[x, y].Calib_Change();
			}

		}

		// 草原の場所の取得
		private int Get_NormalSY()
		{
			// The returned row is given to every Game_MapProc in Init_Map: world 1 gives 8, worlds
			// 2 and 3 give 10, world 5 gives 9, and any other world, including 4, gives 11.
			int normalSY = 8;
			switch (Const.Get_World())
			{
				case 1:
					normalSY = 8;
					break;
				case 2:
					normalSY = 10;
					break;
				case 3:
					normalSY = 10;
					break;
				case 5:
					normalSY = 9;
					break;
				default:
					normalSY = 11;
					break;
			}
			return normalSY;
		}

		// 初期化
		private void Init_Map()
		{
			// Stage number padded to three digits, so stage 7 reads data/m007.dat. A missing file
			// throws from ReadAllBytes.
			string path = "data/m" + Const.Now_Stage().ToString("000") + ".dat";

			// Byte 0 is the width and byte 1 the height, so each side is at most 255 cells; width
			// times height cell codes follow, stored column by column.
			byte[] baData = File.ReadAllBytes(path);

			// Bounds are set before the loop because Get_State on the cell above, used by the
			// rocket case, checks them.
			Set_Max(baData[0], baData[1]);
			int iMax_X = Get_Max_X();
			int iMax_Y = Get_Max_Y();
			int iNormalSY = Get_NormalSY();

			// データの格納
			Map = new Game_MapProc[iMax_X, iMax_Y];

			for (int i = 0; i < iMax_X; i++)
			{
				for (int j = 0; j < iMax_Y; j++)
				{
					// Cell (i, j) sits at i * height + j + 2; with height 40, cell (1, 3) is byte
					// 45.
					int state = baData[i * iMax_Y + j + 2];

					// Most object tiles become an entry in an object array and leave MAP_NONE in
					// the grid; goal, medal, change and rocket tiles keep a grid state.
					switch (state)
					{
						case DEF.COL_000: case DEF.COL_0F0: case DEF.COL_FF0: // 黒
							// Three source colors collapse into one block color here, and likewise
							// in the blue and red cases below.
							Add_Color(DEF.COL_0F0, i, j);
							state = DEF.MAP_NONE;
							break;
						case DEF.COL_00F: case DEF.COL_0FF: case DEF.COL_FFF: // 青
							Add_Color(DEF.COL_00F, i, j);
							state = DEF.MAP_NONE;
							break;
						case DEF.COL_F00: case DEF.COL_F0F: // 赤
							Add_Color(DEF.COL_F00, i, j);
							state = DEF.MAP_NONE;
							break;
						case DEF.COL_CHG_0: // いろいろ出現ブロック
							Add_Color(DEF.COL_F00, i, j);
							// Len_Color() - 1 is the block just added; both its timer and change
							// time start at 60.
							Set_C_ChangeTime(Len_Color() - 1, 60);
							Set_C_Timer(Len_Color() - 1, 60);
							state = DEF.MAP_NONE;
							break;
						case DEF.MAP_NUMBER_1: case DEF.MAP_NUMBER_2: case DEF.MAP_NUMBER_3: case DEF.MAP_NUMBER_4: // ナンバー
						case DEF.MAP_NUMBER_5: case DEF.MAP_NUMBER_6: case DEF.MAP_NUMBER_7: case DEF.MAP_NUMBER_8:
						case DEF.MAP_NUMBER_9:
							// Passes the tile code minus MAP_NUMBER_0 as the number block's sx.
							Add_Number(state - DEF.MAP_NUMBER_0, i, j);
							state = DEF.MAP_NONE;
							break;
						case DEF.MAP_ENEMY_0: case DEF.MAP_ENEMY_1: case DEF.MAP_ENEMY_2: case DEF.MAP_ENEMY_3: // 敵
						case DEF.MAP_ENEMY_4: case DEF.MAP_ENEMY_5:
							// The enemy keeps the raw tile code as its map argument.
							Add_Enemy(state, i, j);
							state = DEF.MAP_NONE;
							break;
						case DEF.MAP_GOAL: // ゴール
							// The goal tile stays in the grid; if several exist, the last one in
							// column-by-column order wins because Set_Goal overwrites.
							Set_Goal(i, j);
							break;
						case DEF.MAP_MEDAL:
							Set_Medal(i, j);
							break;
						case DEF.MAP_PLAYER: // プレイヤー
							// If several player tiles exist, the last one read sets the start.
							Set_Player(i, j);
							state = DEF.MAP_NONE;
							break;
						case DEF.MAP_SWITCH_A: // 起動用スイッチ
							Add_Switch(DEF.MAP_SWITCH_A, i, j);
							// Each start switch raises both counters by one; a stage with none
							// leaves the count at 0 and opens the goal right after the loop.
							Add_NowSwitch(1);
							Add_MaxSwitch(1);
							state = DEF.MAP_NONE;
							break;
						case DEF.MAP_SWITCH_D: // 色が変わるスイッチ
							Add_Switch(DEF.MAP_SWITCH_D, i, j);
							state = DEF.MAP_NONE;
							break;
						case DEF.MAP_CHANGE_A: case DEF.MAP_CHANGE_B:
							// Change cells keep their state now and are toggled by
							// Update_ChangeMap after the loop.
							Add_ChangeMap(i, j);
							break;
						case DEF.MAP_NORMAL_A: // ロケット
							// The cell above is already built because j runs in the inner loop; at
							// j == 0 the tile stays MAP_NORMAL_A, otherwise it becomes
							// MAP_NORMAL_A2 unless the cell above holds NORMAL_A, UP_A or DOWN_A.
							if (j > 0)
							{
								bool flag = true;
								switch (Get_State(i, j - 1))
								{
									case DEF.MAP_NORMAL_A:
									case DEF.MAP_UP_A:
									case DEF.MAP_DOWN_A:
										flag = false;
										break;
								}
								state = flag ? DEF.MAP_NORMAL_A2 : state;
							}
							break;
						case DEF.MAP_SHUTTER_C: // シャッター
							Add_Shutter(i, j);
							state = DEF.MAP_NONE;
							break;
						case DEF.ROPE_0: // ロープ
							{
								// A run of ROPE_0 tiles to the right in the same row becomes one
								// rope; each tile adds 2 to its hit x, so three tiles give 6.
								state = DEF.MAP_NONE;
								Add_Rope(i, j);
								int index = Len_Rope() - 1;
								Add_Rope_Hit_X(index, 2);
								for (int k = i + 1; k < iMax_X; k++)
								{
									int Tmp = k * iMax_Y + j + 2;
									if (baData[Tmp] == DEF.ROPE_0)
									{
										Add_Rope_Hit_X(index, 2);
										// The consumed byte is blanked so the outer loop reads
										// MAP_NONE there instead of starting another rope.
										baData[Tmp] = DEF.MAP_NONE;
									}
									else
									{
										break;
									}
								}
							}
							break;
						case DEF.ROPE_1: // ロープ反対向き
							{
								state = DEF.MAP_NONE;
								Add_Rope(i, j);
								int index = Len_Rope() - 1;
								// Reversed ropes flip direction once, then each extra tile also
								// moves the start right by MAP_W, so a three-tile run ends 2 *
								// MAP_W right of the first tile.
								Change_Rope_Alg(index);
								Add_Rope_Hit_X(index, 2);
								for (int k = i + 1; k < iMax_X; k++)
								{
									int Tmp = k * iMax_Y + j + 2;
									if (baData[Tmp] == DEF.ROPE_1)
									{
										Add_Rope_Hit_X(index, 2);
										Add_Rope_X(index, DEF.MAP_W);
										baData[Tmp] = DEF.MAP_NONE;
									}
									else
									{
										break;
									}
								}
							}
							break;
						case DEF.MAP_RED_P0_M0: case DEF.MAP_RED_P1_M0: case DEF.MAP_RED_P2_M0: case DEF.MAP_RED_P3_M0: // レッド
						case DEF.MAP_RED_P0_M1: case DEF.MAP_RED_P1_M1: case DEF.MAP_RED_P2_M1: case DEF.MAP_RED_P3_M1:
							Add_Red(state, i, j);
							state = DEF.MAP_NONE;
							break;
						case DEF.MAP_LIGHT_0: case DEF.MAP_LIGHT_1: case DEF.MAP_LIGHT_2: case DEF.MAP_LIGHT_3: // サーチライト
						case DEF.MAP_LIGHT_4: case DEF.MAP_LIGHT_5: case DEF.MAP_LIGHT_6:
							// Lights keep the tile code as their map argument, like enemies and
							// reds.
							Add_Light(state, i, j);
							state = DEF.MAP_NONE;
							break;
						case DEF.MAP_HINT_2: // 起動用グレーテープ
							// Depends on bOperate, which Init sets before calling Reset, so this
							// check sees the flag for the current stage.
							if (!Check_Operate())
								state = DEF.MAP_HINT_B;
							break;
						default:
							break;
					}

					// Each cell's pixel position is its index times the cell size, and every cell
					// receives the same ground row from Get_NormalSY.
					Map[i, j] = new Game_MapProc(
									state,
									i * DEF.MAP_W, j * DEF.MAP_H,
									iNormalSY
								);
				}
			}

			// スイッチに伴うマップの変更のロード
			Update_ChangeMap();

			// Runs after the whole file is read, when the start-switch count is final.
			if (Check_Zero_NowSwitch())
			{
				Update_Goal();
			}
		}

		// マップチップ描画
		private void View_Map_B(Graphics g, int i, int j)
		{
			if (Map[i, j].Check_Image() && Map[i, j].Check_View())
			{
				int half = Map[i, j].Get_PW() / 2;
				// The chip is drawn half a cell right and PH - 1 down from its view position: with
				// PW and PH of 64, that is 32 right and 63 down.
				int offset_y = Map[i, j].Get_PH() - 1;
				Rectangle rect = new Rectangle(
						Map[i, j].Get_View_PX() + half,
						Map[i, j].Get_View_PY() + offset_y,
						Map[i, j].Get_PW(),
						Map[i, j].Get_PH()
					);

				g.DrawImage(
						imgMap,
						rect,
						Map[i, j].Get_SX() * Map[i, j].Get_SW(),
						Map[i, j].Get_SY() * Map[i, j].Get_SH(),
						Map[i, j].Get_SW(),
						Map[i, j].Get_SH(),
						GraphicsUnit.Pixel
					);
			}
		}

		// Colorの初期化
		private void Init_Color()
		{
			ColorMap = new Game_ColorProc[0];
		}

		// Colorの長さを返す
		public int Len_Color()
		{
			return ColorMap.Length;
		}

		// Colorを追加
		public void Add_Color(int color, int x, int y)
		{
			// Same grow-by-one copy; Init_Map relies on the new block being the last index.
			ColorMap.CopyTo(ColorMap = new Game_ColorProc[Len_Color() + 1], 0);
			ColorMap[Len_Color() - 1] = new Game_ColorProc(color, x, y);
		}

		// 色を変える
		public void Change_Color(int color, int index) { ColorMap[index].Set_State(color); }

		// 内容取得
		public int Get_Color(int index) { return ColorMap[index].Get_State(); } // 色
		public int Get_C_X(int index) { return ColorMap[index].Get_PX(); } // x座標
		public int Get_C_Y(int index) { return ColorMap[index].Get_PY(); } // y座標
		private void Set_C_Timer(int index, int In_iVal) { ColorMap[index].Set_Timer(In_iVal); } // タイマーセット
		private void Set_C_ChangeTime(int index, int In_iVal) { ColorMap[index].Set_ChangeTime(In_iVal); } // 消えるまでの時間セット

		// 描画
		private void View_Color(Graphics g, int i)
		{
			// Above 15 the block draws every frame; at 15 or less it draws only on even timer
			// values, so 15 is hidden, 14 drawn, 13 hidden.
			if (ColorMap[i].Get_Timer() > 15 || (ColorMap[i].Get_Timer() % 2) == 0)
			{
				if (ColorMap[i].Check_Image() && ColorMap[i].Check_View())
				{
					int x = ColorMap[i].Get_View_PX();
					int y = ColorMap[i].Get_View_PY();
					// Alpha 128 makes the color a half-transparent overlay on the cell.
					int alpha = 128;

					Brush brush;
					switch (ColorMap[i].Get_State())
					{
						case DEF.COL_000:
							brush = new SolidBrush(Color.FromArgb(alpha, Color.Black));
							break;
						case DEF.COL_00F:
							brush = new SolidBrush(Color.FromArgb(alpha, Color.Blue));
							break;
						case DEF.COL_0F0:
							brush = new SolidBrush(Color.FromArgb(alpha, Color.Green));
							break;
						case DEF.COL_0FF:
							brush = new SolidBrush(Color.FromArgb(alpha, Color.Aqua));
							break;
						case DEF.COL_F00:
							brush = new SolidBrush(Color.FromArgb(alpha, Color.Red));
							break;
						case DEF.COL_F0F:
							brush = new SolidBrush(Color.FromArgb(alpha, Color.Purple));
							break;
						case DEF.COL_FF0:
							brush = new SolidBrush(Color.FromArgb(alpha, Color.Yellow));
							break;
						default:
							brush = new SolidBrush(Color.FromArgb(alpha, Color.White));
							break;
					}

					g.FillRectangle(brush, x, y, DEF.MAP_W, DEF.MAP_H);
					// A new brush is made on every draw, so it is disposed here each time.
					brush.Dispose();
				}
			}
		}

		//////////////////////////
		// ナンバーブロック

		// 初期化
		private void Init_Number()
		{
			Number = new Game_NumberProc[0];
		}

		// ナンバーの数を返す
		public int Len_Number()
		{
			return Number.Length;
		}

		// 追加
		public void Add_Number(int sx, int x, int y)
		{
			Number.CopyTo(Number = new Game_NumberProc[Len_Number() + 1], 0);
			Number[Len_Number() - 1] = new Game_NumberProc(sx, x, y);
		}

		// 数字を減らす
		public void Update_Number()
		{
			for (int i = 0; i < Len_Number(); i++)
			{
				// Every number block is lowered at once, not just one.
				Number[i].Add_SX(-1);
			}
		}

		// 当たり判定
		public bool Check_HitNumber(int p_grid_x, int p_grid_y)
		{
			bool luck = false;

			for (int i = 0; i < Len_Number(); i++)
			{
				// Returns true at the first non-zero number block on the given grid cell; blocks
				// at zero never block.
				if ( (Number[i].Check_ZeroNumber() == false) //ナンバーが0じゃない
					&& (p_grid_x == Number[i].Grid_X())		// ブロックと位置が重なっている
					&& (p_grid_y == Number[i].Grid_Y())
				   )
				{
					luck = true;
					break;
				}
			}

			return luck;
		}

		// 描画
		private void View_Number(Graphics g, int i)
		{
			if (Number[i].Check_Image() && Number[i].Check_View())
			{
				Rectangle rect = new Rectangle(
						Number[i].Get_View_PX(),
						Number[i].Get_View_PY(),
						Number[i].Get_PW(),
						Number[i].Get_PH()
					);

				// Number blocks draw from imgNumber, not the map chip sheet.
				g.DrawImage(
						imgNumber,
						rect,
						Number[i].Get_SX() * Number[i].Get_SW(),
						Number[i].Get_SY() * Number[i].Get_SH(),
						Number[i].Get_SW(),
						Number[i].Get_SH(),
						GraphicsUnit.Pixel,
						Number[i].IACalc
					);
			}
		}


		/////////////////////////////////
		// シャッターブロック

		// 初期化
		private void Init_Shutter()
		{
			Shutter = new Game_ShutterProc[0];
		}


		// しゃったーの数を返す
		public int Len_Shutter()
		{
			return Shutter.Length;
		}

		// 追加
		public void Add_Shutter(int x, int y)
		{
			Shutter.CopyTo(Shutter = new Game_ShutterProc[Len_Shutter() + 1], 0);
			Shutter[Len_Shutter() - 1] = new Game_ShutterProc(x, y);
		}

		// 状態を変更
		public void Update_Shutter(int state)
		{
			for (int i = 0; i < Len_Shutter(); i++)
			{
				// Every shutter receives the same state.
				Shutter[i].Set_State(state);
			}
		}

		// 当たり判定
		public bool Check_HitShutter(int p_grid_x, int p_grid_y)
		{
			bool luck = false;

			for (int i = 0; i < Len_Shutter(); i++)
			{
				// True only when a shutter that is not open sits on the given cell.
				if ((Shutter[i].Check_Open() == false) //開く状態じゃない
					&& (p_grid_x == Shutter[i].Grid_X())		// ブロックと位置が重なっている
					&& (p_grid_y == Shutter[i].Grid_Y())
				   )
				{
					luck = true;
					break;
				}
			}

			return luck;
		}

		// 描画
		private void View_Shutter(Graphics g, int i)
		{
			if (Shutter[i].Check_Image() && Shutter[i].Check_View())
			{
				// The shutter's y is raised by its timer, so a larger timer draws it higher.
				Rectangle rect = new Rectangle(
						Shutter[i].Get_View_PX(),
						Shutter[i].Get_View_PY() - Shutter[i].Get_Timer(),
						Shutter[i].Get_PW(),
						Shutter[i].Get_PH()
					);

				g.DrawImage(
						imgMap,
						rect,
						Shutter[i].Get_SX() * Shutter[i].Get_SW(),
						Shutter[i].Get_SY() * Shutter[i].Get_SH(),
						Shutter[i].Get_SW(),
						Shutter[i].Get_SH(),
						GraphicsUnit.Pixel,
						Shutter[i].IACalc
					);
			}
		}

		////////////////////////////////

		// 操作可能ステージの更新
		public void Set_Operate(bool In_bVal) { bOperate = In_bVal; }

		// 操作可能ステージかを調べる
		public bool Check_Operate() { return bOperate; }


		//////////////////////////////////////////////////////////////////////////////
		// メソッド
		//////////////////////////////////////////////////////////////////////////////

		// 初期化
		public Game_StageProc(bool operate) { Init(operate); }

		// 初期化
		public void Init(bool operate)
		{
			// イメージの格納
			imgMap = new Bitmap("data/gamestart/chip[30].dat");
			// Both sheets are read at each Init; Dist is the place that disposes them.
			imgNumber = new Bitmap("data/gamestart/chip[40].dat");

			// 操作可能ステージの設定
			Set_Operate(operate);

			// 値初期化
			Reset();
		}

		// 初期化
		public void Reset()
		{
			// Every collection and counter is emptied before Init_Map; without it a second Reset
			// would append to old arrays and count start switches twice.
			Init_Max();
			Init_Player();
			Init_Goal();
			Init_Medal();

			Init_Switch();
			Init_ChangeMap();
			Init_NowSwitch();
			Init_MaxSwitch();

			Init_Color();
			Init_Enemy();
			Init_Number();
			Init_Shutter();
			Init_Light();
			Init_Rope();
			Init_Red();

			// 共有リソースを操作するので最後に持ってくる
			Init_Map();
		}


		// 工程処理
		public void Meas()
		{
			// Colorの処理
			for (int i = 0; i < Len_Color(); i++)
			{
				// Switches and ropes are not advanced here; ropes are changed through the Rope
				// accessors instead.
				ColorMap[i].Meas();
			}

			// Numberの処理
			for (int i = 0; i < Len_Number(); i++)
			{
				Number[i].Meas();
			}

			// Shutterの処理
			for (int i = 0; i < Len_Shutter(); i++)
			{
				Shutter[i].Meas();
			}

			// Enemyの処理
			for (int i = 0; i < Len_Enemy(); i++)
			{
				Enemy[i].Meas();
			}

			// Lightの処理
			for (int i = 0; i < Len_Light(); i++)
			{
				Light[i].Meas();
			}

			// Redの処理
			for (int i = 0; i < Len_Red(); i++)
			{
				Red[i].Meas();
			}

		}

		// 描画
		public void View(Graphics g)
		{
			// Visible range starts one cell before the camera cell. With the camera at 5 * MAP_W,
			// columns 4 to 15 are drawn. At camera 0, the start -1 gives an end of 11, then the
			// start clamps to 0.
			int beforeMax_X = Camera.Get_X() / DEF.MAP_W - 1;
			int beforeMax_Y = Camera.Get_Y() / DEF.MAP_H - 1;
			int Maxpx_X = beforeMax_X + 10 + 2;
			int Maxpx_Y = beforeMax_Y + 7 + 2;


			if (beforeMax_X < 0)
				beforeMax_X = 0;
			if (beforeMax_Y < 0)
				beforeMax_Y = 0;

			if (Maxpx_X > Get_Max_X())
				Maxpx_X = Get_Max_X();
			if (Maxpx_Y > Get_Max_Y())
				Maxpx_Y = Get_Max_Y();

			// ナンバーの描画
			for (int i = 0; i < Len_Number(); i++)
				View_Number(g, i);

			// シャッターの描画
			for (int i = 0; i < Len_Shutter(); i++)
				View_Shutter(g, i);

			// 前面に描くマップチップ以外の描画
			for (int i = beforeMax_X; i < Maxpx_X; i++)
			{
				for (int j = beforeMax_Y; j < Maxpx_Y; j++)
				{
					// Rocket-type cells are skipped in this pass and drawn last, so they cover the
					// color blocks, switches and enemy ranges.
					switch (Get_State(i, j))
					{
						case DEF.MAP_NORMAL_A:
						case DEF.MAP_UP_A:
						case DEF.MAP_DOWN_A:
							continue;
						default:
							View_Map_B(g, i, j);
							break;
					}
				}
			}

			// カラーブロックの描画
			for (int i = 0; i < Len_Color(); i++)
			{
				View_Color(g, i);
			}

			// スイッチの描画
			for (int i = 0; i < Len_Switch(); i++)
			{
				View_Switch(g, i);
			}

			// 敵の発見範囲描画
			View_Enemy_Light(g);

			// 前面に描くマップチップの描画
			for (int i = beforeMax_X; i < Maxpx_X; i++)
			{
				for (int j = beforeMax_Y; j < Maxpx_Y; j++)
				{
					switch (Get_State(i, j))
					{
						case DEF.MAP_NORMAL_A:
						case DEF.MAP_UP_A:
						case DEF.MAP_DOWN_A:
							View_Map_B(g, i, j);
							break;
						default:
							continue;
					}
				}
			}
		}

		/// <summary>
		/// Draws only the enemies' ranges through View_Hit; the enemies themselves are drawn by
		/// View_Enemy, which callers invoke separately.
		/// </summary>
		public void View_Enemy_Light(Graphics g)
		{
			// 敵の描画
			for (int i = 0; i < Len_Enemy(); i++)
			{
				Enemy[i].View_Hit(g);
			}
		}

		// エネミーの描画
		public void View_Enemy(Graphics g)
		{
			for (int i = 0; i < Len_Enemy(); i++)
			{
				Enemy[i].View(g);
			}
		}

		// ライトの描画
		public void View_Light(Graphics g)
		{
			for (int i = 0; i < Len_Light(); i++)
			{
				Light[i].View_Hit(g);
			}
		}

		// レッドの描画
		public void View_Red(Graphics g)
		{
			for (int i = 0; i < Len_Red(); i++)
			{
				Red[i].View_Hit(g);
			}
		}

		// ロープの描画
		public void View_Rope(Graphics g)
		{
			for (int i = 0; i < Len_Rope(); i++)
			{
				Rope[i].View_Hit(g);

				// 回転用計算
				Rectangle rect;
				int sign = Rope[i].Check_RightAlg() ? 1 : -1;
				// sign is 1 facing right and -1 facing left; the head shifts 32 pixels per H_Y
				// step that way, so H_Y 3 facing left gives -96.
				int rotation = Rope[i].Get_H_Y() * 32 * sign;

				// World positions become screen positions by subtracting the camera offset.
				rect = new Rectangle(
						Rope[i].Get_PX() - Camera.Get_X() + rotation,
						Rope[i].Get_PY() - Camera.Get_Y(),
						Rope[i].Get_PW(),
						Rope[i].Get_PH()
					);

				// 先頭
				g.DrawImage(
						imgMap,
						rect,
						(sign + 1) / 2 * 64,
						0,
						64, 64,
						GraphicsUnit.Pixel
						);

				// 縮める
				g.DrawImage(
						imgMap,
						rect,
						Rope[i].Get_SX() * Rope[i].Get_SW(),
						Rope[i].Get_SY() * Rope[i].Get_SH(),
						Rope[i].Get_SW(),
						Rope[i].Get_SH(),
						GraphicsUnit.Pixel
						);
			}
		}

		// 破棄
		public void Dist()
		{
			// ビットマップの破棄
			imgMap.Dispose();
			// View and View_Rope draw from these bitmaps, so nothing may draw after Dist.
			imgNumber.Dispose();


			// エネミーの音を消す
			for (int i = 0; i < Len_Enemy(); i++)
			{
				// Each enemy releases its own resources through its Dist.
				Enemy[i].Dist();
			}
		}

		// ミスカウント
		public void Miss()
		{
			// エネミー、赤のタイマーを設定
			for (int i = 0; i < Len_Enemy(); i++)
			{
				// After a miss, every enemy and red timer is set to 2.
				Enemy[i].Set_Timer(2);
			}

			for (int i = 0; i < Len_Red(); i++)
			{
				Red[i].Set_Timer(2);
			}
		}
	}
}
