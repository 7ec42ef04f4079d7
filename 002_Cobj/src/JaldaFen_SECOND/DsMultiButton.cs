/*
 * Implements a two-state clickable image built on DsMultiTex, with vertex set 0 as the normal look
 * and vertex set 1 as the highlighted look. Each call to GetButtonStatusAndDraw hit-tests the
 * mouse against the stored rectangle and updates PrevStatus from the left mouse button. It then
 * selects the vertex set and draws at the stored position and alpha. Because the status is kept
 * between calls, the method is meant to be called once per frame. OnlyDraw renders the normal look
 * without reading input.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using JaldaFen;

namespace JaldaFen_SECOND
{
    public class DsMultiButton : IDisposable
    {
        //パーツ位置
        private int PoX_Start = 0;
        private int PoY_Start = 0;

        //クリック判定
        private int WidthForClick = 0;
        private int HeightForClick = 0;

        //ボタンの状態記憶
        private DdButton.ButtonStatus PrevStatus = DdButton.ButtonStatus.NORMAL;

        //アルファ
        private int Alpha = 0;

        //テクスチャ
        private DsMultiTex BaseTex = null;

        //クリック音
        private Sound ClickSound = null;

        //コンストラクタ
        public DsMultiButton(int g_texnum, DS_MULTITEX_TYPE type , int t1_width, int t1_height, int t2_width, int t2_height, int button_width,int button_height,Sound sound,int normal_tu,int normal_tv ,int on_tu, int on_tv)
        {
            // Both UV regions come from one texture number; SetTexUV places region 0 (normal) and
            // region 1 (on) at the given source coordinates.
            BaseTex = new DsMultiTex(g_texnum, 2, type, t1_width,t1_height,t2_width,t2_height);
            BaseTex.SetTexUV(0, normal_tu, normal_tv);
            BaseTex.SetTexUV(1, on_tu, on_tv);

            // The click area is sized independently of the texture pieces and is measured from
            // PoX_Start/PoY_Start.
            this.WidthForClick = button_width;
            this.HeightForClick = button_height;
            this.ClickSound = sound;
        }
        public DdButton.ButtonStatus GetButtonStatusAndDraw()
        {
            Point po_mouse = GV.P_Input.GetCurPoint();

            bool nextsoundok = false;

            // Both edges are inclusive: with a start of 100 and a width of 50, x from 100 through
            // 150 counts as inside.
            if (po_mouse.X >= PoX_Start && PoX_Start + WidthForClick >= po_mouse.X && po_mouse.Y >= PoY_Start && PoY_Start + HeightForClick >= po_mouse.Y)
            {
                // While the game window is inactive, the button is held at NORMAL and the mouse
                // button is not read.
                if (GV.G_Main.IsActive == false)
                    PrevStatus = DdButton.ButtonStatus.NORMAL;
                else if (PrevStatus == DdButton.ButtonStatus.CLICK)
                {
                    // CLICK lasts for a single call: the next call inside the area returns NORMAL,
                    // but nextsoundok keeps the highlighted image for that frame.
                    PrevStatus = DdButton.ButtonStatus.NORMAL;
                    nextsoundok = true;
                }
                else
                {
                    // LEFT becomes CLICK and plays the sound once, ON (held) becomes DOWN, and any
                    // other state becomes ON, which means hovering.
                    switch (GV.P_Input.GetButtonData(BUTTONDATA.MOUSELEFT))
                    {
                        case BUTTONSTATUS.LEFT:        //クリック
                            PrevStatus = DdButton.ButtonStatus.CLICK;
                            if (ClickSound != null) ClickSound.Play();
                            break;
                        case BUTTONSTATUS.ON:          //押してるとき
                            PrevStatus = DdButton.ButtonStatus.DOWN;
                            break;
                        default:
                            PrevStatus = DdButton.ButtonStatus.ON;
                            break;
                    }
                }
            }
            else
                PrevStatus = DdButton.ButtonStatus.NORMAL;


            // Every state other than a plain NORMAL shows vertex set 1.
            switch (PrevStatus)
            {
                case DdButton.ButtonStatus.ON:
                    BaseTex.ChangeUseVertexNum(1);
                    break;
                case DdButton.ButtonStatus.DOWN:
                    BaseTex.ChangeUseVertexNum(1);
                    break;
                case DdButton.ButtonStatus.CLICK :
                    BaseTex.ChangeUseVertexNum(1);
                    break;
                case DdButton.ButtonStatus.NORMAL:
                    if (nextsoundok) BaseTex.ChangeUseVertexNum(1);
                    else BaseTex.ChangeUseVertexNum(0);
                    break;
                default:
                    BaseTex.ChangeUseVertexNum(0);
                    break;
            }
            BaseTex.Draw(PoX_Start, PoY_Start, (float)Alpha);
            return PrevStatus;
        }

        public void SetPosition(int x,int y)
        {
            this.PoX_Start = x;
            this.PoY_Start = y; 
        }
        public DdButton.ButtonStatus GetButtonStatusAndDraw(int x, int y, int alpha)
        {
            this.SetPosition(x, y);
            this.Alpha = alpha;
            return GetButtonStatusAndDraw();
        }
        /// <summary>
        /// An int alpha binds to the int overload; this float overload truncates the alpha to int
        /// and defaults to 255.
        /// </summary>
        public DdButton.ButtonStatus GetButtonStatusAndDraw(int x, int y, float alpha = 255)
        {
            this.SetPosition(x, y);
            this.Alpha = (int)alpha;
            return GetButtonStatusAndDraw();
        }

        /// <summary>
        /// Does no hit test and leaves PrevStatus untouched, so the next GetButtonStatusAndDraw
        /// continues from the previous state.
        /// </summary>
        public void OnlyDraw()
        {
            this.BaseTex.ChangeUseVertexNum(0);
            this.BaseTex.Draw(PoX_Start, PoY_Start, (float)Alpha);
        }
        public void OnlyDraw(int x, int y, int alpha)
        {
            this.PoX_Start = x; 
            this.PoY_Start = y; 
            this.Alpha = alpha;
            this.OnlyDraw();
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
