using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace JaldaFen
{
    public class Dd2DLayout
    {
		
		
		// 座標中心の取得
		public  int GetCnter_X()
		{
			int g_center = GV.G_Main.Window_Width/2;
			return g_center;
		}
		public int GetCenter_Y()
		{
			int g_center = GV.G_Main.Window_Height/2;
			return g_center;
		}
		
		
		
		// テクスチャの座標を求める
		public int GetCenter_X(int tex_width)
		{
			int ddd = GV.G_Main.Window_Width/2 - tex_width/2;
			return ddd;
		}
		public int GetCenter_Y(int tex_height)
		{
			int ddd = GV.G_Main.Window_Height/2 - tex_height/2;
			return ddd;
		}




	}
}
