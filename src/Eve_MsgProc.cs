/*
 * Draws a message window with an optional speaker name, revealing the message text one character
 * at a time. Set_Msg stores the text and starts a countdown of length times speed. Each Meas call
 * lowers the countdown by one and Quick_Timer lowers it by three. View shows only the characters
 * whose share of the countdown has run out, with each line drop-shadowed. Init loads two
 * background images and a translucency matrix, then Reset restores the default layout and speed
 * and rebuilds the fonts. Dist releases the fonts, the image attributes and the images.
 */
using System;

using System.Drawing;
using System.Drawing.Imaging;

namespace RenreRa
{
    public class Eve_MsgProc
    {
        // フォント
        private Font fntName;
        private Font fntMsg;

        // 位置
        private int iPX;
        /// <summary>
        /// Top-left corner of the window in pixels, set by Update_Pos. The name, message lines and
        /// background are all placed relative to it.
        /// </summary>
        private int iPY;

        public void Set_PX(int In_iPos)
        {
            iPX = In_iPos;
        }
        public int Get_PX()
        {
            return iPX;
        }

        public void Set_PY(int In_iPos)
        {
            iPY = In_iPos;
        }
        public int Get_PY()
        {
            return iPY;
        }

        private void Init_Pos()
        {
            Update_Pos(DEF.E_MSG_POS_D);
        }
        /// <summary>
        /// X is always reset to 0, and Y is chosen by state: U gives 0, M gives 150 and D gives
        /// 300. Any other state keeps the previous Y. Init_Pos uses D.
        /// </summary>
        public void Update_Pos(int state)
        {
            Set_PX(0);

            switch (state)
            {
                case DEF.E_MSG_POS_U:
                    Set_PY(0);
                    break;

                case DEF.E_MSG_POS_M:
                    Set_PY(150);
                    break;

                case DEF.E_MSG_POS_D:
                    Set_PY(300);
                    break;
            }
        }

        // 相対位置
        private int iOfs_X;
        /// <summary>
        /// Distance from the window corner to the first message line. Init_Ofs sets it to 15 and
        /// 40.
        /// </summary>
        private int iOfs_Y;

        public void Set_Ofs_X(int In_iOfs)
        {
            iOfs_X = In_iOfs;
        }
        public int Get_Ofs_X()
        {
            return iOfs_X;
        }

        public void Set_Ofs_Y(int In_iOfs)
        {
            iOfs_Y = In_iOfs;
        }
        public int Get_Ofs_Y()
        {
            return iOfs_Y;
        }

        private void Init_Ofs()
        {
            Set_Ofs_X(15);
            Set_Ofs_Y(40);
        }

        // 文字情報
        private int iNameSize;
        private int iSize;
        private string sFont;
        private string sName;
        private string sMsg;

        // フォントサイズ
        public void Set_NameSize(int In_iSize)
        {
            iNameSize = In_iSize;
        }
        public int Get_NameSize()
        {
            return iNameSize;
        }

        private void Init_NameSize()
        {
            Set_NameSize(18);
        }

        public void Set_Size(int In_iSize)
        {
            iSize = In_iSize;
        }
        public int Get_Size()
        {
            return iSize;
        }

        private void Init_Size()
        {
            Set_Size(22);
        }

        // フォント名
        public void Set_Font(string In_sFont)
        {
            sFont = In_sFont;
        }
        public string Get_Font()
        {
            return sFont;
        }

        private void Init_Font()
        {
            Set_Font("Meiryo");
        }

        // 名前
        public void Set_Name(string In_sMsg)
        {
            sName = In_sMsg;
        }
        public string Get_Name()
        {
            return sName;
        }

        /// <summary>
        /// An empty name makes View use background 1 and skip the name text.
        /// </summary>
        private bool Check_Name()
        {
            return (Get_Name() != "");
        }

        public void Init_Name()
        {
            Set_Name("");
        }
        
        // メッセージ
        public void Set_Msg(string In_sMsg)
        {
            sMsg = In_sMsg;
            // The countdown starts at character count times speed, so 10 characters at speed 2
            // give 20 ticks. In_sMsg must not be null, because its Length is read.
            Set_Timer(In_sMsg.Length * Get_Speed());
        }
        public string Get_Msg()
        {
            return sMsg;
        }

        public bool Check_Msg()
        {
            return (Get_Msg() != "");
        }

        public void Init_Msg()
        {
            Set_Msg("");
        }

        // メッセージの取得
        private string Get_ViewMsg()
        {
            string result = "";

            string str = Get_Msg();

            // ofi is how many trailing characters are still hidden, computed as Timer / Speed with
            // integer division. For example, "abcde" at speed 2 starts at 10 ticks. At timer 5,
            // ofi is 2, so the loop keeps i = 0..2 and shows "abc". Speed 0 leaves ofi at 0 and
            // shows the full text at once.
            int ofi = 0;

            if (Get_Speed() > 0)
            {
                ofi += (Get_Timer() / Get_Speed());
            }

            for (int i = 0; i < str.Length; i++)
            {
                // Character i is kept only while the number of characters after it is at least
                // ofi. The first one that fails ends the loop.
                if ((str.Length - i - 1) < ofi) break;
                result += str[i];
            }

            return result;
        }

        // ビュー速度
        private int iViewSpeed;

        public void Set_Speed(int In_iVal)
        {
            iViewSpeed = In_iVal;
        }
        public int Get_Speed()
        {
            return iViewSpeed;
        }

        private void Init_Speed()
        {
            Set_Speed(2);
        }

        // 制御時間
        private int iTimer;
        
        public void Set_Timer(int In_iVal)
        {
            iTimer = In_iVal;

            int izero = 0;

            // Negative values are clamped to 0 through the recursive call. This lets Meas and
            // Quick_Timer keep running after the reveal ends without the timer going below zero.
            if (Get_Timer() < izero)
            {
                Set_Timer(izero);
            }
        }
        
        public int Get_Timer()
        {
            return iTimer;
        }

        public bool Check_Timer()
        {
            // True while part of the message is still hidden.
            return (Get_Timer() > 0);
        }

        private void Update_Timer()
        {
            Set_Timer(Get_Timer() - 1);
        }
        public void Quick_Timer()
        {
            // Speeds up the reveal by three ticks per call. It is clamped at 0 like any other
            // Set_Timer call.
            Set_Timer(Get_Timer() - 3);
        }

        private void Init_Timer()
        {
            Set_Timer(0);
        }

        // 画像
        private ImageAttributes IACalc;
        public Image[] imgBG;

        // [Constructor] //

        public Eve_MsgProc()
        {
            Init();
        }

        // [Init/Reset] //

        public void Init()
        {
            // [背景]

            // 画像の格納域の確保
            imgBG = new Image[2];

            for (int i = 0; i < imgBG.Length;i++)
            {
                // Loads two backgrounds: index 0 is the window used with a name and index 1 the
                // one without. Image.FromFile throws if either file is missing.
                imgBG[i] = Image.FromFile("data/event/msg[" + i + "].dat");
            }

            // カラーマトリクスの生成
            ColorMatrix cm = new ColorMatrix();

            cm.Matrix00 = 1.0f;
            cm.Matrix11 = 1.0f;
            cm.Matrix22 = 1.0f;
            // Only alpha is scaled, to 0.75, so the background draws at 75% opacity and its colors
            // are unchanged.
            cm.Matrix33 = 0.75f;
            cm.Matrix44 = 1.0f;

            IACalc = new ImageAttributes();
            IACalc.SetColorMatrix(cm);

            // Init runs Reset so that every default and both fonts exist before the first View.
            Reset();
        }

        public void Reset()
        {
            Init_Font();
            Init_Pos();
            Init_Ofs();
            Init_NameSize();
            Init_Size();
            Init_Speed();
            Init_Timer();
            
            // Name and message start empty, so View draws nothing until Set_Msg gives a message.
            Init_Name();
            Init_Msg();

            // Fonts are built only here, so Set_Font and the size setters take effect on the next
            // Reset. The ones of the last Reset are released first.
            if (fntName != null)
            {
                fntName.Dispose();
                fntMsg.Dispose();
            }
            fntName = new Font(Get_Font(), Get_NameSize(), FontStyle.Bold);
            fntMsg = new Font(Get_Font(), Get_Size());
        }

        // [Meas/Draw] //

        public void Meas()
        {
            // Advances the reveal by one tick.
            Update_Timer();
        }

        public void View(Graphics g)
        {
            if (Check_Msg())
            {
                if (Check_Name())
				{
					// 名前ビューン
	                View_MsgWindow(g, 0);

					// 影
	                g.DrawString(Get_Name(), fntName, Brushes.Black, Get_PX() + 12, Get_PY() + 8);
	                // The name is drawn first in black, 2 pixels down and right, and then in white
	                // on top, giving a shadow.
	                g.DrawString(Get_Name(), fntName, Brushes.White, Get_PX() + 10, Get_PY() + 6);
				}
				else
				{
                    View_MsgWindow(g, 1);
				}

                // メッセージの取得
                string str = Get_ViewMsg();

                // メッセージの配列化
                string[] strA = str.Split('\n');

                for (int i = 0; i < strA.Length; i++)
                {
                    int xval = Get_PX() + Get_Ofs_X();
                    int yval = Get_PY() + Get_Ofs_Y() + (Get_Size() + 10) * i;

                    g.DrawString(strA[i], fntMsg, Brushes.Black, xval + 2, yval + 2);
                    g.DrawString(strA[i], fntMsg, Brushes.White, xval, yval);
                }
            }
        }

        /// <summary>
        /// After this call the fonts and images are disposed, so View can no longer draw with them.
        /// </summary>
        public void Dist()
        {
            // フォント放棄
            fntName.Dispose();
            fntMsg.Dispose();
            IACalc.Dispose();

            // 画像放棄
            for (int i = 0; i < imgBG.Length; i++)
            {
                imgBG[i].Dispose();
            }
        }

        #region View Setting (Draw作業)

        private void View_MsgWindow(Graphics g, int num)
        {
            // The image is drawn at its own pixel size at the window corner, through IACalc for
            // the translucency.
            g.DrawImage(imgBG[num], new Rectangle(Get_PX(), Get_PY(), imgBG[num].Width, imgBG[num].Height),
                0, 0, imgBG[num].Width, imgBG[num].Height, GraphicsUnit.Pixel, IACalc);
        }

        #endregion (View)
    }
}
