/*
 * Runs one event script at a time through the shared EventProc instance. Load reads an event by
 * its number, Meas advances it each frame and ends it early on the Esc key, and View draws it only
 * while it is active.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Security.Cryptography;
using System.Windows.Forms.VisualStyles;
using System.Drawing.Imaging;

namespace RenreRa
{
	/// <summary>
	/// Game_EveProc の概要の説明です。
	/// </summary>
	public class Game_EveProc
	{
		//	Eventのインスタンス
		private EventProc ECalc = EventProc.Create;

		//	Keyのインスタンス―
		protected KeyProc Key = KeyProc.Create;

		//	初期化
		public Game_EveProc()
		{
			Init();
		}

		private int iCount;
		private void Set_Count(int In_iVal){iCount = In_iVal;}
		private int Get_Count(){return iCount;}
		private void Add_Count(){Set_Count(Get_Count()+1);}
		private void Init_Count(){Set_Count(0);}
		public void Init()
		{
			Init_Count();
		}

		//	確認用関数
		public bool Check_Event()	{return ECalc.Check_State();}

		/*----------------------------
			読み込み
		----------------------------*/
		//	読み込み
		public void Load(int In_iEvent)
		{
			// The number is zero-padded to three digits, so event 7 is read as "007".
			string Event = In_iEvent.ToString("000");
			ECalc.Read(Event);
		}
		/*----------------------------
			処理
		----------------------------*/
		//	処理
		public void Meas()
		{
			ECalc.Meas();
			// Counts consecutive frames where Esc reports exactly 1, and any other value
			// restarts the count.
			if(Key.Check(DEF.KEY_ESC)==1)	{Add_Count();}
			else					{Init_Count();}
			// Reset is called every frame while no event is active, and on the first frame Esc
			// reports 1, because the count is then already 1.
			if(!ECalc.Check_State() || Get_Count()>=1)
			{
				ECalc.Reset();
			}
		}

		//表示
		public void View(System.Drawing.Graphics g)
		{
			if(ECalc.Check_State())	{ECalc.View(g);}
		}

		public void Dist()
		{
		}

	}
}
