using Microsoft.Xna.Framework;

namespace JaldaFen
{
    //フォントテクスチャによる文字描画
    public class DdOrgTextDraw
    {
        public DdOrgTextDraw(int fontdata, int x, int y, Color color, int linechar, int lineheight = 16) { }
        public void Draw(string text, int x, int y, float alpha = 255) { }
        public void DrawCenter(string text, int x, int y, float alpha = 255) { }
        public void End() { }
    }
}
