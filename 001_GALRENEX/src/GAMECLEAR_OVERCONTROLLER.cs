/*
 * Decides from map ownership counts whether the game is cleared, lost or timed out, reports how
 * many more tiles the player still needs, and then plays the closing message sequence.
 * CheckGameClearOrGameOver and GetNeedAditionalPointForClear both tally GAMEGLOBAL.MapPo entries
 * per CurSeiryoku value and find the leader and the runner-up. The check also records the result
 * in IsClear and moves CurStatus out of WAIT. DrawLastMessageWindow is then called every frame to
 * step CurStatus through a delay, a fade-in, a wait for OK and a fade-out that switches mode. Init
 * resets the timers and alphas for a new round.
 */
using System;
using JaldaFen;

namespace GALRENEX
{
    public class GameClearOverController : IDisposable
    {
        /// <summary>
        /// Result picked by CheckGameClearOrGameOver: 1 clear, 0 timed out, -1 lost.
        /// DrawLastMessageWindow sets -2 while in WAIT, and -2 selects no window region.
        /// </summary>
        private int IsClear = -1;

        /// <summary>
        /// One texture with three UV regions; the IsClear switch in DrawLastMessageWindow picks
        /// region 0, 1 or 2.
        /// </summary>
        private Tex2D LastWindowTex;
        private STATUS CurStatus;
        private int WindowAlpha;
        private int BackFadeInOutAlpha;
        /// <summary>
        /// Second white overlay level, raised only during FADEOUT; reaching 255 triggers the mode
        /// change.
        /// </summary>
        private int BackFadeInOutAlpha_AfterFadeOut;
        /// <summary>
        /// Seconds spent in WAIT_BEFORE_FADEIN; only Init resets it.
        /// </summary>
        private float WaitTimerBeforeFadein;

        /// <summary>
        /// Accumulated while in WAIT and zeroed on the move to ENDING.
        /// </summary>
        private float temptimer;

        public GameClearOverController()
        {
            LastWindowTex = new Tex2D(13, 3, 0, 0, 512, 128);
            // Regions 0 and 1 are neighbouring 512x128 areas in one row (x = 0 and x = 512);
            // region 2 is set on its own below.
            for (int i = 0; i < 2; i++ )
            {
                LastWindowTex.SetTexUV(i, 512 * i, 832, 512, 128);
            }
            LastWindowTex.SetTexUV(2, 768, 1280, 512, 128);
        }

        /// <summary>
        /// Resets the status, both alphas and the pre-fade timer for a new round; IsClear,
        /// BackFadeInOutAlpha_AfterFadeOut aside, and temptimer are left as they are.
        /// </summary>
        public void Init()
        {
            CurStatus = STATUS.WAIT;
            WindowAlpha = 0;
            BackFadeInOutAlpha = 0;
            WaitTimerBeforeFadein = 0;
            BackFadeInOutAlpha_AfterFadeOut = 0;
        }

        /// <summary>
        /// Returns how many more tiles the player must hold to meet GAMEGLOBAL.ClearCondition,
        /// using the same tally and leader search as CheckGameClearOrGameOver; 0 means the count is
        /// already met. Every CurSeiryoku value, PlayerSeiryoku and CL17C.DOKURITU_SEIRYOKU must be
        /// an index below SDataList.Count.
        /// </summary>
        public int GetNeedAditionalPointForClear()
        {
            var areasizelist = new int[GAMEGLOBAL.SDataList.Count];

            for (int i = 0; i < GAMEGLOBAL.SDataList.Count;i++ )
            {
                areasizelist[i] = 0;
            }

            for (int i = 0; i < GAMEGLOBAL.MapPo.Count; i++)
            {
                areasizelist[GAMEGLOBAL.MapPo[i].CurSeiryoku]++;
            }

            // Zeroing this slot keeps CL17C.DOKURITU_SEIRYOKU tiles out of the leader and
            // runner-up search.
            areasizelist[CL17C.DOKURITU_SEIRYOKU] = 0;

            var playeractsize = areasizelist[GAMEGLOBAL.PlayerSeiryoku];
            var maxowner = -1;
            var maxact = 0;
            var secondact = 0;

            int needadd = 0;

            // Strict comparisons keep the lowest index as maxowner on a tie, and the tied value
            // then goes to secondact: counts [0,5,5,2] give maxowner 1, maxact 5, secondact 5.
            // With no counted tiles, maxowner stays -1.
            for (int i = 0; i < areasizelist.Length; i++)
            {
                if (maxact < areasizelist[i])
                {
                    secondact = maxact;
                    maxact = areasizelist[i];
                    maxowner = i;
                }
                else if (secondact < areasizelist[i])
                {
                    secondact = areasizelist[i];
                }
            }

            switch (GAMEGLOBAL.ClearCondition)
            {
                // Example: maxowner 1 holds 8 and player index 3 holds 5, so 8 - 5 + 1 = 4. A
                // player index below maxowner would need only 3, because equal counts go to the
                // lower index.
                case CLEAR_CONDITION.TURN25:

                    if (maxowner == GAMEGLOBAL.PlayerSeiryoku)
                    {
                        needadd = 0;
                    }
                    else
                    {
                        needadd = maxact - playeractsize + (GAMEGLOBAL.PlayerSeiryoku > maxowner ? 1 : 0);   //同数なら番号の小さい勢力が最多になる
                    }

                    break;
                // Same need as TURN25; only the turn limit in CheckGameClearOrGameOver differs.
                case CLEAR_CONDITION.TURN50:

                    if (maxowner == GAMEGLOBAL.PlayerSeiryoku)
                    {
                        needadd = 0;
                    }
                    else
                    {
                        needadd = maxact - playeractsize + (GAMEGLOBAL.PlayerSeiryoku > maxowner ? 1 : 0);   //同数なら番号の小さい勢力が最多になる
                    }

                    break;
                case CLEAR_CONDITION.TOP:

                    // Player leads, so the gap to second place must reach 10: max 15 and second 8
                    // need 8 + 10 - 15 = 3, floored at 0.
                    if (maxowner == GAMEGLOBAL.PlayerSeiryoku)
                    {
                        needadd = secondact + 10 - maxact;
                        if (needadd < 0)
                        {
                            needadd = 0;
                        }
                    }
                    else
                    {
                        // Player behind: a leader at 12 and a player at 4 give 10 + 12 - 4 = 18.
                        needadd = 10 + maxact - playeractsize;
                    }

                    break;
                case CLEAR_CONDITION.HALF:

                    // Integer division: with 21 tiles the target is 21 / 2 - 1 = 9, the same
                    // threshold CheckGameClearOrGameOver tests.
                    needadd = GAMEGLOBAL.MapPo.Count / 2 - 1 - playeractsize;

                    if (needadd <= 0)
                    {
                        needadd = 0;
                    }

                    break;
                case CLEAR_CONDITION.ALL:

                    // Target is all tiles but two: 30 tiles with 20 held need 30 - 2 - 20 = 8.
                    needadd = GAMEGLOBAL.MapPo.Count - 2 - playeractsize;

                    if (needadd <= 0)
                    {
                        needadd = 0;
                    }

                    break;

            }

            return needadd;

        }

        /// <summary>
        /// Evaluates the clear condition and returns 1 for clear, 2 for timeout, 0 for loss and -1
        /// when play goes on. The first three also set IsClear and start the end sequence by moving
        /// CurStatus to WAIT_BEFORE_FADEIN.
        /// </summary>
        public int CheckGameClearOrGameOver()
        {
            // Loss starts as assumed and is cancelled once the player holds any tile; clear also
            // starts true and each case settles it.
            bool isgameover = true;
            bool isTimeover = false;
            bool isgameclear = true;

            var areasizelist = new int[GAMEGLOBAL.SDataList.Count];

            for (int i = 0; i < GAMEGLOBAL.SDataList.Count; i++)
            {
                areasizelist[i] = 0;
            }

            for (int i = 0; i < GAMEGLOBAL.MapPo.Count; i++)
            {
                areasizelist[GAMEGLOBAL.MapPo[i].CurSeiryoku]++;
            }

            areasizelist[CL17C.DOKURITU_SEIRYOKU] = 0;

            var maxowner = -1;
            var maxact = 0;
            var secondact = 0;

            for (int i = 0; i < areasizelist.Length; i++)
            {
                if (maxact < areasizelist[i])
                {
                    secondact = maxact;
                    maxact = areasizelist[i];
                    maxowner = i;
                }
                else if (secondact < areasizelist[i])
                {
                    secondact = areasizelist[i];
                }
            }

            switch (GAMEGLOBAL.ClearCondition)
            {
                case CLEAR_CONDITION.TURN25:

                    if (areasizelist[GAMEGLOBAL.PlayerSeiryoku] != 0)
                    {
                        isgameover = false;
                    }

                    // Clear is judged only after turn 25. At that point the leader wins, and
                    // anything else is a timeout, forced to a loss however many tiles the player
                    // holds.
                    if (GAMEGLOBAL.CurTurn <= 25)
                    {
                        isgameclear = false;
                    }
                    else
                    {

                        if (maxowner == GAMEGLOBAL.PlayerSeiryoku)
                        {
                            isgameclear = true;
                        }
                        else
                        {
                            isgameover = true;
                            isgameclear = false;
                            isTimeover = true;
                        }
                    }

                    break;
                case CLEAR_CONDITION.TURN50:

                    if (areasizelist[GAMEGLOBAL.PlayerSeiryoku] != 0)
                    {
                        isgameover = false;
                    }

                    // Same rule as TURN25 with a 50-turn limit.
                    if (GAMEGLOBAL.CurTurn <= 50)
                    {
                        isgameclear = false;
                    }
                    else
                    {

                        if (maxowner == GAMEGLOBAL.PlayerSeiryoku)
                        {
                            isgameclear = true;
                        }
                        else
                        {
                            isgameover = true;
                            isgameclear = false;
                            isTimeover = true;
                        }
                    }


                    break;
                case CLEAR_CONDITION.TOP:

                    if (areasizelist[GAMEGLOBAL.PlayerSeiryoku] != 0)
                    {
                        isgameover = false;
                    }

                    // Clear needs the player to be the lowest-index leader with a margin of at
                    // least 10 over second place; there is no turn limit here.
                    if (maxowner == GAMEGLOBAL.PlayerSeiryoku && (maxact - secondact) >= 10)
                    {
                        isgameclear = true;
                    }
                    else
                    {
                        isgameclear = false;
                    }


                    break;
                case CLEAR_CONDITION.HALF:

                    if (areasizelist[GAMEGLOBAL.PlayerSeiryoku] != 0)
                    {
                        isgameover = false;
                    }

                    if (areasizelist[GAMEGLOBAL.PlayerSeiryoku] >= GAMEGLOBAL.MapPo.Count / 2 - 1)
                    {
                        isgameclear = true;
                    }
                    else
                    {
                        isgameclear = false;
                    }
                    break;

                case CLEAR_CONDITION.ALL:

                    // Any player tile cancels the loss. Any tile owned by someone other than the
                    // player or CL17C.DOKURITU_SEIRYOKU cancels the clear, so this case does not
                    // use the tally above.
                    for (int i = 0; i < GAMEGLOBAL.MapPo.Count; i++)
                    {
                        if (GAMEGLOBAL.MapPo[i].CurSeiryoku == GAMEGLOBAL.PlayerSeiryoku)
                        {
                            isgameover = false;
                        }

                        if (GAMEGLOBAL.MapPo[i].CurSeiryoku != GAMEGLOBAL.PlayerSeiryoku
                            && GAMEGLOBAL.MapPo[i].CurSeiryoku != CL17C.DOKURITU_SEIRYOKU)
                        {
                            isgameclear = false;
                        }
                    }

                    break;

                    
            }


            // Clear is tested first, so when both flags are true the result is 1.
            if (isgameclear)
            {
                IsClear = 1;
                CurStatus = STATUS.WAIT_BEFORE_FADEIN;
                return 1;
            }

            if (isgameover)
            {
                CurStatus = STATUS.WAIT_BEFORE_FADEIN;

                if (isTimeover)
                {
                    IsClear = 0;
                    return 2;
                }

                IsClear = -1;
                return 0;
            }

            // Neither outcome: CurStatus and IsClear stay unchanged.
            return -1;
        }

        /// <summary>
        /// True only while CurStatus is WAIT, that is before a check has returned a result or after
        /// Init.
        /// </summary>
        public bool IsCanSelect()
        {
            if (CurStatus == STATUS.WAIT)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Per-frame step: advances CurStatus using GV.P_Timer delta time, then draws the overlays
        /// and the window. WAIT and WAIT_BEFORE_FADEIN return early without drawing.
        /// </summary>
        public void DrawLastMessageWindow()
        {
            switch (CurStatus)
            {
                case STATUS.WAIT:

                    temptimer += GV.P_Timer.GetDeltaTime();
                    IsClear = -2;

                    return;

                case STATUS.WAIT_BEFORE_FADEIN:

                    WaitTimerBeforeFadein += GV.P_Timer.GetDeltaTime();
                    // After 1.5 s the fade begins, and the clear or failure sound plays once
                    // because the state moves on in the same step; timeout and loss share the
                    // failure sound.
                    if (WaitTimerBeforeFadein > 1.5f)
                    {
                        CurStatus = STATUS.FADIN;

                        if (IsClear == 1)
                        {
                            CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.SLG_GAMECLEAR);
                        }
                        else
                        {
                            CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.STRATEGY_FAULT);
                        }
                    }

                    return;

                case STATUS.FADIN:

                    // The int cast truncates each step. At 60 frames per second the delta is about
                    // 0.0167, which adds 5 per frame, so the window reaches 255 in about 51
                    // frames.
                    WindowAlpha += (int)(GV.P_Timer.GetDeltaTime() * 300);
                    if (WindowAlpha >= 255)
                    {
                        WindowAlpha = 255;
                        CurStatus = STATUS.DRAW;
                    }

                    // The back overlay follows the window on a 0..100 scale: a WindowAlpha of 128
                    // gives 128 * 100 / 255 = 50.
                    BackFadeInOutAlpha = (int)(WindowAlpha * 100.0f / 255.0f);

                    break;

                case STATUS.DRAW:

                    // Only a SHORT press of OK starts the fade-out.
                    if (GV.P_Input.GetButtonData(BUTTONDATA.BTN_OK) == BUTTONSTATUS.SHORT)
                    {
                        CurStatus = STATUS.FADEOUT;
                    }
                    break;

                case STATUS.FADEOUT:

                    WindowAlpha -= (int)(GV.P_Timer.GetDeltaTime() * 300);
                    if (WindowAlpha < 0)
                    {
                        WindowAlpha = 0;
                    }

                    // Continues upward from its fade-in value at 250 per second.
                    BackFadeInOutAlpha += (int)(GV.P_Timer.GetDeltaTime() * 250);
                    BackFadeInOutAlpha_AfterFadeOut += (int)(GV.P_Timer.GetDeltaTime() * 250);
                    // At 250 per second this overlay reaches 255 after about one second. The
                    // target mode depends on IsClear, so timeout and loss both go to TITLE.
                    if (BackFadeInOutAlpha_AfterFadeOut >= 255)
                    {
                        if (IsClear == 1)
                        {
                            CL17G.ModeCtr_Ref.MoveToNextMode(CUR_MODE.ENDING, CUR_MODE.SLG, false);
                            temptimer = 0;
                        }
                        else
                        {
                            CL17G.ModeCtr_Ref.MoveToNextMode(CUR_MODE.TITLE, CUR_MODE.SLG, false);
                        }
                    }
                    break;
            }


            // Both white overlays are drawn every frame from FADIN onward, each with its own
            // alpha.
            CL17G.FadeInOutCtr.DrawDirect(FadeInout.COLOR.WHITE, BackFadeInOutAlpha);

            CL17G.FadeInOutCtr.DrawCall(FadeInout.COLOR.WHITE, BackFadeInOutAlpha_AfterFadeOut);


            // IsClear values 1, -1 and 0 pick regions 0, 1 and 2; any other value makes no
            // ChangeUseVertexNum call.
            switch (IsClear)
            {
                case 1:
                    LastWindowTex.ChangeUseVertexNum(0);
                    break;
                    
                case -1:
                    LastWindowTex.ChangeUseVertexNum(1);
                    break;
                    
                case 0:
                    LastWindowTex.ChangeUseVertexNum(2);
                    break;
            }


            LastWindowTex.Draw(399, 280, WindowAlpha);


        }


        /// <summary>
        /// Ends the texture, then calls Dispose, which has an empty body.
        /// </summary>
        public void End()
        {
            if (LastWindowTex != null)
            {
                LastWindowTex.End();
            }
            Dispose();
        }

        public void Dispose()
        {
            
        }
        

        /// <summary>
        /// States run in declaration order. CheckGameClearOrGameOver moves out of WAIT,
        /// DrawLastMessageWindow handles the rest, and FADEOUT ends in a mode change with no later
        /// state.
        /// </summary>
        enum STATUS
        {
            WAIT = 0,
            WAIT_BEFORE_FADEIN,
            FADIN,
            DRAW,
            FADEOUT
        }


    }
}
