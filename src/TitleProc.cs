using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace RenreRa
/*
    public override void Init()
     GameSubから開く画面を決め、タイトル曲を流す
    public override void Meas()
     画面ごとのキー処理
    public override void View(Graphics g)
     画面ごとの描画（文字のみ）
    public override void Dist()
     ギャラリーの絵を解放
*/
{
    public class TitleProc : CommonProc
    {
        //表示中の画面（DEF.T_*）
        private int iScreen;

        //カーソル：項目の番号（T_CLEARでは T_CLEAR_*_Y/N、T_ILLUSTでは T_ILLUST_TOP/VIEW）
        private int iCursor;

        //左右で変える値：[0] デモ番号・絵の番号・BGM番号、[1] SE番号
        private int[] iValue = new int[2];

        //表示中の画面の項目（DEF.T_*）と表示名
        private List<int> lItem = new List<int>();
        private List<string> lName = new List<string>();

        //ギャラリーで表示中の絵
        private Image imgView;

        //時間の文字列化
        private Game_TimerProc Timer = new Game_TimerProc();

        //メダルの判定ビットと色（ResultProcと同じ並び）
        private static readonly int[] iMedal = { DEF.SAVE_SPEED, DEF.SAVE_NOMIS, DEF.SAVE_MEDAL, DEF.SAVE_OTHE1 };
        private static readonly Brush[] bMedal = { Brushes.Aqua, Brushes.Green, Brushes.Yellow, Brushes.Red };

        //記録消去の質問（T_CLEAR_*_Y の値で引く）
        private static readonly string[] sClear = { "記録をすべて消去しますか？", "", "本当に消去しますか？", "元には戻せません。本当によろしいですか？" };

        //----非公開アクセサ----
        private void Set_Screen(int In_iVal) { iScreen = In_iVal; }
        private int Get_Screen() { return iScreen; }

        private void Set_Cursor(int In_iVal) { iCursor = In_iVal; }
        private int Get_Cursor() { return iCursor; }
        private int Get_Item() { return lItem[Get_Cursor()]; }

        //初期化
        public override void Init()
        {
            BGM.Play(DEF.BGM_GAME);

            // GameSub names the screen to open, as a DEF.T_* value.
            switch (Const.Get_GameSub())
            {
                case DEF.T_STAGE:
                case DEF.T_STG_T:
                case DEF.T_REPLAY:
                case DEF.T_DEBUG: Open(Const.Get_GameSub(), 0); break;
                case DEF.T_OMAKE: Open(DEF.T_OMAKE, DEF.T_OMAKE_AFTER_1); break;
                case DEF.T_OMAKE_2: Open(DEF.T_OMAKE, DEF.T_OMAKE_AFTER_2); break;
                default: Open(DEF.T_TITLE, DEF.T_TITLE_STAGE); break;
            }
        }

        //更新
        public override void Meas()
        {
            Update_Items();

            bool bOK = Key.Check(DEF.KEY_Z) == 1;
            bool bBack = Key.Check(DEF.KEY_X) == 1 || Key.Check(DEF.KEY_ESC) == 1;
            int iUD = Key.Check(DEF.KEY_UP) == 1 ? -1 : Key.Check(DEF.KEY_DOWN) == 1 ? 1 : 0;
            int iLR = Key.Check(DEF.KEY_LEFT) == 1 ? -1 : Key.Check(DEF.KEY_RIGHT) == 1 ? 1 : 0;

            //項目のある画面は上下でカーソル移動
            if (iUD != 0 && lItem.Count > 0)
            {
                Move_Cursor(iUD);
            }

            switch (Get_Screen())
            {
                case DEF.T_TITLE: Meas_Title(bOK); break;
                case DEF.T_STAGE:
                case DEF.T_STG_T: Meas_Stage(bOK, bBack, iUD, iLR); break;
                case DEF.T_REPLAY: Meas_Replay(bOK, bBack); break;
                case DEF.T_OPTION: Meas_Option(bOK, bBack); break;
                case DEF.T_OPERATE: Meas_Operate(bOK, bBack); break;
                case DEF.T_CLEAR: Meas_Clear(bOK, bBack, iLR); break;
                case DEF.T_SCORE: if (bOK || bBack) { Open(DEF.T_OPTION, DEF.T_OPTION_SCORE); } break;
                case DEF.T_OMAKE: Meas_Omake(bOK, bBack); break;
                case DEF.T_ILLUST: Meas_Illust(bOK, bBack, iLR); break;
                case DEF.T_SOUND: Meas_Sound(bOK, bBack, iLR); break;
                case DEF.T_DEBUG: Meas_Debug(bOK, bBack, iLR); break;
            }
        }

        //表示
        public override void View(Graphics g)
        {
            Update_Items();

            switch (Get_Screen())
            {
                case DEF.T_TITLE:
                    Draw(g, Const.Get_Title(), 32, 255, 320, 140);
                    View_Items(g, 250);
                    break;
                case DEF.T_STAGE:
                case DEF.T_STG_T: View_Stage(g); break;
                case DEF.T_REPLAY: View_Replay(g); break;
                case DEF.T_CLEAR: View_Clear(g); break;
                case DEF.T_SCORE: View_Score(g); break;
                case DEF.T_ILLUST: View_Illust(g); break;
                default:
                    Draw(g, Get_Header(), 28, 255, 320, 70);
                    View_Items(g, 170);
                    break;
            }

            g.DrawString(Get_Hint(), new Font("Meiryo", 12f), Brushes.White, 0f, 0f);
        }

        //解放
        public override void Dist()
        {
            Dist_View();
        }

        //----非公開プロシージャ----
        //画面を開く（カーソルは指定の項目、無ければ先頭）
        private void Open(int In_iScreen, int In_iItem)
        {
            Set_Screen(In_iScreen);
            Update_Items();
            Set_Cursor(Math.Max(0, lItem.IndexOf(In_iItem)));

            iValue[0] = (In_iScreen == DEF.T_DEBUG) ? DEF.GAME_DEMO_TEST : 0;
            iValue[1] = 0;
        }

        //別のシーンへ
        private void Start(int In_iState, int In_iSub)
        {
            Const.Set_GameState(In_iState);
            Const.Set_GameSub(In_iSub);
        }

        //カーソル移動（端で止まる）
        private void Move_Cursor(int In_iVal)
        {
            int iNew = Math.Min(Math.Max(Get_Cursor() + In_iVal, 0), lItem.Count - 1);
            if (iNew != Get_Cursor())
            {
                Set_Cursor(iNew);
                SE.Play(DEF.SE_BTN1);
            }
        }

        //左右で値を変える（端で止まる）
        private void Add_Value(int index, int In_iVal, int In_iMin, int In_iMax)
        {
            int iNew = Math.Min(Math.Max(iValue[index] + In_iVal, In_iMin), In_iMax);
            if (iNew != iValue[index])
            {
                iValue[index] = iNew;
                SE.Play(DEF.SE_BTN1);
            }
        }

        //項目を追加
        private void Add_Item(bool bOn, int In_iItem, string In_sName)
        {
            if (bOn)
            {
                lItem.Add(In_iItem);
                lName.Add(In_sName);
            }
        }

        //表示中の画面の項目
        private void Update_Items()
        {
            lItem.Clear();
            lName.Clear();

            switch (Get_Screen())
            {
                case DEF.T_TITLE:
                    Add_Item(true, DEF.T_TITLE_STAGE, "ステージ・セレクト");
                    Add_Item(true, DEF.T_TITLE_OPTION, "オプション");
#if DEBUG
                    Add_Item(true, DEF.T_TITLE_DEBUG, "デバッグ");
#endif
                    Add_Item(true, DEF.T_TITLE_REPLAY, "リプレイ");
                    Add_Item(Const.Check_AllClearWorld(), DEF.T_TITLE_OMAKE, "OMAKE");
                    Add_Item(true, DEF.T_TITLE_CLOSE, "ゲーム終了");
                    break;
                case DEF.T_OPTION:
                    Add_Item(true, DEF.T_OPTION_SCORE, "スコア一覧");
                    Add_Item(true, DEF.T_OPTION_CLEAR, "記録の消去");
                    Add_Item(true, DEF.T_OPTION_REPLAY, "リプレイ");
                    Add_Item(true, DEF.T_OPTION_OPERATE, "操作設定");
                    Add_Item(true, DEF.T_OPTION_SCREEN, "フルスクリーン／ウィンドウ");
                    Add_Item(true, DEF.T_OPTION_BACKT, "タイトルに戻る");
                    break;
                case DEF.T_OPERATE:
                    Add_Item(true, DEF.T_OPERATE_ASD, "A・S・D：赤・緑・青に変える");
                    Add_Item(true, DEF.T_OPERATE_AS, "A・S：色を順に切り替える");
                    break;
                case DEF.T_OMAKE:
                    Add_Item(true, DEF.T_OMAKE_AFTER_1, "アフターストーリー１");
                    Add_Item(true, DEF.T_OMAKE_AFTER_2, "アフターストーリー２");
                    Add_Item(Const.Check_Gallery(), DEF.T_OMAKE_ILLUST, "ギャラリー");
                    Add_Item(Const.Check_AllCompleteWorld(), DEF.T_OMAKE_SOUND, "サウンドテスト");
                    Add_Item(true, DEF.T_OMAKE_BACKT, "タイトルに戻る");
                    break;
                case DEF.T_SOUND:
                    Add_Item(true, DEF.T_SOUND_BGM, "BGM　◀ " + (iValue[0] + 1).ToString("00") + " ▶");
                    Add_Item(true, DEF.T_SOUND_SE, "SE　◀ " + (iValue[1] + 1).ToString("00") + " ▶");
                    break;
                case DEF.T_DEBUG:
                    Add_Item(true, 0, "デモ番号　◀ " + iValue[0].ToString("000") + " ▶");
                    Add_Item(true, 1, "全記録をセット（保存しない）");
                    break;
            }
        }

        //、タイトル
        private void Meas_Title(bool bOK)
        {
            if (!bOK) { return; }
            switch (Get_Item())
            {
                case DEF.T_TITLE_STAGE: Open(DEF.T_STAGE, 0); break;
                case DEF.T_TITLE_OPTION: Open(DEF.T_OPTION, 0); break;
                case DEF.T_TITLE_DEBUG: Open(DEF.T_DEBUG, 0); break;
                case DEF.T_TITLE_REPLAY: Open(DEF.T_REPLAY, 0); break;
                case DEF.T_TITLE_OMAKE: Open(DEF.T_OMAKE, DEF.T_OMAKE_AFTER_1); break;
                // MainFormProc asks its own yes/no question before closing.
                case DEF.T_TITLE_CLOSE: Const.Set_Close(); break;
            }
        }

        //、ステージ・セレクト（ストーリー / タイムアタック）
        private void Meas_Stage(bool bOK, bool bBack, int iUD, int iLR)
        {
            bool bTime = Get_Screen() == DEF.T_STG_T;

            if (iUD < 0 && bTime)
            {
                Set_Screen(DEF.T_STAGE);
                SE.Play(DEF.SE_BTN1);
            }
            else if (iUD > 0 && !bTime && Const.Check_CanTimeAttack())
            {
                // Time attack needs a cleared chapter: step back to one (chapter 0 is cleared).
                Set_Screen(DEF.T_STG_T);
                while (!Const.Check_NowClearWorld() && !Const.Check_Min_World())
                {
                    Const.Back_World();
                }
                SE.Play(DEF.SE_BTN1);
            }

            if (iLR < 0 && !Const.Check_Min_World())
            {
                Const.Back_World();
                SE.Play(DEF.SE_BTN1);
            }
            // Check_Max_World first: Check_Next_TimeAttack reads past the array on the last one.
            else if (iLR > 0 && !Const.Check_Max_World()
                && (bTime ? Const.Check_Next_TimeAttack() : Const.Check_NowClearWorld()))
            {
                Const.Next_World();
                SE.Play(DEF.SE_BTN1);
            }

            if (bOK)
            {
                if (bTime) { Start(DEF.GAME_GAMESTART, DEF.G_MODE_TIMEAT); }
                else { Start(DEF.GAME_DEMO, Const.Get_World() * 10); }
            }
            else if (bBack)
            {
                Open(DEF.T_TITLE, DEF.T_TITLE_STAGE);
            }
        }

        //、リプレイ
        private void Meas_Replay(bool bOK, bool bBack)
        {
            // Check_ReplayFile shows its own error box and sets the chapter from the file.
            if (bOK && Const.Check_ReplayFile())
            {
                Start(DEF.GAME_GAMESTART, DEF.G_MODE_REPLAY);
            }
            else if (bBack)
            {
                Open(DEF.T_TITLE, DEF.T_TITLE_REPLAY);
            }
        }

        //、オプション
        private void Meas_Option(bool bOK, bool bBack)
        {
            if (bBack) { Open(DEF.T_TITLE, DEF.T_TITLE_OPTION); return; }
            if (!bOK) { return; }
            switch (Get_Item())
            {
                case DEF.T_OPTION_SCORE: Open(DEF.T_SCORE, 0); break;
                case DEF.T_OPTION_CLEAR: Open(DEF.T_CLEAR, 0); Set_Cursor(DEF.T_CLEAR_1_N); break;
                case DEF.T_OPTION_REPLAY: Open(DEF.T_REPLAY, 0); break;
                case DEF.T_OPTION_OPERATE: Open(DEF.T_OPERATE, Const.Get_Operate()); break;
                // MainFormProc.Meas tests F11 right after this scene's Meas.
                case DEF.T_OPTION_SCREEN: Key.Set(DEF.KEY_F11, 1); break;
                case DEF.T_OPTION_BACKT: Open(DEF.T_TITLE, DEF.T_TITLE_OPTION); break;
            }
        }

        //、操作設定
        private void Meas_Operate(bool bOK, bool bBack)
        {
            if (bOK)
            {
                Const.Set_Operate(Get_Item());
                Const.Save_Data();
            }
            if (bOK || bBack)
            {
                Open(DEF.T_OPTION, DEF.T_OPTION_OPERATE);
            }
        }

        //、記録の消去（三度目の「はい」で消去）
        private void Meas_Clear(bool bOK, bool bBack, int iLR)
        {
            int iQ = Get_Cursor() % DEF.T_CLEAR_1_N;

            if (iLR != 0 && (iLR < 0) != (Get_Cursor() < DEF.T_CLEAR_1_N))
            {
                Set_Cursor(iLR < 0 ? iQ : iQ + DEF.T_CLEAR_1_N);
                SE.Play(DEF.SE_BTN1);
            }

            if (bOK && Get_Cursor() == DEF.T_CLEAR_3_Y)
            {
                Const.Init_ScoreList();
                Const.Reset_OptionList();
                Const.Init_World();
                Const.Save_Data();
                Open(DEF.T_OPTION, DEF.T_OPTION_CLEAR);
            }
            else if (bOK && Get_Cursor() < DEF.T_CLEAR_1_N)
            {
                // Next question, the cursor on no.
                Set_Cursor((iQ == DEF.T_CLEAR_1_Y ? DEF.T_CLEAR_2_Y : DEF.T_CLEAR_3_Y) + DEF.T_CLEAR_1_N);
            }
            else if (bOK || bBack)
            {
                Open(DEF.T_OPTION, DEF.T_OPTION_CLEAR);
            }
        }

        //、OMAKE
        private void Meas_Omake(bool bOK, bool bBack)
        {
            if (bBack) { Open(DEF.T_TITLE, DEF.T_TITLE_OMAKE); return; }
            if (!bOK) { return; }
            switch (Get_Item())
            {
                case DEF.T_OMAKE_AFTER_1: Start(DEF.GAME_DEMO, DEF.GAME_DEMO_AFTER_1); break;
                case DEF.T_OMAKE_AFTER_2: Start(DEF.GAME_DEMO, DEF.GAME_DEMO_AFTER_2); break;
                case DEF.T_OMAKE_ILLUST: Open(DEF.T_ILLUST, 0); Set_Cursor(DEF.T_ILLUST_TOP); break;
                case DEF.T_OMAKE_SOUND: Open(DEF.T_SOUND, DEF.T_SOUND_BGM); break;
                case DEF.T_OMAKE_BACKT: Open(DEF.T_TITLE, DEF.T_TITLE_OMAKE); break;
            }
        }

        //、ギャラリー
        private void Meas_Illust(bool bOK, bool bBack, int iLR)
        {
            if (Get_Cursor() == DEF.T_ILLUST_VIEW)
            {
                if (bOK || bBack)
                {
                    Dist_View();
                    Set_Cursor(DEF.T_ILLUST_TOP);
                }
                return;
            }

            Add_Value(0, iLR, 0, 5);

            if (bOK)
            {
                imgView = Image.FromFile("data/event/ch[" + iValue[0] + "].dat");
                Set_Cursor(DEF.T_ILLUST_VIEW);
            }
            else if (bBack)
            {
                Open(DEF.T_OMAKE, DEF.T_OMAKE_ILLUST);
            }
        }

        private void Dist_View()
        {
            if (imgView != null)
            {
                imgView.Dispose();
                imgView = null;
            }
        }

        //、サウンドテスト（番号はMainFormProcが追加した順）
        private void Meas_Sound(bool bOK, bool bBack, int iLR)
        {
            bool bBGM = Get_Item() == DEF.T_SOUND_BGM;

            Add_Value(Get_Item(), iLR, 0, (bBGM ? DEF.BGM_MAX : DEF.SE_MAX) - 1);

            if (bOK)
            {
                if (bBGM) { BGM.Play(iValue[0]); }
                else { SE.Play(iValue[1]); }
            }
            else if (bBack)
            {
                Open(DEF.T_OMAKE, DEF.T_OMAKE_SOUND);
                BGM.Play(DEF.BGM_GAME);
            }
        }

        //、デバッグ
        private void Meas_Debug(bool bOK, bool bBack, int iLR)
        {
            if (Get_Item() == 0)
            {
                Add_Value(0, iLR, 1, DEF.GAME_DEMO_TEST);
            }

            if (bOK && Get_Item() == 0)
            {
                // A negative sub: DemoProc plays the script and comes back here.
                Start(DEF.GAME_DEMO, -iValue[0]);
            }
            else if (bOK)
            {
                Const.Complete_ScoreList();
                Const.Complete_OptionList();
                SE.Play(DEF.SE_ANS3);
            }
            else if (bBack)
            {
                Open(DEF.T_TITLE, DEF.T_TITLE_DEBUG);
            }
        }

        //----描画----
        //白い太字（中央揃え、bLeftなら左揃え）
        private void Draw(Graphics g, string s, int size, int alpha, int x, int y, bool bLeft = false)
        {
            using (Font f = new Font("Meiryo", size, FontStyle.Bold))
            using (SolidBrush b = new SolidBrush(Color.FromArgb(alpha, Color.White)))
            {
                if (bLeft) { g.DrawString(s, f, b, x, y); }
                else { g.DrawString(s, f, b, x, y, Const.Get_Center()); }
            }
        }

        //項目（選択中は255、他は128）
        private void View_Items(Graphics g, int y)
        {
            for (int i = 0; i < lName.Count; i++)
            {
                Draw(g, lName[i], 20, i == Get_Cursor() ? 255 : 128, 320, y + i * 40);
            }
        }

        //フレーム数を時間の文字列に
        private string Get_Time(int frames)
        {
            Timer.Set_Timer(frames);
            return Timer.Get_Timer_STR();
        }

        //メダル4つ（取得済みは色、未取得は灰色）
        private void View_Medal(Graphics g, int index, int x, int y, int r)
        {
            for (int i = 0; i < iMedal.Length; i++)
            {
                g.FillEllipse(Const.Check_OptionList(index, iMedal[i]) ? bMedal[i] : Brushes.Gray, x + i * (r + 7), y, r, r);
                g.DrawEllipse(Pens.Orange, x + i * (r + 7), y, r, r);
            }
        }

        private string Get_Header()
        {
            switch (Get_Screen())
            {
                case DEF.T_OPTION: return "オプション";
                case DEF.T_OPERATE: return "操作設定（色の変え方）";
                case DEF.T_OMAKE: return "OMAKE";
                case DEF.T_SOUND: return "サウンドテスト";
                case DEF.T_DEBUG: return "デバッグ";
            }
            return "";
        }

        private string Get_Hint()
        {
            switch (Get_Screen())
            {
                case DEF.T_TITLE: return "↑↓:選択　Z:決定";
                case DEF.T_STAGE:
                case DEF.T_STG_T: return "↑↓:モード　←→:話を選ぶ　Z:開始　X・ESC:戻る";
                case DEF.T_REPLAY: return "Z:再生　X・ESC:戻る";
                case DEF.T_CLEAR: return "←→:選択　Z:決定　X・ESC:戻る";
                case DEF.T_SCORE: return "Z・X・ESC:戻る";
                case DEF.T_ILLUST:
                    return Get_Cursor() == DEF.T_ILLUST_VIEW ? "Z・X・ESC:戻る" : "←→:選択　Z:表示　X・ESC:戻る";
                case DEF.T_SOUND:
                case DEF.T_DEBUG: return "↑↓:選択　←→:変更　Z:決定　X・ESC:戻る";
            }
            return "↑↓:選択　Z:決定　X・ESC:戻る";
        }

        //、ステージ・セレクト
        private void View_Stage(Graphics g)
        {
            bool bTime = Get_Screen() == DEF.T_STG_T;
            int w = Const.Get_World();

            Draw(g, "ストーリー", 18, bTime ? 128 : 255, 200, 45);
            if (Const.Check_CanTimeAttack())
            {
                Draw(g, "タイムアタック", 18, bTime ? 255 : 128, 440, 45);
            }

            Draw(g, Const.Now_SubNumber() + "　" + Const.Now_SubTitle(), 22, 255, 320, 100);
            if (!Const.Check_Min_World()) { Draw(g, "◀", 22, 255, 30, 100); }
            if (!Const.Check_Max_World() && (bTime ? Const.Check_Next_TimeAttack() : Const.Check_NowClearWorld()))
            {
                Draw(g, "▶", 22, 255, 610, 100);
            }

            if (!bTime)
            {
                Draw(g, Const.Now_MainStory(), 18, 255, 320, 160);
                for (int i = 0; i < 8; i++)
                {
                    Draw(g, Const.Now_SubStory(i), 14, 255, 320, 210 + i * 30);
                }
                return;
            }

            Draw(g, "BEST : " + (Const.Check_NowClearWorld() ? Get_Time(Const.Get_NowScore()) : "--:--.--"), 20, 255, 320, 170);
            Draw(g, "スピードスター : " + Get_Time(Const.Get_NowSpeedStar()) + " 以内", 16, 255, 320, 215);
            Draw(g, "ミッション【" + Const.Now_SubRank() + "】", 16, 255, 320, 270);
            Draw(g, Const.Now_SubComment(), 16, 255, 320, 305);
            View_Medal(g, w, 320 - 62, 345, 25);
            if (Const.Check_NowCompleteWorld())
            {
                g.DrawString("COMPLETE!", new Font("Meiryo", 24, FontStyle.Bold), Brushes.Gold, 320, 420, Const.Get_Center());
            }
        }

        //、リプレイ
        private void View_Replay(Graphics g)
        {
            Draw(g, "リプレイ", 28, 255, 320, 70);
            Draw(g, "リプレイファイル（.replay）を", 18, 255, 320, 180);
            Draw(g, "このウィンドウにドラッグ＆ドロップしてください。", 18, 255, 320, 215);

            string sFile = Const.Get_ReplayFile();
            if (sFile != "")
            {
                // Wrapped within the window's width, so that a long name shows whole.
                using (Font f = new Font("Meiryo", 16, FontStyle.Bold))
                {
                    g.DrawString("ファイル：" + Path.GetFileName(sFile), f, Brushes.White, new RectangleF(0, 240, DEF.WIN_W, 100), Const.Get_Center());
                }
                Draw(g, "Zキーで再生します。", 16, 255, 320, 360);
            }
        }

        //、記録の消去
        private void View_Clear(Graphics g)
        {
            bool bYes = Get_Cursor() < DEF.T_CLEAR_1_N;

            Draw(g, "記録の消去", 28, 255, 320, 70);
            Draw(g, sClear[Get_Cursor() % DEF.T_CLEAR_1_N], 20, 255, 320, 190);
            Draw(g, "はい", 28, bYes ? 255 : 128, 200, 300);
            Draw(g, "いいえ", 28, bYes ? 128 : 255, 440, 300);
        }

        //、スコア一覧
        private void View_Score(Graphics g)
        {
            for (int i = 0; i <= Const.Max_World(); i++)
            {
                int y = 40 + i * 42;
                Draw(g, Const.Get_SubNumber(i) + "　" + Const.Get_SubTitle(i), 14, 255, 20, y, true);
                Draw(g, Const.Check_ClearWorld(i) ? Get_Time(Const.Get_ScoreList(i)) : "--:--.--", 14, 255, 400, y, true);
                View_Medal(g, i, 510, y + 2, 20);
            }

            Draw(g, "怪盗メダル : " + Const.Get_AllMedal() + " / 32", 16, 255, 20, 400, true);
            if (Const.Check_AllClearWorld())
            {
                Draw(g, "TOTAL : " + Get_Time(Const.Get_AllScore()), 16, 255, 340, 400, true);
            }
        }

        //、ギャラリー
        private void View_Illust(Graphics g)
        {
            if (Get_Cursor() == DEF.T_ILLUST_VIEW && imgView != null)
            {
                g.DrawImage(imgView, 0, 0, DEF.WIN_W, DEF.WIN_H);
                return;
            }

            Draw(g, "ギャラリー", 28, 255, 320, 70);
            Draw(g, "◀　" + (iValue[0] + 1) + " / 6　▶", 24, 255, 320, 240);
        }
    }
}
