/*
 * Builds one image out of 1, 2 or 4 Tex2D pieces cut from the same texture and placed edge to
 * edge, so each part can have its own size. The layout type chosen by the constructor decides how
 * SetTexUV offsets each piece's source region and how ChangePosition offsets its screen position.
 * Both methods use the same offsets, so the pieces join seamlessly on screen as they do in the
 * source image. Each piece has numvert vertex sets, and ChangeUseVertexNum switches all pieces
 * together. Draw positions the pieces and draws every one with the same alpha.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using JaldaFen;

namespace JaldaFen_SECOND
{
    public class DsMultiTex : IDisposable
    {
        //######Memberlist################################
        //###コンストラクタ引数変数を保持###
        private Tex2D[] Tex = null;
        /// <summary>
        /// Set only by the constructors; SetTexUV and ChangePosition switch on it to choose the
        /// offsets for each piece.
        /// </summary>
        private DS_MULTITEX_TYPE MultiTexType = DS_MULTITEX_TYPE.TWO_RIGHT_AND_LEFT;
        /// <summary>
        /// The piece sizes in pixels serve both as source-region sizes and as the offsets between
        /// neighbouring pieces.
        /// </summary>
        private Point Tex1Size = Point.Zero;
        private Point Tex2Size = Point.Zero;

        //最後に描画に使ったアルファ
        public float Alpha = 255;

        //####################################
        //#####コンストラクタ・デストラクタ#####
        //####################################

        public DsMultiTex(int g_texnum, int numvert, DS_MULTITEX_TYPE type, int t1_width, int t1_height, int t2_width, int t2_height)
        {
            // A size mismatch only shows a message and construction continues. For FOUR or an
            // unknown type, MultiTexType keeps its default, TWO_RIGHT_AND_LEFT, and two pieces are
            // still created.
            switch (type)
            {
                //両端でつかいたいとき
                case DS_MULTITEX_TYPE.TWO_RIGHT_AND_LEFT:
                    MultiTexType = DS_MULTITEX_TYPE.TWO_RIGHT_AND_LEFT;
                    if (t1_height != t2_height)
                        MsgBox.Show("Tex1とTex2で高さが違います:DsMultiTex()");
                    break;
                //上か下同士で使いたいとき
                case DS_MULTITEX_TYPE.TWO_TOP_AND_BUTTOM:
                    MultiTexType = DS_MULTITEX_TYPE.TWO_TOP_AND_BUTTOM;
                    if (t1_width != t2_width)
                        MsgBox.Show("Tex1とTex2で幅が違います:DsMultiTex()");
                    break;
                case DS_MULTITEX_TYPE.FOUR:
                    MsgBox.Show("DS_MULTITEX_TYPE.FOURは別のコンストラクタを使用してください。このコンストラクタは2つタイプのものです。");
                    break;
                default:
                    MsgBox.Show("実装されていないDsMultiTexTypeです");
                    break;
            }

            // Each piece starts at the texture origin with its own size; SetTexUV later points it
            // at its real source region.
            Tex = new Tex2D[2];
            Tex1Size.X = t1_width;
            Tex1Size.Y = t1_height;
            Tex2Size.X = t2_width;
            Tex2Size.Y = t2_height;
            Tex[0] = new Tex2D(g_texnum, numvert, 0,0,t1_width,t1_height);
            Tex[1] = new Tex2D(g_texnum, numvert, 0, 0, t2_width, t2_height);
            // Lays the pieces out at their relative offsets at once, so they are arranged before
            // the first Draw.
            this.ChangePosition(0, 0);
        }

        /// <summary>
        /// Lays out a 2x2 grid: piece 0 is width1 x height1, 1 is width2 x height1, 2 is width1 x
        /// height2, and 3 is width2 x height2. Unlike the two-piece constructor, the widths come
        /// before the heights.
        /// </summary>
        public DsMultiTex(int g_texnum, int numvert, DS_MULTITEX_TYPE four_type, bool isfour, int width1, int width2, int height1, int height2)
        {
            MultiTexType = DS_MULTITEX_TYPE.FOUR;
            Tex = new Tex2D[4];
            Tex1Size.X = width1;
            Tex1Size.Y = height1;
            Tex2Size.X = width2;
            Tex2Size.Y = height2;
            Tex[0] = new Tex2D(g_texnum, numvert, 0, 0, width1, height1);
            Tex[1] = new Tex2D(g_texnum, numvert, 0, 0, width2, height1);
            Tex[2] = new Tex2D(g_texnum, numvert, 0, 0, width1,height2);
            Tex[3] = new Tex2D(g_texnum, numvert, 0, 0, width2, height2);
            this.ChangePosition(0, 0);
        }

        /// <summary>
        /// A single piece that needs no offsets.
        /// </summary>
        public DsMultiTex(int g_texnum, int numvert, int t1_width, int t1_height)
        {
            MultiTexType = DS_MULTITEX_TYPE.ONE;
            Tex = new Tex2D[1];
            Tex1Size.X = t1_width;
            Tex1Size.Y = t1_height;
            Tex[0] = new Tex2D(g_texnum, numvert, 0, 0, t1_width, t1_height);
            this.ChangePosition(0, 0);
        }


        /// <summary>
        /// The point (x, y) is the top-left of the whole composite in the source texture. Example:
        /// side by side with Tex1Size 16x32 and Tex2Size 8x32, SetTexUV(1,0,64) gives piece 0 the
        /// region (0,64) 16x32 and piece 1 the region (16,64) 8x32.
        /// </summary>
        public void SetTexUV(int vertnum, int x, int y)
        {
            switch (MultiTexType)
            {
                case DS_MULTITEX_TYPE.ONE:
                    Tex[0].SetTexUV(vertnum, x, y, Tex1Size.X, Tex1Size.Y);
                    break;
                case DS_MULTITEX_TYPE.TWO_RIGHT_AND_LEFT:
                    Tex[0].SetTexUV(vertnum, x, y, Tex1Size.X, Tex1Size.Y);
                    Tex[1].SetTexUV(vertnum, x + Tex1Size.X, y, Tex2Size.X, Tex2Size.Y);
                    break;
                case DS_MULTITEX_TYPE.TWO_TOP_AND_BUTTOM:
                    Tex[0].SetTexUV(vertnum, x, y, Tex1Size.X, Tex1Size.Y);
                    Tex[1].SetTexUV(vertnum, x, y + Tex1Size.Y, Tex2Size.X, Tex2Size.Y);
                    break;
                case DS_MULTITEX_TYPE.FOUR:
                    //####################
                    //0=================1
                    //====1-Width=======;
                    //;================2-Width
                    //;================;
                    //2=================3
                    Tex[0].SetTexUV(vertnum, x, y, Tex1Size.X, Tex1Size.Y);
                    // The top-right piece takes its height from Tex1Size.Y and the bottom-left
                    // piece takes its width from Tex1Size.X, matching the grid sizes set in the
                    // constructor.
                    Tex[1].SetTexUV(vertnum, x + Tex1Size.X, y, Tex2Size.X, Tex1Size.Y);
                    Tex[2].SetTexUV(vertnum, x, y + Tex1Size.Y, Tex1Size.X, Tex2Size.Y);
                    Tex[3].SetTexUV(vertnum, x + Tex1Size.X, y + Tex1Size.Y, Tex2Size.X, Tex2Size.Y);
                    break;
                default:
                    MsgBox.Show("実装されていないDsMultiTexTypeです:SetTexUV()");
                    break;
            }
        }

        /// <summary>
        /// Applies the same vertex set to every piece so the composite switches looks as a whole.
        /// </summary>
        public void ChangeUseVertexNum(int vertnum)
        {
            for (int i = 0; i < this.Tex.Length; i++)
                Tex[i].ChangeUseVertexNum(vertnum);
        }

        /// <summary>
        /// Screen offsets mirror the source offsets in SetTexUV.
        /// </summary>
        public void ChangePosition(int x, int y)
        {
            switch (this.MultiTexType)
            {
                case DS_MULTITEX_TYPE.ONE:
                    Tex[0].ChangePosition(x, y);
                    break;
                case DS_MULTITEX_TYPE.TWO_RIGHT_AND_LEFT:
                    Tex[0].ChangePosition(x, y);
                    Tex[1].ChangePosition(x + Tex1Size.X, y);
                    break;
                case DS_MULTITEX_TYPE.TWO_TOP_AND_BUTTOM:
                    Tex[0].ChangePosition(x, y);
                    Tex[1].ChangePosition(x, y + Tex1Size.Y);
                    break;
                case DS_MULTITEX_TYPE.FOUR:
                    //####################
                    //0=================1
                    //====1-Width=======;
                    //;================2-Width
                    //;================;
                    //2=================3
                    Tex[0].ChangePosition(x, y);
                    // Example: x=100, y=50 with Tex1Size 16x16 places piece 1 at (116,50), piece 2
                    // at (100,66) and piece 3 at (116,66).
                    Tex[1].ChangePosition(x + Tex1Size.X, y);
                    Tex[2].ChangePosition(x, y + Tex1Size.Y);
                    Tex[3].ChangePosition(x + Tex1Size.X,y + Tex1Size.Y);
                    break;
                default:
                    MsgBox.Show("実装されていないDsMultiTexTypeです:SetTexUV()");
                    break;
            }
        }

        /// <summary>
        /// Repositions the pieces, records the alpha, and truncates it to int for each piece.
        /// </summary>
        public void Draw(int x,int y,float alpha = 255)
        {
            this.ChangePosition(x, y);
            Alpha = alpha;
            for (int i = 0; i < Tex.Length; i++)
                Tex[i].Draw((int)alpha);
        }

        /// <summary>
        /// Keeps the current positions and only changes the alpha.
        /// </summary>
        public void Draw(float alpha)
        {
            Alpha = alpha;
            for (int i = 0; i < Tex.Length; i++)
                Tex[i].Draw((int)alpha);
        }

        /// <summary>
        /// Calls Tex2D.Draw() without an alpha and leaves the Alpha field unchanged.
        /// </summary>
        public void Draw()
        {
            for (int i = 0; i < Tex.Length; i++)
                Tex[i].Draw();
        }



        //終了処理
        public void End()
        {
            this.Dispose();
        }
        public void Dispose()
        { }
    }

}
