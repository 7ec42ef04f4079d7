/*
 * Draws text using font textures. Layout turns a string into glyph placements: which of the three
 * textures, which cell, and the offset from the draw point. Two-byte Shift_JIS characters are
 * converted to a ku-ten index, and single-byte characters use their byte as the cell. DrawGlyph
 * selects each glyph's cell on the matching Tex2D and draws it at (x,y) plus the offset. The
 * constructor sets one UV per 16px cell on all three textures, and End releases them. After End,
 * Draw and DrawCenter return without drawing. Glyph and Layout are internal, and the assembly
 * grants GALRENEX.Tests access to internals.
 */
using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("GALRENEX.Tests")]

namespace JaldaFen
{
    //フォントテクスチャによる文字描画
    //テクスチャの配置：セルは16px。fontdata+0(Font0,1024px)とfontdata+1(Font1)に全角(Shift_JISの2バイト文字)を
    //JIS X 0208の区点順 (区-1)*94+(点-1) で64x64セルずつ、fontdata+2(Font_Small,256px)に1バイト文字をコード順に16x16セル。
    //全角は16px送り、半角は8px送り（セル全体を描く）。1行の文字数(linechar)は全角・半角とも1文字を1と数える。
    public class DdOrgTextDraw
    {
        public const int CELL = 16;
        private Tex2D[] FontTex = null;   //0:Font0 1:Font1 2:Font_Small
        private int LineChar = 0;
        private int LineHeight = 20;

        public DdOrgTextDraw(int fontdata, int x, int y, Color color, int linechar, int lineheight = 20)
        {
            LineChar = linechar;
            LineHeight = lineheight;
            FontTex = new Tex2D[3];
            for (int i = 0; i < 3; i++)
            {
                // Each full-width texture is 64 cells per side, giving 4096 cells. The small
                // texture is 16 per side, giving 256 cells, one per byte value.
                int line = (i == 2) ? 16 : 64;
                FontTex[i] = new Tex2D(fontdata + i, line * line, x, y, CELL, CELL);
                // Cell c sits at column c%line and row c/line. For example, c=130 on a 64-wide
                // texture starts at (32,32).
                for (int c = 0; c < line * line; c++) FontTex[i].SetTexUV(c, (c % line) * CELL, (c / line) * CELL, CELL, CELL);
                FontTex[i].SetTexColor(color);
            }
        }

        //左上を(x,y)にして描画 alphaは0～255
        public void Draw(string text, int x, int y, float alpha = 255)
        {
            DrawGlyph(text, x, y, alpha, false);
        }

        //各行の中心をxにして描画（yは1行目の上端）
        public void DrawCenter(string text, int x, int y, float alpha = 255)
        {
            DrawGlyph(text, x, y, alpha, true);
        }

        private void DrawGlyph(string text, int x, int y, float alpha, bool iscenter)
        {
            // Null text, or a call after End (FontTex null), draws nothing.
            if (text == null || FontTex == null) return;
            foreach (Glyph g in Layout(text, LineChar, LineHeight, iscenter))
            {
                FontTex[g.Tex].ChangeUseVertexNum(g.Cell);
                FontTex[g.Tex].Draw(x + g.X, y + g.Y, alpha);
            }
        }

        public void End()
        {
            if (FontTex != null)
            {
                for (int i = 0; i < FontTex.Length; i++) FontTex[i].End();
            }
            FontTex = null;
        }

        //1文字の配置 Tex:0..2(FontTexの番号) Cell:セル番号 X,Y:描画位置からのずれ
        internal struct Glyph
        {
            public int Tex, Cell, X, Y;
        }

        //文字列を配置する。"\n"で改行、1行がlinechar文字に達したら折り返す
        internal static List<Glyph> Layout(string text, int linechar, int lineheight, bool iscenter)
        {
            List<Glyph> list = new List<Glyph>();
            Encoding sjis = Encoding.GetEncoding("shift_jis");
            int x = 0, y = 0, count = 0, start = 0;
            for (int i = 0; i < text.Length; i++)
            {
                // '\r' is dropped, so "\r\n" breaks the line once, the same as "\n".
                if (text[i] == '\r') continue;
                // Wrapping is checked before a character is placed, and linechar of 0 or less
                // turns it off. For example, with linechar 3, "abcd" puts d at x=0, y=lineheight.
                if (text[i] == '\n' || (linechar > 0 && count >= linechar))
                {
                    if (iscenter) Center(list, start, x);
                    start = list.Count;
                    x = 0;
                    y += lineheight;
                    count = 0;
                    // A '\n' is consumed by the break. A character that forced a wrap falls
                    // through and is placed on the new line.
                    if (text[i] == '\n') continue;
                }
                byte[] b = sjis.GetBytes(text.Substring(i, 1));
                Glyph g = new Glyph();
                g.X = x;
                g.Y = y;
                if (b.Length == 1)
                {//半角
                    g.Tex = 2;
                    g.Cell = b[0];
                    list.Add(g);
                    x += CELL / 2;
                }
                else
                {//全角 Shift_JIS→区点
                    // Standard Shift_JIS to ku-ten conversion. For example, あ is 0x82 0xA0:
                    // ku=(0x82-0x81)*2+1=3, then 0xA0>=0x9F gives ku=4 and ten=2, so
                    // idx=3*94+1=283 on Font0.
                    int ku = ((b[0] <= 0x9F) ? b[0] - 0x81 : b[0] - 0xC1) * 2 + 1;
                    int ten;
                    if (b[1] >= 0x9F) { ku++; ten = b[1] - 0x9E; }
                    else ten = b[1] - ((b[1] >= 0x80) ? 0x40 : 0x3F);
                    int idx = (ku - 1) * 94 + (ten - 1);
                    // idx 0–4095 lands on Font0 and 4096–8191 on Font1.
                    g.Tex = idx / 4096;
                    g.Cell = idx % 4096;
                    // An index out of range adds no glyph, but the 16px advance below still runs,
                    // so the rest of the line keeps its spacing.
                    if (idx >= 0 && idx < 8192) list.Add(g);//外字などは空白
                    x += CELL;
                }
                count++;
            }
            // The last line has no break after it, so it is centred here.
            if (iscenter) Center(list, start, x);
            return list;
        }

        //start以降(1行分)を幅widthの半分だけ左へずらす
        private static void Center(List<Glyph> list, int start, int width)
        {
            for (int i = start; i < list.Count; i++)
            {
                Glyph g = list[i];
                // Integer half of the line width. For example, three full-width characters (x=48)
                // shift left by 24.
                g.X -= width / 2;
                list[i] = g;
            }
        }
    }
}
