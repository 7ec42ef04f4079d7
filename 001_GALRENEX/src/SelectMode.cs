/*
 * Runs the in-game system menu and the title-screen load page as a Task whose MainFunc table holds
 * three per-frame handlers. Wait_0 does nothing, Main_1 draws the menu with its info, save and
 * load pages, and Load_2 shows only the load slot list. Enter picks the handler and sets the
 * button highlights, and GoOut drops back to the idle handler. Save and load are delegated to
 * SaveLoadMode, which draws the slot grid and reads the shared alert window's Result: 0 confirms,
 * 1 drops the selection, and -1 is written back once an answer is handled. MakousyouMode draws a
 * grid of panels and two speech bubbles from textures it owns. End releases every graphics object,
 * then the two helper controllers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using JaldaFen;
using JaldaFen_SECOND;
using Microsoft.Xna.Framework;

namespace GALRENEX
{
    /// <summary>
    /// The constructor builds every texture and button up front, so the per-frame handlers only
    /// draw and read input.
    /// </summary>
    public class SelectMode : Task
    {
        //----ブロック：タスク定義----
        public enum MODE
        {
            /// <summary>
            /// Values 0 to 2 double as indices into MainWindowButton. Main_1 casts a touched button
            /// index to MODE and back, so these must stay in the same order as the first three
            /// buttons.
            /// </summary>
            INFO_CHECK=0,
            SAVE=1,
            LOAD=2,
            TITLE=3,
            END=4,
            RETURN=5,
            /// <summary>
            /// Set by Enter for the title path. Its value 6 matches no menu button index, so Enter
            /// leaves every button in NORMAL.
            /// </summary>
            LOAD_FROM_TITLE=6,
            NO=7
        }


        /// <summary>
        /// Enter sets FADEIN and GoOut sets NO; this class assigns no other value.
        /// </summary>
        public enum FADEINOUT_MODE
        {
            NO=0,
            FADEIN=1,
            NORMAL=2,
            FADEOUT=3
        }

        public SelectMode()
        {
            // Slot order matters. Enter selects 2 for the title path and 1 for the in-game menu,
            // and GoOut selects 0.
            MainFunc = new taskMainFunc[3];
            MainFunc[0] = Wait_0;
            MainFunc[1] = Main_1;
            MainFunc[2] = Load_2;
            FuncNumber = 0;
            SaveLoadCtrl = new SaveLoadMode();
            MakousyouCtrl = new MakousyouMode();

            CurMode = MODE.INFO_CHECK;
            BackTex = new DsMultiTex(8,1, DS_MULTITEX_TYPE.NORMAL,false,1024,256,512,256);
            BackTex.SetTexUV(0, 0, 0);

            UpperLeftWindow = new DsTileTex(8,324,280,0,768,64,64,7);
            MainRightWindow = new DsTileTex(797, 596, UpperLeftWindow);

            MakousyouInfoBackTex = new DsMultiTex(7,1,256,128);
            MakousyouInfoBackTex.SetTexUV(0, 0, 256);
            TextDraw = new DdOrgTextDraw(CL17G.FontData, 0, 0, new Color(57, 62, 46), 100);

            Makousyou_UpperWindow = new DsTileTex(1223,474,UpperLeftWindow);
            Makousyou_LowerWindow = new DsTileTex(1043, 151, UpperLeftWindow);

            // Both panel buttons use one normal frame and one highlighted frame for every other
            // state, plus a separate 256x64 caption texture attached to each.
            Makousyou_MoveToSelectButton = new DdButton(8,0,0,256,128,164,72);
            Makousyou_MoveToSelectButton.SetTexUV(DdButton.ButtonStatus.NORMAL, 256, 768);
            Makousyou_MoveToSelectButton.SetTexUV(DdButton.ButtonStatus.CURSOL, 512, 768);
            Makousyou_MoveToSelectButton.SetTexUV(DdButton.ButtonStatus.PUSHING, 512, 768);
            Makousyou_MoveToSelectButton.SetTexUV(DdButton.ButtonStatus.TOUCH, 512, 768);

            Tex2D temptex = new Tex2D(8, 1, 0, 0, 256, 64);
            temptex.SetTexUV(0, 256, 896,256,64);
            Makousyou_MoveToSelectButton.SetInterfaceTex(temptex,0,6);


            Makousyou_MovetoSLGButton = new DdButton(8, 0, 0, 256, 128, 164, 72);
            Makousyou_MovetoSLGButton.SetTexUV(DdButton.ButtonStatus.NORMAL, 256, 768);
            Makousyou_MovetoSLGButton.SetTexUV(DdButton.ButtonStatus.CURSOL, 512, 768);
            Makousyou_MovetoSLGButton.SetTexUV(DdButton.ButtonStatus.PUSHING, 512, 768);
            Makousyou_MovetoSLGButton.SetTexUV(DdButton.ButtonStatus.TOUCH, 512, 768);

            temptex = new Tex2D(8, 1, 0, 0, 256, 64);
            temptex.SetTexUV(0, 512, 896, 256, 64);
            Makousyou_MovetoSLGButton.SetInterfaceTex(temptex,0,6);

            // The sixth button exists only when the IsTouchScreen flag is set. Without it, the
            // SYSTEM_B release in Main_1 provides the way back to SLG.
            int button_num = 5;

            if (GV.IsTouchScreen) button_num = 6;

            MainWindowButton = new DdButton[button_num];
            for (int i = 0; i < MainWindowButton.Length; i++)
            {
                // Buttons 0 to 4 form a column 52 px apart starting at y 82 (82, 134, 186, 238,
                // 290). The sixth sits 16 px below its slot, at y 358, and uses a larger 322x62
                // frame from another area of the sheet.
                if (i != 5)
                {
                    MainWindowButton[i] = new DdButton(8, 40, 82 + 52 * i, 512, 64, 285, 39);
                    MainWindowButton[i].SetTexUV(DdButton.ButtonStatus.NORMAL, 1280, 0);
                    MainWindowButton[i].SetTexUV(DdButton.ButtonStatus.CURSOL, 1280, 64);
                    MainWindowButton[i].SetTexUV(DdButton.ButtonStatus.PUSHING, 1280, 64);
                    MainWindowButton[i].SetTexUV(DdButton.ButtonStatus.TOUCH, 1280, 64);
                    MainWindowButton[i].SetTexUV(DdButton.ButtonStatus.CURSOL_PARTS, 1280, 64);
                }
                else
                {
                    MainWindowButton[i] = new DdButton(8, 23, 82 + 52 * i + 16, 512, 64,322,62);
                    MainWindowButton[i].SetTexUV(DdButton.ButtonStatus.NORMAL, 0, 1728);
                    MainWindowButton[i].SetTexUV(DdButton.ButtonStatus.CURSOL, 0, 1792);
                    MainWindowButton[i].SetTexUV(DdButton.ButtonStatus.PUSHING, 0, 1792);
                    MainWindowButton[i].SetTexUV(DdButton.ButtonStatus.TOUCH, 0, 1792);
                    MainWindowButton[i].SetTexUV(DdButton.ButtonStatus.CURSOL_PARTS, 0, 1792);
                }
            }

            

            // The sheet holds one 256x32 label per text button, stacked 32 px apart. Main_1
            // selects one with ChangeUseVertexNum before each draw.
            ButtonMojiTex = new Tex2D(8, 5, 0, 0, 256, 32);
            for (int i = 0; i < 5; i++)
            {
                ButtonMojiTex.SetTexUV(i, 1280, 192 + 32 * i, 256, 32);
            }


            // One button per item; DrawItem lays them out in rows of four.
            ItemListButton = new DsMultiButton[CL17C.NUM_ITEM];
            for (int i = 0; i < CL17C.NUM_ITEM; i++)
            {
                ItemListButton[i] = new DsMultiButton(7, DS_MULTITEX_TYPE.X_SIDE, 128, 64, 64, 64,
                    184,52,null,0,384,192,384);
            }

        }

        /// <summary>
        /// Page shown in the right window. For values 0 to 2 it is also the index of the
        /// highlighted menu button.
        /// </summary>
        public MODE CurMode;
        /// <summary>
        /// Pending confirmation kind. TITLE is set when the title dialog opens, and it goes back to
        /// NO once the dialog closes without a 0 result.
        /// </summary>
        public MODE ClickMode = MODE.NO;
        DsMultiTex BackTex;
        DsTileTex UpperLeftWindow;
        DsTileTex MainRightWindow;

        DsTileTex Makousyou_UpperWindow;
        DsTileTex Makousyou_LowerWindow;
        DdButton Makousyou_MoveToSelectButton;
        DdButton Makousyou_MovetoSLGButton;

        DdButton[] MainWindowButton;
        Tex2D ButtonMojiTex;

        SaveLoadMode SaveLoadCtrl;
        MakousyouMode MakousyouCtrl;
        DsMultiTex MakousyouInfoBackTex;
        DsMultiButton[] ItemListButton;


        DdOrgTextDraw TextDraw;

        public FADEINOUT_MODE FadeInOutMode;

        /// <summary>
        /// Selected by GoOut, so the task does no work between GoOut and the next Enter.
        /// </summary>
        public void Wait_0()
        {


        }

        public void Main_1()
        {
            // Input is blocked during a mode change or while the alert window is open. Drawing
            // still happens, so the menu stays visible under the dialog.
            bool caninput = !CL17G.ModeCtr_Ref.IsModeChange();
            if (CL17G.AlertWindowCtrlTask_Ref.IsEnableWindow()) caninput = false;



            BackTex.Draw();

            UpperLeftWindow.Draw(23,66);
            MainRightWindow.Draw(457,61);



            //メインメニュー関係
            int ybutton_hosei = 0;
            int push_button = -1;
            // Each button is drawn every frame. While the alert window is open they are only
            // drawn, and the page button keeps CURSOL_PARTS so its highlight survives the dialog.
            for(int i=0;i<MainWindowButton.Length;i++)
            {
                if (i > 4) ybutton_hosei = 35;

                if (!CL17G.AlertWindowCtrlTask_Ref.IsEnableWindow())
                {
                    // push_button keeps the touched index for the action switch after the loop.
                    if (MainWindowButton[i].GetButtonStatusAndDraw() == DdButton.ButtonStatus.TOUCH && caninput)
                    {
                        push_button = i;
                        // Only buttons 0 to 2 are pages. Touching one plays the select sound,
                        // clears the old page's highlight and casts the index to MODE. Buttons 3
                        // to 5 are actions and leave CurMode unchanged.
                        if (i != 3 && i != 4 && i != 5)
                        {
                            CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.SYSTEM_SELECT);
                            MainWindowButton[(int)CurMode].SetButtonStatus(DdButton.ButtonStatus.NORMAL);
                            CurMode = (MODE)i;
                            MainWindowButton[i].SetButtonStatus(DdButton.ButtonStatus.CURSOL_PARTS);
                        }

                    }
                }
                else
                {
                    if (MainWindowButton[i].GetButtonStatus() == DdButton.ButtonStatus.CURSOL_PARTS)
                    {
                        MainWindowButton[i].OnlyDraw((int)DdButton.ButtonStatus.CURSOL_PARTS);
                    }
                    else
                    {
                        MainWindowButton[i].OnlyDraw((int)DdButton.ButtonStatus.NORMAL);
                    }
                }
                // Only the five text buttons get a label, placed 5 px right of and 8 px below
                // their button; index 2 is drawn at (45, 194).
                if (i <= 4)
                {
                    ButtonMojiTex.ChangeUseVertexNum(i);
                    ButtonMojiTex.Draw(45, 90 + 52 * i + ybutton_hosei);
                }
            }

            // Button 3 only opens a confirmation and records ClickMode, and the move waits for the
            // dialog's answer. Button 4 switches to SLG at once, and button 5 opens a web page
            // through DdWebBrowser.
            switch (push_button)
            {
                case 3://タイトル画面へ
                    CL17G.AlertWindowCtrlTask_Ref.SetWindow("タイトル画面に戻ります。\nよろしいですか？",false,true);
                    ClickMode = MODE.TITLE;
                    break;
                case 4://SLG画面へ
                    CL17G.ModeCtr_Ref.MoveToNextMode(CUR_MODE.SLG, CUR_MODE.OPTION, true);
                    break;
                case 5://攻略サイト
                    DdWebBrowser.Start("http://strategy-guide.example/index.html");
                    break;
            }
            // Without a touch screen, releasing SYSTEM_B cancels back to SLG, the same move as
            // button 4.
            if (!GV.IsTouchScreen)
            {
                if (GV.P_Input.GetButtonData(BUTTONDATA.SYSTEM_B) == BUTTONSTATUS.PULLOFF && caninput)
                {
                    CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.SYSTEM_CANCEL);
                    CL17G.ModeCtr_Ref.MoveToNextMode(CUR_MODE.SLG, CUR_MODE.OPTION, true);
                }
            }

            // While the title dialog is pending, the save and load pages run in title mode. They
            // then ignore slot clicks and do not consume the alert Result, so the answer is left
            // for the ClickMode switch below.
            bool is_allow_system_menu=false;
            if (ClickMode == MODE.TITLE)
            {
                is_allow_system_menu = true;
            }

            // INFO_CHECK draws the player's faction info. SAVE and LOAD hand the frame to
            // SaveLoadCtrl, with x offset 0 and OPTION as the mode being left.
            switch (CurMode)
            {
                case MODE.INFO_CHECK:
                    CL17G.Interface_Ref.DrawInfo(GAMEGLOBAL.PlayerSeiryoku,212,64);
                    break;
                case MODE.LOAD:
                    SaveLoadCtrl.LoadMode(caninput, 0, CUR_MODE.OPTION, is_allow_system_menu);
                    break;
                case MODE.SAVE:
                    SaveLoadCtrl.SaveMode(caninput, is_allow_system_menu);
                    break;
            }


            // Runs after the pages, so a Result set this frame is seen here as well. TITLE resets
            // Result to -1 before moving, so the same answer is not acted on again next frame.
            switch (ClickMode)
            {
                case MODE.TITLE:
                    if (CL17G.AlertWindowCtrlTask_Ref.Result == 0)
                    {
                        CL17G.AlertWindowCtrlTask_Ref.Result = -1;
                        CL17G.ModeCtr_Ref.MoveToNextMode(CUR_MODE.TITLE, CUR_MODE.OPTION, true);
                    }
                    else if (!CL17G.AlertWindowCtrlTask_Ref.IsEnableWindow()) ClickMode = MODE.NO;   //答えて窓が閉じたら、セーブ・ロードの確認に戻す
                    break;
                // END moves to the END mode once Result is 0, without resetting Result.
                case MODE.END:
                    if (CL17G.AlertWindowCtrlTask_Ref.Result == 0)
                    {
                        CL17G.ModeCtr_Ref.MoveToNextMode(CUR_MODE.END, CUR_MODE.OPTION, true);
                    }
                    break;

            }

        }

        /// <summary>
        /// Title-screen load page. Only the slot list is shown, shifted left, and every cancel
        /// returns to TITLE rather than SLG.
        /// </summary>
        public void Load_2()
        {
            bool caninput = !CL17G.ModeCtr_Ref.IsModeChange();
            if (CL17G.AlertWindowCtrlTask_Ref.IsEnableWindow()) caninput = false;

            // The confirmation check runs before the slot list is drawn and processed this frame.
            if(CL17G.AlertWindowCtrlTask_Ref.Result==0)
            {
                        CL17G.ModeCtr_Ref.MoveToNextMode(CUR_MODE.SLG, CUR_MODE.LOAD, true);
            }

            BackTex.Draw();
            
            // Shifts the window and slots 215 px left: the window moves from x 457 to 242, and the
            // first slot column from 490 to 275.
            int x_hosei = -215;
            

            MainRightWindow.Draw(457+x_hosei, 61);


            // Passes LOAD as the mode being left and false for title mode, so slot clicks and
            // dialog answers are handled here.
            SaveLoadCtrl.LoadMode(caninput, x_hosei, CUR_MODE.LOAD, false);

            if (!GV.IsTouchScreen)
            {
                if (GV.P_Input.GetButtonData(BUTTONDATA.SYSTEM_B) == BUTTONSTATUS.PULLOFF && caninput)
                {
                    CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.SYSTEM_CANCEL);
                    CL17G.ModeCtr_Ref.MoveToNextMode(CUR_MODE.TITLE, CUR_MODE.LOAD, true);
                }
            }
            else
            {
                // On a touch screen, a release outside the shifted window (x 242 to 1037, y 62 to
                // 652) counts as cancel. A tap at (100, 300) returns to the title, and one at
                // (600, 300) does not.
                if (GV.P_Input.GetButtonData(BUTTONDATA.SYSTEM_A) == BUTTONSTATUS.PULLOFF && caninput)
                {
                    Point myp = GV.P_Input.GetCurPoint();
                    if (myp.X < 242 || 1037 < myp.X || myp.Y < 62 || 652 < myp.Y)
                    {
                        CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.SYSTEM_CANCEL);
                        CL17G.ModeCtr_Ref.MoveToNextMode(CUR_MODE.TITLE, CUR_MODE.LOAD, true);
                    }
                }
            }



        }

        /// <summary>
        /// Lays out NUMMAKOUSYOU panels three per row, 260 px apart horizontally and 130 px
        /// vertically, so index 4 lands at (base_x + 260, base_y + 130). Each panel draws its
        /// background, three text lines at x + 120 and a small image from CL17G.MakousyouCtrl.
        /// </summary>
        public void DrawMakousyouStatus(int base_x,int base_y)
        {

            for (int i = 0; i < CL17C.NUMMAKOUSYOU; i++)
            {
                int mx = base_x + (i % 3) * 260;
                int my = base_y + (i / 3) * 130;
                MakousyouInfoBackTex.Draw(mx, my);
                TextDraw.Draw("レベル:5", mx + 120, my + 19);
                TextDraw.Draw("経験値:45", mx + 120, my + 43);
                TextDraw.Draw("兵力　:45", mx + 120, my + 67);
                CL17G.MakousyouCtrl.DrawSmall(i, mx + 4, my + 3, 0);
                
            }
        }


        /// <summary>
        /// Places NUM_ITEM buttons four per row, 190 px by 73 px apart. Index 5 goes to (base_x +
        /// 190, base_y + 73), with its caption centred at x + 92.
        /// </summary>
        public void DrawItem(int base_x, int base_y)
        {


            for(int i = 0;i<CL17C.NUM_ITEM;i++)
            {
                int mx = base_x + (i % 4) * 190;
                int my = base_y + (i / 4) * 73;
                ItemListButton[i].GetButtonStatusAndDraw(mx,my);
                TextDraw.DrawCenter("魂の鏡", mx+92, my + 26);
            }
        }



        /// <summary>
        /// Call before the task runs. It picks the handler, reloads save control data so the slot
        /// list is current, and resets the button highlights.
        /// </summary>
        public void Enter(bool isfrom_title)
        {
            if (isfrom_title)
            {

                CurMode = MODE.LOAD_FROM_TITLE;
                FuncNumber = 2;
            }
            else
            {
                CurMode = MODE.INFO_CHECK;
                FuncNumber = 1;
            }
            CL17G.SaveLoadCtrl.LoadControlData();
            FadeInOutMode = FADEINOUT_MODE.FADEIN;

            // Highlights the button whose index equals CurMode. From the title, CurMode is 6, so
            // every button ends up NORMAL.
            for (int i = 0; i < MainWindowButton.Length; i++)
            {
                if (i == (int)CurMode)
                {
                    MainWindowButton[i].SetButtonStatus(DdButton.ButtonStatus.CURSOL_PARTS);
                }
                else
                {
                    MainWindowButton[i].SetButtonStatus(DdButton.ButtonStatus.NORMAL);
                }
            }

        }

        /// <summary>
        /// Selects Wait_0 and clears the fade state; Enter must be called again to resume.
        /// </summary>
        public void GoOut()
        {
            FuncNumber = 0;
            FadeInOutMode = FADEINOUT_MODE.NO;
        }

        /// <summary>
        /// Releases the graphics objects created in the constructor, then the two helper
        /// controllers, and finally the base task.
        /// </summary>
        public override void End()
        {
            DsFunc.End(BackTex);
            DsFunc.End(UpperLeftWindow);
            DsFunc.End(MainRightWindow);
            DdUtility.End(MainWindowButton);
            DsFunc.End(Makousyou_UpperWindow);
            DsFunc.End(Makousyou_LowerWindow);
            DdUtility.End(Makousyou_MoveToSelectButton);
            DdUtility.End(Makousyou_MovetoSLGButton);
            DdUtility.End(ButtonMojiTex);


            DsFunc.End(MakousyouInfoBackTex);
            DsFunc.End(ItemListButton);


            DdUtility.End(TextDraw);
            SaveLoadCtrl.End();
            MakousyouCtrl.End();
            base.End();
        }


    }

    /// <summary>
    /// Draws the save slot grid and runs the confirm dialog for saving or loading. The menu's save
    /// and load pages and the title load page all use it.
    /// </summary>
    public class SaveLoadMode : IDisposable
    {
        DdButton[] Buttons;
        /// <summary>
        /// -1 means none. SelectDataNum persists across frames until the dialog is answered.
        /// CursolDataNum is recomputed every frame from the hovered slot.
        /// </summary>
        int SelectDataNum=-1, CursolDataNum = -1;
        DsSuuji DataSuuji;
        DdOrgTextDraw DataText;
        DdOrgTextDraw SetumeiTextDraw;

        public SaveLoadMode()
        {
            // Sixteen slot buttons are created and the slot loops index them by save number, so
            // NUM_SAVEDATA must not exceed 16.
            Buttons = new DdButton[16];
            for(int i=0;i<16;i++)
            {
                Buttons[i] = new DdButton(8, 0, 0, 512, 128, 355, 77);
                Buttons[i].SetTexUV(DdButton.ButtonStatus.NORMAL, 1280, 512);
                Buttons[i].SetTexUV(DdButton.ButtonStatus.PUSHING, 1280, 640);
                Buttons[i].SetTexUV(DdButton.ButtonStatus.CURSOL, 1280, 640);
                Buttons[i].SetTexUV(DdButton.ButtonStatus.TOUCH, 1280, 640);
                // The NO state has its own frame. DrawSaveDataParts puts empty slots in this state
                // on the load page.
                Buttons[i].SetTexUV(DdButton.ButtonStatus.NO, 0, 1024);
            }

            DataText = new DdOrgTextDraw(CL17G.FontData,0,0,new Color(59,59,59),100);

            // Ten 32x32 glyphs in a row, indexed 0 to 9, which DataSuuji uses to draw slot
            // numbers.
            var tex = new Tex2D(8,10,0,0,32,32);
            for (int i = 0; i < 10; i++)
            {
                tex.SetTexUV(i, 1536 + 32 * i, 192,32,32);
            }

            DataSuuji = new DsSuuji(tex,12);

            SetumeiTextDraw = new DdOrgTextDraw(CL17G.FontData,0,0,new Color(255,255,255),100);
        }

        /// <summary>
        /// When istitle_mode is set, clicks are ignored and any dialog answer is left untouched for
        /// the caller to read.
        /// </summary>
        public void SaveMode(bool caninput,bool istitle_mode)
        {



            // Cleared before the loop; DrawSaveDataParts sets it again if a slot is hovered.
            CursolDataNum = -1;
            int click_data = -1;
            for (int i = 0; i < CL17C.NUM_SAVEDATA; i++)
            {
                if (DrawSaveDataParts(i, 490, 70,false) && caninput)
                {
                    if(!istitle_mode)
                    {
                        CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.SYSTEM_SELECT);
                    click_data = i;
                    SelectDataNum = i;
                    }

                }


            }

            // A click only opens the save confirmation. The save itself waits for a later frame's
            // Result.
            if (click_data != -1)
            {
                CL17G.AlertWindowCtrlTask_Ref.SetWindow("データをセーブします。よろしいですか",false,true);

            }

            // Result 0 saves into the selected slot and reloads control data so the grid shows the
            // new entry; Result 1 drops the selection. Both reset Result to -1 so the answer is
            // acted on once.
            if (CL17G.AlertWindowCtrlTask_Ref.Result == 0 && !istitle_mode)
            {
                CL17G.SaveLoadCtrl.Save(SelectDataNum);
                CL17G.SaveLoadCtrl.LoadControlData();
                SelectDataNum = -1;
                CL17G.AlertWindowCtrlTask_Ref.Result = -1;
            }
            else if (CL17G.AlertWindowCtrlTask_Ref.Result == 1 && !istitle_mode)
            {
                SelectDataNum = -1;
                CL17G.AlertWindowCtrlTask_Ref.Result = -1;
            }


            // The selected slot's details take precedence over the hovered slot's, so the info
            // line stays on the slot being confirmed.
            if (SelectDataNum != -1)
            {
                DrawDataInfoText(SelectDataNum);
            }
            else if (CursolDataNum != -1)
            {
                DrawDataInfoText(CursolDataNum);
            }



        }


        /// <summary>
        /// Same flow as SaveMode, except that empty slots are disabled. x_hosei shifts the grid,
        /// and curmode names the mode being left when a load is confirmed.
        /// </summary>
        public void LoadMode(bool caninput, int x_hosei,CUR_MODE curmode,bool istitle_mode)
        {

            CursolDataNum = -1;
            int click_data = -1;
            for (int i = 0; i < CL17C.NUM_SAVEDATA; i++)
            {
                if (DrawSaveDataParts(i, 490 + x_hosei, 70, true) && caninput)
                {
                    if(!istitle_mode)
                    {
                        CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.SYSTEM_SELECT);
                        click_data = i;
                        SelectDataNum = i;
                    }

                }


            }

            if (click_data != -1)
            {
                CL17G.AlertWindowCtrlTask_Ref.SetWindow("データをロードします。よろしいですか",false,true);

            }

            // On confirm, loads the slot, clears the answer, switches to SLG and re-enters the
            // interface so it reflects the loaded data.
            if (CL17G.AlertWindowCtrlTask_Ref.Result == 0 && !istitle_mode)
            {


                CL17G.SaveLoadCtrl.Load(SelectDataNum);
                SelectDataNum = -1;
                CL17G.AlertWindowCtrlTask_Ref.Result = -1;
                CL17G.ModeCtr_Ref.MoveToNextMode(CUR_MODE.SLG,curmode, true);
                CL17G.Interface_Ref.Enter();

            }
            else if (CL17G.AlertWindowCtrlTask_Ref.Result == 1 && !istitle_mode)
            {
                SelectDataNum = -1;
                CL17G.AlertWindowCtrlTask_Ref.Result = -1;
            }


            if (SelectDataNum != -1)
            {
                DrawDataInfoText(SelectDataNum);
            }
            else if (CursolDataNum != -1)
            {
                DrawDataInfoText(CursolDataNum);
            }



        }

        /// <summary>
        /// Draws one slot and returns true when it was touched this frame. It also records a
        /// hovered slot in CursolDataNum.
        /// </summary>
        public bool DrawSaveDataParts(int datanum,int x_hosei,int y_hosei,bool isload)
        {
            var dr = CL17G.SaveLoadCtrl.SaveDataList[datanum];
            // Empty (IsInit) slots are disabled only on the load page. A slot still in NO that is
            // now filled, or shown on the save page, is restored to NORMAL.
            if (dr.IsInit&&isload)
            {
                Buttons[datanum].SetButtonStatus(DdButton.ButtonStatus.NO);
            }
            else if (Buttons[datanum].GetButtonStatus() == DdButton.ButtonStatus.NO)
            {
                Buttons[datanum].SetButtonStatus(DdButton.ButtonStatus.NORMAL);
            }
            bool push = false;
            // Two columns 375 px apart and rows 83 px apart: slot 3 with offsets 490 and 70 lands
            // at (865, 153).
            x_hosei = (datanum % 2) *375 +x_hosei;
            y_hosei= (datanum / 2) * 83 + y_hosei;
            var buttonstatus = Buttons[datanum].GetButtonStatusAndDraw(x_hosei,y_hosei);
            if (buttonstatus == DdButton.ButtonStatus.TOUCH)
            {
                push = true;
            }

            // Any state other than NORMAL or NO, such as CURSOL or TOUCH, marks the slot as
            // hovered.
            switch (buttonstatus)
            {
                case DdButton.ButtonStatus.NORMAL:

                    break;
                case DdButton.ButtonStatus.NO:
                    break;
                default:
                    CursolDataNum = datanum;
                    break;
            }

            // Slot numbers are shown 1-based.
            DataSuuji.Draw(x_hosei + 54, y_hosei + 2, datanum + 1);
            // Empty slots show the three labels with no values.
            if (dr.IsInit)
            {
                DataText.Draw("セーブ日：New Data",x_hosei+15,y_hosei+26);
                DataText.Draw("選択勢力：",          x_hosei + 15, y_hosei + 26+25);
                DataText.Draw("フェイズ：", x_hosei + 15 + 212, y_hosei + 26);

            }
            else
            {
                // Month and day are zero-padded to two digits, so month 3 and day 7 become
                // "03/07".
                string datestr = "セーブ日：" + dr.Year.ToString() + "/";
                if (dr.Month < 10) datestr += "0";
                datestr += dr.Month.ToString() + "/";
                if (dr.Date < 10) datestr += "0";
                datestr += dr.Date.ToString() + " ";
                DataText.Draw(datestr, x_hosei + 15, y_hosei + 26);
                DataText.Draw("選択勢力："
                    +CL17D.GetString(FORMAT.SEIRYOKU,0,DSEIRYOKU.NAME,dr.SeiryokuNum), x_hosei+15, y_hosei + 51);
                DataText.Draw("フェイズ：" + dr.Phase, x_hosei + 15 + 212, y_hosei + 26);
            }



            return push;
        }


        /// <summary>
        /// Builds a one-line detail text for a slot at a fixed screen position; empty slots draw
        /// nothing. Unlike the slot label, month and day are not padded here, and the hour and
        /// minute are added.
        /// </summary>
        public void DrawDataInfoText(int listnum)
        {
            var dr = CL17G.SaveLoadCtrl.SaveDataList[listnum];

            if (dr.IsInit)
            {
                return;
            }

            string datestr = "セーブ日時：" + dr.Year.ToString() + "/" + dr.Month.ToString() + "/" + dr.Date.ToString() + " " + dr.Hour.ToString() + "時" +dr.Minute.ToString() + "分";
            string levelstr = "";

            // Levels 0 to 4 map to names; any other value leaves the name empty.
            switch (dr.GameLevel)
            {
                case 0:
                    levelstr = "かんたん";
                    break;
                case 1:
                    levelstr = "おてがる";
                    break;
                case 2:
                    levelstr = "ふつう";
                    break;
                case 3:
                    levelstr = "なかなか";
                    break;
                case 4:
                    levelstr = "むずかしい";
                    break;
            }

            string conditionstr = "";

            // Values outside the five handled cases leave the condition text empty.
            switch(dr.ClearCondition)
            {
                case CLEAR_CONDITION.TURN25:
                    conditionstr = "25ターン経過時に最大勢力";
                    break;
                case CLEAR_CONDITION.TURN50:
                    conditionstr = "50ターン経過時に最大勢力";
                    break;
                case CLEAR_CONDITION.TOP:
                    conditionstr = "最大勢力かつ2位勢力と10拠点差";
                    break;
                case CLEAR_CONDITION.HALF:
                    conditionstr = "半数拠点の占拠";
                    break;
                case CLEAR_CONDITION.ALL:
                    conditionstr = "全拠点の占拠";
                    break;

            }
            datestr += "、ゲーム難易度：" + levelstr;
            datestr += "、クリア条件：" + conditionstr;
            datestr += "、勢力：" + CL17D.GetString(FORMAT.SEIRYOKU, 0, DSEIRYOKU.NAME, dr.SeiryokuNum);
            datestr += "、ターン：" + dr.Phase;
            SetumeiTextDraw.Draw(datestr, 17, 697);
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Releases the slot buttons, the digit drawer and both text drawers.
        /// </summary>
        public void End()
        {
            DdUtility.End(Buttons);
            DsFunc.End(DataSuuji);
            DdUtility.End(DataText);
            DdUtility.End(SetumeiTextDraw);
            Dispose();
        }
    }

    /// <summary>
    /// Draws a grid of NUMMAKOUSYOU panels and two speech bubbles. The panel textures are held here
    /// and shared by every panel.
    /// </summary>
    public class MakousyouMode : IDisposable
    {
        /// <summary>
        /// One panel. It owns only its four buttons and draws everything else through MMode_Ref.
        /// </summary>
        class MakousyouItem : IDisposable
        {
            int Datanum;
            int X, Y;
            MakousyouMode MMode_Ref;
            DdButton[] SelButtons;


            public MakousyouItem(MakousyouMode mmode_ref, int datanum)
            {
                this.MMode_Ref = mmode_ref;
                this.Datanum = datanum;
                // Three panels per row, 406 px by 115 px apart: panel 4 sits at (440, 171).
                X = 34 + 406 * (Datanum % 3);
                Y = 56 + 115 * (Datanum / 3);

                // Four buttons in a 2x2 grid. Draw places them at (118, 4), (250, 4), (118, 38)
                // and (250, 38) from the panel corner.
                SelButtons = new DdButton[4];

                for (int i = 0; i < 4; i++)
                {
                    SelButtons[i] = new DdButton(8, 0, 0, 128, 32, 120, 30);

                    SelButtons[i].SetTexUV(DdButton.ButtonStatus.NORMAL, 1280, 768);
                    SelButtons[i].SetTexUV(DdButton.ButtonStatus.CURSOL, 1408, 768);
                    SelButtons[i].SetTexUV(DdButton.ButtonStatus.PUSHING, 1408, 768);
                    SelButtons[i].SetTexUV(DdButton.ButtonStatus.TOUCH, 1408, 768);

                }

            }

            /// <summary>
            /// alpha goes to the background, buttons, gauge and caption. The four action labels sit
            /// 3 px left of and 6 px below their buttons.
            /// </summary>
            public void Draw(int alpha)
            {
                MMode_Ref.BackTex.Draw(X, Y, alpha);
                SelButtons[0].GetButtonStatusAndDraw(X + 118, Y + 4, alpha);
                SelButtons[1].GetButtonStatusAndDraw(X + 250, Y + 4, alpha);
                SelButtons[2].GetButtonStatusAndDraw(X + 118, Y + 38, alpha);
                SelButtons[3].GetButtonStatusAndDraw(X + 250, Y + 38, alpha);
                MMode_Ref.GageBackTex.Draw(X + 118, Y + 81, alpha);
                MMode_Ref.ShintyokuMojiTex.Draw(X + 115, Y + 72, alpha);

                MMode_Ref.ActionMojiTex.ChangeUseVertexNum(0);
                MMode_Ref.ActionMojiTex.Draw(X + 115, Y + 10);
                MMode_Ref.ActionMojiTex.ChangeUseVertexNum(1);
                MMode_Ref.ActionMojiTex.Draw(X + 247, Y + 10);
                MMode_Ref.ActionMojiTex.ChangeUseVertexNum(2);
                MMode_Ref.ActionMojiTex.Draw(X + 115, Y + 44);
                MMode_Ref.ActionMojiTex.ChangeUseVertexNum(3);
                MMode_Ref.ActionMojiTex.Draw(X + 247, Y + 44);
            }

            public void Dispose()
            {

            }


            /// <summary>
            /// Releases only the buttons, because the textures drawn here belong to MakousyouMode.
            /// </summary>
            public void End()
            {
                DdUtility.End(SelButtons);
                Dispose();
            }

        }
        Tex2D BackTex;
        Tex2D ShintyokuMojiTex;
        Tex2D GageBackTex;

        /// <summary>
        /// The panels are created before the shared textures. Each keeps only the owner reference,
        /// so the textures just need to exist before the first Draw.
        /// </summary>
        List<MakousyouItem> MDataParts;

        Tex2D ActionMojiTex;
        DsMultiTex FukidasiTex;

        DdOrgTextDraw FukidashiMojiDraw;

        public MakousyouMode()
        {
            MDataParts = new List<MakousyouItem>();

            for (int i = 0;i<CL17C.NUMMAKOUSYOU;i++)
            {
                MDataParts.Add(new MakousyouItem(this, i));
            }

            ShintyokuMojiTex = new Tex2D(8, 1,32,16,64,32);
            ShintyokuMojiTex.SetTexUV(0, 1536, 448, 64, 32);

            GageBackTex = new Tex2D(8, 1,0,0,256,32);
            GageBackTex.SetTexUV(0, 1280, 800, 256, 32);

            BackTex = new Tex2D(8, 1,0,0,512,128);
            BackTex.SetTexUV(0, 768, 768, 512, 128);

            // Four labels in a 2x2 block of the sheet: i / 2 picks the column and i % 2 the row.
            // Label 1 comes from (1280, 864) and label 2 from (1408, 832).
            ActionMojiTex = new Tex2D(8, 4,0,0,128,32);
            for(int i = 0;i<4;i++)
            {
                ActionMojiTex.SetTexUV(i, 1280 + 128 * (i / 2), 832 + (i % 2) * 32, 128, 32);
            }


            // Two bubble frames, drawn at x 162 and 566 with their text 38 and 23 px further
            // right.
            FukidasiTex = new DsMultiTex(8,2,DS_MULTITEX_TYPE.X_SIDE,256,128,128,128);
            for(int i = 0;i<2;i++)
            {
                FukidasiTex.SetTexUV(i, 1600, 768 + 128 * i);
            }

            FukidashiMojiDraw = new DdOrgTextDraw(CL17G.FontData,0,0,new Color(60,60,60),18);
        }

        //---軍師関係制御
        public void MakousyouModeSyoriAndDraw()
        {
            //---マコウショウ制御

            for (int i = 0; i < MDataParts.Count; i++)
            {
                // Every panel is drawn at full opacity.
                MDataParts[i].Draw(255);
            }

            FukidasiTex.ChangeUseVertexNum(0);
            FukidasiTex.Draw(162, 563);
            FukidasiTex.ChangeUseVertexNum(1);
            FukidasiTex.Draw(566, 563);

            FukidashiMojiDraw.Draw("あれ、昨日のご飯が思い出せないぞ。\nそもそも食べた記憶すらないんだけれど。",200,577);
            FukidashiMojiDraw.Draw("何言ってるのよリューク…って、私も思い出せないわ。本当に食べてないかもしれないわ。",589,577);
        }

        public void Dispose()
        {




        }


        /// <summary>
        /// Releases the shared textures first, then each panel's buttons.
        /// </summary>
        public void End()
        {
            DdUtility.End(BackTex);
            DdUtility.End(ShintyokuMojiTex);
            DdUtility.End(GageBackTex);
            DdUtility.End(ActionMojiTex);
            DsFunc.End(FukidasiTex);
            DdUtility.End(FukidashiMojiDraw);

            for (int i = 0;i< MDataParts.Count;i++)
            {
                MDataParts[i].End();
            }
            Dispose();
        }


    }




}
