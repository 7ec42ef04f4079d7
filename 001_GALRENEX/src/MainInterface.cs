/*
 * Draws and runs the strategy-game HUD: a top bar showing a faction's name, turn, time gauge and
 * resources; a right-hand panel that slides between a single option button and a two-page list of
 * action buttons; a game-speed control; and a faction-selection screen with an info window.
 * MainInterface is a task whose active frame function is picked from the MainFunc table by
 * FuncNumber, and ModeMove only records a request in NextMode, which ModeChangeControl applies at
 * the end of functions 0, 1 and 3. Selection, player faction, action lists and speed all live in
 * GAMEGLOBAL, which these methods both read and overwrite. MoveToItemInterface must run before the
 * action list slides in, because it computes each row's enabled state. Each ItemListItemButton row
 * then draws with buttons, digits and textures owned by its MainInterface.
 */
using JaldaFen;
using JaldaFen_SECOND;
using Microsoft.Xna.Framework;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace GALRENEX
{
    /// <summary>
    /// Frame functions by FuncNumber: 0 draws nothing, 1 is the strategy HUD, 2 is the difficulty
    /// window, 3 is faction selection. The constructor fills that table and builds every texture
    /// from fixed atlas rectangles.
    /// </summary>
    public class MainInterface : JaldaFen.Task
    {
        public enum INTERFACE_MODE_MAIN
        {
            NORMAL,
            AREA_SELECT,
            UNIT_SELECT,
        }

        /// <summary>
        /// States of the right-hand panel: OPTION shows only the option button and ITEMSELECT shows
        /// the action list fully in place. The two MOVE states are slide animations that switch to
        /// their end state once ItemInterface_XPosi reaches 0 or 200.
        /// </summary>
        public enum INTERFACE_MODE_RIGHT
        {
            OPTION,
            ITEMSELECT,
            MOVE_OPTION_TO_ITEMSELECT,
            MOVE_ITEMSELECT_TO_OPTION
        }

        public INTERFACE_MODE_MAIN MainMode = INTERFACE_MODE_MAIN.NORMAL;
        public INTERFACE_MODE_RIGHT RightMode = INTERFACE_MODE_RIGHT.OPTION;

        /// <summary>
        /// Pending mode request; ModeChangeControl acts on it and resets it to NONE, so each
        /// request is applied once.
        /// </summary>
        public CUR_MODE NextMode = CUR_MODE.NONE;

        //背景
        Tex2D WakuTex;
        DsMultiTex SeiryokuNameTex;

        /// <summary>
        /// MAIN_WAIT_Y is the hidden vertical offset of the top bar; MoveY slides between it and 0.
        /// </summary>
        private static class CNST
        {
            public static int MAIN_WAIT_Y = -70;
        }

        /// <summary>
        /// 0 slides the top bar down to 0 and 1 slides it up to MAIN_WAIT_Y; reaching either end
        /// sets -1, which stops all movement. It starts at 0, so the bar slides in on the first
        /// DrawSLG_1 frames.
        /// </summary>
        private int MoveMode = 0;

        /// <summary>
        /// Cursor position stored by SetFadeIn_SeiryokuChoise and restored when faction selection
        /// is cancelled.
        /// </summary>
        public Point PrevMoveCurPosi = Point.Zero;
        /// <summary>
        /// Vertical pixel offset of the top bar background and faction name, starting hidden at
        /// -70.
        /// </summary>
        float MoveY = CNST.MAIN_WAIT_Y;

        /// <summary>
        /// Page of the action list, 0 or 1; page 1 shows entries 15 to 29 of the player's
        /// ActionList.
        /// </summary>
        public int CurItemListPage = 0;

        //拠点情報
        DdButton KyotenInfo_Button;
        DdButton UnitInfo_Button;

        DsMultiTex KyotenInfoMojiTex;
        DsMultiTex UnitInfoMojiTex;

        /// <summary>
        /// Label selectors cycled by the two info buttons in DrawSLG_1: KyotenInfoNum runs 0 to 5
        /// and UnitInfoNum runs 0 to 2, each picking a frame of its label texture. Enter resets
        /// both to 0.
        /// </summary>
        public int KyotenInfoNum = 0;
        public int UnitInfoNum = 0;

        DsMultiTex MainInterfaceBackTex;
        /// <summary>
        /// Top bar background used instead of MainInterfaceBackTex when the shown faction is
        /// CL17C.DOKURITU_SEIRYOKU.
        /// </summary>
        DsMultiTex MainInterfaceBackTex_ForDokurituseiryoku;

        Tex2D TimeBarWakuTex;
        /// <summary>
        /// Gauge fed GAMEGLOBAL.CurTime each frame and drawn between the two frame layers of
        /// TimeBarWakuTex.
        /// </summary>
        DdGage TimeMainGage;

        Tex2D SpeedContBackTex;
        DdButton SpeedSlowButton;
        DdButton SpeedStopButton;
        DdButton SpeedUpButton;
        Tex2D SpeedTextTex;
        DsSuuji SpeedSuuji;

        DsMultiButton OptionModeButton;

        DsSuuji BlownBoldSuuji;
        DsSuuji GoldSotowakuSuuji;
        DsSuuji[] ColorSuuji;

        Tex2D ItemListBackTex;
        /// <summary>
        /// Slide offset of the right panel: 200 means the list is off to the right and the option
        /// button is at its home; 0 means the list is fully in. The list is drawn at x = 1087 +
        /// this value.
        /// </summary>
        int ItemInterface_XPosi = 200;

        /// <summary>
        /// One button per list row, indexed by ItemListItemButton.ListNum; rows 0 to 14 use these
        /// for actions.
        /// </summary>
        DdButton[] ItemButton;
        DsMultiTex ItemButton_OnlyDraw;
        DdButton PageChangeButton;
        Tex2D PageChangeButtonTextTex;

        /// <summary>
        /// One row of the right-hand action list. Rows 0 to 14 show an action of the player's
        /// faction on the current page, and row 15 is the page toggle. The row holds only its index
        /// and a back reference, and draws every row with the owner's shared buttons, digits and
        /// textures at its own offset.
        /// </summary>
        public class ItemListItemButton:IDisposable
        {
            MainInterface MInterface_Ref = null;

            int ListNum = -1;

            public ItemListItemButton(int listnum, MainInterface m_interface_ref)
            {
                ListNum = listnum;
                MInterface_Ref = m_interface_ref;
            }

            /// <summary>
            /// Draws the row and returns true only on the frame its button reports PUSH_UP.
            /// Position: x shifts by 8, y by -2 and then 43 per row, so with base_y 20 row 3 sits
            /// at 20 - 2 + 129 = 147. On page 1 the data index is row + 15, so row 3 shows
            /// ActionList[18].
            /// </summary>
            public bool GetButtonAndDraw(int base_x,int base_y,int pagenum)
            {
                bool is_click = false;

                base_x += 8;
                base_y -= 2;

                base_y += ListNum * 43;
                int page_add = 0;

                // Row 15 is the page toggle and always returns false; the other rows show actions.
                if (ListNum != 15)
                {
                    if (pagenum==1)
                    {
                        page_add = 15;
                    }

                    // Rows past the end of the list draw nothing. With 20 actions, page 1 shows
                    // entries 15 to 19 in rows 0 to 4, and rows 5 to 14 stay empty.
                    if (GAMEGLOBAL.SDataList [GAMEGLOBAL.PlayerSeiryoku].ActionList.Count> ListNum + page_add)
                    {
                        ActionItemData action_data = GAMEGLOBAL.SDataList[GAMEGLOBAL.PlayerSeiryoku].ActionList[ListNum + page_add];

                        // Whether the button is CANNOT_USE was decided earlier by InitForNoUseSet;
                        // drawing here only reports hover and press on top of that.
                        DdButton.ButtonStatus stat = MInterface_Ref.ItemButton[ListNum].GetButtonStatusAndDraw(base_x,base_y);
                        if (stat == DdButton.ButtonStatus.PUSH_UP)
                        {
                            is_click = true;
                        }

                        // The explanation window opens for any state other than NORMAL and
                        // CANNOT_USE, meaning hovered or pressed. A disabled button also opens it
                        // while the cursor is on it, so the player can read why an action might be
                        // wanted.
                        bool is_draw = false;
                        switch (stat)
                        {
                            case DdButton.ButtonStatus.NORMAL:
                                break;
                            case DdButton.ButtonStatus.CANNOT_USE:
                                    break;
                            default:
                                is_draw = true;
                                break;
                        }

                        if (stat == DdButton.ButtonStatus.CANNOT_USE)
                        {
                            if (MInterface_Ref.ItemButton[ListNum].IsOnCursol())
                            {
                                is_draw = true;
                            }
                        }

                        if (is_draw)
                        {
                            // The explanation gets the page-adjusted index, so it describes the
                            // action actually shown in this row.
                            CL17G.SLG_Task_Ref.LwrInfoWindowCtrl.StartDrawing_ActionExplanation(GAMEGLOBAL.PlayerSeiryoku, ListNum + page_add);
                        }

                        // Level, cost and time are drawn at fixed offsets inside the button, with
                        // alpha 255.
                        MInterface_Ref.ItemLevelSuuji.Draw(base_x + 151, base_y + 6, action_data.Level_Base, 255);
                        MInterface_Ref.LankSuuji.Draw(base_x + 16, base_y + 10, action_data.CurCost, 255, 1);
                        MInterface_Ref.TimeGame.Draw(base_x + 122, base_y + 21, action_data.CurTime);

                        // ActionNameTex has one frame per action data record, so the frame is
                        // chosen by the action's CL17D_Num and not by its list position.
                        MInterface_Ref.ActionNameTex.ChangeUseVertexNum(action_data.CL17D_Num);
                        MInterface_Ref.ActionNameTex.Draw(base_x + 18, base_y + 10);
                    }
                }
                else
                {
                    // Toggling the page recomputes the enabled state of all 16 rows for the new
                    // page. Without this, rows would keep the enable states of the actions on the
                    // previous page.
                    if (MInterface_Ref.PageChangeButton.GetButtonStatusAndDraw(base_x, base_y) == DdButton.ButtonStatus.PUSH_UP)
                    {
                        if (MInterface_Ref.CurItemListPage == 0) MInterface_Ref.CurItemListPage = 1;
                        else MInterface_Ref.CurItemListPage = 0;

                        for (int i = 0; i < MInterface_Ref.IListItemButton.Length; i++)
                        {
                            MInterface_Ref.IListItemButton[i].InitForNoUseSet(MInterface_Ref.CurItemListPage);
                        }
                    }

                    // Label frame 0 or 1 follows the page now shown.
                    MInterface_Ref.PageChangeButtonTextTex.ChangeUseVertexNum(MInterface_Ref.CurItemListPage);
                    MInterface_Ref.PageChangeButtonTextTex.Draw(base_x+40,base_y+3);

                    return false;
                }

                return is_click;
            }

            /// <summary>
            /// Decides whether this row's action may be clicked now. The row starts disabled and is
            /// enabled only if the target check for the current selection passes; it is then
            /// disabled again if the faction cannot pay for it. The target kind comes from the
            /// ACTION table: 0 is a point owned by the player, 1 is a point owned by another
            /// faction, 2 is a selected unit owned by the player, and 3 is an enemy unit accepted
            /// by IsCanSelectAction_EnemyHeishi.
            /// </summary>
            public void InitForNoUseSet(int page)
            {
                bool is_cannotclick = true;

                // With no action at this index the button status is left unchanged; this does not
                // matter because GetButtonAndDraw does not draw empty rows.
                if (GAMEGLOBAL.SDataList[GAMEGLOBAL.PlayerSeiryoku].ActionList.Count <= ListNum + page * 15)
                {
                    return;
                }

                ActionItemData action_data = GAMEGLOBAL.SDataList[GAMEGLOBAL.PlayerSeiryoku].ActionList[(ListNum + page *15)];

                //アクションの対象別チェック
                int target = CL17D.GetInt(FORMAT.ACTION, 0, DACTION.TARGET, action_data.CL17D_Num);

                switch(target)
                {
                    case 0:
                        if (GAMEGLOBAL.CurSelectedPoint != -1 &&
                            GAMEGLOBAL.MapPo[GAMEGLOBAL.CurSelectedPoint].CurSeiryoku==GAMEGLOBAL.PlayerSeiryoku)
                        {
                            // The action with data index 4 also requires CanSetHeishi() on the
                            // selected point; any other target-0 action only needs the player to
                            // own the point.
                            if(action_data.CL17D_Num==4)
                            {
                                if (GAMEGLOBAL.MapPo[GAMEGLOBAL.CurSelectedPoint].CanSetHeishi())
                                {
                                    is_cannotclick = false;
                                }
                            }
                            else
                            {
                                is_cannotclick = false;
                            }
                            
                        }
                        break;

                    case 1:
                        if (GAMEGLOBAL.CurSelectedPoint != -1 &&
                            GAMEGLOBAL.MapPo[GAMEGLOBAL.CurSelectedPoint].CurSeiryoku != GAMEGLOBAL.PlayerSeiryoku)
                        {
                            is_cannotclick = false;
                        }
                        break;

                    case 2:
                        
                        // The ownership test can only enable the action; the following
                        // data-index-5 test can only disable it again, when the selected unit's
                        // IsONPoint() is false.
                        if (GAMEGLOBAL.CurSelectedUnit != -1)
                        {
                            if (GAMEGLOBAL.CurSelectedUnit_Seiryoku == GAMEGLOBAL.PlayerSeiryoku)
                            {
                                is_cannotclick = false;
                            }

                            //移動指示できる場合
                            if (action_data.CL17D_Num == 5)
                            {
                                if(!GAMEGLOBAL.SDataList[GAMEGLOBAL.CurSelectedUnit_Seiryoku].HeishiList[GAMEGLOBAL.CurSelectedUnit].IsONPoint())
                                {
                                    is_cannotclick = true;
                                }
                            }
                        }
                        break;

                    case 3:

                        // Whether an enemy unit is a valid target is left entirely to the SLG
                        // task, which gets the page-adjusted action index and the selected unit.
                        if (GAMEGLOBAL.CurSelectedUnit != -1)
                        {
                            if(CL17G.SLG_Task_Ref.IsCanSelectAction_EnemyHeishi(GAMEGLOBAL.PlayerSeiryoku, (ListNum + page * 15), GAMEGLOBAL.SDataList[GAMEGLOBAL.CurSelectedUnit_Seiryoku].HeishiList[GAMEGLOBAL.CurSelectedUnit], GAMEGLOBAL.CurSelectedUnit))
                            {
                                is_cannotclick = false;
                            }
                        }

                            break;
                }

                //コストオーバーなどの確認
                if (!is_cannotclick)
                {
                    //COSTチェック
                    if (CL17D.GetInt(FORMAT.ACTION, 0, DACTION.TYPE, action_data.CL17D_Num) == 0)
                    {
                        //内政軍事チェック
                        if (GAMEGLOBAL.SDataList[GAMEGLOBAL.PlayerSeiryoku].GunjiNaiseiPoint < action_data.CurCost)
                        {
                            is_cannotclick = true;
                        }

                    }
                    else
                    {

                        //外交調略チェック
                        if (GAMEGLOBAL.SDataList[GAMEGLOBAL.PlayerSeiryoku].GaikouTyouryakuPoint < action_data.CurCost)
                        {
                            is_cannotclick = true;
                        }
                    }

                    //必須項目チェック
                    if(GAMEGLOBAL.SDataList[GAMEGLOBAL.PlayerSeiryoku].SpecialPoint< action_data.NeedSpecialPointCost)
                    {
                        is_cannotclick = true;
                    }

                }

                // The status is set directly, so one call per row, repeated whenever the selection
                // or page changes, is enough for the next draws.
                if (is_cannotclick)
                {
                    MInterface_Ref.ItemButton[ListNum].SetButtonStatus(DdButton.ButtonStatus.CANNOT_USE);
                }
                else
                {
                    MInterface_Ref.ItemButton[ListNum].SetButtonStatus(DdButton.ButtonStatus.NORMAL);
                }
            }

            /// <summary>
            /// Draws a non-interactive copy of an action row for any faction snum at the given
            /// alpha. It ignores this row's ListNum, so any row instance can draw any entry;
            /// DrawInfo always uses row 0.
            /// </summary>
            public void OnlyDraw(int x,int y,int datanum,int alpha,int snum)
            {
                ActionItemData action_data = GAMEGLOBAL.SDataList[snum].ActionList[datanum];

                MInterface_Ref.ItemButton_OnlyDraw.Draw(x, y, alpha);
                MInterface_Ref.ItemLevelSuuji.Draw(x + 151, y + 6, action_data.Level_Base, alpha, 0);
                MInterface_Ref.LankSuuji.Draw(x + 16, y + 10, action_data.CurCost, alpha, 1);
                MInterface_Ref.TimeGame.Draw(x + 122, y + 21, alpha, action_data.CurTime);

                MInterface_Ref.ActionNameTex.ChangeUseVertexNum(action_data.CL17D_Num);
                MInterface_Ref.ActionNameTex.Draw(x + 18, y + 10, alpha);
            }

            /// <summary>
            /// The row owns nothing; End and Dispose exist so the owner can release rows uniformly.
            /// </summary>
            public void Dispose()
            {
            }

            public void End()
            {
                Dispose();
            }

        }

        //各アクションパターンのボタン
        ItemListItemButton[] IListItemButton;

        /// <summary>
        /// One name frame per action data record, spaced 20 px apart vertically in the atlas.
        /// </summary>
        DsMultiTex ActionNameTex;
        DdGage TimeGame;
        DsSuuji ItemLevelSuuji;
        DsSuuji LankSuuji;

        /// <summary>
        /// Cursor position passed to MoveToItemInterface. The cursor is moved back here after
        /// choosing most actions or after a right-click cancel.
        /// </summary>
        Point ClickPoint = Point.Zero;

        public LWRInfoInterface LWInfoInterface;

        public GameLevelAndClearConditionWindow GameLevelCtrl;

        /// <summary>
        /// Fade states of the faction-selection screen, stepped in Draw_SLG_SeiryokuSelect_3.
        /// </summary>
        public enum FADEINOUT_MODE
        {
            NO,
            FADEIN,
            NORMAL,
            FADEOUT,
            FADEOUT_GAMESTART,
        }

        DdOrgTextDraw TextForSelectSeiryoku;
        DdOrgTextDraw TextForSelectSeiryokuMain;

        Tex2D SeiryokuSelect_LwrBackTex;

        DsMultiTex[] SeirokuWindowTex;

        DsMultiButton[] StartCanselButton;

        FADEINOUT_MODE FadeInOutMode = FADEINOUT_MODE.NO;
        /// <summary>
        /// Float alpha from 0 to 255 for the faction-selection screen, used directly by its info
        /// window and buttons. Enter sets it to 0 and switching to SLG sets it to 255.
        /// </summary>
        float AlphaForSeiryokuSelect = 255;

        IfTex2D[] IFTexForSelect;
        Tex2D StatusUnderLine;
        Tex2D[] ItemLogoTex;

        /// <summary>
        /// Row index, not page-adjusted, of the action clicked this frame, or -1. DrawSLG_1 resets
        /// it first, so it is visible only during the frame of the click.
        /// </summary>
        public int ClickItemNum = -1;

        /// <summary>
        /// Builds the frame-function table and every texture from fixed atlas rectangles. MoveY,
        /// CurItemListPage and FadeInOutMode are set back to their initial values at the end. The
        /// rows are created before ItemButton, which is fine because a row reads ItemButton only
        /// when it draws.
        /// </summary>
        public MainInterface()
        {
            this.FuncNumber = 0;
            // The table size must match the FuncNumber values used here: 0, 1, 2 and 3.
            MainFunc = new taskMainFunc[4];
            MainFunc[0] = NotDraw_0;
            MainFunc[1] = DrawSLG_1;
            MainFunc[2] = Draw_SLG_GameLevelSelect_2;
            MainFunc[3] = Draw_SLG_SeiryokuSelect_3;

            //背景
            MainInterfaceBackTex = new DsMultiTex(GRTYPE.SLG, 1, JaldaFen_SECOND.DS_MULTITEX_TYPE.LINE_HORIZON128, 512, 64, 256, 64);
            MainInterfaceBackTex.SetTexUV(0, 192, 0);

            MainInterfaceBackTex_ForDokurituseiryoku = new DsMultiTex(GRTYPE.MENU, 1, JaldaFen_SECOND.DS_MULTITEX_TYPE.LINE_HORIZON128, 512, 64, 256, 64);
            MainInterfaceBackTex_ForDokurituseiryoku.SetTexUV(0, 0, 448);

            //時間ゲージの枠
            TimeBarWakuTex = new Tex2D(GRTYPE.SLG, 2, 0, 0, 128, 16);
            // Frame 0 is the black border drawn under the time gauge and frame 1 is the white
            // border drawn over it.
            for(int i=0;i<2;i++)
            {
                TimeBarWakuTex.SetTexUV(i, 768, 160 + 16 * i, 128, 16);
            }

            //時間ゲージの本体
            TimeMainGage = new DdGage(GRTYPE.SLG, 1, 0, 0, 98, 13, 100);
            TimeMainGage.SetTexUV(0, 897, 161, 4, 4);

            //勢力の名前
            SeiryokuNameTex = new DsMultiTex(1, 48, JaldaFen_SECOND.DS_MULTITEX_TYPE.LINE_HORIZON128, 128, 32, 64, 32);
            // Frame index equals faction number. Frames 0 to 31 lie in the column at x 0, frames
            // 32 to 46 in the column at x 192 (frame 35 is at 192, 96), and frame 47 reuses row 21
            // of the second column.
            for (int i=0;i<32;i++)
            {
                SeiryokuNameTex.SetTexUV(i, 0, 32 * i);
            }
            for (int i = 32; i < 47; i++)
            {
                SeiryokuNameTex.SetTexUV(i, 192, 32 * (i - 32));
            }

            SeiryokuNameTex.SetTexUV(47, 192, 32 * 21);

            KyotenInfo_Button = new DdButton(GRTYPE.SLG, 633, 0, 128, 64, 112, 50);
            KyotenInfo_Button.SetTexUV(DdButton.ButtonStatus.NORMAL,192, 96);
            KyotenInfo_Button.SetTexUV(DdButton.ButtonStatus.MOUSE_MOUNT,  320, 96);
            KyotenInfo_Button.SetTexUV(DdButton.ButtonStatus.TRG_MOUNT,  320, 96);
            KyotenInfo_Button.SetTexUV(DdButton.ButtonStatus.PUSH_UP,  320, 96);

            UnitInfo_Button = new DdButton(GRTYPE.SLG, 750, 0, 128, 64, 112, 50);
            UnitInfo_Button.SetTexUV(DdButton.ButtonStatus.NORMAL,448, 96);
            UnitInfo_Button.SetTexUV(DdButton.ButtonStatus.MOUSE_MOUNT,576, 96);
            UnitInfo_Button.SetTexUV(DdButton.ButtonStatus.TRG_MOUNT,576, 96);
            UnitInfo_Button.SetTexUV(DdButton.ButtonStatus.PUSH_UP,576, 96);


            KyotenInfoMojiTex = new DsMultiTex(GRTYPE.MENU, 6, JaldaFen_SECOND.DS_MULTITEX_TYPE.LINE_HORIZON128,64,32,32,32);
            // Frames 0 to 4 are stacked 32 px apart from y 96, and frame 5 sits at 96 + 256 + 2 =
            // 354, giving six labels for KyotenInfoNum 0 to 5.
            for (int i = 0; i < 5; i++)
            {
                KyotenInfoMojiTex.SetTexUV(i, 640, 96 + 32 * i);
            }
            KyotenInfoMojiTex.SetTexUV(5, 640, 96 + 32 * 8 + 2);


            UnitInfoMojiTex = new DsMultiTex(GRTYPE.MENU, 3, JaldaFen_SECOND.DS_MULTITEX_TYPE.LINE_HORIZON128, 64, 32, 32, 32);
            // Three labels for UnitInfoNum: frame 0 at y 256, frame 1 at 288, and frame 2 at 320.
            for (int i = 0; i < 2; i++)
            {
                UnitInfoMojiTex.SetTexUV(i, 640, 224 + 32 * i + 32);
            }
            UnitInfoMojiTex.SetTexUV(2, 640, 320);

            //ゲームスピードのコントロールボタン
            SpeedContBackTex = new Tex2D(GRTYPE.SLG, 1, 0, 0, 256, 64);
            SpeedContBackTex.SetTexUV(0, 702, 96, 256, 64);

            SpeedSlowButton = new DdButton(GRTYPE.SLG, 0, 0, 64, 32, 39, 32);
            SpeedSlowButton.SetTexUV(DdButton.ButtonStatus.NORMAL, 416, 160);
            SpeedSlowButton.SetTexUV(DdButton.ButtonStatus.MOUSE_MOUNT, 416, 192);
            SpeedSlowButton.SetTexUV(DdButton.ButtonStatus.TRG_MOUNT, 416, 192);
            SpeedSlowButton.SetTexUV(DdButton.ButtonStatus.PUSH_UP, 416, 192);

            SpeedStopButton = new DdButton(GRTYPE.SLG, 0, 0, 64, 32, 32, 32);
            SpeedStopButton.SetTexUV(DdButton.ButtonStatus.NORMAL, 480, 160);
            SpeedStopButton.SetTexUV(DdButton.ButtonStatus.MOUSE_MOUNT, 480, 192);
            SpeedStopButton.SetTexUV(DdButton.ButtonStatus.TRG_MOUNT, 480, 192);
            SpeedStopButton.SetTexUV(DdButton.ButtonStatus.PUSH_UP, 480, 192);

            SpeedUpButton = new DdButton(GRTYPE.SLG, 0, 0, 64, 32, 39, 32);
            SpeedUpButton.SetTexUV(DdButton.ButtonStatus.NORMAL, 544, 160);
            SpeedUpButton.SetTexUV(DdButton.ButtonStatus.MOUSE_MOUNT, 544, 192);
            SpeedUpButton.SetTexUV(DdButton.ButtonStatus.TRG_MOUNT, 544, 192);
            SpeedUpButton.SetTexUV(DdButton.ButtonStatus.PUSH_UP, 544, 192);

            SpeedTextTex = new Tex2D(GRTYPE.SLG, 2, 0, 0, 64, 32);
            SpeedTextTex.SetTexUV(0, 608, 160, 64, 32);
            SpeedTextTex.SetTexUV(1, 608, 192, 64, 32);

            // Only five digit frames are cut, at x 672 to 736, matching game speeds 0 to 4.
            Tex2D suuji_tex = new Tex2D(GRTYPE.SLG, 5, 0, 0, 16, 32);
            for (int i = 0; i < 5; i++)
            {
                suuji_tex.SetTexUV(i, 672 + 16 * i, 160, 16, 32);
            }
            SpeedSuuji = new DsSuuji(suuji_tex, 10);

            //アイテムを表示させるところの背景
            ItemListBackTex = new Tex2D(GRTYPE.MENU, 3, 0, 0, 256, 64);
            ItemListBackTex.SetTexUV(0, 0, 0, 256, 64);
            ItemListBackTex.SetTexUV(1, 0, 20, 256, 64);
            ItemListBackTex.SetTexUV(2, 0, 50, 256, 64);

            // A 3 by 3 grid of 64 px tiles where frame = x + 3y; frame 5 is column 2, row 1, at
            // (128, 64).
            WakuTex = new Tex2D(8, 3 * 3, 0, 0, 64, 64);
            for (int x=0;x<3;x++)
            {
                for(int y=0;y<3;y++)
                {
                    WakuTex.SetTexUV(x + y * 3, 64 * x, 64 * y, 64, 64);
                }
            }

            // Sixteen rows: fifteen actions per page plus the page toggle in row 15.
            IListItemButton = new ItemListItemButton[16];
            for (int i = 0; i < IListItemButton.Length; i++)
            {
                IListItemButton[i] = new ItemListItemButton(i, this);
            }

            ItemButton = new DdButton[16];
            for (int i = 0; i < 16; i++)
            {
                ItemButton[i] = new DdButton(GRTYPE.MENU, 0, 0, 256, 64, 179, 36);
                ItemButton[i].SetTexUV(DdButton.ButtonStatus.NORMAL, 448, 160);
                ItemButton[i].SetTexUV(DdButton.ButtonStatus.MOUSE_MOUNT, 448, 160 + 64);
                ItemButton[i].SetTexUV(DdButton.ButtonStatus.TRG_MOUNT, 448, 160 + 64);
                ItemButton[i].SetTexUV(DdButton.ButtonStatus.PUSH_UP, 448, 160 + 64);
                // Disabled buttons use the third image in the atlas column, 128 px below the
                // normal one.
                ItemButton[i].SetTexUV(DdButton.ButtonStatus.CANNOT_USE, 448, 160 + 128);

            }

            ItemButton_OnlyDraw = new DsMultiTex(GRTYPE.MENU, 1, JaldaFen_SECOND.DS_MULTITEX_TYPE.LINE_HORIZON128, 128, 64, 64, 64);
            ItemButton_OnlyDraw.SetTexUV(0, 256, 0);


            //レベル表示スートパターン
            Tex2D number_tex_ambe = new Tex2D(GRTYPE.MENU, 10, 0, 0, 16, 32);
            for (int i = 0; i < 10; i++)
            {
                number_tex_ambe.SetTexUV(i, 448 + 16 * i, 0, 16, 32);
            }
            ItemLevelSuuji = new DsSuuji(number_tex_ambe, 16);

            //ランク
            Tex2D number_tex_ranko = new Tex2D(GRTYPE.MENU, 10, 0, 0, 16, 32);
            for(int i=0;i<10;i++)
            {
                number_tex_ranko.SetTexUV(i, 608 + 16 * i, 0, 16, 32);
            }
            LankSuuji = new DsSuuji(number_tex_ranko, 12);

            //TIME
            TimeGame = new DdGage(GRTYPE.MENU, 1, 0, 0, 49, 32, 100);
            TimeGame.SetTexUV(0, 768, 0, 16, 32);

            // The number of action records sizes ActionNameTex, so every CL17D_Num has a name
            // frame.
            int Action_Max = CL17D.GetDataNum(FORMAT.ACTION, 0);

            ActionNameTex = new DsMultiTex(GRTYPE.MENU, Action_Max, JaldaFen_SECOND.DS_MULTITEX_TYPE.LINE_HORIZON256, 128, 16, 128, 4);
            for(int i=0;i<Action_Max;i++)
            {
                ActionNameTex.SetTexUV(i, 896, 20 * i);
            }

            PageChangeButton = new DdButton(GRTYPE.MENU, 0, 0, 256, 64, 179, 36);
            PageChangeButton.SetTexUV(DdButton.ButtonStatus.NORMAL, 448, 32);
            PageChangeButton.SetTexUV(DdButton.ButtonStatus.MOUSE_MOUNT, 448, 96);
            PageChangeButton.SetTexUV(DdButton.ButtonStatus.TRG_MOUNT, 448, 96);
            PageChangeButton.SetTexUV(DdButton.ButtonStatus.PUSH_UP, 448, 96);

            PageChangeButtonTextTex = new Tex2D(GRTYPE.MENU, 2, 0, 0, 128, 32);
            PageChangeButtonTextTex.SetTexUV(0, 768, 32, 128, 32);
            PageChangeButtonTextTex.SetTexUV(1, 768, 64, 128, 32);

            LWInfoInterface = new LWRInfoInterface();

            TextForSelectSeiryoku = new DdOrgTextDraw(CL17G.FontData, 0, 0, new Color(59, 59, 59), 150);
            TextForSelectSeiryokuMain = new DdOrgTextDraw(CL17G.FontData, 0, 0, new Color(59, 59, 59), 40,25);

            SeiryokuSelect_LwrBackTex = new Tex2D(10, 1, 0, 0, 1024, 32);
            SeiryokuSelect_LwrBackTex.SetTexUV(0, 0, 48*32, 1024, 32);

            // Three pieces of the full faction window: a top part, a middle part drawn 206 px
            // lower, and a dark strip for unit portraits drawn 534 px lower.
            SeirokuWindowTex = new DsMultiTex[3];
            SeirokuWindowTex[0] = new DsMultiTex(10, 1, 1024, 256);
            SeirokuWindowTex[0].SetTexUV(0, 0, 50 * 32);
            SeirokuWindowTex[1] = new DsMultiTex(10, 1, JaldaFen_SECOND.DS_MULTITEX_TYPE.LINE_HORIZON256, 1024, 256, 1024, 128);
            SeirokuWindowTex[1].SetTexUV(0, 1024, 50 * 32);
            SeirokuWindowTex[2] = new DsMultiTex(10, 1, JaldaFen_SECOND.DS_MULTITEX_TYPE.LINE_HORIZON256, 1024, 128, 1024, 64);
            SeirokuWindowTex[2].SetTexUV(0, 0, 58 * 32);

            // Index 0 is the start button and index 1 is the cancel button of faction selection.
            StartCanselButton = new DsMultiButton[2];
            StartCanselButton[0] = new DsMultiButton(10, JaldaFen_SECOND.DS_MULTITEX_TYPE.LINE_HORIZON128, 128, 64, 64, 64, 183, 35, null,
                1024, 1984, 1216, 1984);
            StartCanselButton[1] = new DsMultiButton(10, JaldaFen_SECOND.DS_MULTITEX_TYPE.LINE_HORIZON128, 128, 64, 64, 64, 183, 35, null,
                1408, 1984, 1600, 1984);

            MoveY = CNST.MAIN_WAIT_Y;
            CurItemListPage = 0;

            GameLevelCtrl = new GameLevelAndClearConditionWindow();

            OptionModeButton = new DsMultiButton(GRTYPE.MENU, JaldaFen_SECOND.DS_MULTITEX_TYPE.LINE_HORIZON128, 128, 64, 32, 64, 156, 35, null,
                256, 128, 256, 192);

            //ブロンドの数字（ターン数とか）
            Tex2D number_tex_blow = new Tex2D(GRTYPE.SLG, 10, 0, 0, 16, 32);
            for (int i = 0; i < 10; i++)
            {
                number_tex_blow.SetTexUV(i, 191+16 * i, 64, 16, 32);
            }
            BlownBoldSuuji = new DsSuuji(number_tex_blow, 12);

            //if 外のゴールド
            Tex2D number_tex_gold_sotowaku = new Tex2D(GRTYPE.SLG, 10, 0, 0, 16, 32);
            for (int i = 0; i < 10; i++)
            {
                number_tex_gold_sotowaku.SetTexUV(i, 351 + 16 * i, 64, 16, 32);
            }
            GoldSotowakuSuuji = new DsSuuji(number_tex_gold_sotowaku, 13);

            //色付きの数字
            ColorSuuji = new DsSuuji[3];

            Tex2D number_tex_1 = new Tex2D(GRTYPE.SLG, 10, 0, 0, 16, 32);
            for (int i = 0; i < 10; i++)
            {
                number_tex_1.SetTexUV(i, 512 + 16 * i, 64, 16, 32);
            }
            ColorSuuji[0] = new DsSuuji(number_tex_1, 14);

            Tex2D number_tex_2 = new Tex2D(GRTYPE.SLG, 10, 0, 0, 16, 32);
            for (int i = 0; i < 10; i++)
            {
                number_tex_2.SetTexUV(i, 672 + 16 * i, 64, 16, 32);
            }
            ColorSuuji[1] = new DsSuuji(number_tex_2, 14);

            Tex2D number_tex_3 = new Tex2D(GRTYPE.SLG, 10, 0, 0, 16, 32);
            for (int i = 0; i < 10; i++)
            {
                number_tex_3.SetTexUV(i, 832 + 16 * i, 64, 16, 32);
            }
            ColorSuuji[2] = new DsSuuji(number_tex_3, 14);

            // Window pieces for the compact info layout of DrawInfo; entries 1 to 3 are derived
            // from entry 0 with their own sizes.
            IFTexForSelect = new IfTex2D[4];
            IFTexForSelect[0] = new IfTex2D(316,38,1,225,211,195,CL17G.IfTexBase);
            IFTexForSelect[1] = new IfTex2D(752, 73,IFTexForSelect[0]);
            IFTexForSelect[2] = new IfTex2D(752,63, IFTexForSelect[0]);
            IFTexForSelect[3] =new IfTex2D(752,353, IFTexForSelect[0]);

            // One-pixel line drawn under each stat in the compact info layout.
            StatusUnderLine = new Tex2D(10, 1, 0, 0, 256, 1);
            StatusUnderLine.SetTexUV(0, 1408, 41 * 32 + 31, 256, 1);

            // Section headings drawn only in the compact info layout.
            ItemLogoTex = new Tex2D[3];
            ItemLogoTex[0] = new Tex2D(GRTYPE.MENU, 1, 0, 0, 64, 32);
            ItemLogoTex[0].SetTexUV(0, 256, 64, 64, 32);
            ItemLogoTex[1] = new Tex2D(GRTYPE.MENU, 1, 0, 0, 128, 32);
            ItemLogoTex[1].SetTexUV(0, 256, 96, 128, 32);
            ItemLogoTex[2] = new Tex2D(GRTYPE.MENU, 1, 0, 0, 128, 32);
            ItemLogoTex[2].SetTexUV(0, 320, 64, 128, 32);

            FadeInOutMode = FADEINOUT_MODE.NO;
        }

        /// <summary>
        /// Prepares faction selection: fade off, info labels back to 0, screen alpha 0.
        /// ModeChangeControl calls this before switching to the difficulty window.
        /// </summary>
        public void Enter()
        {
            FadeInOutMode = FADEINOUT_MODE.NO;
            UnitInfoNum = 0;
            KyotenInfoNum = 0;
            AlphaForSeiryokuSelect = 0;
        }

        /// <summary>
        /// Function 0 draws nothing but still applies pending mode requests.
        /// </summary>
        public void GoOut()
        {
            this.FuncNumber = 0;
        }
        /// <summary>
        /// Only records the request. It takes effect when the next frame function calls
        /// ModeChangeControl, which function 2 does not do, so a request made there waits.
        /// </summary>
        public void ModeMove(CUR_MODE mode)
        {
            NextMode = mode;
        }

        //ここで切り替える
        private void ModeChangeControl()
        {
            // SELECT_SEIRYOKU goes to function 2, the difficulty window, which then moves on to
            // faction selection by itself. SLG makes the faction window fully opaque and goes to
            // the HUD. Every other value is dropped.
            switch (NextMode)
            {
                case CUR_MODE.SELECT_SEIRYOKU:
                    this.Enter();
                    this.FuncNumber = 2;
                    break;

                case CUR_MODE.SLG:
                    AlphaForSeiryokuSelect = 255;
                    this.FuncNumber = 1;
                    break;

                default:
                    break;
            }

            NextMode = CUR_MODE.NONE;

        }

        //アクションのウィンドウが表示されているかどうかを判定する
        public bool IsActionWindowMode()
        {
            // True while the list is sliding in or fully shown. Once closing begins with
            // MOVE_ITEMSELECT_TO_OPTION, the window already counts as closed.
            if (RightMode != INTERFACE_MODE_RIGHT.OPTION && RightMode != INTERFACE_MODE_RIGHT.MOVE_ITEMSELECT_TO_OPTION)
            {
                return true;
            }

            return false;
        }

        #region 描画系統
        //SLGの時に出ているリアルタイムストラテジーのやつら
        public void NotDraw_0()
        {
            this.ModeChangeControl();

            return;
        }

        /// <summary>
        /// 勢力をクリックしたときの表示や勢力情報などを表示させます
        /// </summary>
        public void DrawSLG_1()
        {
            // Order within a frame: slide the top bar, choose and draw the faction shown, update
            // the right panel, handle the info and speed buttons, and finally apply any mode
            // request.
            this.ClickItemNum = -1;

            // While the mode controller is mid-change, the option button is drawn but its press is
            // ignored.
            bool can_click = !CL17G.ModeCtr_Ref.IsModeChange();

            // Slides at 500 px per second; at a delta of 0.016 s the bar moves 8 px per frame,
            // taking about nine frames from -70 to 0, and is then clamped.
            switch (MoveMode)
            {
                case 0:
                    MoveY += GV.P_Timer.GetDeltaTime() * 500.0f;
                    if(MoveY>=0.0f)
                    {
                        MoveY = 0.0f;
                        MoveMode = -1;
                    }
                    break;

                case 1:
                    MoveY -= GV.P_Timer.GetDeltaTime() * 500.0f;
                    if (MoveY <=CNST.MAIN_WAIT_Y)
                    {
                        MoveY = CNST.MAIN_WAIT_Y;
                        MoveMode = -1;
                    }
                    break;
            }

            

            //プレイヤーの勢力
            int seiryoku = GAMEGLOBAL.PlayerSeiryoku;

            if (GAMEGLOBAL.CurSelectedUnit_Seiryoku != -1)
            {
                seiryoku = GAMEGLOBAL.CurSelectedUnit_Seiryoku;
            }
            else if (GAMEGLOBAL.CurCursoledUnit_Seiryoku != -1)
            {
                seiryoku = GAMEGLOBAL.CurCursoledUnit_Seiryoku;
            }
            else if (GAMEGLOBAL.CurSelectedPoint != -1)
            {
                if (GAMEGLOBAL.MapPo[GAMEGLOBAL.CurSelectedPoint].CurSeiryoku != -1)
                {
                    seiryoku = GAMEGLOBAL.MapPo[GAMEGLOBAL.CurSelectedPoint].CurSeiryoku;
                }
            }
            else if (GAMEGLOBAL.CurCursoledPoint != -1)
            {
                if (GAMEGLOBAL.MapPo[GAMEGLOBAL.CurCursoledPoint].CurSeiryoku != -1)
                {
                    seiryoku = GAMEGLOBAL.MapPo[GAMEGLOBAL.CurCursoledPoint].CurSeiryoku;
                }
            }

            // The independent faction gets its own background and, below, no resource figures.
            if (seiryoku != CL17C.DOKURITU_SEIRYOKU)
            {
                MainInterfaceBackTex.Draw(0, (int)this.MoveY);
            }
            else
            {
                MainInterfaceBackTex_ForDokurituseiryoku.Draw(0, (int)this.MoveY);
            }

            if (seiryoku != -1)
            {
                SeiryokuNameTex.ChangeUseVertexNum(seiryoku);
                SeiryokuNameTex.Draw(2, 8 + (int)this.MoveY);
            }

            //ターンを描画
            BlownBoldSuuji.Draw(262, 4, GAMEGLOBAL.CurTurn, 255, JaldaFen_SECOND.DsSuuji.DRAW_SIZEHOSEI_MODE.NONE_10);

            //黒枠
            TimeBarWakuTex.ChangeUseVertexNum(0);
            TimeBarWakuTex.Draw(202, 29);

            //時間ゲージ
            TimeMainGage.Draw(203, 30, 255, GAMEGLOBAL.CurTime);

            //白枠（防止の問題なので後に描画）
            TimeBarWakuTex.ChangeUseVertexNum(1);
            TimeBarWakuTex.Draw(202, 29);


            // SDataList is indexed by faction number, so the chosen faction must be a valid index
            // here.
            SeiryokuData seiryoku_data = GAMEGLOBAL.SDataList[seiryoku];

            if (seiryoku != CL17C.DOKURITU_SEIRYOKU)
            {
                GoldSotowakuSuuji.Draw(385, 3, seiryoku_data.Shikin, 255, JaldaFen_SECOND.DsSuuji.DRAW_SIZEHOSEI_MODE.NEGATIVE_10);
                // Bussi is a float shown after adding 1 and truncating: 12.3 shows 13 and 12.0
                // also shows 13.
                GoldSotowakuSuuji.Draw(385, 24, (int)(seiryoku_data.Bussi+1.0f), 255, JaldaFen_SECOND.DsSuuji.DRAW_SIZEHOSEI_MODE.NEGATIVE_10);

                BlownBoldSuuji.Draw(485, 3, seiryoku_data.CalcShikinSyuunyuu(), 255,JaldaFen_SECOND.DsSuuji.DRAW_SIZEHOSEI_MODE.NEGATIVE_10);
                BlownBoldSuuji.Draw(485, 24, seiryoku_data.CalcBusshiSyuunyuu(), 255, JaldaFen_SECOND.DsSuuji.DRAW_SIZEHOSEI_MODE.NEGATIVE_10);


                ColorSuuji[0].Draw(522, 27, seiryoku_data.GunjiNaiseiPoint, 255, DsSuuji.DRAW_SIZEHOSEI_MODE.NONE_16);
                ColorSuuji[1].Draw(567, 27, seiryoku_data.GaikouTyouryakuPoint, 255, DsSuuji.DRAW_SIZEHOSEI_MODE.NONE_16);
                ColorSuuji[2].Draw(608, 27, seiryoku_data.SpecialPoint, 255, DsSuuji.DRAW_SIZEHOSEI_MODE.NONE_16);
            }

            switch (RightMode)
            {
                case INTERFACE_MODE_RIGHT.OPTION:

                    // The option button acts only when no mode change is running and both the
                    // battle controller and the battle strategy accept input. It then plays a
                    // sound, fades the SLG task out and requests the OPTION mode with SLG as the
                    // return mode.
                    bool battle_can_input = true;
                    if (!CL17G.SLG_Task_Ref.BattleCtrl.CanInput()) battle_can_input = false;
                    if (!CL17G.SLG_Task_Ref.BattleStrategy.CanClick()) battle_can_input = false;

                    //指示するか
                    if (OptionModeButton.GetButtonStatusAndDraw(1110, 0, 255) == DdButton.ButtonStatus.PUSH_UP && can_click && battle_can_input)
                    {
                        CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.SYSTEM_SELECT);
                        CL17G.SLG_Task_Ref.SetFadeOut(CUR_MODE.OPTION);
                        CL17G.ModeCtr_Ref.MoveToNextMode(CUR_MODE.OPTION, CUR_MODE.SLG, true);
                    }

                        break;

                case INTERFACE_MODE_RIGHT.MOVE_OPTION_TO_ITEMSELECT:
                    // Slides at 1000 px per second, truncated to whole pixels: at a delta of 0.016
                    // s the offset drops 16 per frame, going from 200 to 0 in about 13 frames.
                    ItemInterface_XPosi -= (int)(GV.P_Timer.GetDeltaTime() * 1000.0f);
                    if (ItemInterface_XPosi <= 0)
                    {
                        ItemInterface_XPosi = 0;
                        RightMode = INTERFACE_MODE_RIGHT.ITEMSELECT;
                    }

                    // The option button moves up as the list moves in: its y is 0 when the offset
                    // is 200 and -200 when it is 0.
                    OptionModeButton.GetButtonStatusAndDraw(1110, ItemInterface_XPosi - 200, 255);
                    DrawItemListInterface(1087 + ItemInterface_XPosi, 255, can_click);

                    break;

                case INTERFACE_MODE_RIGHT.ITEMSELECT:
                    // A left click on the map, when the cursor system reports it is not over an
                    // item, counts as a cancel below.
                    bool screen_trg=false;
                    if (CL17G.SLG_Task_Ref.CurCtrl.IsNotOnClickItem)
                    {
                        if (GV.P_Input.GetButtonData(BUTTONDATA.LEFT_MOUSE) == BUTTONSTATUS.TRG_DOWN_NOW)
                        {
                            screen_trg = true;
                        }
                    }
                    // Rows use the enable states from MoveToItemInterface or the last page toggle,
                    // and are not re-checked here.
                    int click_item_num = DrawItemListInterface(1087 + ItemInterface_XPosi, 255, can_click);

                    if (click_item_num != -1)
                    {
                        CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.SYSTEM_SELECT);
                        // The action list is indexed page-adjusted, while ClickItemNum keeps the
                        // raw row; readers must add CurItemListPage * 15 themselves.
                        int data_num = click_item_num + this.CurItemListPage * 15;
                        //移動指示の時はハズす
                        if (GAMEGLOBAL.SDataList[GAMEGLOBAL.PlayerSeiryoku].ActionList[data_num].CL17D_Num != 5)
                        {
                            // The cursor returns to where the list was opened, except for the
                            // action with data index 5.
                            GV.P_Input.SetCurPosition(this.ClickPoint, true);
                        }

                        // Choosing an action closes the panel straight away.
                        RightMode = INTERFACE_MODE_RIGHT.MOVE_ITEMSELECT_TO_OPTION;
                        ClickItemNum = click_item_num;

                        // The selection is cleared but copied into the Prev fields, so the chosen
                        // action can still refer to the point and unit it was opened for.
                        GAMEGLOBAL.PrevSelectedPoint = GAMEGLOBAL.CurSelectedPoint;
                        GAMEGLOBAL.CurSelectedPoint = -1;

                        GAMEGLOBAL.PrevSelectedUnit = GAMEGLOBAL.CurSelectedUnit;
                        GAMEGLOBAL.PrevSelectedUnit_Seiryoku = GAMEGLOBAL.CurSelectedUnit_Seiryoku;
                        GAMEGLOBAL.CurSelectedUnit = -1;
                        GAMEGLOBAL.CurSelectedUnit_Seiryoku = -1;

                    }
                    else
                    {
                        //タッチスクリーンの時
                        if (GV.IsTouchScreen)
                        {
                            // On a touch screen, any tap left of x 1085, outside the panel,
                            // cancels; right-click is not used there.
                            if (GV.P_Input.GetCurPoint().X < 1085 && (GV.P_Input.GetButtonData(BUTTONDATA.LEFT_MOUSE) == BUTTONSTATUS.TRG_DOWN_NOW || screen_trg))
                            {
                                CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.SLG_UNITAREACANCEL);
                                CL17G.SLG_Task_Ref.CurCtrl.Set(CursolSystem.CURMODE.NOTSELECT);
                                RightMode = INTERFACE_MODE_RIGHT.MOVE_ITEMSELECT_TO_OPTION;

                                GAMEGLOBAL.PrevSelectedPoint = GAMEGLOBAL.CurSelectedPoint;
                                GAMEGLOBAL.CurSelectedPoint = -1;

                                GAMEGLOBAL.PrevSelectedUnit = GAMEGLOBAL.CurSelectedUnit;
                                GAMEGLOBAL.PrevSelectedUnit_Seiryoku = GAMEGLOBAL.CurSelectedUnit_Seiryoku;
                                GAMEGLOBAL.CurSelectedUnit = -1;
                                GAMEGLOBAL.CurSelectedUnit_Seiryoku = -1;
                            }
                        }
                        else
                        {
                            // With a mouse, a right click or a left click on the map cancels. The
                            // cursor returns to ClickPoint and the selection is saved into Prev
                            // fields just as when an action is chosen.
                            if (GV.P_Input.GetButtonData(BUTTONDATA.RIGHT_MOUSE) == BUTTONSTATUS.TRG_DOWN_NOW || screen_trg)
                            {
                                CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.SLG_UNITAREACANCEL);
                                CL17G.SLG_Task_Ref.CurCtrl.Set(CursolSystem.CURMODE.NOTSELECT);
                                RightMode = INTERFACE_MODE_RIGHT.MOVE_ITEMSELECT_TO_OPTION;
                                GV.P_Input.SetCurPosition(this.ClickPoint, true);


                                GAMEGLOBAL.PrevSelectedPoint = GAMEGLOBAL.CurSelectedPoint;
                                GAMEGLOBAL.CurSelectedPoint = -1;

                                GAMEGLOBAL.PrevSelectedUnit = GAMEGLOBAL.CurSelectedUnit;
                                GAMEGLOBAL.PrevSelectedUnit_Seiryoku = GAMEGLOBAL.CurSelectedUnit_Seiryoku;
                                GAMEGLOBAL.CurSelectedUnit = -1;
                                GAMEGLOBAL.CurSelectedUnit_Seiryoku = -1;
                            }
                        }

                    }

                    break;

                case INTERFACE_MODE_RIGHT.MOVE_ITEMSELECT_TO_OPTION:

                    // Same 1000 px per second slide, back out to 200, after which the panel
                    // returns to OPTION.
                    ItemInterface_XPosi += (int)(GV.P_Timer.GetDeltaTime() * 1000.0f);
                    if (ItemInterface_XPosi >= 200)
                    {
                        ItemInterface_XPosi = 200;
                        RightMode = INTERFACE_MODE_RIGHT.OPTION;
                    }

                    OptionModeButton.GetButtonStatusAndDraw(1110, ItemInterface_XPosi - 200, 255);
                    DrawItemListInterface(1087 + ItemInterface_XPosi, 255, can_click);

                    break;
            }

            //ユニットを見るボタン
            if (UnitInfo_Button.GetButtonStatusAndDraw() == DdButton.ButtonStatus.PUSH_UP)
            {
                CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.SYSTEM_SELECT);
                // UnitInfoNum cycles 0, 1, 2, 0 and KyotenInfoNum cycles 0 to 5 and back; their
                // labels are drawn just after.
                UnitInfoNum++;
                if (UnitInfoNum >= 3)
                {
                    UnitInfoNum = 0;
                }
            }

            if (KyotenInfo_Button.GetButtonStatusAndDraw() == DdButton.ButtonStatus.PUSH_UP)
            {
                CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.SYSTEM_SELECT);
                KyotenInfoNum++;
                if (KyotenInfoNum >= 6)
                {
                    KyotenInfoNum = 0;
                }
            }

            KyotenInfoMojiTex.ChangeUseVertexNum(KyotenInfoNum);
            KyotenInfoMojiTex.Draw(641, 22);

            UnitInfoMojiTex.ChangeUseVertexNum(UnitInfoNum);
            UnitInfoMojiTex.Draw(759, 23);

            // Runs before ModeChangeControl so that a mode request made anywhere in this frame is
            // still applied at its end.
            this.DrawSpeedControlInterface(255);

            this.ModeChangeControl();
        }

       
        //難易度選択画面
        public void Draw_SLG_GameLevelSelect_2()
        {
            // Switches to faction selection once DrawAndMainFunc returns true; NextMode is not
            // processed while this function is active.
            if(GameLevelCtrl.DrawAndMainFunc())
            {
                FuncNumber = 3;
            }
        }

        //勢力選択画面
        public void Draw_SLG_SeiryokuSelect_3()
        {
            // Fade states: FADEIN raises the alpha by 400 per second (0 to 255 in about 0.64 s)
            // and then enters NORMAL. FADEOUT lowers it at the same rate and clears the selected
            // point at 0, returning to NO. FADEOUT_GAMESTART lowers it by 200 per second and
            // requests the SLG mode at 0. In every state except FADEOUT_GAMESTART, the bottom text
            // bar stays at 255, while the info window and buttons always follow
            // AlphaForSeiryokuSelect.
            bool is_start = false;
            int alpha = (int)AlphaForSeiryokuSelect;
            bool is_notclick = false;

            switch (FadeInOutMode)
            {
                case FADEINOUT_MODE.NO:
                    alpha = 255;
                    break;

                case FADEINOUT_MODE.FADEIN:
                    alpha = 255;
                    AlphaForSeiryokuSelect += GV.P_Timer.GetDeltaTime() * 400.0f;
                    if (AlphaForSeiryokuSelect >= 255)
                    {
                        AlphaForSeiryokuSelect = 255;
                        FadeInOutMode = FADEINOUT_MODE.NORMAL;
                    }
                    break;

                case FADEINOUT_MODE.FADEOUT:
                    alpha = 255;

                    // Setting is_start during FADEOUT blocks a second cancel while the window is
                    // closing.
                    is_start = true;
                    AlphaForSeiryokuSelect -= GV.P_Timer.GetDeltaTime() * 400.0f;
                    is_notclick = true;
                    if (AlphaForSeiryokuSelect <= 0)
                    {
                        GAMEGLOBAL.CurSelectedPoint = -1;
                        AlphaForSeiryokuSelect = 0;
                        FadeInOutMode = FADEINOUT_MODE.NO;
                    }
                    break;

                case FADEINOUT_MODE.FADEOUT_GAMESTART:
                    AlphaForSeiryokuSelect -= GV.P_Timer.GetDeltaTime() * 200.0f;
                    is_notclick = true;
                    if (AlphaForSeiryokuSelect <= 0)
                    {
                        AlphaForSeiryokuSelect = 0;
                        CL17G.ModeCtr_Ref.MoveToNextMode(CUR_MODE.SLG, CUR_MODE.SELECT_SEIRYOKU,false);
                    }
                    alpha = (int)AlphaForSeiryokuSelect;
                    break;
                
                default:
                    AlphaForSeiryokuSelect = 255;
                    break;
            }


            // The message is a confirmation prompt for a selected point's owner, the owner's name
            // for a hovered point, and otherwise the default prompt. It is blanked during both
            // fade-outs.
            string message = "勢力を選択してください。";

            if (GAMEGLOBAL.CurSelectedPoint != -1)
            {
                int seiryoku = GAMEGLOBAL.MapPo[GAMEGLOBAL.CurSelectedPoint].CurSeiryoku;

                //nullのときは、見えないようになっています
                if (seiryoku != -1)
                {
                    message = "勢力名:" + CL17D.GetString(FORMAT.SEIRYOKU, 0, DSEIRYOKU.NAME, seiryoku) + "を選択しますか？";
                }
            }
            else
            {
                if (GAMEGLOBAL.CurCursoledPoint != -1)
                {
                    int seiryoku = GAMEGLOBAL.MapPo[GAMEGLOBAL.CurCursoledPoint].CurSeiryoku;

                    //nullのときは、見えないようになっています
                    if (seiryoku != -1)
                    {
                        message = "勢力名:" + CL17D.GetString(FORMAT.SEIRYOKU, 0, DSEIRYOKU.NAME, seiryoku);
                    }

                }

            }

            if (is_notclick)
            {
                message = "";
            }

            SeiryokuSelect_LwrBackTex.Draw(14, 691, alpha);
            TextForSelectSeiryoku.Draw(message, 22, 697, alpha);

            // The info window and the start and cancel buttons appear only while a point is
            // selected.
            if (GAMEGLOBAL.CurSelectedPoint != -1)
            {

                int seiryoku = GAMEGLOBAL.MapPo[GAMEGLOBAL.CurSelectedPoint].CurSeiryoku;

                DrawInfo(seiryoku, 0, 0, true);

                // Start is accepted only in NORMAL, after the fade-in has finished. It sets the
                // player's faction to the point's owner and begins the longer game-start fade.
                if (StartCanselButton[0].GetButtonStatusAndDraw(658, 10, AlphaForSeiryokuSelect) == DdButton.ButtonStatus.PUSH_UP && FadeInOutMode == FADEINOUT_MODE.NORMAL)
                {
                    CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.SYSTEM_SELECT);
                    is_start = true;
                    FadeInOutMode = FADEINOUT_MODE.FADEOUT_GAMESTART;
                    GAMEGLOBAL.PlayerSeiryoku = seiryoku;
                }

                // is_start keeps cancel from acting in the same frame as start, and throughout
                // FADEOUT. Cancel returns the cursor to the position saved when the screen opened.
                if (StartCanselButton[1].GetButtonStatusAndDraw(845, 10, AlphaForSeiryokuSelect) == DdButton.ButtonStatus.PUSH_UP && !is_start)
                {
                    CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.SYSTEM_CANCEL);
                    FadeInOutMode = FADEINOUT_MODE.FADEOUT;
                    GV.P_Input.SetCurPosition(PrevMoveCurPosi, true);
                }

                if (!GV.IsTouchScreen)
                {
                    if (GV.P_Input.GetButtonData(BUTTONDATA.RIGHT_MOUSE) == BUTTONSTATUS.TRG_DOWN_NOW && !is_start)
                    {
                        CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.SYSTEM_CANCEL);
                        FadeInOutMode = FADEINOUT_MODE.FADEOUT;
                        GV.P_Input.SetCurPosition(PrevMoveCurPosi, true);
                    }
                }


            }

            this.ModeChangeControl();
        }

        /// <summary>
        /// Draws a faction's info window in one of two layouts. When isneed_unitinfo is true it
        /// draws the SeirokuWindowTex pieces, bare numbers and a unit portrait strip. Otherwise it
        /// draws the IFTexForSelect pieces, labelled values with underlines and the section logos.
        /// hosei_x and hosei_y shift the text and rows, but the compact window pieces and logos use
        /// fixed coordinates.
        /// </summary>
        public void DrawInfo(int snum,int hosei_x,int hosei_y,bool isneed_unitinfo = false)
        {
            SeiryokuData seiryoku_data = GAMEGLOBAL.SDataList[snum];

            int x = 255 + hosei_x;
            int y = 5 + hosei_y;

            if(isneed_unitinfo)
            {
                // Pieces of the full layout, stacked at y, y + 206 and y + 534.
                SeirokuWindowTex[0].Draw(x, y, AlphaForSeiryokuSelect);
                SeirokuWindowTex[1].Draw(x, y + 6 * 32 + 14, AlphaForSeiryokuSelect);

                if (isneed_unitinfo)
                {
                    //ユニットのみの情報を持つ黒背景
                    SeirokuWindowTex[2].Draw(x, y + 534, AlphaForSeiryokuSelect);
                }
            }
            else
            {
               // These positions do not include hosei_x or hosei_y.
               IFTexForSelect[0].Draw(481,70);
               IFTexForSelect[1].Draw(481,124);
               IFTexForSelect[2].Draw(481,213);
               IFTexForSelect[3].Draw(481,292);
            }

            //勢力の名前
            SeiryokuNameTex.ChangeUseVertexNum(snum);

            // In the compact layout the name sits 2 px lower.
            int size_offset = 0;
            if(!isneed_unitinfo)
            {
                size_offset = 2;
            }
            SeiryokuNameTex.Draw(x + 68, y + 2 + size_offset, AlphaForSeiryokuSelect);

            string seiryoku_discription = CL17D.GetString(FORMAT.SEIRYOKU, 0, DSEIRYOKU.SETUMEI, snum);
            TextForSelectSeiryokuMain.Draw(seiryoku_discription, 293 + hosei_x, 63 + hosei_y, AlphaForSeiryokuSelect);

            int add_x;
            if (isneed_unitinfo)
            {
                TextForSelectSeiryoku.Draw(seiryoku_data.Shikin.ToString(), 388 + hosei_x, 160 + hosei_y, AlphaForSeiryokuSelect);
                TextForSelectSeiryoku.Draw(seiryoku_data.Bussi.ToString(), 567 + hosei_x, 160 + hosei_y, AlphaForSeiryokuSelect);
                TextForSelectSeiryoku.Draw(seiryoku_data.CalcShikinSyuunyuu().ToString(), 744 + hosei_x, 160 + hosei_y, AlphaForSeiryokuSelect);
                TextForSelectSeiryoku.Draw(seiryoku_data.CalcBusshiSyuunyuu().ToString(), 912 + hosei_x, 160 + hosei_y, AlphaForSeiryokuSelect);

                TextForSelectSeiryoku.Draw(seiryoku_data.GunjiNaiseiPower.ToString(), 388 + hosei_x, 184 + hosei_y, AlphaForSeiryokuSelect);
                TextForSelectSeiryoku.Draw(seiryoku_data.GaikouTyouryakuPower.ToString(), 567 + hosei_x, 184 + hosei_y, AlphaForSeiryokuSelect);
                TextForSelectSeiryoku.Draw(seiryoku_data.GunjiGijyutu.ToString(), 744 + hosei_x, 184 + hosei_y, AlphaForSeiryokuSelect);
                TextForSelectSeiryoku.Draw(seiryoku_data.MajyutuGijyutu.ToString(), 912 + hosei_x, 184 + hosei_y, AlphaForSeiryokuSelect);
            }
            else
            {
                // Compact layout offsets: text moves 59 px left and 3 px up, and the underline
                // sits 25 px further left and 20 px below. With zero offsets, the first column's
                // text is at x 329, y 157 and its line at x 304, y 177.
                add_x = -59;
                int add_y = -3;
                int line_add_x = -25;
                int line_add_y = -6+26;
                   
                TextForSelectSeiryoku.Draw("資金" + "　　" + "：" + seiryoku_data.Shikin.ToString(), 388 + hosei_x + add_x, 160 + hosei_y + add_y, AlphaForSeiryokuSelect);
                StatusUnderLine.Draw(388 + hosei_x + line_add_x + add_x, 160 + hosei_y + add_y + line_add_y);
                TextForSelectSeiryoku.Draw("物資" + "　　" + "：" + ((int)seiryoku_data.Bussi).ToString(), 567 + hosei_x + add_x, 160 + hosei_y+add_y, AlphaForSeiryokuSelect);
                StatusUnderLine.Draw(567 + hosei_x + line_add_x + add_x, 160 + hosei_y + add_y + line_add_y);

                TextForSelectSeiryoku.Draw("資金収入" + "：" + seiryoku_data.CalcShikinSyuunyuu().ToString(), 744 + hosei_x + add_x, 160 + hosei_y + add_y, AlphaForSeiryokuSelect);
                StatusUnderLine.Draw(744 + hosei_x + line_add_x + add_x, 160 + hosei_y + add_y + line_add_y);
                TextForSelectSeiryoku.Draw("物資収入" + "：" + seiryoku_data.CalcBusshiSyuunyuu().ToString(), 912 + hosei_x + add_x, 160 + hosei_y + add_y, AlphaForSeiryokuSelect);
                StatusUnderLine.Draw(912 + hosei_x + line_add_x + add_x, 160 + hosei_y + add_y + line_add_y);

                TextForSelectSeiryoku.Draw("内政軍事" + "：" + seiryoku_data.GunjiNaiseiPower.ToString(), 388 + hosei_x + add_x, 186 + hosei_y + add_y, AlphaForSeiryokuSelect);
                StatusUnderLine.Draw(388 + hosei_x + line_add_x + add_x, 186 + hosei_y + add_y + line_add_y);
                TextForSelectSeiryoku.Draw("外交調略" + "：" + seiryoku_data.GaikouTyouryakuPower.ToString(), 567 + hosei_x + add_x, 186 + hosei_y + add_y, AlphaForSeiryokuSelect);
                StatusUnderLine.Draw(567 + hosei_x + line_add_x + add_x, 186 + hosei_y + add_y + line_add_y);
                TextForSelectSeiryoku.Draw("軍事技術" + "：" + seiryoku_data.GunjiGijyutu.ToString(), 744 + hosei_x + add_x, 186 + hosei_y + add_y, AlphaForSeiryokuSelect);
                StatusUnderLine.Draw(744 + hosei_x + line_add_x + add_x, 186 + hosei_y + add_y + line_add_y);
                TextForSelectSeiryoku.Draw("魔術技術" + "：" + seiryoku_data.MajyutuGijyutu.ToString(), 912 + hosei_x + add_x, 186 + hosei_y + add_y, AlphaForSeiryokuSelect);
                StatusUnderLine.Draw(912 + hosei_x + line_add_x + add_x, 186 + hosei_y + add_y + line_add_y);
            }

            //アクションの項目
            int act_num = 0;

            // Action rows fill a grid of 4 columns, 186 px wide and 43 px tall. Actions with data
            // index 5 or 6 are skipped without using a cell: i is decremented so the cell is
            // reused, while act_num still advances. For a list with data indices 5, 2, 3, the
            // first is skipped, the second fills cell 0 and the third fills cell 1. The break ends
            // the loop once every entry is consumed.
            for (int i=0;i<seiryoku_data.ActionList.Count;i++)
            {
                int item_x = x + 20 + (i % 4) * 186;
                int item_y = y + 230 + (i / 4) * 43;

                if(seiryoku_data.ActionList.Count <= act_num)
                {
                    break;
                }

                //アクションを使いますよー
                ActionItemData act_data = seiryoku_data.ActionList[act_num];
                if (act_data.CL17D_Num != 5 && act_data.CL17D_Num != 6)
                {
                    // Row 0 draws every entry, because OnlyDraw depends only on its arguments.
                    this.IListItemButton[0].OnlyDraw(item_x,item_y, act_num, (int)AlphaForSeiryokuSelect, snum);
                }
                else
                {
                    i--;
                }

                act_num++;
            }

            if(isneed_unitinfo)
            {
                //ユニットの情報
                for (int i = 0; i < seiryoku_data.UnitList_Base.Count; i++)
                {
                    // Unit portraits run left to right 92 px apart at y + 555, inside the dark
                    // strip that starts at y + 534.
                    UnitData ud = seiryoku_data.UnitList_Base[i];
                    CL17G.SLG_Task_Ref.UnitDrawCtrl.DrawWithBlackWaku(seiryoku_data.UnitList_Base[i].CL17D_Num, x + 20 + 92 * i, y + 555,  (int)AlphaForSeiryokuSelect,ud.Level_Base,ud.Ratio, ud.Cost_Base);
                }

            }
            if (!isneed_unitinfo)
            {
               ItemLogoTex[0].Draw(482, 110, 256);
               ItemLogoTex[1].Draw(482, 199, 256);
               ItemLogoTex[2].Draw(482,277, 256);
            }
        }

        public void SetFadeIn_SeiryokuChoise()
        {
            // The cursor is moved to a fixed point and recorded as PrevMoveCurPosi, so cancelling
            // a selection returns it there. The fade then starts from alpha 0.
            GV.P_Input.SetCurPosition(752, 28, true);
            PrevMoveCurPosi =GV.P_Input.GetCurPoint();
            FadeInOutMode = FADEINOUT_MODE.FADEIN;
            AlphaForSeiryokuSelect = 0;
        }

        /// <summary>
        /// GameSpeed -1 means stopped, and GameSpeedWithOutStop keeps the speed to restore. Slow
        /// lowers both values only while the speed is at least 1, so the minimum is 0 and it does
        /// nothing while stopped. Up raises both only while the speed is below 4 and not stopped.
        /// Stop toggles, so speed 2 becomes -1 and then 2 again. speedx is passed as the y
        /// coordinate, so the whole control sits in a strip at y 684.
        /// </summary>
        private void DrawSpeedControlInterface(int alpha)
        {
            int speedx = 684;

            //後
            SpeedContBackTex.Draw(3, speedx, alpha);
            if(SpeedSlowButton.GetButtonStatusAndDraw(85, speedx+3, alpha)==DdButton.ButtonStatus.PUSH_UP)
            {
                CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.SYSTEM_SELECT);

                if (GAMEGLOBAL.GameSpeed >= 1)
                {
                    GAMEGLOBAL.GameSpeed--;
                    GAMEGLOBAL.GameSpeedWithOutStop--;
                }
            }
            if (SpeedStopButton.GetButtonStatusAndDraw(132, speedx + 3, alpha) == DdButton.ButtonStatus.PUSH_UP)
            {
                CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.SYSTEM_SELECT);

                if (GAMEGLOBAL.GameSpeed != -1)
                {
                    GAMEGLOBAL.GameSpeed = -1;
                }
                else if (GAMEGLOBAL.GameSpeed == -1)
                {
                    GAMEGLOBAL.GameSpeed = GAMEGLOBAL.GameSpeedWithOutStop;
                }
            }
            if (SpeedUpButton.GetButtonStatusAndDraw(167,speedx + 3, alpha) == DdButton.ButtonStatus.PUSH_UP)
            {
                CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.SYSTEM_SELECT);

                if (GAMEGLOBAL.GameSpeed < 4 && GAMEGLOBAL.GameSpeed != -1)
                {
                    GAMEGLOBAL.GameSpeed++;
                    GAMEGLOBAL.GameSpeedWithOutStop++;
                }
            }

            // While stopped, text frame 1 is shown with no number; otherwise frame 0 and the speed
            // digit are shown.
            if (GAMEGLOBAL.GameSpeed == -1)
            {
                SpeedTextTex.ChangeUseVertexNum(1);
                SpeedTextTex.Draw(15, speedx + 10, alpha);
            }
            else
            {
                SpeedTextTex.ChangeUseVertexNum(0);
                SpeedTextTex.Draw(15, speedx + 10, alpha);

                SpeedSuuji.Draw(60, speedx + 10, GAMEGLOBAL.GameSpeed, alpha, JaldaFen_SECOND.DsSuuji.DRAW_SIZEHOSEI_MODE.NONE_10);
            }
        }

        /// <summary>
        /// Draws the list background and all 16 rows at x = base_x, and returns the last row
        /// clicked this frame, or -1. The background has a top piece at y 8, nine middle pieces
        /// every 64 px (y 72 to 584) and a bottom piece at 648. Rows are laid out from y 20. The
        /// alpha argument applies to the background only.
        /// </summary>
        public int DrawItemListInterface(int base_x,int alpha,bool caninput)
        {
            int ret_num = -1;

            //背景
            int base_y = 8;
            ItemListBackTex.ChangeUseVertexNum(0);
            ItemListBackTex.Draw(base_x, base_y, alpha);
            ItemListBackTex.ChangeUseVertexNum(1);
            for(int i=0;i<9;i++)
            {
                base_y += 64;
                ItemListBackTex.Draw(base_x, base_y, alpha);
            }
            base_y += 64;
            ItemListBackTex.ChangeUseVertexNum(2);
            ItemListBackTex.Draw(base_x, base_y, alpha);


            //アイテム
            for (int i = 0; i < IListItemButton.Length; i++)
            {

                if(IListItemButton[i].GetButtonAndDraw(base_x,20,CurItemListPage))
                {
                    CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.SYSTEM_SELECT);
                    ret_num = i;
                }
            }

            return ret_num;
        }

        /// <summary>
        /// Opens the action list: back to page 0, start the slide-in, recompute every row's enabled
        /// state for the current selection, and remember the click point for returning the cursor.
        /// Enabled states are only refreshed here and on a page toggle, so this must run each time
        /// the list opens.
        /// </summary>
        public void MoveToItemInterface(Point clickpoint)
        {
            CurItemListPage = 0;

            RightMode = INTERFACE_MODE_RIGHT.MOVE_OPTION_TO_ITEMSELECT;
            for(int i=0;i<this.IListItemButton.Length;i++)
            {
                this.IListItemButton[i].InitForNoUseSet(0);
            }

            this.ClickPoint = clickpoint;
        }


        #endregion

        /// <summary>
        /// True only when the panel is fully in OPTION, and false during both slides and while the
        /// list is shown.
        /// </summary>
        public bool IsCanClick()
        {
            if (RightMode == INTERFACE_MODE_RIGHT.OPTION) return true;
            else return false;
        }

        public bool IsDrawing()
        {
            return true;
        }

        /// <summary>
        /// Releases every texture, button, digit and text renderer, the rows and the two child
        /// windows, then disposes the task base.
        /// </summary>
        public void End()
        {
            DsFunc.End(MainInterfaceBackTex);
            DsFunc.End(MainInterfaceBackTex_ForDokurituseiryoku);

            DdUtility.End(TimeBarWakuTex);
            DdUtility.End(TimeMainGage);

            DdUtility.End(WakuTex);

            DsFunc.End(SeiryokuNameTex);

            DdUtility.End(KyotenInfo_Button);
            DdUtility.End(UnitInfo_Button);

            DsFunc.End(KyotenInfoMojiTex);
            DsFunc.End(UnitInfoMojiTex);

            DdUtility.End(SpeedContBackTex);
            DdUtility.End(SpeedSlowButton);
            DdUtility.End(SpeedStopButton);
            DdUtility.End(SpeedUpButton);
            DdUtility.End(SpeedTextTex);

            DsFunc.End(SpeedSuuji);

            DdUtility.End(ItemListBackTex);
            if (IListItemButton != null)
            {
                for (int i = 0; i < IListItemButton.Length; i++)
                {
                    if (IListItemButton != null) IListItemButton[i].End();
                }
            }

            DdUtility.End(ItemButton);

            DsFunc.End(ItemButton_OnlyDraw);


            DsFunc.End(ActionNameTex);
            DdUtility.End(TimeGame);

            DsFunc.End(ItemLevelSuuji);
            DsFunc.End(LankSuuji);

            DdUtility.End(PageChangeButton);
            DdUtility.End(PageChangeButtonTextTex);

            DdUtility.End(SeiryokuSelect_LwrBackTex);

            DdUtility.End(TextForSelectSeiryoku);
            DdUtility.End(TextForSelectSeiryokuMain);

            DsFunc.End(SeirokuWindowTex);
            DsFunc.End(StartCanselButton);

            LWInfoInterface.End();

            GameLevelCtrl.End();

            DsFunc.End(BlownBoldSuuji);
            DsFunc.End(ColorSuuji);
            DsFunc.End(GoldSotowakuSuuji);

            DsFunc.End(OptionModeButton);

            DsFunc.End(IFTexForSelect);

            DdUtility.End(StatusUnderLine);

            DdUtility.End(ItemLogoTex);

            base.Dispose();
        }

    }
}
