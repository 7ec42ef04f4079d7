/*
 * Screen-centering helpers: half the window size from GV.G_Main, or that minus half a texture size
 * to get the top-left that centers it (800 wide, 100-wide texture: 400 - 50 = 350).
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace JaldaFen
{
    public class Dd2DLayout
    {
		
		
		// 座標中心の取得
		public  int GetCenter_X()
		{
			return GV.G_Main.Window_Width/2;
		}
		public int GetCenter_Y()
		{
			return GV.G_Main.Window_Height/2;
		}
		
		
		
		// テクスチャの座標を求める
		public int GetCenter_X(int tex_width)
		{
			return GV.G_Main.Window_Width/2 - tex_width/2;
		}
		public int GetCenter_Y(int tex_height)
		{
			return GV.G_Main.Window_Height/2 - tex_height/2;
		}




	}
}
