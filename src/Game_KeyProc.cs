/*
 * Turns per-frame key flags into held-duration counters and records them into a time × key table
 * that can be saved to, or read back from, a replay file. Each frame the caller sets flags with
 * Set_EveKey and calls Update, which increments the counter of every held key (capped at 120) and
 * zeroes released ones. Init must run first because it allocates all three arrays.
 */
using System;
using System.IO;

namespace RenreRa
{
	/// <summary>
	/// Game_KeyProc の概要の説明です。
	/// </summary>
	public class Game_KeyProc
	{
		//	イベント発生用
		private bool[] bKey;
		//	イベント内の確認用
		private int[] iKey;
		// replayスイッチ
		private bool bOperate;


		//	定数インスタンス
		private ConstProc Const = ConstProc.Create;

		//	リプレイ用配列変数
		private int[,] iReplay;
		//	リピートフラグ
		private bool bRepFlag;

		public void Set_Operate(bool In_bVal)	{bOperate=In_bVal;}
		public bool Check_Operate()	{return bOperate;}
		public void Set_Replay(int In_iTime,int In_iKey,int In_iVal){iReplay[In_iTime,In_iKey]=In_iVal;}
		public int Get_Replay(int In_iTime,int In_iKey){return iReplay[In_iTime,In_iKey];}
		public int Len_Replay(){return DEF.SIZE_REP;}
		public void Set_RepFlag(bool In_bVal){bRepFlag = In_bVal;}
		public bool Check_Replay(){return bRepFlag;}
		/// <summary>
		/// リプレイを記録
		/// </summary>
		public void Save_Replay()
		{
			// Works once per Init, since it clears the record flag before writing.
			int stage = Const.Get_World();
			int version = DEF.VERSION;
			if(!Check_Replay()){	return;	}//リプレイ記録に回していなければスルー
			Set_RepFlag(false);//リプレイ応回すスイッチをOFFに
			//	保存用ファイルを生成
			string path = "";
			// File names combine version, 1-based stage, timestamp and an index 000-999; the first
			// unused name is chosen, and if all 1000 exist nothing is written.
			for(int i=0;i<1000;i++)
			{
				path = "replay/rep_ver"+version.ToString("000")+"_stage"+(stage+1).ToString("00")+"_"+DateTime.Now.ToString("yyMMdd_HHmmss")+"_"+i.ToString("000")+DEF.FILE_REP;
				if(!File.Exists(path)){	break;	}//同名のリプレイが存在しなければ保存
			}
			if(File.Exists(path)){	return;	}//同名のリプレイが存在していたら場合はスルー
			// Layout: byte 0 is the stage, byte 1 the version, byte 2 the operate flag, followed
			// by one block of SIZE_REP bytes per key, key by key.
			byte[] line = new byte[Len_Replay()*DEF.KEY_MAX+3];
			//	ファイルに対応LevelのID配置
			line[0] = (byte)stage;
			line[1] = (byte)version;
			line[2] = (Check_Operate())?(byte)1:(byte)0;
			for(int key=0;key<DEF.KEY_MAX;key++)
			{
				for(int time=0;time<Len_Replay();time++)
				{
					// For example, key 1 at time 5 goes to offset 3 + SIZE_REP + 5; the byte cast
					// keeps only the low 8 bits.
					line[key*Len_Replay()+time+3] = (byte)Get_Replay(time,key);
				}
			}
			File.WriteAllBytes(path, line);
		}

		/// <summary>
		/// リプレイを再生
		/// </summary>
		public bool Load_Replay()
		{
			// Reads the same layout, but the stage and version bytes are not checked; returns the
			// stored operate flag.
			string path = Const.Get_ReplayFile();
			byte[] file = File.ReadAllBytes(path);
			Set_Operate(file[2]==1);
			for(int key=0;key<DEF.KEY_MAX;key++)
			{
				for(int time=0;time<Len_Replay();time++)
				{
					Set_Replay(time,key,file[key*Len_Replay()+time+3]);
				}
			}
			return Check_Operate();
		}

		//	初期化
		public Game_KeyProc(bool operate)
		{
			//変数を初期化
			Init(operate);
		}
		/// <summary>
		/// 初期化
		/// </summary>
		public void Init(bool operate)
		{
			// Re-arms recording and replaces the flag, counter and replay arrays with zero-filled
			// ones sized by DEF.KEY_MAX and DEF.SIZE_REP.
			Set_Operate(operate);
			//	リピートフラグ
			Set_RepFlag(true);
			bKey = new bool[DEF.KEY_MAX];
			iKey = new int[DEF.KEY_MAX];
			iReplay = new int[Len_Replay(),DEF.KEY_MAX];
			for(int key = 0;key<DEF.KEY_MAX;key++)
			{
				Set_EveKey(key,false);
				Set(key,0);
				for(int time=0;time<Len_Replay();time++)	{Set_Replay(time,key,0);}
			}
		}

		//	イベント発生用
		public void Set_EveKey(int In_iKey,bool In_bBol)	{bKey[In_iKey] = In_bBol;}
		public bool Check_EveKey(int In_iKey)				{return bKey[In_iKey];}
		public void Reset_EveKey()
		{
			for(int key = 0;key<DEF.KEY_MAX;key++)
			{
				Set_EveKey(key,false);
			}
		}

		//	イベント内の確認用
		public void Set(int In_iKey,int In_iVal)
		{
			// Values above 120 are replaced by 120 through one recursive call; there is no lower
			// bound.
			iKey[In_iKey] = In_iVal;
			int High = 120;
			if(High < Check(In_iKey))	{Set(In_iKey,High);}
		}
		public int Check(int In_iKey){return iKey[In_iKey];}
		private void Add(int In_iKey)	{Set(In_iKey,Check(In_iKey)+1);}
		private void Zero(int In_iKey)	{Set(In_iKey,0);}

		//	Key内で一斉処理が必要な場合に使用
		public void Update()
		{
			for(int key = 0;key<DEF.KEY_MAX;key++)
			{
				// A key held for n Update calls reads n, so Check returning 1 means it was pressed
				// on this frame.
				if(Check_EveKey(key))	{Add(key);}
				else					{Zero(key);}
			}
		}
	}
}
