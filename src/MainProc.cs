/*
 * Entry point: exits if another process already holds the named mutex, shows the form, runs the
 * load steps, then loops Meas and View until the form is gone. Each pass is timed with a
 * Stopwatch, what remains of DEF.WAIT milliseconds is slept off, and View is skipped for a pass
 * that overran, dropping frames rather than slowing the update rate.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace RenreRa
//---------------------
//メインフォーム実装
//---------------------
{
    //メインルーチンクラスを定義
    public class MainProc 
    {
        //メインルーチン
        [STAThread]
        private static void Main()
        {
            //───条件───
            //二重起動の禁止
            Mutex mu = new Mutex(false, "Pal_LeonThePhantom");
            // WaitOne with a zero timeout tests the mutex without blocking; false means another
            // process owns it.
            if (mu.WaitOne(0, false) == false)
            {
                MessageBox.Show(DEF.ERR_M_MULTIOPEN, DEF.ERR_H_ERR);
                return;
            }

            //プロシージャのインスタンス作成
            MainFormProc mp;
            mp = new MainFormProc();

            //フォームの表示（ロード時間)
            mp.Show();
            System.Windows.Forms.Application.DoEvents();

            //音声、ゲーム進行状態の初期化
            //ロード時間(ロード画面時間)
            mp.Loading();
            Thread.Sleep(100);  //0.1秒待ってゲーム開始

            //フレームレート30を実現だけでは、
            //環境に合わないゲームスピードでゲームが終わる可能性
            //時間計測の為にストップウォッチの設定
            Stopwatch sp = Stopwatch.StartNew();    //計測開始

            // Time marks the start of each pass and is reset after the sleep, so the sleep is not
            // counted against the next pass.
            int Time = (int)sp.ElapsedMilliseconds;

            ///メインループ
            //表示されてない場合は終了
            while (mp.Created)
            {
                int Time2 = 0;

                //更新
                mp.Meas();

                //溜まったメッセージを処理する
                Application.DoEvents();

                //処理の実行時間
                Time2 = (int)sp.ElapsedMilliseconds - Time;
                
                //フレームレートの調整
                if (Time2 < DEF.WAIT)
                {
                    // For example, with a 33 ms budget and 10 ms spent, the loop sleeps 23 ms.
                    Thread.Sleep(DEF.WAIT - Time2);
                }

                //次の読み込みのために準備
                Time = (int)sp.ElapsedMilliseconds;
                //処理の実行時間が33ミリ秒以上のときは表示しない
                if (mp.Created)
                {
                    // Time2 still holds the time measured before the sleep, so an overrun pass
                    // skips drawing.
                    if (Time2 < DEF.WAIT)
                    {
                        mp.View();      //表示
                    }
                }
            }

            //最後にすべて削除
            mp.Dispose();

            //再度起動が可能な状態にする
            mu.ReleaseMutex();
        }
    }
}
