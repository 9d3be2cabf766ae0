/*
 * An enemy that faces left at creation, turns around each time its countdown runs out, and draws a
 * flashing triangular attack area in front of itself. Noble reads the enemy type from the map
 * value. It places the enemy relative to its tile, crops its sprite from chip sheet 10, and sets
 * the turn period for its type.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace RenreRa
{
	/// <summary>
	/// Game_EnemyProc の概要の説明です。
	/// </summary>
	public class Game_EnemyProc : Game_ObjProc
	{
		/// <summary>
		/// Reach of the attack triangle in pixels, set to 192 by Load_Enemy.
		/// </summary>
		private int iHit;
		#region override
		public override void Init_State()
		{
			Set_State(1);
		}
		#endregion
		private void Set_Hit(int In_iVal){iHit = In_iVal;}
		public int Get_Hit(){return iHit;}
		private void Init_Hit(){Set_Hit(0);}
		/// <summary>
		/// クソ雑魚敵の生成
		/// </summary>
		public Game_EnemyProc(int map, int px, int py)
		{
			Init();

			Noble(map,px,py);
		}
		public void Noble(int map, int px, int py)
		{
			Set_State(map);
			Set_Map(px,py);
			Add_PX(32);
			Add_PY(-64);
			Load_Enemy();
			Load_Timer();
			Set_LeftAlg();
		}
		public void Load_Enemy()
		{
			int x=0,y=0;
			Set_Hit(192);
			switch(Get_State())
			{
			case DEF.MAP_ENEMY_0:	x=0;	y=0;	break;
			case DEF.MAP_ENEMY_1:	x=0;	y=1;	break;
			case DEF.MAP_ENEMY_2:	x=0;	y=2;	break;
			case DEF.MAP_ENEMY_3:	x=0;	y=3;	break;
			case DEF.MAP_ENEMY_4:	x=0;	y=5;	break;
			case DEF.MAP_ENEMY_5:	x=0;	y=4;	break;
			}
			// Crops a 64×128 cell at column x, row y; for example, MAP_ENEMY_4 uses row 5, which
			// is pixel rectangle (0,640,64,128).
			Load(10,x,y,64,128);
		}
		public void Load_Timer()
		{
			// Turn periods in Meas calls: ENEMY_0 and ENEMY_2 every 60, ENEMY_1, ENEMY_3 and
			// ENEMY_4 every 20, and ENEMY_5 every 10.
			switch(Get_State())
			{
			case DEF.MAP_ENEMY_0:
			case DEF.MAP_ENEMY_2:	Set_Timer(60);	break;
			case DEF.MAP_ENEMY_1:
			case DEF.MAP_ENEMY_3:
			case DEF.MAP_ENEMY_4:	Set_Timer(20);	break;
			case DEF.MAP_ENEMY_5:	Set_Timer(10);	break;
			}
		}
		public void Meas()
		{
			Update_Timer();
			if(Get_Timer() <= 0)
			{
				// Flips the facing and restarts the countdown, so the enemy alternates direction
				// at a fixed period.
				Change_Alg();
				Load_Timer();
			}
		}

		// 攻撃している様子
		public void View_Hit(Graphics g)
		{
			int Alpha = 48;	//	透明度
			// Above 10 the alpha doubles when Timer%4 is 0 or 1 (two frames bright, two dim); at
			// 10 or below it doubles on every even value, so the flashing speeds up just before
			// the turn.
			if(Get_Timer()%4<=1  && Get_Timer()>10
			|| 0 == Get_Timer()%2 && Get_Timer()<=10)//チカチカする周期設定
			{
				Alpha *= 2;
			}
			//	描画座標設定
			int le_PX = Get_PX()-Camera.Get_X() + 32;
			int le_PY = Get_PY()-Camera.Get_Y() + 64;
			// The apex sits at sprite offset (+32,+64), and the base lies Hit+6 = 198 pixels ahead
			// with a half-height of 68; the length is negated when facing left.
			int le_L = Get_Hit() + 6;
			int le_H = 68;
			if(!Check_RightAlg())
			{
				le_L *= -1;
			}
			Point[] le_p = new Point[3];
			le_p[0] = new Point(le_PX,le_PY);
			le_p[1] = new Point(le_PX+le_L,le_PY+le_H);
			le_p[2] = new Point(le_PX+le_L,le_PY-le_H);
			//	ひとまず色の差だけで
			if(Get_State()==DEF.MAP_ENEMY_4
			|| Get_State()==DEF.MAP_ENEMY_5)
			{
				using(SolidBrush brush = new SolidBrush(Color.FromArgb(Alpha,Color.Red)))	{g.FillPolygon(brush,le_p);}
			}
			else
			{
				using(SolidBrush brush = new SolidBrush(Color.FromArgb(Alpha,Color.Yellow)))	{g.FillPolygon(brush,le_p);}
			}
		}
	}
}
