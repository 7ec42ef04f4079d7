using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;

using JaldaFen;

namespace JaldaFen_SECOND
{

    // Mono Game Engine専用インライン拡張 テクスチャに共通する機能をまとめたもの
    public class DsTileTex : IDisposable
    {

        // タイル状テクスチャの構成 public
        public int UseGlobalTexNum = -1; // 配置対象テクスチャIndex
        public int NumTile_X = 0; // X軸のTile数（元テクスチャサイズに依存）
        public int NumTile_Y = 0; // Y軸のTile数（元テクスチャサイズに依存）
        public int TileWidth = 0; // Tile1つあたりの幅
        public int TileHeight = 0; // Tile1つあたりの高さ
        public int Tu_StartPosi = 0; // テクスチャ開始Tu位置
        public int Tv_StartPosi = 0; // テクスチャ開始Tv位置
        /// <summary>
        /// Compared with LastTileShift_X and LastTileShift_Y in SetTexUV. When the last column or
        /// row is this many pixels or fewer, the seam-variant slots are shifted so that their
        /// source strip ends where the cropped edge tile begins.
        /// </summary>
        public int RoundSize = 0; // 四辺にあるTileの切り取りが発生してもよい余白サイズ
        /// <summary>
        /// After construction with positive sizes this lies between 1 and TileWidth. It is the
        /// remainder of the width, or a full TileWidth when the width divides evenly, so it is
        /// never 0 there.
        /// </summary>
        public int LastTileShift_X = 0; // X軸の最終Tile（最も右）の幅
        public int LastTileShift_Y = 0; // Y軸の最終Tile（最も下）の高さ

        /// <summary>
        /// Indexes the Tex list of tile sets, not a vertex slot. 0 is the set built by the
        /// constructor, 1 the set from the next SetTexUV call, and so on. Draw indexes Tex with it,
        /// so it must stay below the number of sets built.
        /// </summary>
        public int CurVertNum = 0; // 描画に用いるテクスチャ頂点番号（Normal/Hover用等）
        /// <summary>
        /// Passed unchanged to Tex2D.Draw for every tile. The alpha-taking Draw overloads overwrite
        /// it, and the new value persists.
        /// </summary>
        public float Alpha = 0f; // アルファ

        /// <summary>
        /// Reaches the Tex2D set only on the next Draw after IsColorChange has been raised.
        /// </summary>
        public Color CurColor = Color.White;   // テクスチャ色

        // 描画品質調整
        private bool IsColorChange = false;   // 色に変化があった

        // privates ================================================================
        private List<Tex2D> Tex = null;     // 実体

        /// <summary>
        /// Vertex slot numbers inside each 13-slot Tex2D set. The first nine are the 3x3 grid in
        /// row-major order, slot = column + row*3, so P1_2 is row 1, column 2, slot 5. Draw picks
        /// among them by the tile's place in the box.
        /// </summary>
        private enum TILE_POSI // 管理配列用（辞書クラスとして）
        {
            // 上段
            P0_0 = 0,   // LeftTop
            P0_1,       // 右へ
            P0_2,       // RightTop

            // 中段
            P1_0,       // 下へ
            P1_1,       // 真ん中
            P1_2,       // 下へ

            // 下段
            P2_0,       // LeftBottom
            P2_1,       // 右へ
            P2_2,       // RightBottom

            // 端拡張
            P0_1E,      // 右へ
            P1_0E,      // 下へ
            P1_2E,      // 下へ
            P2_1E,      // 右へ
        }

        // build
        public DsTileTex(int g_texnum, int width, int height, int tu, int tv, int parts_width, int parts_height, int round)
        {
            // 色情報
            this.CurColor = Color.White;
            // With the flag false, the first Draw pushes no colour. The Tex2D sets keep their
            // starting colour until SetColor or the colour Draw overload is used.
            this.IsColorChange = false;
            // 描画属性
            this.Alpha = 255f;
            this.CurVertNum = 0;
            // 定数設定
            this.UseGlobalTexNum = g_texnum;
            this.TileWidth = parts_width;
            this.TileHeight = parts_height;
            this.Tu_StartPosi = tu;
            this.Tv_StartPosi = tv;
            this.RoundSize = round;
            // Example: width 100 with 32-pixel tiles gives 100/32 = 3 whole tiles and a remainder
            // of 4. The check below then makes NumTile_X 4 and LastTileShift_X 4. A tile size of 0
            // makes this integer division throw.
            this.NumTile_X = width / parts_width;
            this.NumTile_Y = height / parts_height;
            this.LastTileShift_X = width % parts_width;
            // A nonzero remainder adds one cropped tile. An exact fit, such as 96/32, keeps 3
            // tiles and sets the last width to a full 32 instead of 0.
            if (this.LastTileShift_X != 0) this.NumTile_X++;
            else this.LastTileShift_X = parts_width;
            this.LastTileShift_Y = height % parts_height;
            // Same rule for rows: height 70 with 32-pixel tiles gives 3 rows, the last one 6
            // pixels tall.
            if (this.LastTileShift_Y != 0) this.NumTile_Y++;
            else this.LastTileShift_Y = parts_height;

            // Starts empty. The SetTexUV call below appends set 0 from the start UV.
            this.Tex = new List<Tex2D>();

            // 配置仮設定
            this.SetTexUV(this.Tu_StartPosi, this.Tv_StartPosi);
        }

        // build2 参照テクスチャパラメータ版
        public DsTileTex(int width, int height, DsTileTex sameparam_data)
        {
            // 色情報
            this.CurColor = Color.White;
            this.IsColorChange = false;
            // 描画属性
            this.Alpha = 255f;
            this.CurVertNum = 0;
            // 定数設定
            this.UseGlobalTexNum = sameparam_data.UseGlobalTexNum;
            this.TileWidth = sameparam_data.TileWidth;
            this.TileHeight = sameparam_data.TileHeight;
            this.Tu_StartPosi = sameparam_data.Tu_StartPosi;
            this.Tv_StartPosi = sameparam_data.Tv_StartPosi;
            this.RoundSize = sameparam_data.RoundSize;
            this.NumTile_X = width / this.TileWidth;
            this.NumTile_Y = height / this.TileHeight;
            this.LastTileShift_X = width % this.TileWidth;
            if (this.LastTileShift_X != 0) this.NumTile_X++;
            else this.LastTileShift_X = this.TileWidth;
            this.LastTileShift_Y = height % this.TileHeight;
            if (this.LastTileShift_Y != 0) this.NumTile_Y++;
            else this.LastTileShift_Y = this.TileHeight;

            // Only set 0 is built, from the copied start UV. Sets that sameparam_data gained from
            // later SetTexUV calls are not copied, so CurVertNum must stay 0 unless SetTexUV is
            // called again here.
            this.Tex = new List<Tex2D>();

            // 配置仮設定
            this.SetTexUV(this.Tu_StartPosi, this.Tv_StartPosi);
        }

        // 配置do UVを改めて変更する
        public void SetTexUV(int tu, int tv)
        {
            // クラス生成
            this.Tex.Add(new Tex2D(this.UseGlobalTexNum,
                13, // 9割り(真ん中含む)+四辺の端拡張、を顕現
                0, 0, this.TileWidth, this.TileHeight));
            // Each call appends a new 13-slot set rather than replacing one. The n-th call fills
            // set n, and CurVertNum n selects it.
            int cur = this.Tex.Count - 1; // 今回追加した実体

            // 端位置切り取り拡張に用いる余白／不足分取得用
            int extend_shift_x = 0;
            // Both stay 0 unless the last column or row is RoundSize pixels or narrower. They then
            // hold how far the seam-variant slots move so their source strip meets the cropped
            // edge tile.
            int extend_shift_y = 0;

            // 9割（真ん中含む）を先に配置
            for (int i = 0; i < 3; i++) // X方向の3枚
            {
                // i walks source columns and j walks source rows. The slot i + j*3 follows the
                // row-major order of TILE_POSI.
                for (int j = 0; j < 3; j++) // Y方向の3枚
                {
                    // 座標をTile1つあたりでずらす
                    int offset_tu = tu + this.TileWidth * i;
                    int offset_tv = tv + this.TileHeight * j;

                    // 次回切り取る必要があれば切り取る
                    if (i == 2)
                    {
                        // For the third column, the source start moves right by the cropped
                        // amount, so the slot takes the right-most LastTileShift_X pixels of the
                        // three-tile block. TileWidth 32 and LastTileShift_X 4 give tu+64+28 =
                        // tu+92 with width 4, ending at tu+96.
                        offset_tu = offset_tu + this.TileWidth - this.LastTileShift_X;
                        // Above RoundSize the if branch does nothing and extend_shift_x stays 0.
                        // At or below it, extend_shift_x = TileWidth - LastTileShift_X, for
                        // example 32 - 4 = 28 with RoundSize 8.
                        if (this.LastTileShift_X > this.RoundSize) ;
                        else extend_shift_x = this.TileWidth - this.LastTileShift_X; // 足りない分の代用として用いる
                    }
                    if (j == 2)
                    {
                        // Same for the third row: the source moves down so the cropped row is the
                        // bottom LastTileShift_Y pixels of the block, and extend_shift_y is set
                        // the same way.
                        offset_tv = offset_tv + this.TileHeight - this.LastTileShift_Y;
                        if (this.LastTileShift_Y > this.RoundSize) ;
                        else extend_shift_y = this.TileHeight - this.LastTileShift_Y; // 足りない分の代用として用いる
                    }
                    // Width and height are cropped only for the third column and third row, so
                    // corner slot 8 is LastTileShift_X by LastTileShift_Y.
                    this.Tex[cur].SetTexUV(i + j * 3, offset_tu, offset_tv, i == 2 ? this.LastTileShift_X : this.TileWidth, j == 2 ? this.LastTileShift_Y : this.TileHeight);
                }
            }

            // 端拡張に使うものをここで足りない分を補い、配置していく
            this.Tex[cur].SetTexUV((int)TILE_POSI.P0_1E, tu, tv + this.TileHeight + extend_shift_y, this.TileWidth, this.TileHeight); // 左端の下
            // Draw uses this in the second-to-last column of the top row. With the shift active,
            // its source runs from tu+TileWidth+extend_shift_x to tu+3*TileWidth-LastTileShift_X,
            // exactly where the top-right slot begins. With 32 and 4 that is tu+60..tu+92, then
            // tu+92..tu+96.
            this.Tex[cur].SetTexUV((int)TILE_POSI.P1_0E, tu + this.TileWidth + extend_shift_x, tv, this.TileWidth, this.TileHeight); // 上端の右
            // The same column shift for the bottom row. The source row starts at
            // tv+3*TileHeight-LastTileShift_Y, like the bottom-row grid slots, and is
            // LastTileShift_Y tall.
            this.Tex[cur].SetTexUV((int)TILE_POSI.P1_2E, tu + this.TileWidth + extend_shift_x, tv + this.TileHeight * 3 - this.LastTileShift_Y, this.TileWidth, this.LastTileShift_Y); // 下端の右
            // Used for the second-to-last row of the right column. Its x matches the cropped right
            // column, and its y moves down by extend_shift_y so the strip ends where the
            // bottom-right slot starts. Slot 9 (P0_1E), set just above, does the same for the left
            // column.
            this.Tex[cur].SetTexUV((int)TILE_POSI.P2_1E, tu + this.TileWidth * 3 - this.LastTileShift_X, tv + this.TileHeight + extend_shift_y, this.LastTileShift_X, this.TileHeight); // 右端の下

            // 配置設定完了！
        }

        // 頂点情報配置設定 = SetTexVertNum
        public void ChangeVertNum(int vertnum)
        {
            // Switches the whole tile set. There is no range check, so a value at or above the
            // number of sets makes Draw index past the end of Tex.
            this.CurVertNum = vertnum;

        }

        // 透明度設定 = SetTexAlpha
        public void SetAlpha(float alpha)
        {
            // Kept for every later Draw until it is changed again.
            this.Alpha = alpha;
        }

        // 頂点UV色設定
        public void SetColor(Color col)
        {
            // Only records the colour and raises the flag. The colour reaches the Tex2D set on the
            // next Draw.
            this.CurColor = col;
            this.IsColorChange = true;
        }
        public void SetColor(int r, int g, int b)
        {
            // Each channel is cast to byte, so only 0 to 255 keep their value. The alpha channel
            // of CurColor is left as it was.
            this.CurColor.R = (byte)r;
            this.CurColor.G = (byte)g;
            this.CurColor.B = (byte)b;
            this.IsColorChange = true;
        }

        // 描画do
        public void Draw(int x, int y)
        {
            // 実体から設定したUV色を反映させる
            if (this.IsColorChange)    // 色に変化があったときに呼ぶ
                this.Tex[this.CurVertNum].SetTexColor(this.CurColor);
            // Cleared after the push so the colour call runs once per change. A set chosen later
            // with ChangeVertNum does not receive this colour unless a colour is set again.
            this.IsColorChange = false;

            // X軸連続描画
            for (int i_x = 0; i_x < this.NumTile_X; i_x++)
            {
                // Y軸連続描画
                for (int i_y = 0; i_y < this.NumTile_Y; i_y++)
                {
                    // Left column. The order of the row tests matters: the first row wins, then
                    // the last, then the second-to-last (seam variant P0_1E), otherwise the plain
                    // left slot. With NumTile_Y 2, row 1 is the last row and gets P2_0.
                    if (i_x == 0) // 左端連続タイル
                    {
                        if (i_y == 0) this.Tex[this.CurVertNum].ChangeUseVertexNum((int)TILE_POSI.P0_0);
                        else if (i_y == this.NumTile_Y - 1) this.Tex[this.CurVertNum].ChangeUseVertexNum((int)TILE_POSI.P2_0);
                        else if (i_y == this.NumTile_Y - 2) this.Tex[this.CurVertNum].ChangeUseVertexNum((int)TILE_POSI.P0_1E);
                        else this.Tex[this.CurVertNum].ChangeUseVertexNum((int)TILE_POSI.P1_0);
                    }
                    else if (i_x == this.NumTile_X - 1) // 右端連続タイル
                    {
                        // Right column. It follows the same order and uses P2_1E for the row just
                        // above the cropped bottom tile. With NumTile_X 1 this branch is never
                        // reached, because the left-column test comes first.
                        if (i_y == 0) this.Tex[this.CurVertNum].ChangeUseVertexNum((int)TILE_POSI.P0_2);
                        else if (i_y == this.NumTile_Y - 1) this.Tex[this.CurVertNum].ChangeUseVertexNum((int)TILE_POSI.P2_2);
                        else if (i_y == this.NumTile_Y - 2) this.Tex[this.CurVertNum].ChangeUseVertexNum((int)TILE_POSI.P2_1E);
                        else this.Tex[this.CurVertNum].ChangeUseVertexNum((int)TILE_POSI.P1_2);
                    }
                    else if (i_x == this.NumTile_X - 2) // 左右真ん中
                    {
                        // Second-to-last column, reached only when NumTile_X is at least 3. With 2
                        // columns, index 0 is taken by the left test and index 1 by the right
                        // test. Its top and bottom use the seam variants P1_0E and P1_2E.
                        if (i_y == 0) this.Tex[this.CurVertNum].ChangeUseVertexNum((int)TILE_POSI.P1_0E);
                        else if (i_y == this.NumTile_Y - 1) this.Tex[this.CurVertNum].ChangeUseVertexNum((int)TILE_POSI.P1_2E);
                        else this.Tex[this.CurVertNum].ChangeUseVertexNum((int)TILE_POSI.P1_1);
                    }
                    else // 上下真ん中
                    {
                        // Every other inner column reuses the top, bottom and centre slots, so a
                        // wide box repeats the same middle tiles.
                        if (i_y == 0) this.Tex[this.CurVertNum].ChangeUseVertexNum((int)TILE_POSI.P0_1);
                        else if (i_y == this.NumTile_Y - 1) this.Tex[this.CurVertNum].ChangeUseVertexNum((int)TILE_POSI.P2_1);
                        else this.Tex[this.CurVertNum].ChangeUseVertexNum((int)TILE_POSI.P1_1);
                    }
                    // 描画設定変更後描画（最終Tileは切り取った幅・高さのまま）
                    this.Tex[this.CurVertNum].ChangeSize(i_x == this.NumTile_X - 1 ? this.LastTileShift_X : this.TileWidth, i_y == this.NumTile_Y - 1 ? this.LastTileShift_Y : this.TileHeight);
                    // Positions step by the full TileWidth and TileHeight, even before the cropped
                    // last tile, so the total matches the constructor size. Width 100 with
                    // 32-pixel tiles draws at 0, 32, 64 and 96, the last tile 4 wide.
                    this.Tex[this.CurVertNum].Draw(x + i_x * this.TileWidth, y + i_y * this.TileHeight, this.Alpha);
                }
            }
        }

        // オーバーライド描画 引数あり透明度
        public void Draw(int x, int y, float alpha)
        {
            // Stored, not just used once, so a later plain Draw(x, y) keeps this alpha.
            this.Alpha = alpha;
            this.Draw(x, y);
        }

        // オーバーライド描画 引数あり透明度＋色
        public void Draw(int x, int y, float alpha, Color col)
        {
            this.Alpha = alpha;
            this.CurColor = col;
            // Colour and flag are stored together, so the Draw below pushes the colour into the
            // current set.
            this.IsColorChange = true;
            this.Draw(x, y);
        }

        // 使わないものを削除する
        public void End()
        {
            // Hands the whole list of tile sets to DdUtility.End. Dispose itself does nothing.
            DdUtility.End(this.Tex);
            Dispose();
        }

        // IDisposable実装
        public void Dispose() { }
    }

    // タイルテクスチャ拡張 ボタン
    // DsTileTexインライン拡張用クラス
    public class DsTileButton : IDisposable
    {

        // このクラスで利用するもの
        private DsTileTex BaseTex = null; // 利用元
        /// <summary>
        /// May be null. GetButtonStatusAndDraw checks it before playing.
        /// </summary>
        private Sound ClickSound = null;  // 利用元

        // 状態チェックの管理
        // 座標情報、最大クリックサイズ
        private int PoX_Start = 0;
        private int PoY_Start = 0;
        private int WidthForClick = 0;
        /// <summary>
        /// Taken from the constructor's width and height, and compared inclusively at both ends. A
        /// button 100 wide at x 0 therefore reacts for x 0 through 100.
        /// </summary>
        private int HeightForClick = 0;

        // このクラスで管理するもの
        // ボタン状態
        private DdButton.ButtonStatus PrevStatus = DdButton.ButtonStatus.NORMAL;

        // 描画
        private int X = 0;
        private int Y = 0;
        /// <summary>
        /// An int here. It converts to float when passed to DsTileTex.Draw.
        /// </summary>
        private int Alpha = 255;

        // 描画品質調整
        private bool IsColorChangeForButton = false;   // 色に変化があった
        private Color NormalColor = Color.White;   // ノーマル時テクスチャ色
        /// <summary>
        /// NormalColor and OnColor are applied only when the button was built with the reference
        /// constructor.
        /// </summary>
        private Color OnColor = Color.White;   // ホバー時テクスチャ色

        // V1.50 各クラス引数変更、仕様統一
        // build
        // 全部Indexで受け取って(元テクスチャパラメータ共通)
        public DsTileButton(int g_texnum, int width, int height, int parts_width, int parts_height, int round, Sound sound, int normal_tu, int normal_tv, int on_tu, int on_tv)
        {
            // 描画方法判定フラグ
            this.IsColorChangeForButton = false;

            // Set 0 of BaseTex is built from the normal-state UV.
            this.BaseTex = new DsTileTex(g_texnum, width, height, normal_tu, normal_tv, parts_width, parts_height, round);
            // This second call appends set 1 from the hover UV. GetButtonStatusAndDraw switches
            // between set 0 and set 1 with ChangeVertNum.
            this.BaseTex.SetTexUV(on_tu, on_tv);

            this.ClickSound = sound;
            this.PoX_Start = 0;
            this.PoY_Start = 0;
            this.WidthForClick = width;
            this.HeightForClick = height;

            this.PrevStatus = DdButton.ButtonStatus.NORMAL;

            this.X = 0;
            this.Y = 0;
        }

        // build ４点状態分の描画が違えばこちら
        // ＜注意＞参照タイプ
        public DsTileButton(DsTileTex tex_ref, int width, int height, Color normal_color, Color on_color, Sound sound)
        {
            // 描画方法判定フラグ
            this.IsColorChangeForButton = true;

            this.NormalColor = normal_color;
            this.OnColor = on_color;

            // Only set 0 exists here, so the state is shown by recolouring that set instead of
            // switching sets.
            this.BaseTex = new DsTileTex(width, height, tex_ref);

            this.ClickSound = sound;
            this.PoX_Start = 0;
            this.PoY_Start = 0;
            this.WidthForClick = width;
            this.HeightForClick = height;

            this.PrevStatus = DdButton.ButtonStatus.NORMAL;

            this.X = 0;
            this.Y = 0;
        }

        // ボタン状態GET & 描画do
        public DdButton.ButtonStatus GetButtonStatusAndDraw()
        {
            // ボタン情報取得
            Point cur_po = GV.P_Input.GetCurPoint();

            // クリック中に外に出たクリックの誤爆を防ぐフラグ
            bool isClickOK = false;

            // ボタン状態判定
            if (cur_po.X >= this.PoX_Start && this.PoX_Start + this.WidthForClick >= cur_po.X)
            {
                // X軸
                if (cur_po.Y >= this.PoY_Start && this.PoY_Start + this.HeightForClick >= cur_po.Y)
                {
                    // Y軸

                    // プログラム非アクティブ時初期化
                    if (!GV.G_Main.IsActive)
                    {
                        // While GV.G_Main.IsActive is false, a cursor inside the rectangle still
                        // reports NORMAL, and no sound plays.
                        this.PrevStatus = DdButton.ButtonStatus.NORMAL;
                    }
                    // 前回クリック時状態ならば初期化
                    else if (this.PrevStatus == DdButton.ButtonStatus.CLICK)
                    {
                        this.PrevStatus = DdButton.ButtonStatus.NORMAL;
                        // CLICK is reported for one call only. The next call inside the rectangle
                        // returns NORMAL without reading the mouse, and isClickOK keeps the hover
                        // look for that frame. The mouse is read again on the call after that.
                        isClickOK = true;//クリック誤爆防止
                    }
                    else
                    {
                        // The left mouse state maps to a button state: LEFT gives CLICK, ON gives
                        // DOWN, and any other value means the cursor is only resting over the
                        // button (ON).
                        switch (GV.P_Input.GetButtonData(BUTTONDATA.MOUSELEFT))
                        {
                            // The sound plays once per CLICK, since the following call always
                            // resets the state.
                            case BUTTONSTATUS.LEFT: this.PrevStatus = DdButton.ButtonStatus.CLICK; if (this.ClickSound != null) this.ClickSound.Play(); break;
                            case BUTTONSTATUS.ON: this.PrevStatus = DdButton.ButtonStatus.DOWN; break;
                            default: this.PrevStatus = DdButton.ButtonStatus.ON; break;
                        }
                    }
                }
                else
                    this.PrevStatus = DdButton.ButtonStatus.NORMAL;
            }
            else
                this.PrevStatus = DdButton.ButtonStatus.NORMAL;

            // 状態をBaseTexに通知して描画を（必要に応じて）変化させる
            if (!this.IsColorChangeForButton)
            {
                // 頂点IndexでNormal/Hover切り替え
                switch (this.PrevStatus)
                {
                    // ON, DOWN and CLICK all show set 1, so hover, press and click look the same.
                    case DdButton.ButtonStatus.ON: this.BaseTex.ChangeVertNum(1); break;//ボタン乗ボタン
                    case DdButton.ButtonStatus.DOWN: this.BaseTex.ChangeVertNum(1); break;//ボタン乗マウス下ボタン
                    case DdButton.ButtonStatus.CLICK: this.BaseTex.ChangeVertNum(1); break;
                    case DdButton.ButtonStatus.NORMAL:
                        // The frame right after a click still shows set 1. A cursor outside the
                        // rectangle never reaches this case with isClickOK true.
                        if (isClickOK) this.BaseTex.ChangeVertNum(1);
                        else this.BaseTex.ChangeVertNum(0);
                        break;
                    default: this.BaseTex.ChangeVertNum(0); break;
                }
            }
            else
            {
                // 色変化でNormal/Hover切り替え
                switch (PrevStatus)
                {
                    // SetColor runs on every call here, so the colour is pushed into set 0 on each
                    // Draw, not only when the state changes.
                    case DdButton.ButtonStatus.ON: this.BaseTex.SetColor(this.OnColor); break;
                    case DdButton.ButtonStatus.DOWN: this.BaseTex.SetColor(this.OnColor); break;
                    case DdButton.ButtonStatus.CLICK: this.BaseTex.SetColor(this.OnColor); break;
                    case DdButton.ButtonStatus.NORMAL:
                        // Same rule as the set switch above: the frame after a click keeps
                        // OnColor.
                        if (isClickOK) this.BaseTex.SetColor(this.OnColor);
                        else this.BaseTex.SetColor(this.NormalColor);
                        break;
                    default: this.BaseTex.SetColor(this.NormalColor); break;
                }
            }

            // 実体へ座標と共に通知
            this.BaseTex.Draw(this.X, this.Y, this.Alpha);

            // 現在ボタンステータスを返し、関数処理終了
            return this.PrevStatus;
        }

        // オーバーロードGetButtonStatus（指定パラメータを使って配置決め打ち）
        public DdButton.ButtonStatus GetButtonStatusAndDraw(int x, int y, int alpha)
        {
            // Moves the drawn position and the hit rectangle before testing, so this call's test
            // uses the new position.
            this.SetPosition(x, y);
            // Stored, so the parameterless overload keeps using this alpha afterwards.
            this.Alpha = alpha;
            return this.GetButtonStatusAndDraw();
        }

        // 描画座標およびクリック範囲設定設定
        public void SetPosition(int x, int y)
        {
            // 描画用
            this.X = x;
            this.Y = y;

            // クリック範囲用
            this.PoX_Start = x;
            // The hit rectangle origin always follows the draw position; no member sets the two
            // apart.
            this.PoY_Start = y;
        }

        // おかたづけ
        public void End()
        {
            // Ends BaseTex through the null-checking helper. ClickSound is not ended here and
            // stays with whoever created it.
            DsFunc.End(this.BaseTex);
            Dispose();
        }

        // IDisposable実装
        public void Dispose() { }
    }

    // MonoGameインライン拡張 DsTileTexの方との関数を網羅したもの
    public static class DsFunc
    {

        // Dd_MonoGameXNA特有の機能を中心に書いていく

        public static void End(DsSuuji suuji) { if (suuji == null) return; suuji.End(); }
        public static void End(DsSuuji[] suuji)
        {
            // Each overload returns quietly on a null container and skips null elements, so partly
            // filled arrays and lists can be ended.
            if (suuji == null) return;
            for (int i = 0; i < suuji.Length; i++)
            {
                if (suuji[i] == null) continue;
                suuji[i].End(); 
            }
        }
        public static void End(List<DsSuuji> suuji)
        {
            if (suuji == null) return;
            // Elements are ended in index order. The list itself is not cleared in this overload.
            for (int i = 0; i < suuji.Count; i++) 
            {
                if (suuji[i] == null) continue;
                suuji[i].End();
            }
        }



        // Map本体
        public static void End(DsMap map) { if (map == null) return; map.End(); }

        // Tile拡張マルチテクスチャ
        // DsMultiTex
        public static void End(DsMultiTex multitex) { if (multitex == null) return; multitex.End(); }
        public static void End(DsMultiTex[] multitex)
        {
            if (multitex == null) return;
            for (int i = 0; i < multitex.Length; i++) 
            {
                if (multitex[i] == null) continue;
                multitex[i].End(); 
            }
            multitex = null;
        }
        /// <summary>
        /// Walks both dimensions through GetLength(0) and GetLength(1), skipping null cells.
        /// </summary>
        public static void End(DsMultiTex[,] multitex)
        {
            if (multitex == null) return;
            for(int i = 0;i < multitex.GetLength(0); i++)
            {
                for(int j = 0;j < multitex.GetLength(1);j++)
                {
                    if (multitex[i,j] == null) continue;
                    multitex[i, j].End();
                }
            }
            multitex = null;
        }


        // Tile拡張MultiボタンView
        // DsMultiButton
        public static void End(DsMultiButton multibutton) { if (multibutton == null) return; multibutton.End(); }
        public static void End(DsMultiButton[] multibutton)
        {
            if (multibutton == null) return;
            for (int i = 0; i < multibutton.Length; i++) 
            {
                if (multibutton[i] == null) continue;
                multibutton[i].End(); 
            }
            multibutton = null;
        }
        public static void End(List<DsMultiButton> multibutton)
        {
            if(multibutton == null) return;
            for (int i = 0; i < multibutton.Count; i++) 
            {
                if (multibutton[i] == null) continue;
                multibutton[i].End();
            }
            // List overloads that call Clear leave the caller's list empty. Array overloads leave
            // their elements in place.
            multibutton.Clear();
            multibutton = null;
        }

        // Tile拡張マルチテクスチャ
        // DsMultiTexのリスト
        public static void End(List<DsMultiTex> multitex)
        {
            if (multitex == null) return;
            for (int i = 0; i < multitex.Count; i++) 
            {
                if (multitex[i] == null) continue;
                multitex[i].End(); 
            }
            multitex.Clear();
            multitex = null;
        }








        // Tile拡張テクスチャ
        public static void End(DsTileTex tex) { if (tex == null) return; tex.End(); }
        public static void End(DsTileTex[] tex)
        {
            if (tex == null) return;
            for (int i = 0; i < tex.Length; i++) 
            {
                if (tex[i] == null) continue;
                tex[i].End();
            }
            tex = null;
        }
        public static void End(List<DsTileTex> tex)
        {
            if (tex == null) return;
            for (int i = 0; i < tex.Count; i++)
            {
                if (tex[i] == null) continue;
                tex[i].End();
            }
            tex.Clear();
            tex = null;
        }
        /// <summary>
        /// Nested lists: each inner list is ended and cleared in turn, then the outer list is
        /// cleared.
        /// </summary>
        public static void End(List<List<DsTileTex>> tex)
        {
            if (tex == null) return;
            for (int i = 0; i < tex.Count; i++)
            {
                if (tex[i] == null) continue;
                else
                {
                    for (int j = 0; j < tex[i].Count; j++)
                    {
                        if (tex[i][j] == null) continue;
                        tex[i][j].End();
                    }
                    tex[i].Clear();
                }
            }
            tex.Clear();
            tex = null;
        }

        // Tile拡張ボタン
        public static void End(DsTileButton button) { if (button == null) return; button.End(); }
        public static void End(DsTileButton[] button)
        {
            if (button == null) return;
            for (int i = 0; i < button.Length; i++) 
            {
                if (button[i] == null) continue;
                button[i].End(); 
            }
            button = null;
        }
        public static void End(List<DsTileButton> button)
        {
            if (button == null) return;
            for (int i = 0; i < button.Count; i++)
            {
                if (button[i] == null) continue;
                button[i].End();
            }
            button.Clear();
            button = null;
        }

        // 2Dマルチテクスチャ
        // 2016/04/24 追加
        public static void End(List<List<DsMultiTex>> multitex)
        {
            if (multitex == null) return;
            for (int i = 0; i < multitex.Count; i++)
            {
                if (multitex[i] == null) continue;
                else
                {
                    for (int j = 0; j < multitex[i].Count; j++)
                    {
                        if (multitex[i][j] == null) continue;
                        multitex[i][j].End();
                    }
                }
            }
            // Only the outer list is cleared here. Each inner list keeps its already-ended items.
            multitex.Clear();
            multitex = null;
        }


        // IFを使った基礎テクスチャ
        public static void End(IfTex2D tex) { if (tex == null) return; tex.End(); }
        /// <summary>
        /// Same pattern for the interface-typed textures, arrays and lists.
        /// </summary>
        public static void End(IfTex2D[] tex)
        {
            if (tex == null) return;
            for (int i = 0; i < tex.Length; i++) 
            {
                if (tex[i] == null) continue;
                tex[i].End(); 
            }
            tex = null;
        }
        public static void End(List<IfTex2D> tex)
        {
            if (tex == null) return;
            for (int i = 0; i < tex.Count; i++) 
            {
                if (tex[i] == null) continue;
                tex[i].End(); 
            }
            tex.Clear();
            tex = null;
        }

        // IFを使ったボタン
        public static void End(IfButton button) { if (button == null) return; button.End(); }
        public static void End(IfButton[] button)
        {
            if (button == null) return;
            for (int i = 0; i < button.Length; i++) 
            {
                if (button[i] == null) continue;
                button[i].End();
            }
            button = null;
        }
        public static void End(List<IfButton> button)
        {
            if (button == null) return;
            for (int i = 0; i < button.Count; i++) 
            {
                if (button[i] == null) continue;
                button[i].End(); 
            }
            button.Clear();
            button = null;
        }


        // DsEffectGraベースエフェクト
        public static void End(DsEffectGra ef) { if (ef == null) return; ef.End(); }
        /// <summary>
        /// Ends each effect, then empties the list.
        /// </summary>
        public static void End(List<DsEffectGra> efset)
        {
            if (efset == null) return;
            for (int i = 0; i < efset.Count; i++)
            {
                if (efset[i] == null) continue;
                efset[i].End();
            }
            efset.Clear();
            efset = null;
        }
    }

    // 2016/04/25 マップクラス
    public class DsMap : IDisposable
    {
        public string Path = "";
        /// <summary>
        /// Indexed [x][y], with one inner list per column. Missing files leave null entries, so
        /// indices still match grid positions.
        /// </summary>
        public List<List<Tex2D>> TexList = null;

        private bool IsSetMoveLimit = false;
        public Point MoveLimit_Min = Point.Zero;
        /// <summary>
        /// Stored as given. MapMoveCalc negates both points before clamping.
        /// </summary>
        public Point MoveLimit_Max = Point.Zero;

        /// <summary>
        /// Grid spacing for Draw. Init overwrites it with texsize.
        /// </summary>
        private int TexSize = 512; // 1テクスチャサイズ


        // 基本ビルド
        // 原点（枚数by2D配列）と、生成条件（フォルダpath,テクスチャ生成時の前後名前ルール, 1テクスチャサイズ）を入れるとマップになる感じ
        public DsMap(string folder_win, string namerule_before_x, string namerule_before_y, int texsize, int texnum_x, int texnum_y) { this.Init(folder_win, namerule_before_x, namerule_before_y, texsize, texnum_x, texnum_y); }
        public DsMap(string folder_win, string folder_android, string namerule_before_x, string namerule_before_y, int texsize, int texnum_x, int texnum_y) { this.Init(folder_win, namerule_before_x, namerule_before_y, texsize, texnum_x, texnum_y); }
        /// <summary>
        /// Builds texnum_x columns of texnum_y entries each. Every entry is a Tex2D or null, so the
        /// grid is always complete in shape.
        /// </summary>
        private void Init(string folder, string namerule_before_x, string namerule_before_y, int texsize, int texnum_x, int texnum_y)
        {
            this.Path = folder;
            this.TexSize = texsize;
            this.TexList = new List<List<Tex2D>>();
            for (int i = 0; i < texnum_x; i++)
            {
                this.TexList.Add(new List<Tex2D>());
                for (int j = 0; j < texnum_y; j++)
                {
                    // Example: folder "map", prefixes "x" and "_y", i 2 and j 3 give
                    // "map/x2_y3.png".
                    string filename = this.Path + "/" + namerule_before_x + i + namerule_before_y + j + ".png";
                    // A relative folder is resolved against the process's current directory by
                    // File.Exists.
                    if (System.IO.File.Exists(filename))
                    {
                        this.TexList[i].Add(new Tex2D(1, filename, texsize, texsize, 0, 0, texsize, texsize));
                        // Slot 0 covers the whole texsize square, starting at UV 0,0.
                        this.TexList[i][j].SetTexUV(0, 0, 0, texsize, texsize);
                    }
                    else
                        // ファイルがなかったときはnullが入っているため、nullチェックお願いします
                        this.TexList[i].Add(null);
                }
            }
        }

        // マップの移動限界位置設定
        public void SetCursolMoveLimit(int min_x, int min_y, int max_x, int max_y)
        {
            // Once set, the limits stay in force; no member turns them off again.
            this.IsSetMoveLimit = true;
            this.MoveLimit_Min.X = min_x;
            this.MoveLimit_Min.Y = min_y;
            this.MoveLimit_Max.X = max_x;
            this.MoveLimit_Max.Y = max_y;
        }

        // マップを描画するdo
        // ｘｙは左上起点
        public void Draw(int hosei_x, int hosei_y)
        {
            // X方向
            for (int i = 0; i < this.TexList.Count; i++)
            {
                // Y方向
                for (int j = 0; j < this.TexList[i].Count; j++)
                {
                    // Null entries from missing files are skipped, leaving a gap in the grid.
                    if (this.TexList[i][j] == null) continue;
                    else
                    {
                        // Tile (i, j) lands at TexSize times its index plus the offset. TexSize
                        // 512, i 1, j 2 and offset (-100, 0) give (412, 1024).
                        this.TexList[i][j].Draw(this.TexSize * i + hosei_x, this.TexSize * j + hosei_y);
                    }
                }
            }
        }

        // マップ上を移動するdo
        // 画面上のふわふわ画像はボタン処理させたいので内部にいれました
        // ismoveok でお好きなときにこの関数を呼んで動かすかどうかを決めていただけます
        // 移動量で制限の場合は移動で弾いてください
        public void MapMoveCalc(ref int x, ref int y, bool ismoveok)
        {
            // Returns without touching x or y.
            if (!ismoveok) return;

            Point beforepoint = GV.P_Input.GetBeforeCurPoint();
            Point curpoint = GV.P_Input.GetCurPoint();

            // Movement of the pointer since the previous input sample. A move from (100, 50) to
            // (110, 45) gives a diff of (10, -5).
            Point diff = curpoint - beforepoint;//移動量
            int prex = x + diff.X;//移動予定位置
            int prey = y + diff.Y;

            // Clamps x into [-MoveLimit_Max.X, -MoveLimit_Min.X]. With Min (0,0) and Max
            // (1000,500), x stays between -1000 and 0, so a prex of 20 sets x to 0.
            if (this.IsSetMoveLimit)
            {
                // X方向
                if (prex > -this.MoveLimit_Min.X) x = -this.MoveLimit_Min.X;//限界位置を指定位置にする
                else if (prex < -this.MoveLimit_Max.X) x = -this.MoveLimit_Max.X;
                else x = prex;

                // Y方向
                if (prey > -this.MoveLimit_Min.Y) y = -this.MoveLimit_Min.Y;//限界位置を指定位置にする
                else if (prey < -this.MoveLimit_Max.Y) y = -this.MoveLimit_Max.Y;
                else y = prey;
            }
            else
            {
                // Without limits, the offset follows the pointer freely.
                x = prex;
                y = prey;
            }
        }


        // IDisposable実装
        public void Dispose() { }

        // 終わり
        public void End()
        {
            for (int i = 0; i < this.TexList.Count; i++)
            {
                for (int j = 0; j < this.TexList[i].Count; j++)
                {
                    if (this.TexList[i][j] == null) continue;
                    // Each loaded tile is ended; null entries are skipped.
                    DdUtility.End(this.TexList[i][j]);
                }
                this.TexList[i].Clear();
            }
            // The outer list is cleared after every column, leaving an empty grid.
            this.TexList.Clear();
            Dispose();
        }
    }


    // 数字描画 画像1枚で0-9を描画するタイプ
    // デモやサンプルは1枚の数字画像の左端に0,右端に9が来る感じの画像を作って実行してみる感じでどうぞ
    public class DsSuuji : IDisposable
    {
        /// <summary>
        /// Received from the caller rather than created here, yet End passes it to DdUtility.End.
        /// </summary>
        private Tex2D SuujiTex = null; // 外部から送られてくるTex2D
        /// <summary>
        /// One width per digit 0 to 9, all filled with the same value by the constructor. Draw
        /// indexes it by digit.
        /// </summary>
        private int[] Haba = null; // 0-9それぞれの幅（座標テーブル）

        // build
        public DsSuuji(Tex2D suuji_tex, int haba)
        {
            // 参照
            this.SuujiTex = suuji_tex;

            // Halfベースではなく、座標計算する
            this.Haba = new int[10];
            for (int i = 0; i < this.Haba.Length; i++) this.Haba[i] = haba;
        }

        // locateの代わりに渡される描画補正モード（いずれも左揃え）
        public static class DRAW_SIZEHOSEI_MODE { public const int NONE_10 = 0, NEGATIVE_10 = 0, NONE_16 = 0; }

        // 数字描画do（suuji_shousuutenketasu:小数点以下の桁数。整数のみ描画するので使わない）
        public void Draw(int x, int y, int num, int alpha = 255, int locate = 0, int suuji_shousuutenketasu = 0)
        {
            // 数字をバラす（数字画像は0-9のみなので負の数は絶対値で描く）
            List<int> num_list = new List<int>();
            // The minus sign is dropped, so -120 draws as 120. int.MinValue makes Math.Abs throw
            // OverflowException.
            string num_str = Math.Abs(num).ToString();
            // Each character of the decimal string becomes one digit from 0 to 9.
            for (int i = 0; i < num_str.Length; i++) num_list.Add(int.Parse(num_str[i].ToString()));

            // 数字描画幅を取得する
            int draw_wid_total;
            int draw_wid_Count;
            draw_wid_total = 0;
            // The sum of the digit widths. For 120 with width 16 that is 48.
            for (int i = 0; i < num_list.Count; i++) draw_wid_total += this.Haba[num_list[i]]; // Half方式は削除
            draw_wid_Count = x;
            switch (locate)
            {
                // locate 1 centres on x: 48 wide at x 200 starts at 176.
                case 1: draw_wid_Count -= draw_wid_total / 2; break;
                // locate 2 makes x the right edge: 48 wide at x 200 starts at 152. Any other value
                // starts at x.
                case 2: draw_wid_Count -= draw_wid_total; break;
            }

            // Tex参照後、数字ずらして描画
            for (int i = 0; i < num_list.Count; i++)
            {
                // Slot n of SuujiTex must hold digit n, because the digit value is used directly
                // as the slot number.
                this.SuujiTex.ChangeUseVertexNum(num_list[i]);
                this.SuujiTex.Draw(draw_wid_Count, y, alpha);
                // Advances by the width of the digit just drawn.
                draw_wid_Count += this.Haba[num_list[i]];
            }

            // おかたづけ
            num_list.Clear();
        }

        // おかたづけ
        public void End()
        {
            // Ends the Tex2D passed to the constructor, even though it was created elsewhere.
            DdUtility.End(this.SuujiTex);
            Dispose();
        }

        // IDisposable実装
        public void Dispose() { }
    }
}
