/*
 * Runs the unit placement dialog as a fade state machine that the caller drives once per frame
 * through Draw, after StartUnitSet has loaded a formation and opened it. There are three groups of
 * panels. Four support panels are paid from the player's Bussi. Six units are drawn at random from
 * the player's stock and paid from Shikin. A grid of panels mirrors SetHeishiData.UnitList.
 * Dragging is shared state on the interface (DraggedPanel_Ref, DraggedUnit_Ref and two hover
 * markers). Each frame DrawMain applies support drops, then draws sources, then the grid, and
 * draws dragged panels last, which is where a drag is released. End frees the textures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaldaFen;
using JaldaFen_SECOND;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GALRENEX
{
    /// <summary>
    /// 部隊選択画面
    /// </summary>
    public class UnitSetInterface : IDisposable
    {
        /// <summary>
        /// Dialog phases: NO is closed, FADEIN and FADEOUT animate Alpha with input disabled, and
        /// UNITSET accepts mouse input.
        /// </summary>
        public enum MODE
        {
            NO,
            FADEIN,
            UNITSET,      //ユニットセットモード
            FADEOUT,
        }
        /// <summary>
        /// One clickable 83-pixel square. Depending on the constructor it is a support option, a
        /// stock unit source or a grid slot, and it reads and writes the drag state on its owning
        /// interface.
        /// </summary>
        public class UnitSetPanel
        {
            /// <summary>
            /// NORMAL and MAKOUSYOU are unit sources. KAISAN, BUSOUKYOUKA, RINJI_SYOUSYUU and
            /// ZOUHEI are support options, and the first constructor maps each one to a texture
            /// vertex and a Bussi cost. NO gets no vertex, and IsOption stays false for it.
            /// </summary>
            public enum PANEL_TYPE
            {
                NORMAL,
                MAKOUSYOU,
                KAISAN,
                BUSOUKYOUKA,
                RINJI_SYOUSYUU,
                ZOUHEI,
                NO,
            }
            /// <summary>
            /// Only the stock-unit and option constructors set Type. Grid slots keep the default
            /// enum value, NORMAL.
            /// </summary>
            public PANEL_TYPE Type;
            /// <summary>
            /// Vertex index into OptionTex for option panels. It stays -1 for non-option panels,
            /// which never use OptionTex.
            /// </summary>
            private int VertNum = -1;
            public UnitSetInterface Interface_ref;
            private bool IsOption;
            /// <summary>
            /// Grid column and row. These are used to index SetHeishiData.UnitList when a drop
            /// lands, and they stay -1 for source panels.
            /// </summary>
            public int X_Order = -1;
            public int Y_Order = -1;
            private bool IsHeishiUnit = false;
            /// <summary>
            /// For stock panels this points straight at an element of the player's stock list. For
            /// grid panels it points at the slot's UnitData in SetHeishiData, or is null when the
            /// slot is empty.
            /// </summary>
            public UnitData UnitDataRef;
            /// <summary>
            /// Set once a source panel has been used. Used panels skip drawing and input until
            /// StartUnitSet resets them.
            /// </summary>
            public bool IsAreadySet;
            /// <summary>
            /// True from the left-button press on this source panel until the button is released in
            /// DragDraw.
            /// </summary>
            public bool IsDrag;
            public int X;
            public int Y;
            /// <summary>
            /// Bussi price of a support option: 0, 35, 90 or 45 depending on type. It stays 0 for
            /// unit panels, so their Bussi check always passes.
            /// </summary>
            public int BussiCost_Support;

            ///オープンパネルセットの場合
            public UnitSetPanel(PANEL_TYPE type, int datanum, int x, int y, UnitSetInterface interface_ref)
            {
                // Each support type gets its OptionTex vertex and price. Any other type clears
                // IsOption, so DrawAndGetClick and DragDraw draw no icon for it.
                Type = type;
                X = x; Y = y;
                Interface_ref = interface_ref;
                IsOption = true;
                IsHeishiUnit = false;
                switch (type)
                {
                    case PANEL_TYPE.KAISAN:
                        VertNum = 0;
                        BussiCost_Support = 0;
                        break;
                    case PANEL_TYPE.BUSOUKYOUKA:
                        VertNum = 1;
                        BussiCost_Support = 35;
                        break;
                    case PANEL_TYPE.RINJI_SYOUSYUU:
                        VertNum = 2;
                        BussiCost_Support = 90;
                        break;
                    case PANEL_TYPE.ZOUHEI:
                        VertNum = 3;
                        BussiCost_Support = 45;
                        break;
                    default:
                        IsOption = false;
                        break;
                }
            }
            //兵士選択枠のパネル
            public UnitSetPanel(int x_num, int y_num, UnitSetInterface interface_ref)
            {
                // Places the slot from its grid position. Columns run right to left and rows top
                // to bottom with an 86-pixel stride. For example, column 1 and row 2 give X = 484
                // - 86 = 398 and Y = 223 + 172 = 395.
                Interface_ref = interface_ref;
                X_Order = x_num;
                Y_Order = y_num;
                X = 484 - 86 * X_Order;
                Y = 223 + 86 * Y_Order;
            }
            //ノーマルユニット、傭兵部隊
            public UnitSetPanel(int x, int y, UnitSetInterface interface_ref, bool isnormal)
            {
                // A true isnormal makes a NORMAL stock panel and false makes a MAKOUSYOU panel.
                // UnitDataRef is assigned later by StartUnitSet.
                X = x;
                Y = y;
                if (isnormal)
                {
                    Type = PANEL_TYPE.NORMAL;
                }
                else
                {
                    Type = PANEL_TYPE.MAKOUSYOU;
                }
                Interface_ref = interface_ref;
            }
            /// <summary>
            /// Used by StartUnitSet to bind a grid slot to the matching UnitList entry, which may
            /// be null.
            /// </summary>
            public void SetUnitData(UnitData unit_ref)
            {
                UnitDataRef = unit_ref;
            }
            /// <summary>
            /// Handles input and drawing for a support panel. A left press inside it while it is
            /// affordable and selection is allowed starts a drag and publishes this panel as
            /// DraggedPanel_Ref. While dragging it returns early so that DragDraw can draw it at
            /// the cursor after everything else.
            /// </summary>
            public void DrawAndGetClick(int alpha, Point curpo, bool canselect)
            {
                bool mouseover = false;
                if (IsAreadySet) return;

                bool caninput = true;
                // The panel is dimmed and unclickable when the player's Bussi is below the price.
                // KAISAN costs 0, so it is always affordable.
                if (GAMEGLOBAL.SDataList[GAMEGLOBAL.PlayerSeiryoku].Bussi < BussiCost_Support)
                {
                    caninput = false;
                }

                if (!IsDrag)
                {
                    //クリック座標チェック
                    if (X <= curpo.X && curpo.X <= X + 83 &&
                        Y <= curpo.Y && curpo.Y <= Y + 83 &&
                        canselect && caninput)
                    {
                        // DraggedUnit_Ref is cleared because a support option carries no unit. The
                        // grid drop code only reads DraggedUnit_Ref for unit panels.
                        if (GV.P_Input.GetButtonData(BUTTONDATA.LEFTCLICK) == BUTTONSTATUS.DOWN)
                        {
                            CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.BATTLE_UNITSELECT);
                            //ドラッグ開始
                            IsDrag = true;
                            Interface_ref.DraggedUnit_Ref = null;
                            Interface_ref.DraggedPanel_Ref = this;
                            // Marks a temporary-call drag as in progress but not yet over a
                            // target. CheckRinjiSyousyuu recomputes this value on the next frame.
                            if (Type == PANEL_TYPE.RINJI_SYOUSYUU)
                            {
                                Interface_ref.IsDrag_RinjiTouhei = 0;
                            }
                        }
                        else
                        {
                            mouseover = true;
                        }
                    }
                }
                else
                {
                    //最後に描画する
                    return;
                }
                //見た目描画
                if (IsOption)
                {
                    Interface_ref.OptionTex.ChangeUseVertexNum(VertNum);
                    Interface_ref.OptionTex.Draw(X, Y, alpha);

                }
                if (mouseover)
                {
                    Interface_ref.WhiteTex.ChangeUseVertexNum(0);
                    // The overlay is scaled to at most 100 out of 255 so it fades with the dialog.
                    // For example, alpha 255 gives 100 and alpha 127 gives about 49.8.
                    Interface_ref.WhiteTex.Draw(X, Y, 100f * (alpha / 255f));
                }
                else if (!caninput)
                {
                    Interface_ref.WhiteTex.ChangeUseVertexNum(2);
                    Interface_ref.WhiteTex.Draw(X, Y, 100f * (alpha / 255f));
                }
                //金数値描画
                int zeroshisyou = 0;
                // Shifts the number 10 pixels right when the price is 0, which is a single digit,
                // so it lines up under the label like the two-digit prices.
                if (BussiCost_Support == 0)
                {
                    zeroshisyou = 10;
                }
                Interface_ref.ShikinMojiTex.ChangeUseVertexNum(1);
                Interface_ref.ShikinMojiTex.Draw(X + 18, Y + 86, alpha);
                // The price is drawn 86 pixels below the panel's top, just under the 83-pixel
                // square.
                Interface_ref.ShikinSuuji.Draw(X + zeroshisyou + 50, Y + 86, BussiCost_Support, alpha, 0);
            }
            /// <summary>
            /// Draws a dragged source panel at the cursor, and ends the drag on left-button
            /// release. It runs after the grid and the support checks, so on the release frame
            /// those have already seen DraggedPanel_Ref and applied the drop before it is cleared
            /// here. It always returns false.
            /// </summary>
            public bool DragDraw(Point curpo)
            {
                if (!IsDrag) return false;

                // The drag ends whether or not the drop hit a target. Without a valid target the
                // panel simply reappears in place, because IsAreadySet was never set.
                if (GV.P_Input.GetButtonData(BUTTONDATA.LEFTCLICK) == BUTTONSTATUS.UP)
                {
                    //ドラッグ解除
                    IsDrag = false;
                    Interface_ref.DraggedPanel_Ref = null;    //離したパネルを次のクリックで使わない
                    Interface_ref.IsDrag_RinjiTouhei = -1;
                    Interface_ref.IsDrag_BusouKyouka = -1;
                }
                //見た目描画
                if (IsOption)
                {
                    Interface_ref.OptionTex.ChangeUseVertexNum(VertNum);
                    Interface_ref.OptionTex.Draw(curpo.X, curpo.Y, 255f);
                }
                else if (Type == PANEL_TYPE.NORMAL ||
                         Type == PANEL_TYPE.MAKOUSYOU)
                {
                    // A dragged unit is drawn with a black frame and -1 in the HP slot, unlike its
                    // resting appearance.
                    CL17G.SLG_Task_Ref.UnitDrawCtrl.DrawWithWaku_Simple(UnitDataRef.CL17D_Num, UnitDrawController.WAKUTYPE.BLACK_WAKU,
                                        -1, curpo.X, curpo.Y, 255);
                }

                return false;
            }
            /// <summary>
            /// Draws one grid slot. While a drag is active and the cursor is over the slot, it asks
            /// CheckCanSetPanel whether the dragged panel may land here. On left release it applies
            /// the effect, marks the source panel as used and returns true. It returns false
            /// otherwise.
            /// </summary>
            public bool Draw_SetForData(bool isdrag, Point curpo, int alpha)
            {
                bool isover = false;
                // isdrag comes from DrawMain and is true only when some source panel was being
                // dragged at the start of the frame and input is enabled.
                if (isdrag &&
                    X <= curpo.X && curpo.X <= X + 83 &&
                    Y <= curpo.Y && curpo.Y <= Y + 83 &&
                    CheckCanSetPanel(Interface_ref.DraggedPanel_Ref))
                {
                    isover = true;
                    // The button-up test is made before DragDraw runs in the same frame, so
                    // DraggedPanel_Ref is still set here.
                    if(GV.P_Input.GetButtonData(BUTTONDATA.LEFTCLICK)== BUTTONSTATUS.UP)
                    {
                        CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.BATTLE_UNITSET);
                        //パネルをセットする
                        PANEL_TYPE dragtype = Interface_ref.DraggedPanel_Ref.Type;
                        switch (dragtype)
                        {
                            // Disband empties the slot in both the formation data and this panel,
                            // so the two stay null together. The price subtracted is 0.
                            case PANEL_TYPE.KAISAN:
                                Interface_ref.SetHeishiData.UnitList[X_Order, Y_Order] = null;
                                GAMEGLOBAL.SDataList[GAMEGLOBAL.PlayerSeiryoku].Bussi -= Interface_ref.DraggedPanel_Ref.BussiCost_Support;
                                UnitDataRef = null;
                                break;
                            // Reinforce raises both CurHP and MaxHP by the same amount, so the
                            // unit's HP ratio moves toward full. CheckCanSetPanel has already
                            // ensured that the slot is occupied and is not MAKOUSYOU.
                            case PANEL_TYPE.ZOUHEI:
                                int plushp = (int)UnitDataRef.CalcUpHP_Plus(GAMEGLOBAL.PlayerSeiryoku);
                                UnitDataRef.CurHP += plushp;
                                UnitDataRef.MaxHP += plushp;

                                GAMEGLOBAL.SDataList[GAMEGLOBAL.PlayerSeiryoku].Bussi -= Interface_ref.DraggedPanel_Ref.BussiCost_Support;
                                break;
                            // CheckCanSetPanel rejects these two types, so a drop never reaches
                            // this switch with them. They are applied to stock panels by
                            // CheckBusouKyouka and CheckRinjiSyousyuu instead.
                            case PANEL_TYPE.BUSOUKYOUKA:
                                break;
                            case PANEL_TYPE.RINJI_SYOUSYUU:
                                break;
                            // Placing a unit requires an empty slot according to CheckCanSetPanel,
                            // so the panel first builds its own copy from the dragged stock unit.
                            default:
                                //何らかのユニットを置く場合
                                if (UnitDataRef == null)
                                {
                                    //まだ空いてるところだった場合
                                    UnitDataRef = new UnitData(0, false);
                                }
                                //ストックから設定されるユニット
                                UnitDataRef.UnitSet(GAMEGLOBAL.PlayerSeiryoku, Interface_ref.DraggedUnit_Ref);
                                //本当の邦へいつもを設定
                                if (Interface_ref.SetHeishiData.UnitList[X_Order, Y_Order] == null)
                                {
                                    // The formation slot is created if it is empty and then set
                                    // from the same stock unit. This keeps the formation data
                                    // authoritative.
                                    Interface_ref.SetHeishiData.UnitList[X_Order, Y_Order] = new UnitData(0, false);
                                }
                                Interface_ref.SetHeishiData.UnitList[X_Order, Y_Order].UnitSet(GAMEGLOBAL.PlayerSeiryoku, Interface_ref.DraggedUnit_Ref);
                                // The HP that the panel's copy received from UnitSet is copied to
                                // the slot. The panel is then re-pointed at the slot, so
                                // afterwards the panel and UnitList share one object.
                                Interface_ref.SetHeishiData.UnitList[X_Order, Y_Order].MaxHP = UnitDataRef.MaxHP;
                                Interface_ref.SetHeishiData.UnitList[X_Order, Y_Order].CurHP = UnitDataRef.CurHP;
                                UnitDataRef = Interface_ref.SetHeishiData.UnitList[X_Order, Y_Order];    //パネルも部隊のユニットを指す

                                // Shikin is charged here at drop time. The price was only checked,
                                // not paid, when the drag started in Draw_NormalUnit.
                                GAMEGLOBAL.SDataList[GAMEGLOBAL.PlayerSeiryoku].Shikin -= UnitDataRef.Cost_Base;
                                UnitDataRef.HP_ForSet = UnitDataRef.HP_Base;
                                break;
                        }
                        // Marking the source as used hides it. DragDraw still releases its IsDrag
                        // later this frame.
                        Interface_ref.DraggedPanel_Ref.IsAreadySet = true;

                        return true;
                    }
                }

                //見た目描画
                if (UnitDataRef != null)
                {
                    // An occupied slot is drawn one pixel up and left of its hit box, with its
                    // current HP.
                    CL17G.SLG_Task_Ref.UnitDrawCtrl.DrawWithWaku_Simple(UnitDataRef.CL17D_Num, UnitDrawController.WAKUTYPE.BLACK_WAKU,
                                        UnitDataRef.CurHP, X - 1, Y - 1, alpha);
                }
                else
                {
                    CL17G.SLG_Task_Ref.UnitDrawCtrl.DrawNoUnit(X, Y, -1, 0, alpha, false);
                }
                // Drop-target highlight, drawn with vertex 1 of WhiteTex at a fixed 100 rather
                // than the fade alpha.
                if (isover)
                {
                    Interface_ref.WhiteTex.ChangeUseVertexNum(1);
                    Interface_ref.WhiteTex.Draw(X, Y, 100);
                }
                return false;
            }
            /// <summary>
            /// Input and drawing for a stock unit panel, which works like DrawAndGetClick but is
            /// priced in Shikin. datanum is this panel's index in NormalUnitPanels and is compared
            /// with IsDrag_BusouKyouka to highlight the arms-upgrade target.
            /// </summary>
            public void Draw_NormalUnit(bool canselect, Point curpo, int datanum, int alpha)
            {
                bool mouseover = false;
                if (IsAreadySet) return;
                
                bool caninput = true;
                // Affordability uses the unit's Cost_Base against the player's Shikin. The money
                // itself is deducted in Draw_SetForData.
                if (GAMEGLOBAL.SDataList[GAMEGLOBAL.PlayerSeiryoku].Shikin < UnitDataRef.Cost_Base)
                {
                    caninput = false;
                }

                if (!IsDrag)
                {
                    //クリック座標チェック
                    if (X <= curpo.X && curpo.X <= X + 83 &&
                        Y <= curpo.Y && curpo.Y <= Y + 83 &&
                        canselect && caninput)
                    {
                        // Starting a drag publishes both this panel and its stock unit, so the
                        // grid slot can copy the unit on drop.
                        if (GV.P_Input.GetButtonData(BUTTONDATA.LEFTCLICK) == BUTTONSTATUS.DOWN)
                        {
                            //モードチェンジ
                            if (!IsDrag)
                            {
                                CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.SLG_UNITAREASELECT);
                            }
                            //ドラッグ開始
                            IsDrag = true;
                            Interface_ref.DraggedUnit_Ref = UnitDataRef;
                            Interface_ref.DraggedPanel_Ref = this;
                        }
                        else
                        {
                            mouseover = true;
                        }
                    }
                }
                else
                {
                    //最後に描画する
                    return;
                }

                //ドラッグされている場合にマウスオーバー
                if (Interface_ref.IsDrag_RinjiTouhei == 1)
                {
                    // Temporary call affects every unused stock panel. So while it hovers over any
                    // of them, all NORMAL panels are highlighted together.
                    if (Type == PANEL_TYPE.NORMAL)
                    {
                        mouseover = true;
                    }
                }
                //ドラッグされている場合にマウスオーバー
                if (Type == PANEL_TYPE.NORMAL)
                {
                    // Arms upgrade affects one panel, so only the hovered index is highlighted.
                    if (Interface_ref.IsDrag_BusouKyouka == datanum)
                    {
                        mouseover = true;
                    }
                }

                //見た目描画
                if (Type == PANEL_TYPE.NORMAL)
                {
                    // NORMAL panels show HP_ForSet, the value that the support options raise, with
                    // no frame. Other types show CurHP with a black frame.
                    CL17G.SLG_Task_Ref.UnitDrawCtrl.DrawWithWaku_Simple(UnitDataRef.CL17D_Num, UnitDrawController.WAKUTYPE.NO,
                                        (int)UnitDataRef.HP_ForSet, X, Y, alpha);
                }
                else
                {
                    CL17G.SLG_Task_Ref.UnitDrawCtrl.DrawWithWaku_Simple(UnitDataRef.CL17D_Num, UnitDrawController.WAKUTYPE.BLACK_WAKU,
                                        UnitDataRef.CurHP, X, Y, alpha);
                }
                if (mouseover)
                {
                    Interface_ref.WhiteTex.ChangeUseVertexNum(0);
                    Interface_ref.WhiteTex.Draw(X, Y, 100);
                }
                else if (!caninput)
                {
                    Interface_ref.WhiteTex.ChangeUseVertexNum(2);
                    Interface_ref.WhiteTex.Draw(X, Y, 100);
                }
                Interface_ref.ShikinMojiTex.ChangeUseVertexNum(0);
                Interface_ref.ShikinMojiTex.Draw(X + 18, Y + 86, alpha);
                Interface_ref.ShikinSuuji.Draw(X + 50, Y + 86, UnitDataRef.Cost_Base, alpha, 0);
            }
            /// <summary>
            /// ユニットデータをマトリクスにセットできるのか確認
            /// </summary>
            public bool CheckCanSetPanel(UnitSetPanel dragpanel)
            {
                // Decides whether the dragged panel may be dropped on this grid slot. It returns
                // false on null, and the result depends on both the dragged type and whether this
                // slot is occupied.
                if (dragpanel == null) return false;
                
                bool seisyu = false;
                //ノーマルユニットがセットできるのか
                switch (dragpanel.Type)
                {
                    case PANEL_TYPE.NORMAL:
                        seisyu = true;
                        break;
                    case PANEL_TYPE.MAKOUSYOU://魔王唱はノーマルとおなじ
                        seisyu = true;
                        break;
                    case PANEL_TYPE.KAISAN:
                        // Disband only makes sense on an occupied slot.
                        if (UnitDataRef == null) return false;
                        break;
                    case PANEL_TYPE.ZOUHEI:
                        if (UnitDataRef == null) return false;
                        // Reinforce needs an occupied slot and refuses units whose category is
                        // MAKOUSYOU.
                        if (UnitDataRef.Categoly == CATEGOLY.MAKOUSYOU) return false;
                        break;
                    case PANEL_TYPE.RINJI_SYOUSYUU:
                        // These two supports never land on the grid. Their targets are stock
                        // panels.
                        return false;
                    case PANEL_TYPE.BUSOUKYOUKA:
                        return false;
                    default:
                        break;
                }

                // Units may only be placed into empty slots. Occupied slots refuse them, so there
                // is no replacement.
                if (seisyu)
                {
                    if (UnitDataRef != null) //既に入っているユニットが存在する
                    {
                        return false;
                    }
                }

                return true;
            }
        }
        
        //メンバ
        MODE CurMode;
        /// <summary>
        /// Fade level from 0 to 255. It is passed to every draw call and is truncated to int for
        /// the panels.
        /// </summary>
        float Alpha;
        private UnitDrawController UnitDrawCtrl_Link;

        private DsMultiTex BackTex;
        private DsMultiTex UnitSetWakuTex;
        private DsMultiTex MakousyouSetWakuTex;
        private Tex2D ShikinMojiTex;
        private DsSuuji ShikinSuuji;

        /// <summary>
        /// Formation being edited. Grid panels write into its UnitList directly, so changes take
        /// effect without any commit step.
        /// </summary>
        public HeishiData SetHeishiData;
        private UnitSetPanel[] OptionPanels;            //オプションパネル
        private UnitSetPanel[] NormalUnitPanels;        //ダイアログボックス上のノーマルユニット
        private UnitSetPanel[,] HeishiUnitPanel;        //ダイアログボックス内の兵士
        private DsMultiTex OptionTex;
        private DsMultiTex WhiteTex;                    //選択不可色変えとか用

        /// <summary>
        /// Stock coordinates of each of the six drawn units: X is the outer list index and Y the
        /// inner index. These are filled by StartUnitSet.
        /// </summary>
        public Point[] SetTargetUnitNum;
        /// <summary>
        /// The source panel currently being dragged, or null. It is cleared when a drag ends or a
        /// support option is consumed.
        /// </summary>
        public UnitSetPanel DraggedPanel_Ref;
        /// <summary>
        /// Stock unit carried by the current drag. It is null when a support option is being
        /// dragged.
        /// </summary>
        public UnitData DraggedUnit_Ref;
        /// <summary>
        /// -1 means no temporary-call drag, 0 means dragging without hovering a stock panel, and 1
        /// means hovering one.
        /// </summary>
        public int IsDrag_RinjiTouhei = -1;
        /// <summary>
        /// -1, or the index of the stock panel that an arms-upgrade drag is hovering.
        /// </summary>
        public int IsDrag_BusouKyouka = -1;

        //コンストラクタ
        public UnitSetInterface(UnitDrawController udraw_ref)
        {
            // Builds all textures and panels once, with the dialog closed. The panels' screen
            // positions are fixed here, while units are bound later by StartUnitSet.
            CurMode = MODE.NO;
            Alpha = 0;

            UnitDrawCtrl_Link = udraw_ref;

            //背景と外枠
            BackTex = new DsMultiTex(6, 3, DS_MULTITEX_TYPE.SINGLE_NORMAL, 64, 512, 64, 128);
            // Background strip parts: 0 is the left cap, 1 the repeated middle piece and 2 the
            // right cap, as used by DrawBack.
            BackTex.SetTexUV(0, 0, 0);
            BackTex.SetTexUV(1, 15, 0);
            BackTex.SetTexUV(2, 115, 0);
            UnitSetWakuTex = new DsMultiTex(12, 2, DS_MULTITEX_TYPE.SINGLE_NORMAL, 512, 256, 512, 128);
            UnitSetWakuTex.SetTexUV(0, 0, 0);
            UnitSetWakuTex.SetTexUV(1, 512, 0);
            MakousyouSetWakuTex = new DsMultiTex(12, 1, DS_MULTITEX_TYPE.SINGLE_NORMAL, 1024, 128, 1024, 16);
            MakousyouSetWakuTex.SetTexUV(0, 0, 384);
            // Two label images for money. Vertex 0 sits under unit panels (Shikin) and vertex 1
            // under option panels (Bussi).
            ShikinMojiTex = new Tex2D(0, 2, 0, 0, 32, 16);
            ShikinMojiTex.SetTexUV(0, 352, 736, 32, 16);
            ShikinMojiTex.SetTexUV(1, 608, 736, 32, 16);
            // Ten 16-pixel glyphs laid out side by side from x = 384, indexed by digit value.
            Tex2D suuji_tex = new Tex2D(0, 10, 0, 0, 16, 16);
            for (int i = 0; i < 10; i++)
            {
                suuji_tex.SetTexUV(i, 384 + 16 * i, 736, 16, 16);
            }
            ShikinSuuji = new DsSuuji(suuji_tex, 9);
            //右側
            int yoffset = 60;
            // Support options form a 2-by-2 grid: columns at x 958 and 1050, rows at y 250 and
            // 376.
            OptionPanels = new UnitSetPanel[4];
            OptionPanels[0] = new UnitSetPanel(UnitSetPanel.PANEL_TYPE.KAISAN, -1, 958, 190 + yoffset, this);
            OptionPanels[1] = new UnitSetPanel(UnitSetPanel.PANEL_TYPE.BUSOUKYOUKA, -1, 1050, 190 + yoffset, this);
            OptionPanels[2] = new UnitSetPanel(UnitSetPanel.PANEL_TYPE.RINJI_SYOUSYUU, -1, 958, 316 + yoffset, this);
            OptionPanels[3] = new UnitSetPanel(UnitSetPanel.PANEL_TYPE.ZOUHEI, -1, 1050, 316 + yoffset, this);
            // Four icons spaced 96 pixels apart, in the same order as VertNum 0 to 3.
            OptionTex = new DsMultiTex(12, 4, DS_MULTITEX_TYPE.SINGLE_SYAKEI, true, 64, 32, 64, 32);
            for (int i = 0; i < 4; i++)
            {
                OptionTex.SetTexUV(i, 96 * i, 576);
            }
            // Overlay vertices: 0 is the hover highlight, 1 the grid drop-target highlight and 2
            // the unaffordable dimming.
            WhiteTex = new DsMultiTex(12, 3, DS_MULTITEX_TYPE.SINGLE_SYAKEI, true, 64, 32, 64, 32);
            WhiteTex.SetTexUV(0, 384, 576);
            WhiteTex.SetTexUV(1, 480, 576);
            WhiteTex.SetTexUV(2, 576, 576);

            // One panel per formation cell, matching the dimensions of UnitList.
            HeishiUnitPanel = new UnitSetPanel[CL17C.BUTAI_YOKO, CL17C.BUTAI_TATE];
            for (int yoko = 0; yoko < CL17C.BUTAI_YOKO; yoko++)
            {
                for (int tate = 0; tate < CL17C.BUTAI_TATE; tate++)
                {
                    HeishiUnitPanel[yoko, tate] = new UnitSetPanel(yoko, tate, this);
                }
            }

            NormalUnitPanels = new UnitSetPanel[6];
            for (int i = 0; i < 6; i++)
            {
                // Six stock panels in 3 columns and 2 rows, 92 pixels apart horizontally and 126
                // vertically. For example, i = 4 gives x = 656 + 92 = 748 and y = 190 + 126 + 60 =
                // 376.
                NormalUnitPanels[i] = new UnitSetPanel(656 + i % 3 * 92, 190 + i / 3 * 126 + yoffset, this, true);
            }

            // Point is a value type, so each entry starts at (0,0) and is overwritten by
            // StartUnitSet.
            SetTargetUnitNum = new Point[6];
        }

        //描画
        public bool Draw()
        {
            // Advances the dialog one frame and returns false only while the dialog is closed. The
            // fades run DrawMain with input disabled, and only UNITSET passes true.
            bool nowactive = true;
            switch (CurMode)
            {
                case MODE.FADEIN:
                    // The rate of 500 per second means a full fade takes about 255 / 500 ≈ 0.51
                    // seconds. Overshoot is clamped before the mode changes.
                    Alpha += GV.P_Timer.GetDeltaTime() * 500f;
                    if (Alpha > 255f)
                    {
                        Alpha = 255f;
                        CurMode = MODE.UNITSET;
                    }
                    DrawMain(false);
                    break;
                case MODE.UNITSET:
                    DrawMain(true);
                    // Releasing the right button closes the dialog. Placements already made stay
                    // in SetHeishiData.
                    if (GV.P_Input.GetButtonData(BUTTONDATA.RIGHTCLICK) == BUTTONSTATUS.UP)
                    {
                        CurMode = MODE.FADEOUT;
                        CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.SYSTEM_CANCEL);
                    }
                    break;
                case MODE.FADEOUT:
                    Alpha -= GV.P_Timer.GetDeltaTime() * 500f;
                    if (Alpha <= 0f)
                    {
                        Alpha = 0f;
                        CurMode = MODE.NO;
                    }
                    DrawMain(false);
                    break;
                default:
                    nowactive = false;
                    break;
            }

            return nowactive;
        }
        /// <summary>
        /// Mainのさきがけ
        /// </summary>
        public void DrawMain(bool caninput)
        {
            // Draws one frame of the dialog. The order of calls carries the drag protocol: support
            // checks first, then source panels, which may start a drag, then grid slots, which may
            // accept a drop, and finally DragDraw, which releases the drag and draws the carried
            // panel on top.
            int xoffset = 82;
            // Centres the 360-pixel-tall frame vertically. For example, a window height of 720
            // gives an offset of 180. The MAKOUSYOU frame sits directly below it at +360.
            int yoffset = (CL17G.WindowHeight - 360) / 2;

            UnitSetWakuTex.ChangeUseVertexNum(0);
            UnitSetWakuTex.Draw(xoffset + 48, yoffset, Alpha);
            UnitSetWakuTex.ChangeUseVertexNum(1);
            UnitSetWakuTex.Draw(xoffset + 560, yoffset, Alpha);
            MakousyouSetWakuTex.Draw(xoffset + 48, yoffset + 360, Alpha);
            
            Point mouse = GV.P_Input.GetCurPoint();
            //パネルドラッグ中は一切ダイアログパネルイベント発生しない
            bool isselectable = true;
            // A drag in progress at the start of the frame blocks new picks and switches the grid
            // into drop-target mode.
            foreach (UnitSetPanel panel in OptionPanels)
            {
                if (panel.IsDrag)
                {
                    isselectable = false;
                }
            }
            foreach (UnitSetPanel panel in NormalUnitPanels)
            {
                if (panel.IsDrag)
                {
                    isselectable = false;
                }
            }

            //ドラッグ中のパネルの変更
            CheckRinjiSyousyuu(caninput ? DraggedPanel_Ref : null, mouse);
            // With input disabled, null is passed, so both checks reset their hover markers and do
            // nothing else.
            CheckBusouKyouka(caninput ? DraggedPanel_Ref : null, mouse);


            //DRAW OPTION PANEL
            foreach(UnitSetPanel panel in OptionPanels)
            {
                // Option panels are drawn before stock panels, so stock highlights use the hover
                // markers just computed.
                panel.DrawAndGetClick((int)Alpha, mouse, isselectable && caninput);
            }
            //DRAW NORMAL UNIT PANEL
            for (int i = 0; i < NormalUnitPanels.Length;i++ )
            {
                // The loop index is passed so the panel can compare itself with
                // IsDrag_BusouKyouka.
                NormalUnitPanels[i].Draw_NormalUnit(isselectable && caninput, mouse, i, (int)(Alpha));
            }
            //DRAW CHANGEABLE MATRIX
            for(int yoko=0;yoko<CL17C.BUTAI_YOKO;yoko++)
            {
                for (int tate = 0; tate < CL17C.BUTAI_TATE; tate++)
                {
                    // The grid acts as a drop target only when a drag was active at the start of
                    // this frame.
                    HeishiUnitPanel[yoko, tate].Draw_SetForData(!isselectable && caninput, mouse, (int)Alpha);
                }
            }

            //DRAG DRAW
            foreach(UnitSetPanel panel in OptionPanels)
            {
                // Runs last so that dragged panels draw above everything, and so that releasing
                // the drag happens after the drop handlers above have read DraggedPanel_Ref.
                panel.DragDraw(mouse);
            }
            foreach (UnitSetPanel panel in NormalUnitPanels)
            {
                panel.DragDraw(mouse);
            }
        }
        /// <summary>
        /// Tiles a full-width strip from 64-pixel pieces: the left cap, WindowWidth / 64 - 2 middle
        /// pieces and the right cap. For example, width 1280 gives 18 middle pieces, for 20 tiles
        /// in total.
        /// </summary>
        private void DrawBack(int x,int y,float alpha)
        {
            int curx = x;
            BackTex.ChangeUseVertexNum(0);
            BackTex.Draw(curx, y, alpha);
            BackTex.ChangeUseVertexNum(1);
            //間のパーツを18個
            for (int i = 0; i < CL17G.WindowWidth / 64 - 2; i++)
            {
                curx += 64;
                BackTex.Draw(curx, y, alpha);
            }
            curx += 64;
            BackTex.ChangeUseVertexNum(2);
            BackTex.Draw(curx, y, alpha);
        }

        /// <summary>
        /// Opens the dialog for a formation. It binds each grid panel to its UnitList cell,
        /// re-enables the support options and deals six distinct random stock units onto the stock
        /// panels. The stock is assumed to hold at least six units.
        /// </summary>
        public void StartUnitSet(HeishiData heishi_ref)
        {
            //兵士データを設定
            SetHeishiData = heishi_ref;
            CurMode = MODE.FADEIN;
            //兵士データを反映
            for (int i = 0; i < CL17C.BUTAI_YOKO; i++)
            {
                for (int j = 0; j < CL17C.BUTAI_TATE; j++)
                {
                    HeishiUnitPanel[i,j].SetUnitData(heishi_ref.UnitList[i, j]);
                }
            }

            //ノーマルユニットをセットする
            //ストックから6体ランダム抜き出し
            List<List<UnitData>> listlist_ref = (GAMEGLOBAL.SDataList[GAMEGLOBAL.PlayerSeiryoku].UnitList_Set);
            //座標を集める
            List<Point> points=new List<Point>();
            // Flattens the nested stock into (outer, inner) coordinates so that one random index
            // selects across all the lists.
            for(int i=0;i<listlist_ref.Count;i++)
            {
                for (int j = 0; j < listlist_ref[i].Count; j++)
                {
                    points.Add(new Point(i, j));
                }
            }
            
            // Each support option can be used once per dialog session, so they are all re-enabled
            // here.
            foreach (UnitSetPanel item in OptionPanels)
            {
                item.IsAreadySet = false;
            }
            //座標からランダムに配置する
            for (int i = 0; i < 6; i++)
            {
                // A coordinate is removed once it is picked, so no stock unit is dealt twice.
                int targetpoint = DdUtility.GetRandomNum(0, points.Count);
                SetTargetUnitNum[i].X = points[targetpoint].X;
                SetTargetUnitNum[i].Y = points[targetpoint].Y;
                NormalUnitPanels[i].UnitDataRef = listlist_ref[points[targetpoint].X][points[targetpoint].Y];
                NormalUnitPanels[i].IsAreadySet = false;
                // The stock panel now references the stock entry itself. Later HP_ForSet boosts
                // change that entry.
                points.RemoveAt(targetpoint);
            }
            points.Clear();
        }
        /// <summary>
        /// 一時召集を使った場合に
        /// </summary>
        public bool CheckRinjiSyousyuu(UnitSetPanel dragpanel, Point curpo)
        {
            // Handles a temporary-call drag. It clears the hover marker each frame and returns
            // false unless that option is being dragged. Hovering an unused stock panel sets the
            // marker to 1, and releasing over one consumes the option and boosts every unused
            // stock unit. It returns true whenever the option is the one dragged.
            IsDrag_RinjiTouhei = -1;
            if (dragpanel == null) return false;
            if (dragpanel.Type != UnitSetPanel.PANEL_TYPE.RINJI_SYOUSYUU) return false;

            int over_status = -1;
            for (int i = 0; i < NormalUnitPanels.Length; i++)
            {
                UnitSetPanel panel = NormalUnitPanels[i];
                // Only unused stock panels count as targets. The panel stride of 92 is wider than
                // the 84-pixel hit box, so at most one panel matches.
                if (!panel.IsAreadySet &&
                    panel.X <= curpo.X && curpo.X <= panel.X + 83 &&
                    panel.Y <= curpo.Y && curpo.Y <= panel.Y + 83)
                {
                    if (GV.P_Input.GetButtonData(BUTTONDATA.LEFTCLICK) == BUTTONSTATUS.UP)
                    {
                        over_status = 1;
                    }
                    else
                    {
                        over_status = 0;
                    }
                }
            }
            // A value of 0 means hovering with the button held, 1 means released over a panel, and
            // -1, the default branch, means dragging elsewhere.
            switch (over_status)
            {
                case 0:
                    //一時召集をドラッグした場合
                    IsDrag_RinjiTouhei = 1;
                    break;
                // The option is marked used and the drag references are cleared. DragDraw still
                // ends the panel's IsDrag later in this frame.
                case 1:
                    CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.BATTLE_UNITSET);
                    //一時召集を行使
                    DraggedPanel_Ref.IsAreadySet = true;
                    DraggedPanel_Ref = null;
                    DraggedUnit_Ref = null;

                    //HPアップ
                    for (int i = 0; i < NormalUnitPanels.Length; i++)
                    {
                        // Panels already moved into the formation are skipped. Only stock units
                        // still on offer receive the bonus.
                        UnitSetPanel item = NormalUnitPanels[i];
                        if (!item.IsAreadySet)
                        {
                            item.UnitDataRef.HP_ForSet += item.UnitDataRef.CalcUpHP_Plus(GAMEGLOBAL.PlayerSeiryoku);
                        }
                    }

                    // The local dragpanel is used for the price because DraggedPanel_Ref has just
                    // been cleared.
                    GAMEGLOBAL.SDataList[GAMEGLOBAL.PlayerSeiryoku].Bussi -= dragpanel.BussiCost_Support;
                    break;
                default:
                    IsDrag_RinjiTouhei = 0;
                    break;
            }
            return true;
        }
        /// <summary>
        /// 武装強化を使った場合に
        /// </summary>
        public bool CheckBusouKyouka(UnitSetPanel dragpanel, Point curpo)
        {
            // Handles an arms-upgrade drag the same way, but for one target. Hovering records the
            // panel's index in IsDrag_BusouKyouka, and releasing over an unused stock panel adds
            // 2.5 times the unit's HP increment to that unit's HP_ForSet and charges 35 Bussi.
            IsDrag_BusouKyouka = -1;
            if (dragpanel == null) return false;
            if (dragpanel.Type != UnitSetPanel.PANEL_TYPE.BUSOUKYOUKA) return false;

            for (int i = 0; i < NormalUnitPanels.Length; i++)
            {
                UnitSetPanel panel = NormalUnitPanels[i];
                if (!panel.IsAreadySet &&
                    panel.X <= curpo.X && curpo.X <= panel.X + 83 &&
                    panel.Y <= curpo.Y && curpo.Y <= panel.Y + 83)
                {
                    if (GV.P_Input.GetButtonData(BUTTONDATA.LEFTCLICK) == BUTTONSTATUS.UP)
                    {
                        CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.BATTLE_UNITSET);
                        //武装強化を行使
                        DraggedPanel_Ref.IsAreadySet = true;
                        DraggedPanel_Ref = null;
                        DraggedUnit_Ref = null;
                        
                        // The multiplier is applied to the increment before it is added. For
                        // example, an increment of 20 raises HP_ForSet by 50.
                        panel.UnitDataRef.HP_ForSet += panel.UnitDataRef.CalcUpHP_Plus(GAMEGLOBAL.PlayerSeiryoku) * 2.5f;
                        GAMEGLOBAL.SDataList[GAMEGLOBAL.PlayerSeiryoku].Bussi -= dragpanel.BussiCost_Support;
                    }
                    else
                    {
                        IsDrag_BusouKyouka = i;
                    }
                }
            }
            
            // True means an arms-upgrade drag was being handled, whether or not it hit a target.
            return true;
        }

        /// <summary>
        /// True only while the dialog is closed, including after a fade-out has finished.
        /// </summary>
        public bool IsCanSelect()
        {
            if (CurMode == MODE.NO)
            {
                return true;
            }
            return false;
        }
        //終了処理
        public void End()
        {
            // Releases every texture and number renderer created in the constructor. Dispose
            // performs no cleanup, so End is the call that frees these resources.
            DsFunc.End(BackTex);
            DsFunc.End(MakousyouSetWakuTex);
            DsFunc.End(UnitSetWakuTex);
            DsFunc.End(OptionTex);
            DsFunc.End(WhiteTex);
            DdUtility.End(ShikinMojiTex);
            DsFunc.End(ShikinSuuji);
        }
        //破棄
        public void Dispose()
        {
        }
    }
}
