/*
 * Plays background music through the Windows MCI command-string interface in winmm.dll. Init
 * closes every open MCI device and empties the track list. Add opens each file under an alias
 * equal to its file name and appends that name to the list. Play, by index or by name, seeks the
 * chosen alias to its start and plays it at volume 1000. Each call to Loop lowers the volume while
 * a fade is requested, stops the track once the volume reaches 0, and restarts a track that has
 * played to its end.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace RenreRa
{
	public class BGMProc
    {
        #region BGMProc

        //==================================
        ///  フィールド

        private string[] sList;
        /// <summary>
        /// Index into sList of the current track. Init and Stop_Zero set it to -1, and Check_Select
        /// treats any value outside the array as no selection, which turns the public commands into
        /// no-ops.
        /// </summary>
        private int iSelect;
        /// <summary>
        /// MCI volume level sent by setaudio. Init_Volume sets it to 1000, and Set_Volume raises
        /// anything below 0 to 0.
        /// </summary>
        private int iVolume;
        /// <summary>
        /// True while a fade-out is in progress; Loop lowers the volume only while this is set.
        /// </summary>
        private Boolean bFade;

        #endregion

        #region mciSendString

        /// <summary>
        /// Each call sends one MCI command string. The buffer and size arguments receive a text
        /// reply, and only the status query in Loop uses them.
        /// </summary>
        [DllImport("winmm.dll", CharSet = CharSet.Auto)]
        private static extern int mciSendString(
            string command,
            StringBuilder buffer,
            int bufferSize,
            IntPtr hwndCallback);

        #endregion

        #region Get / Set / Check / Add / Play / Stop

        //==================================
        ///  カレント番号

        /* 選択曲名を返す */
		private String Now_List(){
			// Throws if the selection is out of range, so callers test Check_Select first.
			return sList[this.Get_Select()];
		}

        /* 選択曲をセット */
        private void Set_Select(int In_iVal)
        {
            this.iSelect = In_iVal;
        }

        /* 選択曲を取得 */
        private int Get_Select()
        {
            return this.iSelect;
        }

        /* 選択曲が有効か */
        private Boolean Check_Select()
        {
			return (this.Get_Select() >= 0 && this.Get_Select() < this.sList.Length);
        }

        #endregion

        #region ボリューム

        //==================================
        ///  ボリューム

        /* ボリュームをセット */
        private void Set_Volume(int In_iVal)
        {
			Int32 min = 0x00;

			if(In_iVal < min){
				In_iVal = min;
			}
            this.iVolume = In_iVal;
        }

        /* ボリュームを取得 */
        private int Get_Volume()
        {
            return this.iVolume;
        }



        /* ボリュームを下げる */
        private void Down_Volume()
        {
            // Lowers the volume by 32 per call. From 1000, 31 calls leave 8, and the 32nd gives
            // -24, which is clamped to 0 and makes Loop stop the track.
            this.Set_Volume(this.Get_Volume() - 0x20);
        }

        /* ボリュームを初期化 */
        private void Init_Volume()
        {
            this.Set_Volume(1000);
        }

        #endregion

        #region フェード

        //==================================
        ///  フェード効果

        /* フェードを設定 */
        private void Set_Fade(Boolean In_bVal)
        {
            this.bFade = In_bVal;
        }

        /* フェードを取得 */
        private Boolean Check_Fade()
        {
            return this.bFade;
        }

        /* フェードを初期化 */
        private void Init_Fade()
        {
            this.Set_Fade(false);
        }

        #endregion



        #region BGMProc2

        //==================================
        ///  インスタンス

        private static BGMProc MeCalc = new BGMProc();

        //==================================
        ///  コンストラクタ

        public BGMProc()
        {
        }

        //==================================
        ///  外部アクセスメソッド

        #region メソッド

        /* クラス作成 */
        public static BGMProc Create
        {
            get { return MeCalc; }
        }

        /* 初期化 */
        public void Init()
        {
            this.Init_Volume();
            this.Init_Fade();

            // BGMリストを空にします
            mciSendString("close ALL", null, 0, IntPtr.Zero);
            // Together with close ALL above, this drops every earlier alias, so each track must be
            // added again after Init.
            this.sList = new String[0x00];
            this.Set_Select(-1);
		}

        /* BGM追加 */
        public void Add(String In_sFile)
        {
            String sLog;

            // BGMをリストに加えるためだけのコマンド
            sLog = ("open \"" + DEF.DIR_BGM + In_sFile + "\" type mpegvideo alias " + In_sFile);
            mciSendString(sLog, null, 0, IntPtr.Zero);

            // リストを伸ばして項目を追加
            this.sList.CopyTo(this.sList = new String[this.sList.Length + 0x01], 0x00);
            this.sList[this.sList.Length - 0x01] = In_sFile;
        }

        /* 再生番号 */
        public void Play(int In_iNum)
        {
            // A negative number only requests a fade of the current track. A non-negative one cuts
            // the current track at once and then selects the new index.
            if (In_iNum >= 0)
            {
                // ストップ
                this.Stop_Zero();

                // 再生
                this.Set_Select(In_iNum);
                // An index past the end stays selected but fails this check, so nothing plays.
                if (this.Check_Select())
                {
                    // 通常再生
                    this.Play();
                }
            }
            else
            {
                // 再生しない
                this.Stop();
            }
        }

        /* 状態変更 */
        private void Update_Volume()
        {
            String sLog;

            sLog = "setaudio " + this.Now_List() + " volume to " + this.Get_Volume().ToString();
            mciSendString(sLog, null, 0, IntPtr.Zero);
        }

        /* 再生名前 */
        public void Play(String In_sFile)
        {
            // A name not in the list maps to -1, which takes the fade-out branch of Play(int).
            this.Play(this.Get_Hash(In_sFile));
        }

        /* 再生 */
        public void Play()
        {
            String sLog;

            // Nothing selected (stopped): nothing to play.
            if (!this.Check_Select())
            {
                return;
            }

            // 最初から再生
            sLog = "seek " + this.Now_List() + " to start";
            mciSendString(sLog, null, 0, IntPtr.Zero);
            sLog = "play " + this.Now_List();
            mciSendString(sLog, null, 0, IntPtr.Zero);

            // 初期化
            this.Init_Fade();
            // Every fresh play sets the volume to 1000 and sends it, which cancels any fade in
            // progress.
            this.Init_Volume();
            this.Update_Volume();
        }

        /* 停止 */
        public void Stop()
        {
            if (this.Check_Select())
            {
                // Only raises the flag; the volume drop and the final stop happen over later Loop
                // calls.
                this.Set_Fade(true);
            }
        }

        /* 停止 */
        public void Stop_Zero()
        {
            if (this.Check_Select())
            {
                String sLog;

                sLog = "stop " + this.Now_List();
                mciSendString(sLog, null, 0, IntPtr.Zero);
                // With the selection cleared, later Play(), Stop and Loop calls do nothing until a
                // track is chosen again.
                this.Set_Select(-1);	//停止

                this.Init_Fade();
            }
        }

        /* ループ */
        public void Loop()
        {
            if (this.Check_Select())
            {
                if (this.Check_Fade())
                {
                    this.Down_Volume();
                    this.Update_Volume();
                }
                else
                {
                    // Without a fade, the stored level is reset to 1000 but not sent, since Play
                    // already sent that level.
                    this.Init_Volume();
                }

                // 自動ループ
                {
                    Int32 iVol = this.Get_Volume();
                    // The volume can reach 0 only after a fade has run it down.
                    if (iVol <= 0)
                    {
                        this.Stop_Zero();
                        return;
                    }

                    StringBuilder sbLog = new StringBuilder(32);
                    String sLog;

                    sLog = "status " + this.Now_List() + " mode";
                    mciSendString(sLog, sbLog, sbLog.Capacity, IntPtr.Zero);
                    // A track that has played to its end reports stopped, and it is restarted from
                    // the beginning.
                    if (sbLog.ToString() == "stopped")
                    {
                        // Play resets the fade flag and the volume, so both are saved here and
                        // restored afterwards. This lets a fade continue across the restart.
                        Boolean bFade = this.Check_Fade();
                        this.Play();

                        this.Set_Volume(iVol);
                        this.Set_Fade(bFade);
                        this.Update_Volume();
                    }
                }
            }
        }

        /* 終了 */
        public void Dist()
        {
			// Stops the selected track before the aliases are closed one by one. sList itself is
			// kept.
			this.Stop_Zero();
			// BGMを閉じます
			for(int i = 0; i < this.sList.Length; i++){
				String sLog = "close " + this.sList[i];
				mciSendString(sLog, null, 0, IntPtr.Zero);
			}
        }
        #endregion

        #endregion

        #region プライベートメソッド

        /* ハッシュ番号 */
        private int Get_Hash(String In_sFile)
        {
            // Linear search that returns the first match, or -1. With duplicate names, only the
            // earliest entry can be reached by name.
            for (int i = 0; i < this.sList.Length; i++)
            {
                if (In_sFile == this.sList[i])
                {
                    return i;
                }
            }
            return -0x01;
        }

        #endregion
    }
}
