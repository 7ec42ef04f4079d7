/*
 * Provides three 2D drawing helpers that share the global GV.G_Main state. Tex2D keeps its drawing
 * state in a DrawParam. Each Draw overload updates that state and calls the parameterless Draw,
 * which drops calls lying wholly outside the window and otherwise queues a DdMain.DrawCall in
 * DrawCallList_2D or, while GV.G_Main.IsRenderTexture is set, in DrawCallList_2D_TexRender.
 * Render(call) later hands the call's parameters to a system texture chosen by GlobalTexNum, or to
 * OrigTexture. DdRenderTex stores a RenderTarget2D in GV.G_Main.RenderTD, sets and clears
 * IsRenderTexture in Start/EndRenderToTexture, and in Render restarts the SpriteBatch to switch
 * between alpha and additive blending, tracked by IsCurDestDraw. Tex2DList queues DrawOrder
 * entries and owns the TexPart objects that register themselves with it, and each End releases
 * children before calling an empty Dispose.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace JaldaFen
{
    //Tex2dの２パーツタイプ
    public class Tex2DList : IDisposable
    {
        public int GlobalTexNum = -1;

        /// <summary>
        /// 使用するバーテックス番号
        /// </summary>
        public int NumUseVert = 0;
        /// <summary>
        /// Pixel size of one cut. SetVertex adds it to the start coordinates to get the end
        /// coordinates, and DrawAll uses it as the extent of each order in its on-screen test.
        /// </summary>
        public int Cut_Height = 0;
        public int Cut_Width = 0;

        /// <summary>
        /// 個別データのリスト
        /// </summary>
        public List<TexPart> TexPartsList = null;

        /// <summary>
        /// 描画命令データのリスト
        /// </summary>
        public List<DrawOrder> OrderList = null;


        /// <summary>
        /// Start and end coordinates for each vertex number, both sized numvert by the constructor,
        /// so valid indices run from 0 to numvert-1 and any other index throws
        /// IndexOutOfRangeException.
        /// </summary>
        private Vector2[] S_Vert = null;
        private Vector2[] E_Vert = null;

        /// <summary>
        /// The size arguments come height first, then width.
        /// </summary>
        public Tex2DList(int g_texnum, int numvert, int height, int width)
        {
            GlobalTexNum = g_texnum;
            NumUseVert = numvert;
            Cut_Height = height;
            Cut_Width = width;

            S_Vert = new Vector2[numvert];
            E_Vert = new Vector2[numvert];

            OrderList = new List<DrawOrder>();
            TexPartsList = new List<TexPart>();
        }

        /// <summary>
        /// Each pixel value is divided by 1024 as a float. For example, u_start 256, v_start 128
        /// with Cut_Width 64 and Cut_Height 32 gives start (0.25, 0.125) and end (320/1024,
        /// 160/1024) = (0.3125, 0.15625).
        /// </summary>
        public void SetVertex(int vertnum, int u_start, int v_start)
        {
            S_Vert[vertnum].X = u_start / 1024.0f;
            S_Vert[vertnum].Y = v_start / 1024.0f;
            E_Vert[vertnum].X = (u_start + Cut_Width) / 1024.0f;
            E_Vert[vertnum].Y = (v_start + Cut_Height) / 1024.0f;
        }

        /// <summary>
        /// Only records a DrawOrder, and nothing reaches the screen here. The queue is consumed and
        /// emptied by DrawAll or End.
        /// </summary>
        public void Draw(int vert, int x, int y, int alpha)
        {
            OrderList.Add(new DrawOrder(vert, x, y, alpha));
        }
        public void Draw(int vert, int x, int y, int alpha, int r, int g, int b)
        {
            OrderList.Add(new DrawOrder(vert, x, y, alpha, r, g, b));
        }

        /// <summary>
        /// First collects the indices of orders whose cut rectangle overlaps the window. Both
        /// branches then end every order and clear OrderList, so after any call the queue is empty
        /// whatever it held. When at least one order was visible, a message box is shown first.
        /// </summary>
        public void DrawAll()
        {
            List<int> use_list = new List<int>();

            for (int count = 0; count < OrderList.Count; count++)
            {
                // The overlap uses the half-open window range. With Window_Width 800 and Cut_Width
                // 64, Posi_X -63 passes because -63+64=1>0, -64 fails, 799 passes and 800 fails.
                // The same holds for Y with Cut_Height and Window_Height.
                if (OrderList[count].Posi_X < GV.G_Main.Window_Width && OrderList[count].Posi_Y < GV.G_Main.Window_Height &&
                    OrderList[count].Posi_X + this.Cut_Width > 0 && OrderList[count].Posi_Y + this.Cut_Height > 0)
                {
                    use_list.Add(count);
                }
            }


            if (use_list.Count == 0)
            {
                for (int count = 0; count < OrderList.Count; count++)
                {
                    OrderList[count].End();
                }
                OrderList.Clear();
            }
            else
            {
                MsgBox.Show("未実装です：DrawAll()");

                for (int count = 0; count < OrderList.Count; count++)
                {
                    OrderList[count].End();
                }
                OrderList.Clear();
            }
        }
        public void Dispose()
        {
        }

        /// <summary>
        /// Ends every registered TexPart and every queued DrawOrder. Only OrderList is cleared, so
        /// the parts stay in TexPartsList after their End. Both lists are null-checked before use.
        /// </summary>
        public void End()
        {
            if (TexPartsList != null)
            {
                for (int count = 0; count < TexPartsList.Count; count++)
                {
                    TexPartsList[count].End();
                }
            }

            if (OrderList != null)
            {
                for (int count = 0; count < OrderList.Count; count++)
                {
                    OrderList[count].End();
                }
                OrderList.Clear();
            }
            S_Vert.Initialize();
            E_Vert.Initialize();
            Dispose();
        }

        /// <summary>
        /// 描画命令データ
        /// </summary>
        public class DrawOrder : IDisposable
        {
            /// <summary>
            /// A single queued draw request. The position is in window pixels and decides
            /// visibility in DrawAll, and UseVertNum selects the owner's vertex slot.
            /// </summary>
            public int Posi_X = 0;
            public int Posi_Y = 0;
            public int Alpha = 255;
            public int UseVertNum = 0;

            public int R = 255;
            public int G = 255;
            public int B = 255;

            /// <summary>
            /// Leaves R, G and B at their default of 255.
            /// </summary>
            public DrawOrder(int vert, int x, int y, int alpha)
            {
                UseVertNum = vert;
                Posi_X = x;
                Posi_Y = y;
                this.Alpha = alpha;
            }
            public DrawOrder(int vert, int x, int y, int alpha, int r, int g, int b)
            {
                UseVertNum = vert;
                Posi_X = x;
                Posi_Y = y;
                this.Alpha = alpha;
                R = r;
                G = g;
                B = b;
            }

            public void End()
            {
                Dispose();
            }
            public void Dispose()
            {
            }

        }
        /// <summary>
        /// Tex2d個別管理データ
        /// </summary>
        public class TexPart : IDisposable
        {
            /// <summary>
            /// Position and alpha that Draw stores for the part.
            /// </summary>
            private int Posi_X = 0;
            private int Posi_Y = 0;
            private int Alpha = 255;

            public bool IsDraw = false;
            private int UseVertNum = 0;

            /// <summary>
            /// Registers the new part in the owning list's TexPartsList, so the list's End reaches
            /// it. The owner's constructor has already created that list.
            /// </summary>
            public TexPart(Tex2DList tex2list)
            {
                tex2list.TexPartsList.Add(this);
            }

            /// <summary>
            /// 使用するバーテックス番号を設定する
            /// </summary>
            /// <param name="vertnum"></param>
            public void SetVertNum(int vertnum)
            {
                UseVertNum = vertnum;
            }

            /// <summary>
            /// 描画命令
            /// </summary>
            /// <param name="x"></param>
            /// <param name="y"></param>
            /// <param name="alpha"></param>
            public void Draw(int x, int y, int alpha)
            {
                Posi_X = x;
                Posi_Y = y;
                this.Alpha = alpha;

                IsDraw = true;
            }

            /// <summary>
            /// 実描画、ＳｙｓｔｅｍＴｅｘｔｕｒｅから呼び出される
            /// </summary>
            public void DrawForInternal()
            {
                if (!IsDraw)
                    return;

                IsDraw = false;
            }
            public void End()
            {
                Dispose();
            }
            public void Dispose()
            {
            }

        }

    }

    //===============================================
    //===============================================
    //===============================================
    //===============================================
    //レンダーＴＡＲＧＥＴを使用したテクスチャーレンダリング用クラス
    //===============================================
    //===============================================
    //===============================================
    //===============================================


    public class DdRenderTex : IDisposable
    {
        private int Width = 0;
        private int Height = 0;

        public Tex2D.DrawParam Params = null;

        public Rectangle[] BaseTexCutArea = null;

        /// <summary>
        /// Stores the new render target in the shared GV.G_Main.RenderTD, replacing the reference
        /// held there. The draw area covers the whole target from the origin, and the cut-area
        /// array has exactly one slot.
        /// </summary>
        public DdRenderTex(int width,int height)
        {
            GV.G_Main.RenderTD = new RenderTarget2D(GV.G_Main.GraphicManager.GraphicsDevice, width, height);

            Params = new Tex2D.DrawParam();
            Params.DrawArea.Width = width;
            Params.DrawArea.Height = height;
            Params.DrawArea.X = 0;
            Params.DrawArea.Y = 0;

            BaseTexCutArea = new Rectangle[1];
        }

        /// <summary>
        /// テクスチャレンダーを開始する
        /// スプライトバッチをテクスチャレンダーターゲットに変更する処理
        /// </summary>
        public void StartRenderToTexture()
        {
            GV.G_Main.IsRenderTexture = true;
        }

        /// <summary>
        /// テクスチャレンダーを終了する
        /// スプライトバッチをクリアターゲットに変更する処理
        /// </summary>
        public void EndRenderToTexture()
        {
           GV.G_Main.IsRenderTexture = false;
        }

        public void SetTexColor(int red, int green, int blue)
        {
            Params.TexColor = new Color(red, green, blue);
        }
        public void SetTexColor(Color color)
        {
            Params.TexColor = color;
        }

        /// <summary>
        /// Sets the window position that Draw uses for its visibility test.
        /// </summary>
        public void ChangePosition(int x, int y)
        {
            Params.DrawStartPosi.X = x;
            Params.DrawStartPosi.Y = y;
        }

        /// <summary>
        /// 現在値プラス引数、をポジションに代入する
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void ChangePositionPlus(int dx, int dy)
        {
            Params.DrawStartPosi.X += dx;
            Params.DrawStartPosi.Y += dy;
        }

        /// <summary>
        /// デグリー角度で0〜360で引数を設定する
        /// </summary>
        /// <param name="angle"></param>
        public void ChangeRoteAngle360(float angle)
        {
            Params.Rote360 = angle;
            Params.RoteRadius = (float)(angle * Math.PI / 180.0f);

            Params.RoteCenter.X = (Params.DrawArea.X + Params.DrawArea.Width) / 2;
            Params.RoteCenter.Y = (Params.DrawArea.Y + Params.DrawArea.Height) / 2;
        }

        /// <summary>
        /// Rote360を足す計算。位置を再計算するので、ChangePositionの後にコールすること
        /// </summary>
        /// <param name="angle"></param>
        public void ChangeRoteAngle360Plus(float dangle)
        {
            Params.Rote360 += dangle;
            Params.RoteRadius = (float)(Params.Rote360 * Math.PI / 180.0f);

            Params.RoteCenter.X = (Params.DrawArea.X + Params.DrawArea.Width) / 2;
            Params.RoteCenter.Y = (Params.DrawArea.Y + Params.DrawArea.Height) / 2;
        }

        /// <summary>
        /// 加算合成を行うフラグを入力する
        /// </summary>
        /// <param name="isdest"></param>
        public void SetDest(bool isdest)
        {
            Params.IsDest_One = isdest;
        }

        /// <summary>
        /// ０から３６０の角度を取得する
        /// </summary>
        /// <returns></returns>
        public float GetAngle360()
        {
            return Params.Rote360;
        }

        /// <summary>
        /// 適用中の透明値のみを変更して描画する
        /// </summary>
        /// <param name="alpha"></param>
        public void Draw(int alpha)
        {
            Params.Alpha = alpha;
            Draw();
        }
        /// <summary>
        /// 適用中のポジションと、透明値は変更せず、ポジションのみを変更して描画を行う
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void Draw(int x, int y)
        {
            ChangePosition(x, y);
            Draw();
        }
        public void Draw(float x, float y)
        {
            // The casts truncate toward zero, so (-1.7, 2.9) becomes (-1, 2).
            ChangePosition((int)x, (int)y);
            Draw();
        }

        /// <summary>
        /// 適応中のポジション、カットサイズは変更せず、引数の座標条件で描画を行う
        /// カットサイズは呼び出し中のコピー元テクスチャから引っ張ってくる
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="alpha"></param>
        public void Draw(int x, int y, int alpha)
        {
            ChangePosition(x, y);
            Params.Alpha = alpha;
            Draw();
        }
        public void Draw(float x, float y, int alpha)
        {
            ChangePosition((int)x, (int)y);
            Params.Alpha = alpha;
            Draw();
        }

        /// <summary>
        /// Drops the call when the area lies wholly outside the window, using the same half-open
        /// test as Tex2D.Draw. Otherwise it always queues in DrawCallList_2D, whatever
        /// IsRenderTexture holds.
        /// </summary>
        public void Draw()
        {
            //描画オーバー座標皆無の場合は、そもそもここで終了させる。
            if (!(Params.DrawStartPosi.X < GV.G_Main.Window_Width && Params.DrawStartPosi.Y < GV.G_Main.Window_Height &&
                   Params.DrawStartPosi.X + Params.DrawArea.Width > 0 && Params.DrawStartPosi.Y + Params.DrawArea.Height > 0)
                                 )
            {
                return;
            }

            GV.G_Main.DrawCallList_2D.Add(new DdMain.DrawCall(this));
        }
        /// <summary>
        /// Returns without touching the batch when there is no graphics device. IsCurDestDraw set
        /// means the batch is currently running with additive blending, and a restart happens only
        /// when the requested mode differs from that.
        /// </summary>
        public void Render(DdMain.DrawCall call)
        {
            if (GV.G_Main.GraphicManager.GraphicsDevice == null)
                return;

            /////////////////////////////////////////////////////
            //ここからスプライトバッチの処理変更
            //加算合成のための処理を行うか？
            //ブレンドステートの変更と、スプライトへのコール問題
            /////////////////////////////////////////////////////

            //通常描画のフラグが立っている
            if (GV.G_Main.IsCurDestDraw)
            {
                //１　テクスチャー単位の描画命令が通常描画の場合は切り替えを行わない
                if (call.Params.IsDest_One)
                {
                    //処理なし
                    //切り替え必要なし
                }
                else
                {
                    // The batch is ended first, so sprites already queued are flushed under the
                    // old blend state. It then begins again with AlphaBlend, and the flag is
                    // lowered so the next alpha call needs no restart.
                    GV.G_Main.SpriteBatch.End();
                    GV.G_Main.GraphicManager.GraphicsDevice.BlendState = BlendState.AlphaBlend;
                    GV.G_Main.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null);
                    GV.G_Main.IsCurDestDraw = false;
                }
            }
            //加算合成のフラグが経っている
            else
            {
                //２　テクスチャー単位の描画命令が加算合成の場合の処理
                if (Params.IsDest_One)
                {
                    // The same End-then-Begin order switches the batch to additive blending, and
                    // the flag is raised so later additive calls do not restart it.
                    GV.G_Main.SpriteBatch.End();
                    GV.G_Main.GraphicManager.GraphicsDevice.BlendState = new TexData.DestOneBlend();
                    GV.G_Main.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive, null, null, null, null);
                    GV.G_Main.IsCurDestDraw = true;
                }
                else
                {
                    //処理なし
                    //切り替え必要なし
                }
            }

            /////////////////////////////////////////////////////
            //ここまでスプライトバッチの処理変更
            /////////////////////////////////////////////////////

            BaseTexCutArea[0].X = call.Params.DrawArea.X;
            // Slot 0 is overwritten on every call with the call's draw area.
            BaseTexCutArea[0].Y = call.Params.DrawArea.Y;
            BaseTexCutArea[0].Width = call.Params.DrawArea.Width;
            BaseTexCutArea[0].Height = call.Params.DrawArea.Height;

            // The ratio is area size over cut size. Slot 0 has just been set from the same area,
            // so with UseVertNum 0 it is 1.0, while any other UseVertNum throws because the array
            // has one slot. A zero-width area gives NaN as a float rather than an exception.
            float cutsize_x = (float)call.Params.DrawArea.Width / BaseTexCutArea[call.Params.UseVertNum].Width;
            float cutsize_y = (float)call.Params.DrawArea.Height / BaseTexCutArea[call.Params.UseVertNum].Height;
            Vector2 cutsize = Vector2.Zero;
            cutsize.X = cutsize_x;
            cutsize.Y = cutsize_y;

            Rectangle cutsize2 = BaseTexCutArea[call.Params.UseVertNum];

            int alpha = call.Params.Alpha;
        }


        public void Dispose()
        {

        }

        /// <summary>
        /// Disposes the shared GV.G_Main.RenderTD, so every other user of that target loses it as
        /// well. The DrawParam is ended afterwards.
        /// </summary>
        public void End()
        {
            if (GV.G_Main.RenderTD != null)
                GV.G_Main.RenderTD.Dispose();

            if (Params != null)
                Params.End();
            Dispose();
        }
    }

    //===============================================
    //===============================================
    //===============================================
    //===============================================
    //２Ｄテクスチャー用クラス
    //
    //===============================================
    //===============================================
    //===============================================
    //===============================================

    public class Tex2D : IDisposable
    {


        //基本幅
        public int TexSize_Base_X
        {
            // Truncates the stored float size to an int.
            get
            {
                return (int)DrawSize_Base.X;
            }
        }
        //基本サイズ
        public int TexSize_Base_Y
        {
            get
            {
                return (int)DrawSize_Base.Y;
            }
        }

        /// <summary>
        /// システムテクスチャ内に作成されているテクスチャナンバー
        /// -1の場合はOrigTextureを使用する
        /// </summary>
        private int GlobalTexNum = -1;

        /// <summary>
        /// 元のテクスチャの幅
        /// </summary>
        private Vector2 DrawSize_Base = Vector2.Zero;

        /// <summary>
        /// テクスチャー描画時のカットエリア情報
        /// </summary>
        public Rectangle[] BaseTexCutArea = null;

        //=========================================================================
        //=========================================================================
        //ドローコールが棚正しできるチャネル情報
        //=========================================================================
        //=========================================================================

        public DrawParam Params = null;

        //=========================================================================
        //=========================================================================

        //===============================================
        //===============================================
        //作成したテクスチャーを加工して使用する場合で使用
        //このメンバーを使用する場合は、上記システムテクスチャーの変数は使用しない
        //===============================================
        //===============================================

        /// <summary>
        /// テクスチャーを書き換えるフラグ
        /// </summary>
        private bool IsUseEditTex = false;

        /// <summary>
        /// システムテクスチャーにない処理用のテクスチャー情報
        /// </summary>
        public TexData OrigTexture = null;


        /// <summary>
        /// //読み込んでいるシステムテクスチャー用の函数
        /// </summary>
        /// <param name="g_texnum"></param>
        /// <param name="numvert"></param>
        /// <param name="p_x"></param>
        /// <param name="p_y"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public Tex2D(int g_texnum, int numvert, int p_x, int p_y, int width, int height)
        {
            // DrawStartPosi starts at the cut origin (p_x, p_y). Each of the numvert cut slots
            // starts as (0, 0, width, height). DrawSize_Base is the cut size, so ChangeSize ratios
            // are relative to it. With numvert 0 the array is empty, and ChangeUseVertexNum then
            // warns for every number.
            GlobalTexNum = g_texnum;
            Params = new DrawParam();

            Params.DrawArea.X = p_x;
            Params.DrawArea.Y = p_y;
            Params.DrawArea.Width = width;
            Params.DrawArea.Height = height;

            Params.DrawStartPosi.X = p_x;
            Params.DrawStartPosi.Y = p_y;

            DrawSize_Base.X = width;
            DrawSize_Base.Y = height;

            BaseTexCutArea = new Rectangle[numvert];
            for (int count = 0; count < BaseTexCutArea.Length; count++)
            {
                BaseTexCutArea[count] = new Rectangle(0, 0, width, height);
            }
            Params.TexColor = new Color(255, 255, 255);
        }



        /// <summary>
        /// 外部ファイルからテクスチャを作成するパターン
        /// </summary>
        /// <param name="numvert"></param>
        /// <param name="texpath"></param>
        /// <param name="p_x"></param>
        /// <param name="p_y"></param>
        /// <param name="s_x"></param>
        /// <param name="s_y"></param>
        public Tex2D(int numvert, string texpath, int origtex_width, int origtex_height, int p_x, int p_y, int s_x, int s_y)
        {
            // The TexData constructor receives height before width. DrawSize_Base here is the
            // whole source texture rather than the s_x by s_y cut, so with origtex_width 512,
            // ChangeSize(256, -1) gives a scale of 0.5.
            OrigTexture = new TexData(texpath, origtex_height, origtex_width);

            GlobalTexNum = -1;
            Params = new DrawParam();

            Params.DrawArea.X = p_x;
            Params.DrawArea.Y = p_y;
            Params.DrawArea.Width = s_x;
            Params.DrawArea.Height = s_y;

            Params.DrawStartPosi.X = p_x;
            Params.DrawStartPosi.Y = p_y;

            DrawSize_Base.X = origtex_width;
            DrawSize_Base.Y = origtex_height;

            BaseTexCutArea = new Rectangle[numvert];
            for (int count = 0; count < BaseTexCutArea.Length; count++)
            {
                BaseTexCutArea[count] = new Rectangle(0, 0, s_x, s_y);
            }
            Params.TexColor = new Color(255, 255, 255);
        }

        /// <summary>
        /// バーテックスの使用データを書き換える函数
        /// </summary>
        /// <param name="vertnum"></param>
        /// <param name="te_su"></param>
        /// <param name="te_sv"></param>
        /// <param name="wid"></param>
        /// <param name="hei"></param>
        public void SetTexUV(int vertnum, int te_su, int te_sv, int wid, int hei)
        {
            // An out-of-range vertnum only triggers a message and still reaches the array writes
            // below, which then throw IndexOutOfRangeException.
            if (vertnum >= this.BaseTexCutArea.Length || vertnum < 0)
                MsgBox.Show("SetTexUVにおけるバーテックス番号が不正です");

            if (GlobalTexNum != -1)
            {
                BaseTexCutArea[vertnum].X = te_su;
                BaseTexCutArea[vertnum].Y = te_sv;
                BaseTexCutArea[vertnum].Width = wid;
                BaseTexCutArea[vertnum].Height = hei;
            }
            else
            {
                BaseTexCutArea[vertnum].X = te_su;
                BaseTexCutArea[vertnum].Y = te_sv;
                BaseTexCutArea[vertnum].Width = wid;
                BaseTexCutArea[vertnum].Height = hei;
            }

        }


        public void SetTexColor(int red, int green, int blue)
        {
            Params.TexColor = new Color(red, green, blue);
        }
        public void SetTexColor(Color color)
        {
            Params.TexColor = color;
        }

        /// <summary>
        /// 指定した絶対座標に描画する
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void ChangePosition(int x, int y)
        {
            Params.DrawStartPosi.X = x;
            Params.DrawStartPosi.Y = y;
        }

        /// <summary>
        /// 現在値プラス引数、をポジションに代入する
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void ChangePositionPlus(int dx, int dy)
        {
            Params.DrawStartPosi.X += dx;
            Params.DrawStartPosi.Y += dy;
        }

        /// <summary>
        /// 回転の中心位置を指定する
        /// </summary>
        /// <param name="angle"></param>
        public void ChangeRoteAngle360(float angle)
        {
            // The centre is local to the draw area: width 64 gives 32, and width 65 also gives 32
            // through integer division. The angle becomes radians the same way as in DdRenderTex.
            Params.Rote360 = angle;
            Params.RoteRadius = (float)(angle * Math.PI / 180.0f);

            Params.RoteCenter.X = Params.DrawArea.Width / 2;//領域の中央（ローカル座標）
            Params.RoteCenter.Y = Params.DrawArea.Height / 2;
        }

        /// <summary>
        /// Rote360を足す計算。位置を再計算するので、ChangePositionの後にコールすること
        /// </summary>
        /// <param name="angle"></param>
        public void ChangeRoteAngle360Plus(float dangle)
        {
            // Adds to the stored angle without wrapping and recomputes radians and centre from the
            // total.
            Params.Rote360 += dangle;
            Params.RoteRadius = (float)(Params.Rote360 * Math.PI / 180.0f);

            Params.RoteCenter.X = Params.DrawArea.Width / 2;//領域の中央（ローカル座標）
            Params.RoteCenter.Y = Params.DrawArea.Height / 2;
        }

        /// <summary>
        /// 加算合成を行うフラグを入力する
        /// </summary>
        /// <param name="isdest"></param>
        public void SetDest(bool isdest)
        {
            Params.IsDest_One = isdest;
        }


        /// <summary>
        /// ０から３６０の角度を取得する
        /// </summary>
        /// <returns></returns>
        public float GetAngle360()
        {
            return Params.Rote360;
        }

        /// <summary>
        /// 使用テクスチャー用の配列番号を変更する
        /// </summary>
        /// <param name="num"></param>
        public void ChangeUseVertexNum(int num)
        {
            // The number is still stored after the warning, so a bad index reaches whatever later
            // reads UseVertNum.
            if (this.BaseTexCutArea.Length <= num || num < 0)
                MsgBox.Show("使用するバーテックスの数字が異常です");

            Params.UseVertNum = num;
        }

        /// <summary>
        /// 元テクスチャーからのサイズ比を変更する
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void ChangeSize(int x, int y)
        {
            // Passing -1 keeps the current scale on that axis. The scale is a float ratio to
            // DrawSize_Base, so a base of 128 and a request of 256 give 2.0, and a base of zero
            // gives infinity.
            if (x != -1)
                Params.DrawSize.X = x / DrawSize_Base.X;
            if (y != -1)
                Params.DrawSize.Y = y / DrawSize_Base.Y;
        }

        /// <summary>
        /// 透明度だけを変更して描画する。整数型、浮動少数型対応。ここであまり計算したくないので範囲オーバーしてたら255or0で埋める。
        /// </summary>
        /// <param name="alpha"></param>
        public void Draw(int alpha)
        {
            // Out-of-range values are clamped, so 300 becomes 255 and -5 becomes 0.
            Params.Alpha = alpha;
            if (Params.Alpha > 255)
                Params.Alpha = 255;
            else if (Params.Alpha < 0)
                Params.Alpha = 0;
            Draw();
        }
        public void Draw(float alpha)
        {
            // The cast truncates before clamping, so 254.9 becomes 254.
            Params.Alpha = (int)alpha;
            if (Params.Alpha > 255)
                Params.Alpha = 255;
            else if (Params.Alpha < 0)
                Params.Alpha = 0;
            Draw();
        }

        /// <summary>
        /// 透明度は現在値のまま描画する
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void Draw(int x, int y)
        {
            ChangePosition(x, y);
            Draw();
        }
        public void Draw(float x, float y)
        {
            ChangePosition((int)x, (int)y);
            Draw();
        }
        /// <summary>
        /// Sets the position, then clamps alpha as Draw(int) does.
        /// </summary>
        public void Draw(int x, int y, int alpha)
        {
            ChangePosition(x, y);
            Params.Alpha = alpha;
            if (Params.Alpha > 255)
                Params.Alpha = 255;
            else if (Params.Alpha < 0)
                Params.Alpha = 0;
            Draw();
        }
        public void Draw(int x, int y, float alpha)
        {
            ChangePosition(x, y);
            Params.Alpha = (int)alpha;
            if (Params.Alpha > 255)
                Params.Alpha = 255;
            else if (Params.Alpha < 0)
                Params.Alpha = 0;
            Draw();
        }
        public void Draw(float x, float y, int alpha)
        {
            ChangePosition((int)x, (int)y);
            Params.Alpha = alpha;
            if (Params.Alpha > 255)
                Params.Alpha = 255;
            else if (Params.Alpha < 0)
                Params.Alpha = 0;
            Draw();
        }

        /// <summary>
        /// A call is dropped when the area does not overlap the window. For example, with
        /// Window_Width 800 and area width 100, X -99 is kept and X -100 is dropped. Otherwise
        /// IsRenderTexture picks which list receives the DrawCall.
        /// </summary>
        public void Draw()
        {
            //描画オーバー座標皆無の場合は、そもそもここで終了させる。
            if (!(Params.DrawStartPosi.X < GV.G_Main.Window_Width && Params.DrawStartPosi.Y < GV.G_Main.Window_Height &&
                   Params.DrawStartPosi.X + Params.DrawArea.Width > 0 && Params.DrawStartPosi.Y + Params.DrawArea.Height > 0)
                                 )
            {
                return;
            }

            //テクスチャレンダー中は、通常のスプライトではなく、テクスチャレンダー中に描画担当のスプライトの描画命令コールリストに追加する
            if (GV.G_Main.IsRenderTexture == false)
                GV.G_Main.DrawCallList_2D.Add(new DdMain.DrawCall(this));
            else
                GV.G_Main.DrawCallList_2D_TexRender.Add(new DdMain.DrawCall(this));
        }
        /// <summary>
        /// GlobalTexNum -1 selects OrigTexture, and any other value indexes
        /// GV.G_Main.SystemTexture. Both receive the call's Params rather than this object's
        /// current Params.
        /// </summary>
        public void Render(DdMain.DrawCall call)
        {
            if (GlobalTexNum != -1)
                GV.G_Main.SystemTexture[GlobalTexNum].Draw(this,call.Params);
            else
                OrigTexture.Draw(this,call.Params);
        }


        public void Dispose()
        {

        }

        /// <summary>
        /// Only OrigTexture, which this object created, is disposed here. The shared system texture
        /// is left alone.
        /// </summary>
        public void End()
        {
            if (OrigTexture != null)
                OrigTexture.Dispose();

            if (Params != null)
                Params.End();

            Dispose();
        }


        /// <summary>
        /// システムテクスチャに描画命令をする場合のパラメーター
        /// オブジェクトをディスポスしても値が残る必要がある
        /// </summary>
        public class DrawParam : IDisposable
        {
            /// <summary>
            /// The parameter set read by the visibility test and by Render. IsDest_One selects
            /// additive blending, UseVertNum picks a cut slot, and DrawSize is the scale set by
            /// ChangeSize.
            /// </summary>
            public bool IsDest_One = false;
            public int UseVertNum = 0;
            public int Alpha = 255;
            public Color TexColor = Color.White;
            public Vector2 DrawStartPosi = Vector2.Zero;
            public Rectangle DrawArea = Rectangle.Empty;
            public float Rote360 = 0;
            public float RoteRadius = 0;
            public Vector2 RoteCenter = Vector2.Zero;
            public Vector2 DrawSize = Vector2.Zero;

            /// <summary>
            /// The field initializer leaves DrawSize at zero, so the constructor sets it to 1.0 on
            /// both axes.
            /// </summary>
            public DrawParam()
            {
                DrawSize.X = 1.0f;
                DrawSize.Y = 1.0f;
            }
            /// <summary>
            /// Every field is a bool, int, float or struct, so the copy shares nothing with
            /// baseparam, and later changes to either one leave the other unchanged.
            /// </summary>
            public DrawParam(DrawParam baseparam)
            {
                IsDest_One = baseparam.IsDest_One;
                UseVertNum = baseparam.UseVertNum;
                Alpha = baseparam.Alpha;
                TexColor = baseparam.TexColor;
                DrawStartPosi = baseparam.DrawStartPosi;
                DrawArea = baseparam.DrawArea;
                Rote360 = baseparam.Rote360;
                RoteRadius = baseparam.RoteRadius;
                RoteCenter = baseparam.RoteCenter;
                DrawSize = baseparam.DrawSize;
            }

            public void Dispose()
            {
            }

            public void End()
            {
                Dispose();
            }
        }
    }
}
