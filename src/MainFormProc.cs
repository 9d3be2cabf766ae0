/*
 * Hosts the game in a Windows Forms window and drives the per-frame cycle. Init sets up constants,
 * camera, form, canvas, event handlers and key state, then creates a back-buffer bitmap and draws
 * the first loading screen. Loading then registers sounds, builds the first scene and initialises
 * events, advancing the progress bar after each step. Meas updates key counts, swaps scenes when
 * the shared state asks for it, runs the scene, toggles full screen on a fresh F11 press and loops
 * the BGM. View clears the back buffer, lets the scene draw into it and hands the bitmap to the
 * picture box.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Security.Permissions;
using System.IO;

namespace RenreRa
//--------------------------------
//WindowsForm（フォーム）のインスタンス作成
//--------------------------------
/*
    void Init()
     変数の初期化
    void Meas()
     更新、判定
    void View()
     描画

    void Init_LoadState()
     ロード状態を初期化
    void Add_LoadNow()
     ロード状態を進める
    double Get_LoadState()
     ロード状態を取得

    int Get_GameState()
     ゲーム状況を判別させる（ゲームイベント、ゲームオブジェクト、ゲームマップ）
    
    void Init_FormInfo()
     画面モードの解像度、背景色などを決める(解像度はChange_WindowMode())
    void Init_Event()
     キー入力イベント
    void Init_PictureBox()
     完成した画像を表示する部分...backCanvas
    void Init_BGM()
     BGMの初期化
    void Init_SE()
     効果音
    void Init_GameState()
     ゲーム進行状態の初期化

    void Eve_KeyDown(object sender, KeyEventArgs e)
     キーを押したときのイベント
    void Eve_KeyUp(object sender, KeyEventArgs e)
     キーを離したときのイベント
    void Update_EveKey(KeyEventArgs e, bool In_bDown)
     キー情報判定

    void Eve_Closing(object sender, FormClosingEventArgs e)
     フォームを閉じるときのイベント
    void Eve_Closed(object sender, FormClosedEventArgs e)
     フォームを閉じたときのイベント(開放処理)
*/
{
    /// <summary>
    /// メインフォームに表示するクラス
    /// </summary>
    public class MainFormProc : Form
    {
        //シングルトンのインスタンスを取得
        private ConstProc Const = ConstProc.Create;
        private CameraProc Camera = CameraProc.Create;

        private BGMProc BGM = BGMProc.Create;
        private SEProc SE = SEProc.Create;

        /// <summary>
        /// KeyProc.Create returns one static instance, so the flags these key events write are the
        /// same ones read by any other code that takes that property.
        /// </summary>
        private KeyProc Key = KeyProc.Create;
        private EventProc Event = EventProc.Create;

        //現在のゲームシーン
        private CommonProc CCalc;

        //メインフォームにグラフィックを追加するのに使用するオブジェクト(キャンバス)
        private PictureBox picCanvas;
        private Graphics gFront;

        //二重バッファリングのために必要となるプロパティ
        private Bitmap BackCanvas;
        /// <summary>
        /// Frames are drawn into BackCanvas through gBack and only the finished bitmap is assigned
        /// to picCanvas.Image, so the picture box receives whole frames.
        /// </summary>
        private Graphics gBack;

        //ロード画面の時間(2014/12/27)
        double dLoadNow;
        double dLoadMax;
        private void Init_LoadState() 
        {
            dLoadNow = 0;  //初期値
            // Nine matches the Update_Loading calls: four in Loading plus five inside Init_BGM, so
            // the bar reaches full width on the last step.
            dLoadMax = 9;  //最大値
        }

        //ロード画面の時間更新(2014/12/27)
        private void Add_LoadNow()
        {
            dLoadNow ++;
        }
        
        //ロード画面の時間取得(2014/12/27)
        private double Get_LoadState()
        {
            // Both values are doubles, so the ratio is a fraction rather than an integer quotient;
            // after three steps it is 3/9, about 0.33.
            return ( dLoadNow / dLoadMax );
        }

        //ゲーム状況を判別させる（ゲームイベント、ゲームオブジェクト、ゲームマップ）
        public int Get_GameState()
        {
            return Const.Get_GameState();
        }

        //フルスクリーン判定（2015/09/19）
        private bool Check_FullScreen(){ return this.WindowState == FormWindowState.Maximized; }

        ///コンストラクタ
        public MainFormProc()
        {
            Init();
        }

        ///WndProc（WindowsのメッセージをC#の関数に転送）
        //Altキーによるメニュー表示をキャンセルします
        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        protected override void WndProc(ref Message m)
        {
            // Dropping WM_SYSCOMMAND with SC_KEYMENU stops keyboard menu activation, which would
            // otherwise pull focus to the window menu; every other message goes to the base
            // handler.
            const Int32 WM_SYSCOMMAND = 0x0112;
            const Int32 SC_KEYMENU = 0xF100;

            switch (m.Msg)
            {
                case WM_SYSCOMMAND:
                    if (m.WParam.ToInt32() == SC_KEYMENU)
                    {
                        return; //何もしない
                    }
                    break;
            }

            base.WndProc(ref m);
        }

        //変数初期化
        public void Init()
        {
            // The load counters are set first because View_Loading at the end of Init reads them.
            Init_LoadState();           //ロード画面の時間(2014/12/27)
            Const.Init();               //定数の初期化
            Camera.Init();              //カメラの取得

            // Init_FormInfo sets ClientSize before Init_PictureBox and the back bitmap read
            // ClientRectangle, so both get the window's size; reordering these would size them
            // wrongly.
            Init_FormInfo();
            Init_PictureBox();
            Init_Event();

            //キー入力の初期化
            Key.Init();


            //フォームに描画するためのGraphicsオブジェクトを取得
            gFront = picCanvas.CreateGraphics();

            //フォームと同じ大きさのBitmapオブジェクトを作成
            BackCanvas = new Bitmap(this.ClientRectangle.Width, this.ClientRectangle.Height);

            //BitmapにGraphicsオブジェクトを割り当て
            gBack = Graphics.FromImage(BackCanvas);

            // Draws an empty progress bar before any sound or scene is loaded, so the window has
            // something to show when it first appears.
            View_Loading();    //ロード画面描画
        }

        //音声、ゲーム進行状態の初期化（時間短縮の意味を込めて分割）
        public void Loading()
        {
            //音声
            Init_SE();
            // Each call advances the bar by one of the nine steps.
            Update_Loading();
            Init_BGM();
            Update_Loading();

            //ゲーム進行状態の初期化
            Init_GameState();
            Update_Loading();

            //イベント初期化
            Event.Init();
            Update_Loading();
        }
        
        //ロード更新
        void Update_Loading()
        {
            Add_LoadNow();  //ロード状態を進める
            View_Loading(); //ロード画面描画
            // No message loop is running during loading, so DoEvents is what lets the window
            // repaint the new bar and handle its messages between the blocking steps.
            Application.DoEvents();
        }

        //ロード画面の描画(2014/12/27)
        void View_Loading() 
        {
            //ロード
            int posx = 50;
            int posy = 230;
            int xsize = 540;
            int ysize = 20;

            // Bar width in pixels: 540 times the progress fraction, so about 180 after three steps
            // and the full 540 after nine.
            int XS = (int)(xsize * Get_LoadState());

            // The whole window area is repainted each time, so the older bar never shows through.
            gBack.FillRectangle(Brushes.Black, 0, 0, DEF.WIN_W, DEF.WIN_H);         //背景
            gBack.FillRectangle(Brushes.Gray, posx, posy, xsize, ysize); //背景バー
            gBack.FillRectangle(Brushes.White, posx, posy, XS, ysize);    //ロードしたとこ

            //テロップ
            string STemp = "Now Loading...";
            using (Font fnt = new Font("Meiryo", 20, FontStyle.Bold))
            {
                gBack.DrawString(STemp, fnt, Brushes.White, 410, 440);
            }

            //PictureBoxにBitmapオブジェクトを表示
            picCanvas.Image = BackCanvas;
        }

        //更新
        public void Meas()
        {
            //キー押下値を更新
            Key.Update();

            //ゲーム切替
            Meas_Change();

            //計算処理
            CCalc.Meas();

            //画面モード切替チェック
            if(Key.Check(DEF.KEY_F11) == 1){ Update_Screen(); }

            //BGMループ
            BGM.Loop();

            //閉じる
            if (Const.Check_Close()) { Const.Init_Close(); Close(); }
        }

        //描画
        public void View()
        {
            //二重バッファリングで描画
            gBack.FillRectangle(Brushes.Black, 0, 0, DEF.WIN_W, DEF.WIN_H);
            // The scene draws onto a buffer that has just been cleared to black, so anything it
            // leaves undrawn appears black.
            CCalc.View(gBack);
            picCanvas.Image = BackCanvas;
        }

        //画面モードの解像度
        private void Init_FormInfo()
        {
            // Starts with a normal, fixed-border window; Update_Screen later toggles between this
            // and the borderless maximised mode.
            Change_WindowMode();

            // The relative path is resolved against the process's current directory.
            this.Icon = new Icon("data/icon.dat");               //アイコン画像セット
            this.AutoScaleBaseSize = new Size(5, 12);           //基本のクライアント領域の大きさ
            this.StartPosition = FormStartPosition.CenterScreen;//画面出す場所
            // The picture box and the back bitmap take their sizes from this client area.
            this.ClientSize = new Size(DEF.WIN_W, DEF.WIN_H);               //クライアント領域の大きさ
            this.Text = Const.Get_Title();                      //タイトル
            this.Name = "Pal_MainForm";                         //フォーム名

            // With both buttons off, full screen is reached only through the F11 toggle.
            this.MinimizeBox = false;   //最小化ボタン
            this.MaximizeBox = false;   //最大化ボタン

            this.SetStyle(ControlStyles.DoubleBuffer, true);    //ダブルバッファリングを利用する
            this.SetStyle(ControlStyles.UserPaint, true);       //OSでなく、ユーザーで描画
            //再描画を全部WM_PAINTに集約しちゃって良い
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        }

        //フルスクリーン用（2015/09/19）
        //ウィンドウにおいて、タイトルバー・ウィンドウの枠を描かないようにして、
        //ウィンドウのサイズをフルスクリーンのサイズにするとフルスクリーンになったようになります。
        private void Update_Screen()
        {
            // Check_FullScreen tests for Maximized, which only Change_FullScreenMode sets since
            // the maximise box is off.
            if (Check_FullScreen())
            {
                Change_WindowMode();        //フルスクリーンかウィンドウ形式か
            }
            else
            {
                Change_FullScreenMode();    //フルスクリーンかウィンドウ形式か
            }
            // The canvas follows the new client size, while BackCanvas keeps its original size;
            // CenterImage therefore shows the frame centred on black in full screen.
            this.picCanvas.Size = new Size(this.ClientRectangle.Width, this.ClientRectangle.Height);
        }
        //フルスクリーンモードへ変更			
        private void Change_FullScreenMode()
        {
            // Returning to Normal first lets the maximise apply again with the borderless style in
            // effect.
            this.WindowState = FormWindowState.Normal;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.WindowState = FormWindowState.Maximized;
        }
        //ウィンドウモードへ変更
        private void Change_WindowMode()
        {
            this.WindowState = FormWindowState.Normal;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        }

        //イベント
        private void Init_Event()
        {
            //===キー状態の取得
            this.KeyPreview = true;
            // KeyPreview, set just above, makes the form receive these events even while the
            // picture box has focus.
            this.KeyDown += new KeyEventHandler(Eve_KeyDown);   //キー入力イベント
            this.KeyUp += new KeyEventHandler(Eve_KeyUp);       //キー入力イベント
            // Closing asks for confirmation and may cancel; Closed then releases resources.
            this.FormClosing += new FormClosingEventHandler(Eve_Closing);
            this.FormClosed += new FormClosedEventHandler(Eve_Closed);
            //フォーカスが焦点を離れたときのイベント(2015/11/03)
            this.Deactivate += new EventHandler(Eve_KeyAllUp);

            //===リプレイのドラッグ＆ドロップを許可する。
            this.AllowDrop = true;
            // Drag and drop is accepted only for replay files, as checked in Eve_DragEnter.
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.Eve_DragEnter);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.Eve_DragDrop);
        }
        //ピクチャーボックス
        private void Init_PictureBox()
        {
            //picCanvasのインスタンスを生成
            picCanvas = new PictureBox();

            //picCanvasの位置とサイズを設定
            picCanvas.Location = new Point(0, 0);
            picCanvas.BackColor = Color.Black;
            // ClientRectangle already reflects the size set in Init_FormInfo.
            picCanvas.Size = new Size(this.ClientRectangle.Width, this.ClientRectangle.Height);

            //画像を中央に表示
            picCanvas.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;

            //メインフォームにpicCanvasを追加
            this.Controls.Add(picCanvas);
        }

        //BGMの初期化
        private void Init_BGM()
        {
            // Tracks are added in pairs with one progress step between pairs, giving five of the
            // nine load steps; the last track is added without a step of its own.
            BGM.Init();
            BGM.Add(DEF.BGM_GAME);
            BGM.Add(DEF.BGM_STG1);
            Update_Loading();

            BGM.Add(DEF.BGM_STG2);
            BGM.Add(DEF.BGM_STG3);
            Update_Loading();

            BGM.Add(DEF.BGM_STG4);
            BGM.Add(DEF.BGM_STG5);
            Update_Loading();

            BGM.Add(DEF.BGM_STG6);
            BGM.Add(DEF.BGM_STG7);
            Update_Loading();

            BGM.Add(DEF.BGM_NAKI);
            BGM.Add(DEF.BGM_LAST);
            Update_Loading();

            BGM.Add(DEF.BGM_TIME);
        }

        //効果音の初期化
        private void Init_SE()
        {
            // The order of registration gives each effect the index noted beside it, so inserting
            // or moving an entry changes the index of every later one.
            SE.Init();

            SE.Add(DEF.SE_ANS2);   //0
            SE.Add(DEF.SE_ANS3);   //1
            SE.Add(DEF.SE_BTN1);   //2
            SE.Add(DEF.SE_JMP1);   //3
            SE.Add(DEF.SE_JMP2);   //4
            SE.Add(DEF.SE_DOWN);   //5
            SE.Add(DEF.SE_PIII);   //6
            SE.Add(DEF.SE_FIND);   //7
            SE.Add(DEF.SE_BOMB);   //8
            SE.Add(DEF.SE_DENN);   //9
            //--
            SE.Add(DEF.SE_ANGL);   //10
            SE.Add(DEF.SE_NYAA);   //11
            SE.Add(DEF.SE_CHNC);   //12
            SE.Add(DEF.SE_GAGA);   //13
            SE.Add(DEF.SE_ZGAN);   //14
            SE.Add(DEF.SE_DMG7);   //15
            SE.Add(DEF.SE_TIIN);   //16
            SE.Add(DEF.SE_ASHI);   //17
            SE.Add(DEF.SE_PALI);   //18
            SE.Add(DEF.SE_SLEN);   //19
            //--
            SE.Add(DEF.SE_BTN6);   //20
            SE.Add(DEF.SE_VIB1);   //21
            SE.Add(DEF.SE_BASH);   //22

            SE.Add(DEF.SE_SEL1);   //23
            SE.Add(DEF.SE_JMP3);   //24
            SE.Add(DEF.SE_CON4);   //25
            SE.Add(DEF.SE_KAZE);   //26
            SE.Add(DEF.SE_PITA);   //27
            SE.Add(DEF.SE_WAAA);   //28
        }

        //ゲーム進行状態の初期化
        private void Init_GameState()
        {
            // Picks the scene class for the state held in Const; a state not listed here leaves
            // CCalc unchanged.
            switch (Const.Get_GameState())
            {
                //オープニング
                case DEF.GAME_OP: CCalc = new OpProc(); break;

                //タイトル
                case DEF.GAME_TITLE: CCalc = new TitleProc(); break;

                //デモプレイ
                case DEF.GAME_DEMO: CCalc = new DemoProc(); break;

                //ゲーム
                case DEF.GAME_GAMESTART: CCalc = new GameStartProc(); break;

                //スコア
                case DEF.GAME_RSLT: CCalc = new ResultProc(); break;
            }

            // The new scene is initialised before the state change is acknowledged to Const.
            CCalc.Init();
            Const.OK_GameState();
        }

        //キーを押したときのイベント
        private void Eve_KeyDown(object sender, KeyEventArgs e)
        {
            // Key down and key up share one mapping, differing only in the flag they store.
            Update_EveKey(e, true);
        }

        //キーを離したときのイベント
        private void Eve_KeyUp(object sender, KeyEventArgs e)
        {
            Update_EveKey(e, false);
        }

        //全キーをUPにする（フォーカスを失ったとき）
        private void Eve_KeyAllUp(object sender, System.EventArgs e)
        {
            // Clearing every flag when focus is lost keeps a key released in another window from
            // staying pressed; KeyProc.Update then zeroes those counts on the next Meas.
            Key.Reset_EveKey();
        }

        //キー入力情報判定
        private void Update_EveKey(KeyEventArgs e, bool In_bDown)
        {
            //上
            if (e.KeyCode == Keys.Up) { Key.Set_EveKey(DEF.KEY_UP, In_bDown); }
            //下
            if (e.KeyCode == Keys.Down) { Key.Set_EveKey(DEF.KEY_DOWN, In_bDown); }
            //右
            if (e.KeyCode == Keys.Right) { Key.Set_EveKey(DEF.KEY_RIGHT, In_bDown); }
            //左
            if (e.KeyCode == Keys.Left) { Key.Set_EveKey(DEF.KEY_LEFT, In_bDown); }
            //Esc
            if (e.KeyCode == Keys.Escape) { Key.Set_EveKey(DEF.KEY_ESC, In_bDown); }

            //Z
            if (e.KeyCode == Keys.Z) { Key.Set_EveKey(DEF.KEY_Z, In_bDown); }
            //X
            if (e.KeyCode == Keys.X) { Key.Set_EveKey(DEF.KEY_X, In_bDown); }
            //C
            if (e.KeyCode == Keys.C) { Key.Set_EveKey(DEF.KEY_C, In_bDown); }
            //V
            if (e.KeyCode == Keys.V) { Key.Set_EveKey(DEF.KEY_V, In_bDown); }

            //A
            if (e.KeyCode == Keys.A) { Key.Set_EveKey(DEF.KEY_A, In_bDown); }
            //S
            if (e.KeyCode == Keys.S) { Key.Set_EveKey(DEF.KEY_S, In_bDown); }
            //D
            if (e.KeyCode == Keys.D) { Key.Set_EveKey(DEF.KEY_D, In_bDown); }

            //LC
            if (e.KeyCode == Keys.ControlKey) { Key.Set_EveKey(DEF.KEY_CTRL, In_bDown); }

            //F11        
            if (e.KeyCode == Keys.F11) { Key.Set_EveKey(DEF.KEY_F11, In_bDown); }

            //RT
            if (e.KeyCode == Keys.R) { Key.Set_EveKey(DEF.KEY_R, In_bDown); }
            // Key codes outside these sixteen are ignored; each event only stores a flag, which
            // KeyProc.Update turns into a held-frame count on the next Meas.
            if (e.KeyCode == Keys.T) { Key.Set_EveKey(DEF.KEY_T, In_bDown); }
        }

        //フォームを閉じるときのイベント
        private void Eve_Closing(object sender, FormClosingEventArgs e)
        {
            // A YesNo dialog returns only Yes or No; No cancels the close, and Yes lets it go on
            // to Eve_Closed.
            if (MessageBox.Show("【怪盗レオン】を終了しますか？", "ゲーム終了", MessageBoxButtons.YesNo)
                == DialogResult.No)
            {
                //×ボタンが押されたときの処理
                e.Cancel = true;    //Closeをキャンセル
            }
        }

        //フォームを閉じたときのイベント(開放処理)
        private void Eve_Closed(object sender, FormClosedEventArgs e)
        {
            // Runs only once the close has gone through, releasing the current scene, events and
            // constants, then the back bitmap and both Graphics objects.
            CCalc.Dist();       //ゲームシーンの解放
            Event.Dist();
            Const.Dist();

            BackCanvas.Dispose();
            gBack.Dispose();
            gFront.Dispose();
        }

        //ファイルドラッグした時に呼ばれる
        private void Eve_DragEnter(object sender, DragEventArgs e)
        {
            // Accepts only a drag of exactly one existing file whose extension, dot included,
            // equals DEF.FILE_REP; Effect is set to None first, so each early return rejects the
            // drop.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.None;

                string[] fileName = (string[])e.Data.GetData(DataFormats.FileDrop);
                if (fileName.Length != 1) return; //(1)
                if (!File.Exists(fileName[0])) return; //(2)
                if (Path.GetExtension(fileName[0]) != DEF.FILE_REP) return; //(3)

                e.Effect = DragDropEffects.Copy;
            }
        }
        //ファイルドロップした時に呼ばれる
        private void Eve_DragDrop(object sender, DragEventArgs e)
        {
            //リプレイファイルを設定
            string[] fileName = (string[])e.Data.GetData(DataFormats.FileDrop);
            // DragDrop follows only when DragEnter allowed Copy, so this is the single checked
            // file; it is only stored in Const here, and nothing is started.
            Const.Set_ReplayFile(fileName[0]);
        }

        //毎回の更新部分
        //Init_GameState()のCCalc.Dist()とCCalc.Init()
        private void Meas_Change()
        {
            // Called from Meas before the scene's own Meas, so a state set during one frame is
            // acted on at the start of the next, and the old scene is released before the new one
            // is built.
            if (Const.Check_GameState())
            {
                CCalc.Dist();
                Init_GameState();   //ゲームの進行状態を再代入
            }
        }
    }
}
