/*
 * Shows a two-button confirmation dialog as a Task that fades in, waits for a click and fades out.
 * SetWindow opens it: it stores the message, saves the cursor, moves the cursor to a fixed point
 * and sets FuncNumber to 1 so Draw_1 runs. Each Draw_1 call advances the fade, draws the window,
 * and handles a button press only in NORMAL mode by recording Result and starting the fade-out.
 * When alpha reaches 0 it sets FuncNumber back to 0, the idle Wait_0. Callers can poll
 * IsEnableWindow and Result.
 */
namespace GALRENEX
{
    using System;
    using JaldaFen;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;

    public class AlertWindow : Task
    {
        /// <summary>
        /// Cursor position saved by SetWindow so a button press can put the cursor back there.
        /// </summary>
        private Point PrevCurPoint = Point.Zero;
        private string Message = "";

        /// <summary>
        /// -1 until a button is pressed, then 0 or 1 for the pressed button's index.
        /// </summary>
        public int Result = -1;

        public AlertWindow()
        {
            FuncNumber = 0;
            // FuncNumber picks the entry: 0 is the idle Wait_0 and 1 is Draw_1.
            MainFunc = new taskMainFunc[2];
            MainFunc[0] = Wait_0;
            MainFunc[1] = Draw_1;
            BackTex = new Tex2D(8, 1, 0, 0, 512, 128);
            BackTex.SetTexUV(0, 1536, 224, 512, 128);
            WindowButton = new DdButton[2];
            for (int i = 0; i < 2; ++i) {
                WindowButton[i] = new DdButton(8, 0, 0, 256, 64, 150, 38, null);
                WindowButton[i].SetTexUV(DdButton.ButtonStatus.BS_NORMAL, 1536, 384);
                WindowButton[i].SetTexUV(DdButton.ButtonStatus.BS_SELECT, 1792, 384);
                WindowButton[i].SetTexUV(DdButton.ButtonStatus.BS_PRESS, 1792, 384);
                WindowButton[i].SetTexUV(DdButton.ButtonStatus.BS_DISABLE, 1792, 384);
            }

            TextDraw = new DdOrgTextDraw(CL17G.FontData, 0, 0, new Color(0x3b, 0x3b, 0x3b), 100);
            IsReturnCursol = new bool[2];
            for (int j = 0; j < 2; ++j) { IsReturnCursol[j] = false; }
        }

        public bool IsEnableWindow()
        {
            // A fading-out window still counts as enabled; only MODE.NO is false.
            if (CurMode == MODE.NO) { return false; } else { return true; }
        }

        public void Wait_0() { }

        public void Draw_1()
        {
            switch (CurMode) {
                case MODE.FADEIN:
                    // At 500 alpha per second, fading from 0 to 255 takes about 0.51 seconds.
                    Alpha = Alpha + GV.P_Timer.GetDeltaTime() * 500f;
                    if (255f <= Alpha) {
                        Alpha = 255f;
                        CurMode = MODE.NORMAL;
                    }
                    break;
                case MODE.FADEOUT:
                    Alpha = Alpha - GV.P_Timer.GetDeltaTime() * 500f;
                    if (Alpha <= 0f) {
                        Alpha = 0f;
                        CurMode = MODE.NO;
                        FuncNumber = 0;
                    }
                    break;
            }
            int base_x = 450;
            int base_y = 270;
            BackTex.Draw(base_x, base_y, Alpha);
            for (var i = 0; i < 2; i++) {
                // Buttons sit 164 pixels apart, so button 1 is at x = 450 + 15 + 164 = 629.
                // Presses during a fade are ignored, and a press switches to FADEOUT at once, so
                // only one result is recorded.
                if (WindowButton[i].GetButtonStatusAndDraw((int)(base_x + 15f + 164f * i), (int)(base_y + 69f), Alpha) == DdButton.ButtonStatus.BS_PRESS && CurMode == MODE.NORMAL) {
                    if (i == 0) {
                        CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.SYSTEM_SELECT_CHIME);
                    } else {
                        CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.SYSTEM_CANCEL);
                    }
                    Result = i;
                    CurMode = MODE.FADEOUT;
                    if (IsReturnCursol[i]) { GV.P_Input.SetCurPosition(PrevCurPoint, true); }
                }
            }
            TextDraw.Draw("はい", (int)(base_x + 75f), (int)(base_y + 78f), Alpha);
            TextDraw.Draw("いいえ", (int)(base_x + 230f), (int)(base_y + 78f), Alpha);
            // Message_Y_Hosei raises the message 12 pixels when it contains a line break.
            TextDraw.Draw(Message, (int)(base_x + 10f), (int)(base_y + 28f) + Message_Y_Hosei, Alpha);
        }

        private int Message_Y_Hosei;
        public void SetWindow(string message, bool isreturn_cursol_0, bool isreturn_cursol_1)
        {
            CurMode = MODE.FADEIN;
            FuncNumber = 1;
            Message = message;
            if (message.Contains("\n")) {
                Message_Y_Hosei = -12;
            }
            else {
                Message_Y_Hosei = 0;
            }
            IsReturnCursol[0] = isreturn_cursol_0;
            IsReturnCursol[1] = isreturn_cursol_1;
            // The cursor is saved before it is moved, or the saved point would be the dialog's own
            // position.
            PrevCurPoint = GV.P_Input.GetCurPoint();
            GV.P_Input.SetCurPosition(541, 357, true);
            // Clears the previous answer so a caller does not read it as a new one.
            Result = -1;
        }

        public override void End()
        {
            DdUtility.End(BackTex);
            DdUtility.End(WindowButton);
            DdUtility.End(TextDraw);
            base.End();
        }

        private MODE CurMode;
        private float Alpha;
        private Tex2D BackTex;
        private DdButton[] WindowButton;
        private DdOrgTextDraw TextDraw;
        private bool[] IsReturnCursol;

        public enum MODE
        {
            NO,
            FADEIN,
            NORMAL,
            FADEOUT
        }
    }
}
