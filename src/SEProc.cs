/*
 * Holds one shared list of SoundPlayer objects, reached through Create, and plays one at a time by
 * index or by the file name it was added with. Init must run before Add or Play because it creates
 * the arrays. Add appends, so a sound's number is its insertion order.
 */
using System;
using System.Media;

namespace RenreRa
{
	//SEProc　クラス
	//【処理内容】SEの再生（マルチソース対応）
	public class SEProc
	{
		//----変数宣言----
		//、オーディオファイル
		private SoundPlayer[] SEList;
		private string[] sList;
		private int iSelect;

		//、iSelect
		private void Set_Select(int In_iVal)
		{
			iSelect = In_iVal;
		}
		private int Get_Select()
		{
			return iSelect;
		}
		private bool Check_Select()
		{
			return (Get_Select() >= 0 && Get_Select() < sList.Length);
		}

		//----固有メソッド----
		//、インスタンス
		private static SEProc MeCalc = new SEProc();
		public SEProc()
		{}
		public static SEProc Create
		{
			get
			{
				return MeCalc;
			}
		}

		//、初期化
		public void Init()
		{
			SEList = new SoundPlayer[0];
			sList = new string[0];
			Set_Select(-1);
		}

		//、追加
		public void Add(string In_sFile)
		{
			// Both arrays grow by one per Add by copying into a new array, keeping their indexes
			// aligned.
			SEList.CopyTo(SEList = new SoundPlayer[SEList.Length + 1], 0);
			SEList[SEList.Length - 1] = new SoundPlayer("data/" + In_sFile);

			sList.CopyTo(sList = new string[sList.Length + 1], 0);
			sList[sList.Length - 1] = In_sFile;
		}
		//、再生
		public void Play(int In_iNum)
		{
			// Stopping the previous selection first means each Play cuts off the sound before it.
			// An out-of-range number, such as -1 for an unknown name, stops that sound and plays
			// nothing.
			Stop();
			Set_Select(In_iNum);
			
			if (Check_Select())
			{
				SEList[Get_Select()].Play();
			}
		}
		public void Play(string In_sFile)
		{
			Play(Get_Hash(In_sFile));
		}

		//、停止
		public void Stop()
		{
			if (Check_Select())
			{
				SEList[Get_Select()].Stop();
			}
		}

		//、取得番号
		private int Get_Hash(string In_sFile)
		{
			for (int i = 0; i < sList.Length; i++)
			{
				if (In_sFile == sList[i])
				{
					return i;
				}
			}

			return -1;
		}
		
		//、破棄
		public void Dist()
		{
			for (int i = 0; i < sList.Length; i++)
			{
				SEList[i].Stop();
				SEList[i].Dispose();
			}
		}
	}

}
