/*
 * Keeps the game's shared state in a single instance reached through Create. This covers the
 * current game state with a change flag, the chosen chapter (World, 0 to 7) and stage, result
 * values, and per-chapter score and option-bit lists. Clear, complete, medal and speed-star checks
 * are all derived from those two lists. The lists are written to and read from a 68-byte file in
 * which each 32-bit value is XOR-masked. The instance also holds chapter titles, missions and
 * story lines, validates replay files before use, and opens a share page with given text in the
 * browser.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Web;
using System.Diagnostics;

namespace RenreRa
{
	public class ConstProc
    {
        #region ConstProc

        //==================================
        ///  フィールド

        private Int32 iGameState;
        /// <summary>
        /// Raised by every Set_GameState call and cleared only by OK_GameState. Check_GameState
        /// therefore reports a state change that has not been acknowledged yet.
        /// </summary>
        private Boolean bChangeFlag;
        private Int32 iGameSub;

        /// <summary>
        /// Check_ReplayFile empties this and writes the path back only when every test passes.
        /// </summary>
        private String sReplayFile;
        private Int32 iResultScore;
		private Int32 iResultOption;
		private Int32 iResultReport;

        /// <summary>
        /// Chapter index; it selects the row in the text tables and the entry in the score and
        /// option lists. Next_World and Back_World do not clamp it.
        /// </summary>
        private Int32 iWorld;
        private Int32 iStage;

        /// <summary>
        /// Rows are chapter indices 0 to 7. sSubTitle has 2 columns (label, title), sSubComment has
        /// 3 (rank name, text A, text B), and sSubStory has 9 (headline, then eight lines).
        /// </summary>
        private String[,] sSubTitle;
        private String[,] sSubComment;
        private String[,] sSubStory;

        /// <summary>
        /// Eight scores, one per chapter; a value below 200000 marks that chapter as cleared.
        /// </summary>
        private Int32[] iScoreList;
        /// <summary>
        /// Nine bit sets. Indices 0 to 7 hold each chapter's medal bits, and index 8 is a shared
        /// slot whose bit 0 is the operate setting.
        /// </summary>
        private Int32[] iOptionList;

        private StringFormat sfCenter;

        private Boolean bCloseFlag;

        public Game_KeyProc G_Key;

        #endregion

        #region GameState

        //==================================
        ///  ゲームステート

        /* ゲームステートを設定 */
        public void Set_GameState(Int32 In_iState)
        {
            this.iGameState = In_iState;
            // Raised even when the value does not change, so setting the same state again still
            // reports a change.
            this.bChangeFlag = true;
        }

        /* ゲームステートを取得 */
        public Int32 Get_GameState()
        {
            return this.iGameState;
        }

        /* 切り替え確認 */
        public Boolean Check_GameState()
        {
            return this.bChangeFlag;
        }
        public void OK_GameState()
        {
            this.bChangeFlag = false;
        }

        /* 初期化メソッド */
        public void Init_GameState()
        {
            this.Set_GameState(DEF.GAME_OP);
        }

        #endregion

        #region GameSub

        //==================================
        ///  ゲームサブ

        /* ゲームサブを設定 */
        public void Set_GameSub(int In_iState)
        {
            this.iGameSub = In_iState;
        }

        /* ゲームサブを取得 */
        public Int32 Get_GameSub()
        {
            return this.iGameSub;
        }

        /* 初期化メソッド */
        public void Init_GameSub()
        {
            this.Set_GameSub(1);
        }

        #endregion

        #region ReplayFile

        //==================================
        ///  リプレイファイル名

        /* リプレイファイル名を設定 */
        public void Set_ReplayFile(String file)
        {
            this.sReplayFile = file;
        }

        /* リプレイファイル名を取得 */
        public String Get_ReplayFile()
        {
            return this.sReplayFile;
        }

        /* 初期化メソッド */
        public void Init_ReplayFile()
        {
            this.Set_ReplayFile("");
        }

        /* リプレイファイル名チェック */
        public Boolean Check_ReplayFile()
        {
            Boolean bOK = false;
            String sReplayFile = this.Get_ReplayFile();

            // After this, every failure path below returns false with the stored name empty; only
            // the success path stores it again.
            this.Init_ReplayFile();	//次回リプレイを考えると初期化しておくべきか

            // ファイルが無い場合
            if (!File.Exists(sReplayFile))
            {
                MessageBox.Show("ファイルが存在しません。", DEF.ERR_H_ERR);
                return bOK;
            }

            // データが不正な場合
            byte[] reader = File.ReadAllBytes(sReplayFile);
            // Accepts only a file of exactly 144019 bytes whose first byte, the chapter, is at
            // most Max_World (7). A byte cannot be negative, so no lower bound is tested.
            if (reader.Length != 144019 || reader[0] > this.Max_World())
            {
                MessageBox.Show("選択されたファイルが不正です。", DEF.ERR_H_ERR);
                return bOK;
            }

            // リプレイの有効確認
            int To = DEF.VER_REP_MAX;
            int Ro = DEF.VER_REP_MIN;
            // Byte 1 holds the replay's version. It must lie between DEF.VER_REP_MIN and
            // DEF.VER_REP_MAX inclusive, and all three numbers are shown through Get_Version when
            // it does not.
            int Rv = reader[1];

            if (Ro > Rv || Rv > To)
            {
                String sLog;

                sLog = "リプレイのバージョンが非対応です。";
                sLog += "\nリプレイ：ver." + this.Get_Version(Rv);
                sLog += "\n再生可能：ver.";
                sLog += this.Get_Version(Ro) + " ≦ [version] ≦ ver." + this.Get_Version(To);

                MessageBox.Show(sLog, DEF.ERR_H_ERR);
                return bOK;
            }

            int world = reader[0];
            // A replay is refused for a chapter whose loaded score does not yet count as cleared.
            if (!this.Check_ClearWorld(world))
            {
                String sLog;
                sLog = this.Get_SubNumber(world) + "は未クリアです。";

                MessageBox.Show(sLog, DEF.ERR_H_ERR);
                return bOK;
            }

            // Only now, with every check passed, do the chapter from byte 0 and the path become
            // current, so Get_World and Get_ReplayFile reflect the replay.
            this.Set_World(world);
            this.Set_ReplayFile(sReplayFile);
            // ここまで来れば問題無しと判断
            bOK = true;

            return bOK;
        }

        #endregion

        #region Operate

        //==================================
        ///  オペレート

        /* オペレートを設定 */
        public void Set_Operate(int In_iState)
        {
            // Slot Max_World()+1 = 8 is the shared last option slot. The mask clears bit 0 and bit
            // 31 and keeps bits 1 to 30, then In_iState is ORed in, so only 0 or 1 leaves the
            // other bits alone. For example, a stored 0x06 becomes 0x07 with 1 and stays 0x06 with
            // 0.
            int val = this.Get_OptionList(Max_World() + 0x01);
            val &= 0x7FFFFFFE;
            val |= In_iState;
            this.Set_OptionList(Max_World() + 0x01, val);
        }

        /* オペレートを取得 */
        public int Get_Operate()
        {
            // Isolates bit 0 of the shared slot, so the result is 0 or 1.
            return (this.Get_OptionList(Max_World() + 0x01) & 0x01);
        }

        #endregion

        #region ResultScore

        //==================================
        ///  リザルトスコア

        /* スコアを設定・取得 */
        public void Set_ResultScore(int In_iVal)
        {
            this.iResultScore = In_iVal;
        }
        public int Get_ResultScore()
        {
            return this.iResultScore;
        }

        #endregion

        #region ResultOption

        //==================================
        ///  リザルトオプション

        /* オプションを設定・取得 */
        public void Set_ResultOption(int In_iVal)
        {
            this.iResultOption = In_iVal;
        }
        public int Get_ResultOption()
        {
            return this.iResultOption;
        }

        #endregion

        #region ResultReport

        //==================================
        ///  リザルトレポート

        /* 成績を設定・取得 */
        public void Set_ResultReport(int In_iVal)
        {
            this.iResultReport = In_iVal;
        }
        public int Get_ResultReport()
        {
            return this.iResultReport;
        }

        #endregion



        #region World

        //==================================
        ///  [------] の処理

        /* [------]を設定 */
        public void Set_World(int In_iState)
        {
            this.iWorld = In_iState;
        }

        /* [------]を取得 */
        public Int32 Get_World()
        {
            return this.iWorld;
        }

        /* [------] 加算 */
        public void Add_World(int In_iVal)
        {
            this.Set_World(this.Get_World() + In_iVal);
        }

        /* [------] 加算 値固定 */
        public void Next_World()
        {
            this.Add_World(0x01);
        }
        public void Back_World()
        {
            this.Add_World(-0x01);
        }

        /* 初期化メソッド */
        public void Init_World()
        {
            this.Set_World(0x00);
        }

        /* [------] 最小値 */
        public int Min_World()
        {
            return 0;
        }

        /* [------] 最大値 */
        public int Max_World()
        {
            // Chapters run from 0 to 7, so lists sized Max_World()+1 have 8 entries.
            return 7;
        }

        /* [------] 最小値 チェック */
        public Boolean Check_Min_World()
        {
            // Uses <= here and >= in Check_Max_World, so a value pushed past either end still
            // counts as being at the limit.
            return (this.Get_World() <= this.Min_World());
        }

        /* [------] 最大値 チェック */
        public Boolean Check_Max_World()
        {
            return (this.Get_World() >= this.Max_World());
        }

        #endregion

        #region Stage

        //==================================
        ///  [--] の処理

        /* [--]を設定 */
        public void Set_Stage(int In_iState)
        {
            this.iStage = In_iState;
        }

        /* [--]を取得 */
        public Int32 Get_Stage()
        {
            return this.iStage;
        }

        /* [--] 加算 */
        public void Add_Stage(int In_iVal)
        {
            this.Set_Stage(this.Get_Stage() + In_iVal);
        }

        /* [--] 加算 値固定 */
        public void Next_Stage()
        {
            this.Add_Stage(0x01);
        }
        public void Back_Stage()
        {
            this.Add_Stage(-0x01);
        }

        /* 初期化メソッド */
        public void Init_Stage()
        {
            this.Set_Stage(0x00);
        }

        /* [--] 最小値 */
        public int Min_Stage()
        {
            return 0;
        }

        /* [--] 最大値 */
        public Int32 Max_Stage()
        {
            int setMax = 0;
            // Each case is that chapter's stage count minus one; for example, chapter 0 has 12
            // stages, so its last index is 11. A chapter outside 0 to 7 matches no case and gives
            // 0.
            switch (this.Get_World())
            {
                case 0:
                    setMax = (12 - 1);
                    break;
                case 1:
                    setMax = (08 - 1);
                    break;
                case 2:
                    setMax = (10 - 1);
                    break;
                case 3:
                    setMax = (10 - 1);
                    break;
                case 4:
                    setMax = (09 - 1);
                    break;
                case 5:
                    setMax = (10 - 1);
                    break;
                case 6:
                    setMax = (10 - 1);
                    break;
                case 7:
                    setMax = (10 - 1);
                    break;
            }
            return setMax;
        }

        /* [--] 最小値 チェック */
        public Boolean Check_Min_Stage()
        {
            return (this.Get_Stage() <= this.Min_Stage());
        }

        /* [--] 最大値 チェック */
        public Boolean Check_Max_Stage()
        {
            return (this.Get_Stage() >= this.Max_Stage());
        }

        /* [------][--] 番号合わせ */
        public int Now_Stage()
        {
            // Packs chapter and stage into one number; for example, chapter 2, stage 5 gives 205.
            // No overlap occurs because Max_Stage never exceeds 11.
            return (this.Get_World() * 100 + this.Get_Stage());
        }

        #endregion

        #region ストーリー

        //==================================
        ///  ストーリー

        /* バージョン */
        public String Get_Title()
        {
            return ("怪盗レオン ver." + this.Get_Version(DEF.VERSION));
        }
        public String Get_Version(int ver)
        {
            // Reads the integer as hundredths; for example, 105 gives 1.05 and 120 gives 1.20. The
            // decimal separator follows the current culture.
            return ((ver / 100.0d).ToString("0.00"));
        }

        /* タイトル */
        public String Get_SubNumber(int index)
        {
            // An index outside 0 to 7 throws, since the table has 8 rows.
            return this.sSubTitle[index, 0];
        }
        public String Get_SubTitle(int index)
        {
            return this.sSubTitle[index, 1];
        }
        public String Now_SubNumber()
        {
            return this.Get_SubNumber(this.Get_World());
        }
        public String Now_SubTitle()
        {
            return this.Get_SubTitle(this.Get_World());
        }

        /* ミッション */
        public String Get_SubRank(int index)
        {
            return this.sSubComment[index, 0];
        }
        public String Get_SubComment_A(int index)
        {
            return this.sSubComment[index, 1];
        }
        public String Get_SubComment_B(int index)
        {
            return this.sSubComment[index, 2];
        }
        public String Now_SubRank()
        {
            return this.Get_SubRank(this.Get_World());
        }
        public String Now_SubComment_A()
        {
            return this.Get_SubComment_A(this.Get_World());
        }
        public String Now_SubComment_B()
        {
            return this.Get_SubComment_B(this.Get_World());
        }
        public String Now_SubComment()
        {
            // The text in column 1 is returned until the current chapter's SAVE_OTHE1 bit is set;
            // from then on, the text in column 2.
            if (!this.Check_NowOption(DEF.SAVE_OTHE1))
            {
                return this.Now_SubComment_A();
            }
            return this.Now_SubComment_B();
        }

        /* あらすじ */
        public String Get_MainStory(int index)
        {
            return this.sSubStory[index, 0];
        }
        public String Get_SubStory(int index, int num)
        {
            // num 0 to 7 is shifted past the headline in column 0, so num 7 reads column 8.
            return this.sSubStory[index, num + 1];
        }
        public String Now_MainStory()
        {
            return this.Get_MainStory(this.Get_World());
        }
        public String Now_SubStory(int num)
        {
            return this.Get_SubStory(this.Get_World(), num);
        }

        #endregion

        #region スコア管理

        //==================================
        ///  スコア管理

        /* スコアの設定 */
        public void Set_ScoreList(int index, int In_iVal)
        {
            this.iScoreList[index] = In_iVal;
        }

        /* スコアの取得 */
        public int Get_ScoreList(int index)
        {
            return this.iScoreList[index];
        }

        /* スコアリストの大きさ */
        public int Len_ScoreList()
        {
            return this.iScoreList.Length;
        }

        /* 初期化メソッド */
        public void Init_ScoreList()
        {
            // One entry per chapter, each starting at 1000000. That is not below the 200000
            // threshold, so no chapter starts out cleared.
            this.iScoreList = new Int32[Max_World() + 0x01];
            for (int i = 0; i < this.Len_ScoreList(); i++)
            {
                this.iScoreList[i] = 1000000;
            }
        }

        /* 現在のスコア */
        public void Set_NowScore(int In_iVal)
        {
            this.Set_ScoreList(this.Get_World(), In_iVal);
        }
        public int Get_NowScore()
        {
            return this.Get_ScoreList(this.Get_World());
        }

        //==================================
        ///  スコア全閲覧

        #region メソッド

        /* 全スコアをセット */
        public void Complete_ScoreList()
        {
            for (int n = 0; n < Len_ScoreList(); n++)
            {
                // 18000 is below 200000, so this marks every chapter as cleared; the option bits
                // are not touched.
                iScoreList[n] = 18000;
            }
        }

        /* 全スコアの合計 */
        public int Get_AllScore()
        {
            // Adds all 8 scores; at the 1000000 defaults the total is 8000000, well inside int
            // range.
            int iTotal = 0;
            for (int n = 0; n < Len_ScoreList(); n++)
            {
                iTotal += this.Get_ScoreList(n);
            }
            return iTotal;
        }
        #endregion

        #endregion

        #region オプション管理

        //==================================
        ///  オプション管理

        /* オプションの設定 */
        public void Set_OptionList(int index, int In_iVal)
        {
            this.iOptionList[index] = In_iVal;
        }

        /* オプションの取得 */
        public int Get_OptionList(int index)
        {
            return this.iOptionList[index];
        }

        /* オプションリストの大きさ */
        public int Len_OptionList()
        {
            return this.iOptionList.Length;
        }

        /* 初期化メソッド */
        public void Init_OptionList()
        {
            // One slot per chapter plus the shared last slot at index 8, all starting with no bits
            // set.
            this.iOptionList = new Int32[Max_World() + 0x02];
            for (int i = 0; i < this.Len_OptionList(); i++)
            {
                this.iOptionList[i] = 0;
            }
        }

        /* リスト初期化 ランキング用データを除く */
        public void Reset_OptionList()
        {
            // Stops one short of the end, so the shared last slot and its operate bit are kept.
            for (int i = 0; i < this.Len_OptionList() - 1; i++)
            {
                this.iOptionList[i] = 0;
            }
        }

        //==================================
        ///  オプション全閲覧

        #region メソッド

        /* 全オプションをセット */
        public void Complete_OptionList()
        {
            for (int n = 0; n < Len_OptionList() - 1; n++)
            {
                // int.MaxValue sets bits 0 to 30 in each chapter slot, so every medal bit reads as
                // earned. The shared last slot is left as it is.
                iOptionList[n] = int.MaxValue;
            }
        }

        #endregion

        #region オプション操作

        /* オプションリスト 加算 */
        public void Add_OptionList(int index, int bit)
        {
            // ORs bits in, so this path never clears an earned bit, and adding a bit twice changes
            // nothing.
            this.Set_OptionList(index, this.Get_OptionList(index) | bit);
        }

        /* オプション設定 加算 */
        public void Add_NowOption(int bit)
        {
            this.Add_OptionList(this.Get_World(), bit);
        }

        /* オプションリスト チェック */
        public Boolean Check_OptionList(int index, int bit)
        {
            // True if any bit of the mask is set, so a mask of several bits does not require all
            // of them.
            return ((this.Get_OptionList(index) & bit) != 0);
        }

        /* オプション設定 チェック */
        public Boolean Check_NowOption(int bit)
        {
            return this.Check_OptionList(this.Get_World(), bit);
        }

        #endregion

        #region クリア条件

        //==================================
        ///  クリア条件

        /* スコアからクリアを見る */
        public Boolean Check_ClearWorld(int index)
        {
            // A score below 200000 counts as cleared; the default of 1000000 does not.
            return (this.Get_ScoreList(index) < 200000);
        }

        /* 現在のワールドがクリア済みか */
        public Boolean Check_NowClearWorld()
        {
            return this.Check_ClearWorld(this.Get_World());
        }

        /* タイムアタックプレイの可否 */
        public Boolean Check_CanTimeAttack()
        {
            // Depends only on chapter 0 being cleared.
            return this.Check_ClearWorld(0);
        }

        /* 次のワールドのタイムアタックプレイの可否 */
        public Boolean Check_Next_TimeAttack()
        {
            return this.Check_ClearWorld(this.Get_World() + 1);
        }

        /* 全ワールドクリアしているか */
        public Boolean Check_AllClearWorld()
        {
            Boolean bOK = true;
            // Returns false at the first uncleared chapter among 0 to 7.
            for (int i = 0; i < (this.Max_World() + 1); i++)
            {
                if (!this.Check_ClearWorld(i))
                {
                    bOK = false;
                    break;
                }
            }
            return bOK;
        }

        #endregion

        #region コンプリート条件

        //==================================
        ///  コンプリート条件

        /* オプションからコンプリートを見る */
        public Boolean Check_CompleteWorld(int index)
        {
            // Complete means cleared and holding all four medal bits: SAVE_NOMIS, SAVE_SPEED,
            // SAVE_MEDAL and SAVE_OTHE1.
            Boolean bTrue = true;

            // All five tests run, and any failure makes the result false, so their order does not
            // affect the outcome.
            if (!this.Check_ClearWorld(index))
            {
                bTrue = false;
            }
            if (this.Check_OptionList(index, DEF.SAVE_NOMIS) == false)
            {
                bTrue = false;
            }
            if (this.Check_OptionList(index, DEF.SAVE_SPEED) == false)
            {
                bTrue = false;
            }
            if (this.Check_OptionList(index, DEF.SAVE_MEDAL) == false)
            {
                bTrue = false;
            }
            if (this.Check_OptionList(index, DEF.SAVE_OTHE1) == false)
            {
                bTrue = false;
            }
            return bTrue;
        }

        /* 現在のワールドがコンプリート済みか */
        public Boolean Check_NowCompleteWorld()
        {
            return this.Check_CompleteWorld(this.Get_World());
        }

        /* 小部屋ワープの可否 */
        public Boolean Check_Gallery()
        {
            // Requires at least 20 of the 32 possible medal bits (8 chapters, 4 bits each).
            return (this.Get_AllMedal() >= 20);
        }

        /* 全ワールドコンプリートしているか */
        public Boolean Check_AllCompleteWorld()
        {
            Boolean bOK = true;
            for (int i = 0; i < (this.Max_World() + 1); i++)
            {
                if (!this.Check_CompleteWorld(i))
                {
                    bOK = false;
                    break;
                }
            }
            return bOK;
        }

        #endregion

        #region スピードスター獲得条件

        //==================================
        ///  スピードスター獲得条件

        /* スピードリストからスピードスター獲得を見る */
        public int Get_SpeedStar(int index)
        {
            int fps = DEF.FPS;
            int sec = 60;
            // Limits are in seconds per chapter; for example, chapter 4 is 60*2+30 = 150 and
            // chapter 7 is 60*3+20 = 200. They are multiplied by DEF.FPS to give frames. An index
            // above 7 throws.
            int[] np = new int[] { 
				sec,	//00
				sec - 5,	//01
				sec + 45,	//02
				sec + 30,	//03
				sec * 2 + 30,	//04
				sec + 45,	//05
				sec + 15,	//06
				sec * 3 + 20	//07
			};

            return (np[index] * fps);
        }

        /* 現在のスピードリストを取得 */
        public int Get_NowSpeedStar()
        {
            return this.Get_SpeedStar(this.Get_World());
        }

        /* 獲得条件を満たしているか */
        public Boolean Check_SpeedStar(int index, int time)
        {
            // time must be in the same frame units, and a time equal to the limit still earns the
            // star.
            return (time <= this.Get_SpeedStar(index));
        }

        /* 現在のスピードリストを取得 */
        public Boolean Check_NowSpeedStar(int time)
        {
            return this.Check_SpeedStar(this.Get_World(), time);
        }

        #endregion

        #region メダルカウント

        //==================================
        ///  メダルカウント

        /* メダルの枚数を数えて返す */
        public int Get_AllMedal()
        {
            int iMedalCount = 0;

            int[] ist = new int[] {
				DEF.SAVE_NOMIS,
				DEF.SAVE_SPEED,
				DEF.SAVE_MEDAL,
				DEF.SAVE_OTHE1,
			};

            // Counts each of the four bits once per chapter over chapters 0 to 7, so the total
            // runs from 0 to 32. The shared last slot is not counted.
            for (int n = 0; n < (this.Max_World() + 1); n++)
            {
                for (int m = 0; m < ist.Length; m++)
                {
                    if (this.Check_OptionList(n, ist[m]))
                    {
                        iMedalCount++;
                    }
                }
            }
            return iMedalCount;
        }

        #endregion

        #region セーブデータチェック

        //==================================
        ///  セーブデータチェック

        /* 全ワールドのオプションを確かめる */
        public Boolean Check_AllOptionWorld(int option)
        {
            Boolean bOK = true;
            // True only when the mask passes Check_OptionList for all 8 chapters; returns false at
            // the first failure.
            for (int i = 0; i < (this.Max_World() + 1); i++)
            {
                if (!this.Check_OptionList(i, option))
                {
                    bOK = false;
                    break;
                }
            }
            return bOK;
        }

        #endregion

        #region スコア・オプション管理

        //==================================
        ///  セーブデータ処理

        /* バイト型を数値型へ */
        private int Get_IntData(int num, byte[] data)
        {
            int plusNum = 0;
            for (int i = 0; i < 4; i++)
            {
                // Builds slot num from the 4 bytes at offset num*4, least significant first. For
                // example, bytes 01 02 00 00 give 0x0201 = 513 before the XOR. A top byte of 0x80
                // or more lands in the sign bit, so negative values come back intact.
                plusNum += data[(num * 4) + (i)] << (8 * (i));
            }
            // XOR with the same key that Set_IntData used cancels the mask, so a value saved and
            // loaded again is unchanged.
            plusNum ^= DEF.SAVE_SECRET;

            return plusNum;
        }

        private void Set_IntData(int num, ref byte[] data, int val)
        {
            // Masks the value, then writes its bytes least significant first, the exact inverse of
            // Get_IntData.
            int tempNum = (val ^ DEF.SAVE_SECRET);
            for (int i = 0; i < 4; i++)
            {
                data[(num * 4) + (i)] = (byte)(tempNum >> (8 * (i)) & 0xFF);
            }
        }

        /* データの読み込み */
        public Boolean Load_Data()
        {
            Boolean bLoad = false;

            // セーブデータ チェック
            String sFilename = DEF.SAVE_FILE;
            if (!File.Exists(sFilename))
            {
                return bLoad;
            }

            // ファイルの内容を開く
            byte[] brData = File.ReadAllBytes(sFilename);
            // A missing, empty, misaligned or short file leaves the defaults from Clear_Data untouched.
            if (brData.Length == 0)
            {
                return bLoad;
            }

            // 割り切れないバイトを不正データとする
            if ((brData.Length % 4) != 0)
            {
                return bLoad;
            }

            // ワールドの数
            int iWorld = (this.Max_World() + 1);
            // Shorter than the 17 slots that Save_Data writes.
            if (brData.Length < ((iWorld * 2) + 1) * 4)
            {
                return bLoad;
            }

            // オプションと基本スコア
            int i, iOL, iSL;
            // A file longer than 68 bytes passes the checks above, and its extra slots are
            // ignored. The loop writes into lists that Clear_Data must already have allocated.
            for (i = 0; i < iWorld; i++)
            {
                // Layout: for each chapter i, slot 2i holds the options and slot 2i+1 the score,
                // and slot 16 is the shared final slot. That is 17 slots, or 68 bytes.
                iOL = this.Get_IntData((i * 2), brData);
                iSL = this.Get_IntData((i * 2) + (1), brData);

                this.Set_OptionList(i, iOL);
                this.Set_ScoreList(i, iSL);
            }

            // 最終オプション
            int iLastOL = this.Get_IntData((iWorld * 2), brData);
            // Index iWorld is 8, the shared last option slot; the score list has no matching
            // entry.
            this.Set_OptionList(iWorld, iLastOL);

            // 全チェック
            bLoad = true;

            // 処理完了
            return bLoad;
        }

        /* データのセーブ */
        public Boolean Save_Data()
        {
            Boolean bLoad = false;
            String sFilename = DEF.SAVE_FILE;

            // ワールドの数
            int iWorld = (this.Max_World() + 1);
            // ((8*2)+1)*4 = 68 bytes, that is 17 four-byte slots in the same layout Load_Data
            // reads.
            byte[] fwData = new byte[((iWorld * 2) + 1) * 4];	//256進数で表記

            // オプションと基本スコア
            int i, iOL, iSL;
            for (i = 0; i < iWorld; i++)
            {
                iOL = this.Get_OptionList(i);
                iSL = this.Get_ScoreList(i);

                this.Set_IntData((i * 2), ref fwData, iOL);
                this.Set_IntData((i * 2) + (1), ref fwData, iSL);
            }

            // 最終オプション
            int iLastOL = this.Get_OptionList(iWorld);
            this.Set_IntData((iWorld * 2), ref fwData, iLastOL);

            // ファイル保存
            File.WriteAllBytes(sFilename, fwData);
            // File.WriteAllBytes replaces any existing file and throws on failure, so reaching
            // this line means the write finished.
            bLoad = true;

            // 処理完了
            return bLoad;
        }

        /* スコア・オプションのクリア */
        public void Clear_Data()
        {
            // Scores return to 1000000 and all nine option slots to 0, including the shared slot.
            this.Init_ScoreList();
            this.Init_OptionList();
        }

        #endregion

        #region 文字列描画

        //==================================
        ///  文字列描画

        /* 文字位置調整 */
        private void Init_Center()
        {
            sfCenter = new StringFormat();
            // Centers text both horizontally and vertically around the point or rectangle passed
            // to a DrawString call.
            sfCenter.Alignment = StringAlignment.Center;
            sfCenter.LineAlignment = StringAlignment.Center;
        }

        /* 文字設定取得 */
        public StringFormat Get_Center() { return sfCenter; }

        #endregion

        #region クローズ

        /* クローズ処理 */
        public void Init_Close()
        {
            this.bCloseFlag = false;
        }
        public void Set_Close()
        {
            this.bCloseFlag = true;
        }
        public Boolean Check_Close()
        {
            return this.bCloseFlag;
        }

        #endregion

        #endregion



        #region ConstProc2

        //==================================
        ///  インスタンス

        private static ConstProc MeCalc = new ConstProc();

        //==================================
        ///  コンストラクタ

        public ConstProc()
        {
            // あらすじ
            {
                // Row i holds chapter i's label and title; Now_SubNumber and Now_SubTitle read the
                // row of the current chapter.
                this.sSubTitle = new String[8, 2];

                this.sSubTitle[0, 0] = "第一話";
                this.sSubTitle[0, 1] = "怪盗レオン、参上！";

                this.sSubTitle[1, 0] = "第二話";
                this.sSubTitle[1, 1] = "レオン・ザ・ブートキャンプ";

                this.sSubTitle[2, 0] = "第三話";
                this.sSubTitle[2, 1] = "プラマイゼロってこと？";

                this.sSubTitle[3, 0] = "第四話";
                this.sSubTitle[3, 1] = "命がけの大脱出！";

                this.sSubTitle[4, 0] = "第五話";
                this.sSubTitle[4, 1] = "軽率";

                this.sSubTitle[5, 0] = "第六話";
                this.sSubTitle[5, 1] = "キミのためなら死ねる";

                this.sSubTitle[6, 0] = "第七話";
                this.sSubTitle[6, 1] = "我が名はレオン";

                this.sSubTitle[7, 0] = "最終話";
                this.sSubTitle[7, 1] = "さようなら、２人のレオン";
            }

            // ミッション
            {
                this.sSubComment = new String[8, 3];

                this.sSubComment[0, 0] = "イイン・ダ＝ヨ";
                this.sSubComment[0, 1] = "一度も○を変化しない";
                this.sSubComment[0, 2] = "一度も色を変化しない";

                this.sSubComment[1, 0] = "鳴かず飛ばず";
                this.sSubComment[1, 1] = "一度も○○○○と○○○○○○をしない";
                this.sSubComment[1, 2] = "一度も鳴き真似とエア・ホバーをしない";

                this.sSubComment[2, 0] = "リーダー・シップ";
                this.sSubComment[2, 1] = "レオンだけ○○○○を踏む";
                this.sSubComment[2, 2] = "レオンだけスイッチを踏む";

                this.sSubComment[3, 0] = "先輩に挨拶";
                this.sSubComment[3, 1] = "見張り○○○くんに触れる";
                this.sSubComment[3, 2] = "見張り見立てくんに触れる";

                this.sSubComment[4, 0] = "グリーン・ダ＝ヨ";
                this.sSubComment[4, 1] = "一度も色を○○しない";
                this.sSubComment[4, 2] = "一度も色を変化しない";

                this.sSubComment[5, 0] = "発情子猫ちゃん";
                this.sSubComment[5, 1] = "全エリアで○○○○をする";
                this.sSubComment[5, 2] = "全エリアで鳴き真似をする";

                this.sSubComment[6, 0] = "疾風迅雷";
                this.sSubComment[6, 1] = "２０秒以内にエリア６まで辿り着く";
                this.sSubComment[6, 2] = "２０秒以内にエリア６まで辿り着く";

                this.sSubComment[7, 0] = "カウントダウン";
                this.sSubComment[7, 1] = "○○○○○○○○○○○○○";
                this.sSubComment[7, 2] = "残り時間６１秒以下で駆け込む";
            }

            // あらすじ
            {
                // Each row is a headline in column 0 followed by eight lines, some of them empty
                // strings.
                this.sSubStory = new String[8, 9];

                this.sSubStory[0, 0] = "怪盗レオン、華麗に参上！";
                this.sSubStory[0, 1] = "数々の悪事を働きながら";
                this.sSubStory[0, 2] = "いまだその姿を見た者がいない";
                this.sSubStory[0, 3] = "謎の大悪党【怪盗レオン】！";
                this.sSubStory[0, 4] = "（なんと、その正体は「少年」！？）";
                this.sSubStory[0, 5] = "";
                this.sSubStory[0, 6] = "今宵もまた、誰にも悟られることなく";
                this.sSubStory[0, 7] = "お宝を盗み出そうとするのだが……！？";
                this.sSubStory[0, 8] = "";

                this.sSubStory[1, 0] = "怪盗レオン、一生の不覚ッ！";
                this.sSubStory[1, 1] = "早速、その無様な姿を";
                this.sSubStory[1, 2] = "少女【ツグミ】に晒してしまった";
                this.sSubStory[1, 3] = "謎の大悪党【怪盗レオン】！";
                this.sSubStory[1, 4] = "（なんと、その特技は「土下座」！？）";
                this.sSubStory[1, 5] = "";
                this.sSubStory[1, 6] = "その正体を守るため、";
                this.sSubStory[1, 7] = "彼女と秘密の特訓が始まるのだった――。";
                this.sSubStory[1, 8] = "";

                this.sSubStory[2, 0] = "怪盗レオン、初の共同作業！";
                this.sSubStory[2, 1] = "秘密の特訓を終えて";
                this.sSubStory[2, 2] = "ツグミと共に館にやってきた";
                this.sSubStory[2, 3] = "謎の大悪党【怪盗レオン】！";
                this.sSubStory[2, 4] = "（なんと、オフの日は「発明家」！？）";
                this.sSubStory[2, 5] = "";
                this.sSubStory[2, 6] = "未来を見通す水晶玉";
                this.sSubStory[2, 7] = "『メロウ・メロディ』を手にするため";
                this.sSubStory[2, 8] = "“２人のレオン”が動き出す――。";

                this.sSubStory[3, 0] = "怪盗レオン、一大事！？";
                this.sSubStory[3, 1] = "最後の最後で罠にかかってしまった";
                this.sSubStory[3, 2] = "謎の大悪党【怪盗レオン】たち！";
                this.sSubStory[3, 3] = "（なんと、彼は「奪還屋」でもあった！）";
                this.sSubStory[3, 4] = "";
                this.sSubStory[3, 5] = "警報が鳴り響く館内。";
                this.sSubStory[3, 6] = "このままでは、２人仲良く豚箱行きだ！";
                this.sSubStory[3, 7] = "早く！ １０分以内に脱出するのだ！！";
                this.sSubStory[3, 8] = "";

                this.sSubStory[4, 0] = "輝きを取り戻すため";
                this.sSubStory[4, 1] = "怪盗の名を騙っていたと告白するツグミ。";
                this.sSubStory[4, 2] = "ところが、彼女が狙っていた指輪は、";
                this.sSubStory[4, 3] = "同様にレオンも欲していた物であった。";
                this.sSubStory[4, 4] = "";
                this.sSubStory[4, 5] = "「――もう１つの指輪は";
                this.sSubStory[4, 6] = "　【ワルサー】という男が持っている」";
                this.sSubStory[4, 7] = "一筋縄ではいかない数々のギミックも、";
                this.sSubStory[4, 8] = "２人で協力すれば、きっと……？";

                this.sSubStory[5, 0] = "「あたしの、せいで……」";
                this.sSubStory[5, 1] = "なんと、ワルサーから盗んだ";
                this.sSubStory[5, 2] = "青色の指輪『ラブダナム』には、";
                this.sSubStory[5, 3] = "発信器がついていた！";
                this.sSubStory[5, 4] = "";
                this.sSubStory[5, 5] = "そうとも知らずにツグミは";
                this.sSubStory[5, 6] = "手に入れた２つの指輪を見せるため、";
                this.sSubStory[5, 7] = "【バリー】の元へ向かうのだった――。";
                this.sSubStory[5, 8] = "";

                this.sSubStory[6, 0] = "「言え、レオンはどこだ？」";
                this.sSubStory[6, 1] = "親友のバリーを逃がしたものの";
                this.sSubStory[6, 2] = "いよいよワルサー達に";
                this.sSubStory[6, 3] = "追いつめられてしまったツグミ。";
                this.sSubStory[6, 4] = "「このままだと、バリーくんまで…！」";
                this.sSubStory[6, 5] = "";
                this.sSubStory[6, 6] = "大好きなバリーを守るため、";
                this.sSubStory[6, 7] = "ツグミはある決断をするのだった。";
                this.sSubStory[6, 8] = "「わかった。言うよ……ぜんぶ、話す」";

                this.sSubStory[7, 0] = "「――ありがとう、ツグミ」";
                this.sSubStory[7, 1] = "『起爆装置』が作動し、";
                this.sSubStory[7, 2] = "崩壊寸前となった基地の中に";
                this.sSubStory[7, 3] = "取り残されてしまったレオンたち。";
                this.sSubStory[7, 4] = "「…いずれ、こうなる運命だったのだ」";
                this.sSubStory[7, 5] = "";
                this.sSubStory[7, 6] = "さようなら、“２人のレオン”。";
                this.sSubStory[7, 7] = "そして――";
                this.sSubStory[7, 8] = "";
            }
        }

        //==================================  
        ///  外部アクセスメソッド

        #region メソッド

        /* クラス作成 */
        public static ConstProc Create
        {
            // Returns the single static instance, so every class that reads Create shares one set
            // of state.
            get { return MeCalc; }
        }

        /* 初期化メソッド */
        public void Init()
        {
            this.Init_Close();
            this.Init_GameState();
            this.Init_GameSub();

            this.Init_World();
            this.Init_Stage();
            this.Init_ReplayFile();
            this.Init_Center();
            // Clear_Data allocates the score and option lists that Load_Data fills, so it must run
            // first. On the first Init, reversing the two would make loading write into null
            // arrays.
            this.Clear_Data();
            this.Load_Data();

			//キーセットを作ります
			this.G_Key = new Game_KeyProc(true);
        }

        /* 終了メソッド */
        public void Dist()
        {
        }

        /* ツイッター連携 */
        public void Tweet(String In_sTweet)
        {
            String sURL;
            sURL = "http://twitter.com/intent/tweet?";
            // UrlEncode escapes the text for the query string: spaces become + and non-ASCII
            // characters become UTF-8 percent escapes.
            sURL += "text=" + HttpUtility.UrlEncode(In_sTweet);

            // Opens the URL in the default browser; under Mono the shell can't, so xdg-open does.
            try { Process.Start(sURL); }
            catch (System.ComponentModel.Win32Exception)
            {
                ProcessStartInfo psi = new ProcessStartInfo("xdg-open", "\"" + sURL + "\"");
                // With UseShellExecute false, xdg-open runs directly as a program and receives the
                // quoted address as its single argument.
                psi.UseShellExecute = false;
                Process.Start(psi);
            }
        }

        #endregion

        #endregion
    }
}
