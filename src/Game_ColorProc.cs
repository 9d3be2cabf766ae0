/*
 * Shows a map color chip at half opacity and steps its state through a three-color cycle (F00 →
 * 0F0 → 00F → F00) whenever its countdown reaches 1. The timer is then reloaded from iChangeTime.
 * Position, image and timer behavior come from Game_ObjProc.
 */
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace RenreRa
{
	/// <summary>
	/// Game_ColorProc の概要の説明です。
	/// </summary>
	public class Game_ColorProc : Game_ObjProc
	{
		#region override
		public override void Init_State()
		{
			Set_State(DEF.COL_000);
		}
		#endregion

		public Game_ColorProc(int map, int px, int py)
		{
			Init();

			Noble(map,px,py);
		}
		public void Noble(int map, int px, int py)
		{
			// Set_Map puts the chip on the bottom pixel row of its tile; Add_PX then shifts it 32
			// pixels right.
			Set_State(map);
			Set_Map(px,py);
			Add_PX(32);
			Load_Color();
			Init_ChangeTime();	// タイムの初期化
			// Matrix33 scales the alpha channel, so 0.5 makes View_Mode1 draw the chip at half
			// transparency.
			CMCalc.Matrix33 = 0.5F;
			IACalc.SetColorMatrix(CMCalc);
		}
		/// <summary>
		/// 切り出し位置を設定する
		/// </summary>
		public void Load_Color()
		{
			Set_Cut_XY(0,0);
		}

		// ColorTypeの色チップがどのくらいの周期で色を変えるのか
		private int iChangeTime;
		public void Set_ChangeTime(int In_iVal)	{iChangeTime = In_iVal;}
		public int Get_ChangeTime() {return iChangeTime;}
		//	次の色に変わるまでの時間を初期化
		public void Init_ChangeTime()
		{
			Set_ChangeTime(0);
		}
		public void Update_ChangeTime()
		{
			Set_Timer(Get_ChangeTime());
		}

		public void Meas()
		{
			this.Update_Timer();
			// 5→3→2→5という順で、色を変える
			if(Get_Timer() == 1)
			{
				Change_Color();
				Update_ChangeTime();
			}
		}
		private void Change_Color()
		{
			// States other than the three colors are left unchanged.
			switch(Get_State()){
			case DEF.COL_F00:	Set_State(DEF.COL_0F0);	break;
			case DEF.COL_0F0:	Set_State(DEF.COL_00F);	break;
			case DEF.COL_00F:	Set_State(DEF.COL_F00);	break;
			}
		}
	}
}
