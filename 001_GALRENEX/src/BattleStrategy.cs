/*
 * Runs the pre-battle strategy exchange between the player's unit and an opposing unit, then shows
 * the outcome and hands both units to the battle controller. Start works out which unit is the
 * player's, scrolls the map and fills eight BattleStrategyItem slots. MainFunc, called every
 * frame, then steps through STATUS: map move, flashing, the selection panel, the result panel, and
 * back to WAIT. When the player releases a slot, Draw asks CalcEnemyThink for the opposing choice
 * and CalcSenjyutuResult rolls both, storing the outcome in StrResult. After the result panel
 * fades out, StrResult.SetResult adds the point changes to GAMEGLOBAL.SDataList and the battle is
 * started.
 */
using System;
using System.Collections.Generic;
using JaldaFen;
using JaldaFen_SECOND;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;


namespace GALRENEX
{
    /// <summary>
    /// 戦闘前の選択画面
    /// </summary>
    public class BattleStrategy : System.IDisposable
    {
        /// <summary>
        /// States MainFunc moves through in declaration order after Start, from START_MAPMOVE to
        /// BATTLERESULT_FADEOUT and back to WAIT; WAIT is the only state in which MainFunc does
        /// nothing and CanClick returns true.
        /// </summary>
        public enum STATUS
        {
            WAIT = 0,
            START_MAPMOVE,
            START_FLASHING,
            FADEIN,
            MAIN,
            FADEOUT,
            BATTLERESULT_FADEIN,
            BATTLERESULT_MAIN,
            BATTLERESULT_FADEOUT
        }
        /// <summary>
        /// One of the eight selectable slots on the strategy panel; it owns its button, holds the
        /// strategy number, costs and rate rolled by SetData, and draws through textures owned by
        /// the enclosing BattleStrategy.
        /// </summary>
        public class BattleStrategyItem : System.IDisposable
        {
            public DsMultiButton BackButton = null;

            private BattleStrategy Stragy_Ref = null;

            /// <summary>
            /// Cost values come from the strategy table. Negative values are what the strategy
            /// spends and positive values what it grants; DrawAndGetInput shows them as magnitudes.
            /// </summary>
            public int SpecialCost = 0;//技巧
            public int GaikouTyouryakuCost = 0;//外交・調略
            /// <summary>
            /// Success chance handed to CalcSenjyutuResult; SetData keeps it at most 100.
            /// </summary>
            public int Rate = 0;
            /// <summary>
            /// Fixed slot index 0 to 7 that decides the on-screen position.
            /// </summary>
            public int ListNum = -1;
            /// <summary>
            /// Strategy number in the table, or -1 for an empty slot, which draws only its button
            /// and reports clicks as -1.
            /// </summary>
            public int StrategyNum = -1;

            public BattleStrategyItem(int itemnum, BattleStrategy strategy_ref)
            {
                ListNum = itemnum;
                Stragy_Ref = strategy_ref;
                BackButton = new DsMultiButton(8,
                    DS_MULTITEX_TYPE.TWO_SLIDE_HORIZONTAL,
                    256, 64, 128, 64, 382, 55, null, 1024, 1152, 1024, 1216);
            }

            /// <summary>
            /// Draws the slot and reports input as a Point. X is the strategy number while the
            /// button is pressed or released; Y is set only on release. X drives the description
            /// text, Y means the slot was chosen, and both stay -1 otherwise.
            /// </summary>
            public Point DrawAndGetInput(int base_x, int base_y, float alpha)
            {
                Point returnpoint = new Point(-1, -1);

                // Slots form two columns of four: ListNum 5 gives column 5 / 4 = 1 and row 5 % 4 =
                // 1, so x = base_x + 440 and y = base_y + 185.
                int x = base_x + 30 + 410 * (ListNum / 4);
                int y = base_y + 115 + 70 * (ListNum % 4);

                switch (BackButton.GetButtonStatusAndDraw(x, y, alpha))
                {
                    case DdButton.ButtonStatus.PRESS:
                        returnpoint.X = StrategyNum;
                        break;
                    case DdButton.ButtonStatus.BOTH_PRESS:
                        returnpoint.X = StrategyNum;
                        break;
                    case DdButton.ButtonStatus.RELEASE:
                        returnpoint.X = StrategyNum;
                        returnpoint.Y = StrategyNum;
                        break;
                }

                // An empty slot draws only its button; its name, cost and rate are skipped.
                if (StrategyNum == -1)
                {
                    return returnpoint;
                }

                // All slots share one name texture, so the frame for this strategy number is
                // selected right before each draw.
                Stragy_Ref.SenryakuNameTex.ChangeUseVertexNum(StrategyNum);
                Stragy_Ref.SenryakuNameTex.Draw(x + 5, y + 9, alpha);

                //描画
                int org_y = 0;
                // Strategy 14 gets no rate line below, and its cost line is moved down 12 pixels.
                if (StrategyNum == 14)
                {
                    org_y = 12;
                }
                // Only one cost line is shown. A positive special cost uses frame 0 and a negative
                // one frame 1; failing both, a negative GaikouTyouryakuCost uses frame 2. Each is
                // drawn as a positive number. With none of these, the rate line moves up 13 pixels
                // into the empty space.
                if (SpecialCost > 0)
                {
                    Stragy_Ref.CostTex.ChangeUseVertexNum(0);
                    Stragy_Ref.CostTex.Draw(x + 270, y + org_y + 2, alpha);
                    Stragy_Ref.Suuji.Draw(x + 340, y + org_y + 2, SpecialCost, (int)alpha, 0);
                }
                else if (SpecialCost < 0)
                {
                    Stragy_Ref.CostTex.ChangeUseVertexNum(1);
                    Stragy_Ref.CostTex.Draw(x + 270, y + org_y + 2, alpha);
                    Stragy_Ref.Suuji.Draw(x + 340, y + org_y + 2, -SpecialCost, (int)alpha, 0);
                }
                else if(GaikouTyouryakuCost < 0)
                {
                    Stragy_Ref.CostTex.ChangeUseVertexNum(2);
                    Stragy_Ref.CostTex.Draw(x + 270, y + org_y + 2, alpha);
                    Stragy_Ref.Suuji.Draw(x + 340, y + org_y + 2, -GaikouTyouryakuCost, (int)alpha, 0);
                }
                else
                {
                    org_y = -13;
                }

                //成功確率
                if (StrategyNum != 14)
                {
                    Stragy_Ref.RateTex.Draw(x + 270, y + 27 + org_y, alpha);
                    // A rate of exactly 100 starts 10 pixels further left than smaller rates,
                    // giving its extra digit room; e.g. 85 is drawn from x + 340.
                    if (Rate == 100)
                    {
                        Stragy_Ref.Suuji.Draw(x + 330, y + 27 + org_y, Rate, (int)alpha, 0);
                    }
                    else
                    {
                        Stragy_Ref.Suuji.Draw(x + 330 + 10, y + 27 + org_y, Rate, (int)alpha, 0);
                    }
                }

                return returnpoint;
            }
            /// <summary>
            /// Fills the slot for one strategy. Costs and base rate come from the table, then rate
            /// and costs get random variation, so the same strategy can show different numbers in
            /// each battle.
            /// </summary>
            public void SetData(int stragety_num, int rate_hosei, int cost_hosei)
            {
                StrategyNum = stragety_num;
                //コスト取得
                SpecialCost = CL17D.GetInt(FORMAT.SENJYUTU, 0, DSENJYUTU.COST_TOKUSYU, stragety_num);
                GaikouTyouryakuCost = CL17D.GetInt(FORMAT.SENJYUTU, 0, DSENJYUTU.COST_TYOURYAKU, stragety_num);

                Rate = CL17D.GetInt(FORMAT.SENJYUTU, 0, DSENJYUTU.RATE, stragety_num);
                // Adds -20 to 20 to the table rate and cuts anything above 100: a table rate of 90
                // with +15 becomes 100, and with -20 it becomes 70.
                int rand_hosei = DdUtility.GetRandomNum(-20, 21);//rand -20 ~ 20
                Rate += rand_hosei;
                if (Rate > 100)
                {
                    Rate = 100;
                }
                int temp_rand;
                if (stragety_num != 0)
                {
                    // A roll of 0 to 4 makes a negative special cost one larger, or else halves a
                    // negative GaikouTyouryakuCost; a roll of 96 to 99 does the opposite. For -10,
                    // subtracting (int)(-5.0) gives -5 and adding it gives -15. For -7 the cast
                    // truncates -3.5 to -3, giving -4 or -10.
                    temp_rand = DdUtility.GetRandomNum(0, 100);
                    //たまにコストが1上下する
                    if (temp_rand < 5)
                    {
                        if (SpecialCost < 0)
                        {
                            SpecialCost--;
                        }
                        else if (GaikouTyouryakuCost < 0)
                        {
                            GaikouTyouryakuCost -= (int)(GaikouTyouryakuCost * 0.5f);
                        }
                    }
                    else if(temp_rand > 95)
                    {
                        if (SpecialCost < 0)
                        {
                            SpecialCost++;
                        }
                        else if (GaikouTyouryakuCost < 0)
                        {
                            GaikouTyouryakuCost += (int)(GaikouTyouryakuCost * 0.5f);
                        }
                    }
                }
                else
                {
                    // Strategy 0 replaces the table costs: it grants special points, 3 when
                    // GetRandomTrue(5) succeeds and 2 otherwise, and has no GaikouTyouryakuCost.
                    if (DdUtility.GetRandomTrue(5))//定説
                    {
                        SpecialCost = 3;
                    }
                    else
                    {
                        SpecialCost = 2;
                    }

                    GaikouTyouryakuCost = 0;
                }
            }

            /// <summary>
            /// Releases the button, then calls the empty Dispose.
            /// </summary>
            public void End()
            {
                DsFunc.End(BackButton);
                Dispose();
            }

            public void Dispose()
            {

            }
        }



        /// <summary>
        /// Holds the outcome of one strategy exchange: which sides succeeded, which strategies were
        /// used, the point changes for both sides and the message for the result panel.
        /// </summary>
        public class StrategyResult
        {
            private BattleStrategy B_Strategy_ref = null;

            public bool IsMyStrategySuccess = false;
            public bool IsEneStragegySuccess = false;

            public int My_SpecialPoint = 0;
            public int My_GaikouPoint = 0;

            public int Enemy_SpecialPoint = 0;
            public int Enemy_GaikouPoint = 0;

            public int My_StrategyNum = -1;
            public int Enemy_StrategyNum = -1;

            public string ResultMessage = "";

            public StrategyResult(BattleStrategy b_strategy_ref)
            {
                B_Strategy_ref = b_strategy_ref;
            }

            /// <summary>
            /// Records an outcome from CalcSenjyutuResult. The player's point changes come from the
            /// chosen slot, including its random cost variation, or from the table when mypanel is
            /// null. The enemy's always come from the table.
            /// </summary>
            public void SetData(bool ismyseiryoku_sucess, bool isenemyseiryoku_success,
                int mystrtegy_num, int enemystrategy_num,
                BattleStrategyItem mypanel, string message)
            {
                My_SpecialPoint = 0;
                My_GaikouPoint = 0;

                Enemy_SpecialPoint = 0;
                Enemy_GaikouPoint = 0;

                My_StrategyNum = mystrtegy_num;
                Enemy_StrategyNum = enemystrategy_num;

                IsMyStrategySuccess = ismyseiryoku_sucess;
                IsEneStragegySuccess = isenemyseiryoku_success;

                if (mypanel != null)
                {
                    My_SpecialPoint = mypanel.SpecialCost;
                    My_GaikouPoint = mypanel.GaikouTyouryakuCost;
                }
                else
                {
                    My_SpecialPoint = CL17D.GetInt(FORMAT.SENJYUTU, 0, DSENJYUTU.COST_TOKUSYU, mystrtegy_num);
                    My_GaikouPoint = CL17D.GetInt(FORMAT.SENJYUTU, 0, DSENJYUTU.COST_TYOURYAKU, mystrtegy_num);
                }


                Enemy_SpecialPoint = CL17D.GetInt(FORMAT.SENJYUTU, 0, DSENJYUTU.COST_TOKUSYU, enemystrategy_num);
                Enemy_GaikouPoint = CL17D.GetInt(FORMAT.SENJYUTU, 0, DSENJYUTU.COST_TYOURYAKU, enemystrategy_num);

                //定説処理
                if (ismyseiryoku_sucess && mystrtegy_num == 14)
                {
                    // A successful strategy 14 adds 3 special and 30 GaikouTyouryaku points on top
                    // of its table values; e.g. table values 0 and 0 become +3 and +30 for
                    // SetResult.
                    My_SpecialPoint += 3;
                    My_GaikouPoint += 30;
                }
                if (isenemyseiryoku_success && enemystrategy_num == 14)
                {
                    Enemy_SpecialPoint += 3;
                    Enemy_GaikouPoint += 30;
                }

                //流言処理
                if (ismyseiryoku_sucess == false && mystrtegy_num == 0)
                {
                    // A failed strategy 0 changes no points, so the special points its slot would
                    // grant are dropped.
                    My_SpecialPoint = 0;
                    My_GaikouPoint = 0;
                }
                if (isenemyseiryoku_success == false && enemystrategy_num == 0)
                {
                    Enemy_SpecialPoint = 0;
                    Enemy_GaikouPoint = 0;
                }

                ResultMessage = message;
            }

            /// <summary>
            /// Applies the stored changes to both sides' entries in GAMEGLOBAL.SDataList, indexed
            /// by each unit's Seiryoku, and clamps every total to 0..99. For example, 97 + 3
            /// becomes 99 and 5 - 8 becomes 0. Both units must already be set by Start.
            /// </summary>
            public void SetResult()
            {
                int my_seiryoku_point = B_Strategy_ref.MyHeishi.Seiryoku;
                int enemy_seiryoku_point = B_Strategy_ref.EneHeishi.Seiryoku;
                //技巧
                GAMEGLOBAL.SDataList[my_seiryoku_point].SpecialPoint += My_SpecialPoint;
                if (GAMEGLOBAL.SDataList[my_seiryoku_point].SpecialPoint > 99)
                {
                    GAMEGLOBAL.SDataList[my_seiryoku_point].SpecialPoint = 99;
                }
                if (GAMEGLOBAL.SDataList[my_seiryoku_point].SpecialPoint < 0)
                {
                    GAMEGLOBAL.SDataList[my_seiryoku_point].SpecialPoint = 0;
                }
                //調略・外交
                GAMEGLOBAL.SDataList[my_seiryoku_point].GaikouTyouryakuPoint += My_GaikouPoint;
                if (GAMEGLOBAL.SDataList[my_seiryoku_point].GaikouTyouryakuPoint > 99)
                {
                    GAMEGLOBAL.SDataList[my_seiryoku_point].GaikouTyouryakuPoint = 99;
                }
                if (GAMEGLOBAL.SDataList[my_seiryoku_point].GaikouTyouryakuPoint < 0)
                {
                    GAMEGLOBAL.SDataList[my_seiryoku_point].GaikouTyouryakuPoint = 0;
                }

                // The enemy side is updated the same way, so strategies chosen by CalcEnemyThink
                // spend and earn points too.
                GAMEGLOBAL.SDataList[enemy_seiryoku_point].SpecialPoint += Enemy_SpecialPoint;
                if (GAMEGLOBAL.SDataList[enemy_seiryoku_point].SpecialPoint > 99)
                {
                    GAMEGLOBAL.SDataList[enemy_seiryoku_point].SpecialPoint = 99;
                }
                if (GAMEGLOBAL.SDataList[enemy_seiryoku_point].SpecialPoint < 0)
                {
                    GAMEGLOBAL.SDataList[enemy_seiryoku_point].SpecialPoint = 0;
                }

                GAMEGLOBAL.SDataList[enemy_seiryoku_point].GaikouTyouryakuPoint += Enemy_GaikouPoint;
                if (GAMEGLOBAL.SDataList[enemy_seiryoku_point].GaikouTyouryakuPoint > 99)
                {
                    GAMEGLOBAL.SDataList[enemy_seiryoku_point].GaikouTyouryakuPoint = 99;
                }
                if (GAMEGLOBAL.SDataList[enemy_seiryoku_point].GaikouTyouryakuPoint < 0)
                {
                    GAMEGLOBAL.SDataList[enemy_seiryoku_point].GaikouTyouryakuPoint = 0;
                }         
            }

            public void Reset()
            {

            }

        }
        /// <summary>
        /// The player's unit and the opposing unit, ordered by Start whichever order they were
        /// passed in.
        /// </summary>
        public HeishiData MyHeishi = null;
        public HeishiData EneHeishi = null;
        //戦闘相手が計略に干渉していた場合
        public StrategyResult StrResult = null;

        /// <summary>
        /// Current step of the sequence advanced by MainFunc.
        /// </summary>
        private STATUS CurStatus;
        /// <summary>
        /// Shared fade value 0..255 for whichever panel is showing. Fade-ins clamp it to exactly
        /// 255, which DrawBattleResult relies on when it compares for equality.
        /// </summary>
        private float Alpha;

        /// <summary>
        /// Indexes of the two units in their forces' lists, passed on to the battle controller and
        /// checked by IsFlasingHeishi.
        /// </summary>
        private int MyHeishi_ListNum = -1;
        private int EneHeishi_ListNum = -1;
        /// <summary>
        /// Seconds spent in START_FLASHING.
        /// </summary>
        private float FlashTimer;
        public bool IsFlashDraw = true;//true:表示 false:非表示 
        /// <summary>
        /// Strategy number of the last released slot. Its description stays on screen for one more
        /// frame without input, then this is cleared.
        /// </summary>
        private int TempCrickNum = -1;

        private DsMultiTex BackTex = null;

        private DdOrgTextDraw Text = null;
        
        /// <summary>
        /// The eight slots, created once in the constructor and refilled by Start for each battle.
        /// </summary>
        private List<BattleStrategyItem> ItemList = null;

        /// <summary>
        /// Textures shared by all slots through their back reference to this object.
        /// </summary>
        private Tex2D CostTex = null;
        private Tex2D RateTex = null;
        private Tex2D SenryakuNameTex = null;

        private DsSuuji Suuji = null;


        /// <summary>
        /// Result panel background and the success and failure marks; mark frame 0 means success
        /// and frame 1 failure.
        /// </summary>
        private DsMultiTex BattleResultBackTex = null;
        private Tex2D BattleResultTex = null;

        /// <summary>
        /// Number of accepted clicks on the result panel. Clicks 1 to 3 reveal the names, the marks
        /// and the message in turn, and the fourth closes it.
        /// </summary>
        private int BattleResult_ClickNum;
        /// <summary>
        /// Fade 0..255 of the part being revealed, restarted at 0 by each accepted click.
        /// </summary>
        private float BattleResult_PartsAlpha;

        /// <summary>
        /// Builds all textures once from fixed atlas coordinates and creates the eight slots and
        /// the result holder; per-battle values are set later by Start.
        /// </summary>
        public BattleStrategy()
        {
            CurStatus = STATUS.WAIT;
            Alpha = 0;
            BackTex = new DsMultiTex(8, 1, DS_MULTITEX_TYPE.TWO_SLIDE_VERTICAL, 1024, 512, 1024, 64);
            BackTex.SetTexUV(0, 0, 1152);

            //***********描画用文字***********
            Text = new DdOrgTextDraw(CL17G.FontData, 0, 0, new Color(60, 60, 60), 50);

            //***********選択肢***********
            ItemList = new List<BattleStrategyItem>();
            for (int i = 0; i < 8; i++)
            {
                ItemList.Add(new BattleStrategyItem(i, this));
            }

            SenryakuNameTex = new Tex2D(8, 19, 0, 0, 256, 64);
            // Name frames 0 to 11 come from a grid with three rows per column. Frame 4 has column
            // 4 / 3 = 1 and row 4 % 3 = 1, so x = 768 and y = 1024. Frames 12 to 18 come from a
            // single column at x 1536.
            for (int i = 0; i < 12; i++)
            {
                int x = 512 + 256 * (i / 3);
                int y = 960 + 64 * ((i) % 3);
                SenryakuNameTex.SetTexUV(i, x, y, 256, 64);
            }
            for (int i = 12; i < 19; i++)
            {
                SenryakuNameTex.SetTexUV(i, 1536, 1024 + 64 * (i - 12), 256, 64);
            }

            //***********コスト***********
            CostTex = new Tex2D(8, 3, 0, 0, 128, 32);
            // Cost frames 0, 1 and 2 are the three labels chosen in DrawAndGetInput.
            for (int i = 0; i < 3; i++)
            {
                CostTex.SetTexUV(i, 1408, 1152 + 32 * i, 128, 32);
            }

            RateTex = new Tex2D(8, 1, 0, 0, 64, 32);
            RateTex.SetTexUV(0, 1408, 1248, 64, 32);

            //***********数値***********
            Tex2D num = new Tex2D(8, 10, 0, 0, 32, 32);
            // Digit frames 0 to 9 lie side by side, 32 pixels apart, for the number drawer.
            for (int i = 0; i < 10; i++)
            {
                num.SetTexUV(i, 1024 + 32 * i, 1344, 32, 32);
            }
            Suuji = new DsSuuji(num, 14);

            //***********結果用***********
            StrResult = new StrategyResult(this);
            BattleResultBackTex = new DsMultiTex(8, 1, DS_MULTITEX_TYPE.TWO_EXTEND_VERTICAL, true, 512, 64, 256, 64);
            BattleResultBackTex.SetTexUV(0, 1024, 1408);

            BattleResultTex = new Tex2D(8, 3, 0, 0, 128, 64);
            for (int i = 0; i < 3; i++)
            {
                BattleResultTex.SetTexUV(i, 1600 + 128 * i, 1408, 128, 64);
            }

        }

        /// <summary>
        /// Advances the sequence one frame and draws the current panel. The selection panel takes
        /// input only in MAIN, and the result panel moves on when DrawBattleResult reports its
        /// fourth click. Fade speeds in alpha per second are 800 in, 500 out for selection and 650
        /// out for the result, so a fade-in from 0 lasts about 0.32 seconds.
        /// </summary>
        public void MainFunc(float time_delta)
        {

            switch (CurStatus)
            {
                default:
                    break;
                case STATUS.START_MAPMOVE:
                    // Waits until the map has finished scrolling to the position set in Start.
                    if (CL17G.SLG_Task_Ref.Map.IsMapAutoMove == false)
                    {
                        CurStatus = STATUS.START_FLASHING;
                    }
                    break;
                case STATUS.START_FLASHING:
                    FlashTimer += GV.P_Timer.GetDeltaTime();
                    // The flag flips every 0.2 seconds: at 0.3 seconds (int)(1.5) = 1 is odd, so
                    // the units are hidden. After 1.4 seconds, about seven phases, the panel fades
                    // in.
                    if ((int)(FlashTimer / 0.2f) % 2 == 0)
                    {
                        IsFlashDraw = true;
                    }
                    else
                    {
                        IsFlashDraw = false;
                    }
                    if (FlashTimer > 1.4f)
                    {
                        CurStatus = STATUS.FADEIN;
                    }
                    break;
                case STATUS.FADEIN:
                    Alpha += GV.P_Timer.GetDeltaTime() * 800f;
                    if (Alpha > 255)
                    {
                        Alpha = 255;
                        CurStatus = STATUS.MAIN;
                    }
                    Draw(213, 85, Alpha, false);
                    break;
                case STATUS.MAIN:
                    // Draw returns true on the frame a slot is released, after CalcSenjyutuResult
                    // has filled StrResult.
                    if (Draw(213, 85, Alpha, true))
                    {
                        CurStatus = STATUS.FADEOUT;
                    }
                    break;

                case STATUS.FADEOUT:
                    Alpha -= GV.P_Timer.GetDeltaTime() * 500f;
                    if (Alpha <= 0)
                    {
                        Alpha = 0;
                        CurStatus = STATUS.BATTLERESULT_FADEIN;
                    }
                    Draw(213, 85, Alpha, false);
                    break;
                // Alpha starts from 0 again for the result panel fade-in.
                case STATUS.BATTLERESULT_FADEIN:
                    Alpha += GV.P_Timer.GetDeltaTime() * 800f;
                    if (Alpha > 255)
                    {
                        Alpha = 255;
                        CurStatus = STATUS.BATTLERESULT_MAIN;
                    }
                    DrawBattleResult(352, 210, Alpha, false);
                    break;
                case STATUS.BATTLERESULT_MAIN:
                    // DrawBattleResult reads clicks whenever alpha is 255, so this call still
                    // advances the reveal.
                    if (DrawBattleResult(352, 210, Alpha, false))
                    {
                        CurStatus = STATUS.BATTLERESULT_FADEOUT;
                    }
                    break;
                case STATUS.BATTLERESULT_FADEOUT:
                    Alpha -= GV.P_Timer.GetDeltaTime() * 650f;
                    if (Alpha <= 0)
                    {
                        // Once faded out, points are applied before the battle starts and the
                        // state returns to WAIT, so this branch runs once per exchange.
                        StrResult.SetResult();
                        Alpha = 0;
                        CurStatus = STATUS.WAIT;

                        //戦闘フェイズ開始
                        int my_id = CL17G.SLG_Task_Ref.BattleStrategy.StrResult.My_StrategyNum;
                        int ene_id = CL17G.SLG_Task_Ref.BattleStrategy.StrResult.Enemy_StrategyNum;
                        // Failed strategies are passed on as -1, so only successful ones reach the
                        // battle controller.
                        if (CL17G.SLG_Task_Ref.BattleStrategy.StrResult.IsMyStrategySuccess == false)
                        {
                            my_id = -1;
                        }
                        if (CL17G.SLG_Task_Ref.BattleStrategy.StrResult.IsEneStragegySuccess == false)
                        {
                            ene_id = -1;
                        }
                        // The stage count is 5, or 2 when either successful strategy is 11. For
                        // example, if the player's 11 succeeds and the enemy's fails, my_id is 11,
                        // ene_id is -1 and stage_num is 2.
                        int stage_num = 5;
                        if (my_id == 11 || ene_id == 11)//計略に朧月夜の計があった場合
                        {
                            stage_num = 2;
                        }

                        CL17G.SLG_Task_Ref.BattleCtrl.SetStart(MyHeishi, EneHeishi, MyHeishi_ListNum, EneHeishi_ListNum, my_id, ene_id, stage_num);
                    }
                    DrawBattleResult(352, 210, Alpha, false);
                    
                    break;
            }
        }

        /// <summary>
        /// Draws the selection panel and, when caninput is true, reads the slots. A pressed or
        /// released slot sets the description text; a released one also triggers the enemy choice
        /// and the roll, and the method then returns true. If several slots report input in one
        /// frame, the last in list order wins.
        /// </summary>
        public bool Draw(int base_x, int base_y, float alpha, bool caninput)
        {

            int myclick_id = -1;
            int enemyclick_id = -1;
            int selectnum = -1;

            BackTex.Draw(base_x, base_y, alpha);

            for (int i = 0; i < ItemList.Count; i++)
            {
                Point temppoint;
                temppoint = ItemList[i].DrawAndGetInput(base_x, base_y, alpha);
                // X is set on press as well as on release, so it chooses which description is
                // shown.
                if (temppoint.X != -1 && caninput)
                {
                    myclick_id = temppoint.X;
                }
                // Y is set only on release; selectnum keeps the slot so its rolled rate and costs
                // are used.
                if (temppoint.Y != -1 && caninput)
                {
                    selectnum = i;
                    enemyclick_id = temppoint.Y;

                    TempCrickNum = temppoint.X;
                }
            }

            if (enemyclick_id != -1)
            {
                CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.SYSTEM_SELECT);

               // The opposing unit goes in as CalcEnemyThink's first parameter, so that method
               // reasons from the enemy's side.
               int enemy_senjyutu = CalcEnemyThink(EneHeishi, MyHeishi);
               CalcSenjyutuResult(ItemList[selectnum].StrategyNum, ItemList[selectnum].Rate, enemy_senjyutu, ItemList[selectnum], MyHeishi, EneHeishi);

            }

            // Description priority: the slot under input this frame, then the one remembered in
            // TempCrickNum for a single frame, else an empty string.
            string str = "";
            if (myclick_id != -1)
            {
                str = CL17D.GetString(FORMAT.SENJYUTU, 0, DSENJYUTU.COMMENT, myclick_id);
            }
            else if (enemyclick_id != -1)
            {
                str = CL17D.GetString(FORMAT.SENJYUTU, 0, DSENJYUTU.COMMENT, enemyclick_id);
            }
            else if(TempCrickNum != -1)
            {
                str = CL17D.GetString(FORMAT.SENJYUTU, 0, DSENJYUTU.COMMENT, TempCrickNum);
                TempCrickNum = -1;
            }
            Text.Draw(
                str,
                base_x + 33,
                base_y + 437,
                alpha);


            // Both units' status blocks sit side by side under the slots, 125 pixels apart.
            DrawSeiryokuStatus(base_x + 595, base_y + 427, true, MyHeishi, alpha);
            DrawSeiryokuStatus(base_x + 720, base_y + 427, false, EneHeishi, alpha);

            // True only on the release frame, which makes MainFunc start the fade-out.
            if (enemyclick_id == -1)
            {
                return false;
            }
            else
            {
                return true;
            }

        }

        /// <summary>
        /// Draws the result panel and reveals it in steps. After the fade-in, a release of
        /// ANY_CLICK is accepted only once the current part has fully faded in; it raises
        /// BattleResult_ClickNum and restarts the part fade. The method returns true on the fourth
        /// accepted click.
        /// </summary>
        public bool DrawBattleResult(int base_x, int base_y, float alpha, bool caninput)
        {
            int top_alpha = 0;
            int bottom_alpha = 0;
            int message_alpha = 0;

            bool is_click = false;

            // The exact comparison works because the fade-in clamps Alpha to 255.
            if (alpha == 255)//フェードイン完了後
            {
                if (BattleResult_PartsAlpha == 255 && GV.P_Input.GetButtonData(BUTTONDATA.ANY_CLICK) == BUTTONSTATUS.RELEASE)
                {
                    BattleResult_ClickNum++;
                    BattleResult_PartsAlpha = 0;

                    // The second click reveals the success marks, so it plays the success or
                    // failure sound for the player's strategy instead of the select sound.
                    if (BattleResult_ClickNum == 2)
                    {
                        if (StrResult.IsMyStrategySuccess)
                        {
                            CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.STRATEGY_SUCCESS);
                        }
                        else
                        {
                            CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.STRATEGY_FAULT);
                        }
                    }
                    else
                    {
                        CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.SYSTEM_SELECT);
                    }
                    if (BattleResult_ClickNum == 4)
                    {
                        is_click = true;
                    }
                }

                // Parts already revealed stay at full alpha and the newest one follows the part
                // fade; e.g. after click 2, the names are at 255 and the marks follow
                // BattleResult_PartsAlpha.
                switch (BattleResult_ClickNum)
                {
                    case 0:
                        break;
                    case 1:
                        top_alpha = (int)BattleResult_PartsAlpha;
                        break;
                    case 2:
                        top_alpha = 255;
                        bottom_alpha = (int)BattleResult_PartsAlpha;
                        break;
                    case 3:
                        top_alpha = 255;
                        bottom_alpha = 255;
                        message_alpha = (int)BattleResult_PartsAlpha;
                        break;
                    default:
                        top_alpha = 255;
                        bottom_alpha = 255;
                        message_alpha = 255;
                        break;
                }
            }
            else
            {//フェードイン中
                // Outside full panel alpha, the parts follow the panel alpha only after more than
                // one click. During the first fade-in the count is 0, so only the background
                // shows; during the final fade-out all parts fade with the panel.
                if (BattleResult_ClickNum > 1)//計略描画時まで完了状態
                {
                    top_alpha = (int)alpha;
                    bottom_alpha = (int)alpha;
                    message_alpha = (int)alpha;
                }
            }

            // The part fade rises at the same rate as the panel fade-in, so it reaches 255 about
            // when the panel does and the first click is accepted at once.
            if (BattleResult_PartsAlpha != 255)
            {
                BattleResult_PartsAlpha += GV.P_Timer.GetDeltaTime() * 800f;
                if(BattleResult_PartsAlpha > 255)
                {
                    BattleResult_PartsAlpha = 255;
                }
            }

            
            BattleResultBackTex.Draw(base_x, base_y, alpha);

            //計略名
            SenryakuNameTex.ChangeUseVertexNum(StrResult.My_StrategyNum);
            // The top row shows the player's strategy name; the row 53 pixels below shows the
            // enemy's.
            SenryakuNameTex.Draw(base_x + 179, base_y + 101, top_alpha);

            SenryakuNameTex.ChangeUseVertexNum(StrResult.Enemy_StrategyNum);
            SenryakuNameTex.Draw(base_x + 179, base_y + 101 + (53), top_alpha);
            //成功か否か
            if (StrResult.IsMyStrategySuccess == true)
            {
                BattleResultTex.ChangeUseVertexNum(0);
            }
            else
            {
                BattleResultTex.ChangeUseVertexNum(1);
            }
            BattleResultTex.Draw(base_x + 482, base_y + 101, bottom_alpha);
            if (StrResult.IsEneStragegySuccess == true)
            {
                BattleResultTex.ChangeUseVertexNum(0);
            }
            else
            {
                BattleResultTex.ChangeUseVertexNum(1);
            }
            BattleResultTex.Draw(base_x + 482, base_y + 101 + (53), bottom_alpha);

            //本文
            Text.Draw(
                 StrResult.ResultMessage,
                 base_x + 18,
                 base_y + 214,
                 message_alpha);

            //全描画完了
            if (is_click)
            {
                return true;
            }
            return false;
        }

        public void DrawSeiryokuStatus(int x, int y, bool isjigun, HeishiData heishi, float alpha)
        {
            if (isjigun)
            {
                Text.Draw("自軍", x, y, alpha);
            }
            else
            {
                Text.Draw("敵軍", x, y, alpha);
            }
            Text.Draw("兵力 :" + heishi.GetHP(), x - 8, y + 24, alpha);
            Text.Draw("部隊数：" + heishi.GetUnitNum(), x - 8, y + 24 + 20, alpha);
            Text.Draw("戦意 :" + heishi.GetSeni(), x - 8, y + 24 + 40, alpha);
            string statusstr = "状態 :";
            if (heishi.IsONPoint())
            {
                statusstr += "篭城中";
            }
            else
            {
                statusstr += "行軍中";
            }
            Text.Draw(statusstr, x - 8, y + 24 + 60, alpha);
        }

        /// <summary>
        /// Prepares a new exchange between two colliding units. It resets the sequence values, puts
        /// the player's unit in MyHeishi whichever argument it is, scrolls the map to heishi0 and
        /// fills the eight slots. If neither unit belongs to GAMEGLOBAL.PlayerSeiryoku,
        /// BattleCtrl.CalcEnemyBattleAuto resolves the battle, the state stays WAIT and no panel
        /// appears.
        /// </summary>
        public void Start(HeishiData heishi0, HeishiData heishi1, int heishi0_listnum, int heishi1_listnum)
        {
            CurStatus = STATUS.START_MAPMOVE;
            BattleResult_ClickNum = 0;
            BattleResult_PartsAlpha = 0;
            FlashTimer = 0;
            IsFlashDraw = true;
            TempCrickNum = -1;

            //自軍を先に設定
            if (heishi0.Seiryoku == GAMEGLOBAL.PlayerSeiryoku)
            {
                MyHeishi = heishi0;
                EneHeishi = heishi1;
                MyHeishi_ListNum = heishi0_listnum;
                EneHeishi_ListNum = heishi1_listnum;
            }
            else if(heishi1.Seiryoku == GAMEGLOBAL.PlayerSeiryoku)
            {
                MyHeishi = heishi1;
                EneHeishi = heishi0;
                MyHeishi_ListNum = heishi1_listnum;
                EneHeishi_ListNum = heishi0_listnum;
            }
            else
            {//衝突した部隊にプレイヤーの部隊が含まれていない場合
                CurStatus = STATUS.WAIT;
                CL17G.SLG_Task_Ref.BattleCtrl.CalcEnemyBattleAuto(heishi0, heishi1, heishi0_listnum, heishi1_listnum);
                return;
            }
            int x = CL17G.SLG_Task_Ref.HeishiCtrl.GetXPosi(heishi0);
            int y = CL17G.SLG_Task_Ref.HeishiCtrl.GetYPosi(heishi0);
            CL17G.SLG_Task_Ref.Map.SetMapMove(x, y);

            //定数部分
            ItemList[0].SetData(0, 0, 0);
            // Slot 0 always holds strategy 0, and slot 1 holds strategy 5 when the player's unit
            // IsONPoint; i is the next free slot.
            int i = 1;

            if(MyHeishi.IsONPoint())
            {
                //籠城専用
                ItemList[i].SetData(5, 0, 0);
                i = 2;
            }

            //プレイヤー
            List<int> can_senjyutu_list = GetCanSenjyutuNum(MyHeishi, EneHeishi, true);
            // If all available strategies fit with room to spare, they are placed in list order
            // and the list is emptied, so the loops below add nothing.
            if (can_senjyutu_list.Count + i < 8)
            {
                for (int j = 0; j < can_senjyutu_list.Count; j++)
                {
                    ItemList[i].SetData(can_senjyutu_list[j], 0, 0);
                    i++;
                }
                can_senjyutu_list.Clear();   //並べ終えたので下の抽選には回さない
            }

            //被りが多い場合ランダム
            while (can_senjyutu_list.Count > ItemList.Count - i)
            {
                // 0 ～ count-1 の範囲で　要素が削除される
                int delete_num = DdUtility.GetRandomNum(0, can_senjyutu_list.Count);
                // Otherwise random entries are removed until the rest fits the free slots exactly.
                // With i = 2 and 10 strategies, four are removed and the other six fill slots 2 to
                // 7.
                can_senjyutu_list.RemoveAt(delete_num);
            }

            for (int j = 0; j < can_senjyutu_list.Count; j++)
            {
                ItemList[i].SetData(can_senjyutu_list[j], 0, 0);
                i++;
            }
            //残りの枠は空にする（前の戦闘の策略を残さない）
            for (; i < ItemList.Count; i++)
            {
                // Leftover slots are marked empty, so a strategy from a previous battle cannot be
                // chosen.
                ItemList[i].StrategyNum = -1;
            }
        }

        /// <summary>
        /// Lists the strategy numbers one unit may use against another, in ascending order without
        /// duplicates. Some depend on relative GetHP, on the unit's base and its CanEngun, or on
        /// CanMajyutu and CanSyageki. 2, 4, 6, 9, 12, 13 and 14 are always added, 0 and 5 never;
        /// Start places those two directly.
        /// </summary>
        public List<int> GetCanSenjyutuNum(HeishiData myheishi ,HeishiData enemyheishi, bool isplayer)
        {
            List<int> returndata = new List<int>();
            // Example: 100 against 250 adds 1, 10, 11 and 17; 100 against 150 adds only 10 and 17
            // of the HP-based ones.
            if (myheishi.GetHP() * 2 < enemyheishi.GetHP())
            {//力不足
                returndata.Add(1);
            }
            returndata.Add(2);
            if (GAMEGLOBAL.MapPo[myheishi.Base_PoNum].CurSeiryoku == myheishi.Seiryoku &&
                 GAMEGLOBAL.MapPo[myheishi.Base_PoNum].CanEngun())
            {//自拠点
                returndata.Add(3);
            }

            returndata.Add(4);
            returndata.Add(6);

            if (myheishi.CanMajyutu())
            {
                returndata.Add(7);
            }
            if (myheishi.CanSyageki())
            {
                returndata.Add(8);
            }
            returndata.Add(9);
            if (myheishi.GetHP() < enemyheishi.GetHP())
            {
                returndata.Add(10);
            }
            if (myheishi.GetHP() * 2 < enemyheishi.GetHP())
            {
                returndata.Add(11);
            }

            returndata.Add(12);
            returndata.Add(13);
            returndata.Add(14);

            if (myheishi.CanSyageki())
            {
                returndata.Add(15);
            }
            if (myheishi.CanMajyutu())
            {
                returndata.Add(16);
            }
            if (myheishi.GetHP() < enemyheishi.GetHP())
            {
                returndata.Add(17);
            }

            // For the player, each table entry whose costs exceed the force's current points is
            // removed. Costs are stored negative, so a COST_TOKUSYU of -3 needs at least 3
            // SpecialPoint, and a positive cost never removes anything. Removing the first match
            // is enough because the list has no duplicates.
            if (isplayer)
            {
                for (int i = 0; i < CL17D.GetDataNum(FORMAT.SENJYUTU, 0); i++)
                {
                    int hitsuyou_tyouryaku = -CL17D.GetInt(FORMAT.SENJYUTU, 0, DSENJYUTU.COST_TYOURYAKU, i);
                    int hitsuyou_tokusyu = -CL17D.GetInt(FORMAT.SENJYUTU, 0, DSENJYUTU.COST_TOKUSYU, i);

                    if (GAMEGLOBAL.SDataList[GAMEGLOBAL.PlayerSeiryoku].SpecialPoint < hitsuyou_tokusyu ||
                        GAMEGLOBAL.SDataList[GAMEGLOBAL.PlayerSeiryoku].GaikouTyouryakuPoint < hitsuyou_tyouryaku)
                    {//選択不可
                        for(int j = 0; j < returndata.Count; j++)
                        {
                            if (returndata[j] == i)
                            {
                                returndata.RemoveAt(j);
                                break;
                            }
                        }
                    }
                }
            }



            return returndata;
        }

        /// <summary>
        /// 策略データ内に対象の策略があるなら、策略をを返す
        /// </summary>
        /// <returns></returns>
        private bool IsCanSelectSenjyutu(List<int> senjyutu_list, int senjyutu_cl17dnum)
        {
            // Linear search; an empty list gives false.
            for (int i = 0; i < senjyutu_list.Count; i++)
            {
                if (senjyutu_list[i] == senjyutu_cl17dnum)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns the entries of senjyutu_list that also appear in the array, in senjyutu_list's
        /// order; e.g. {2, 4, 6, 9, 14} with {7, 8, 14, 15, 16} gives {14}.
        /// </summary>
        private List<int> GetCanSelectSenjyutuList(List<int> senjyutu_list, int[] senjyutu_cl17dnumlist)
        {
            List<int> returndata = new List<int>();

            for (int i = 0; i < senjyutu_list.Count; i++)
            {
                for (int j = 0; j < senjyutu_cl17dnumlist.Length; j++)
                {
                    if (senjyutu_list[i] == senjyutu_cl17dnumlist[j])
                    {
                        returndata.Add(senjyutu_cl17dnumlist[j]);
                    }
                }
            }
            return returndata;
        }



        /// <summary>
        /// Chooses the opposing unit's strategy from the first unit's point of view. The branch
        /// depends on the ratio of myheishi's HP to enemyheishi's: above 2, above 1.2, above 0.5,
        /// or lower. Each branch falls back to mostlytyouhatsu_num when its candidates are missing,
        /// so the result is never -1.
        /// </summary>
        public int CalcEnemyThink(HeishiData myheishi, HeishiData enemyheishi)
        {
            //城かつ、兵糧がある場合
            List<int> enemy_senjyutu_list = GetCanSenjyutuNum(myheishi, enemyheishi, false);
            int returnnum = -1;
            int rand = -1;
            int mostlytyouhatsu_num = 0;//流言（流言が出来ない場合は選択肢のが良い武将狙いなう）

            // GetCanSenjyutuNum never adds 0, so the fallback becomes the list's first entry: 1
            // when myheishi has less than half the other HP, otherwise 2.
            if (IsCanSelectSenjyutu(enemy_senjyutu_list, 0) == false)
            {
                mostlytyouhatsu_num = enemy_senjyutu_list[0];
            }

            //戦闘が圧倒的に優位
            if (myheishi.GetHP() > enemyheishi.GetHP() * 2)
            {
                // Example: 300 against 100 lands here. A roll of 0 to 6 uses the fallback, 7 uses
                // 6, and 8 or 9 picks at random among 7, 8, 14, 15 and 16 where available.
                rand = DdUtility.GetRandomNum(0, 10);
                if (rand < 7)
                {
                    returnnum = mostlytyouhatsu_num;
                }
                else if (rand < 8)
                {
                    if (IsCanSelectSenjyutu(enemy_senjyutu_list, 6))
                    {
                        returnnum = 6;//諜報
                    }
                    else
                    {
                        returnnum = mostlytyouhatsu_num;
                    }
                }
                else
                {
                    int[] ippo = { 7, 8, 14, 15, 16 };
                    List<int> temp_data;
                    temp_data = GetCanSelectSenjyutuList(enemy_senjyutu_list, ippo);
                    if (temp_data.Count == 0)
                    {
                        returnnum = mostlytyouhatsu_num;
                    }
                    else
                    {
                        returnnum = temp_data[DdUtility.GetRandomNum(0, temp_data.Count)];
                    }
                }
            }
            //戦闘が多少優位
            else if (myheishi.GetHP() > enemyheishi.GetHP() * 1.2f)
            {
                rand = DdUtility.GetRandomNum(0, 10);
                if (rand < 7)
                {
                    returnnum = mostlytyouhatsu_num;
                }
                else if (rand < 8)
                {
                    if (IsCanSelectSenjyutu(enemy_senjyutu_list, 2))
                    {
                        returnnum = 2;//挑発　たまには出してくる
                    }
                    else
                    {
                        returnnum = mostlytyouhatsu_num;
                    }
                }
                else
                {
                    int[] tyouhatsu = { 7, 8, 9, 14, 15, 16, 17 };
                    List<int> temp_data;
                    temp_data = GetCanSelectSenjyutuList(enemy_senjyutu_list, tyouhatsu);
                    if (temp_data.Count == 0)
                    {
                        returnnum = mostlytyouhatsu_num;
                    }
                    else
                    {
                        returnnum = temp_data[DdUtility.GetRandomNum(0, temp_data.Count)];
                    }
                }
            }
            //戦闘が劣位
            else if (myheishi.GetHP() * 2 > enemyheishi.GetHP())
            {
                if(myheishi.IsONPoint() && IsCanSelectSenjyutu(enemy_senjyutu_list, 5))
                {
                    returnnum = 5;
                }
                if (returnnum == -1)
                {
                    int[] data = { 2, 4, 7, 8, 9, 12, 13, 15, 16, 17 };
                    List<int> temp_data;
                    temp_data = GetCanSelectSenjyutuList(enemy_senjyutu_list, data);
                    if (temp_data.Count == 0)
                    {
                        returnnum = mostlytyouhatsu_num;
                    }
                    else
                    {
                        returnnum = temp_data[DdUtility.GetRandomNum(0, temp_data.Count)];
                    }
                }

            }
            //戦闘が不利
            else
            {
                // At most half the other HP: the same check for 5, then a random entry from the
                // array below.
                if (myheishi.IsONPoint() && IsCanSelectSenjyutu(enemy_senjyutu_list, 5))
                {
                    returnnum = 5;
                }
                if (returnnum == -1)
                {
                    int[] data = { 1, 4, 10, 11, 12, 15, 16, 17};
                    List<int> temp_data;
                    temp_data = GetCanSelectSenjyutuList(enemy_senjyutu_list, data);
                    if (temp_data.Count == 0)
                    {
                        returnnum = mostlytyouhatsu_num;
                    }
                    else
                    {
                        returnnum = temp_data[DdUtility.GetRandomNum(0, temp_data.Count)];
                    }
                }
            }
            return returnnum;
        }

        /// <summary>
        /// Rolls both strategies and stores the outcome and message through StrResult.SetData.
        /// Strategy 14 is special: if both sides chose 14, both fail. With no 14, each side rolls
        /// its own rate. With one 14, the other side rolls, and if its strategy has CAN_SOSHI set,
        /// the side with 14 gets a chance to stop it.
        /// </summary>
        public void CalcSenjyutuResult(int mysenjyutu, int myrate, int enemysenjyutu, 
            BattleStrategyItem mypanel, HeishiData myheishi, HeishiData eneheishi)
        {
            // A rate of -1 loads the table rate; Draw passes the slot's rolled rate instead.
            if (myrate == -1)
            {
                myrate = CL17D.GetInt(FORMAT.SENJYUTU, 0, DSENJYUTU.RATE, mysenjyutu);
            }

            int enemyrate = CL17D.GetInt(FORMAT.SENJYUTU, 0, DSENJYUTU.RATE, enemysenjyutu);

            bool my_isteisetu = false;//流言
            if (mysenjyutu == 14)
            {
                my_isteisetu = true;
            }

            bool ene_isteisetu = false;//流言
            if (enemysenjyutu == 14)
            {
                ene_isteisetu = true;
            }

            // Both start true; in the one-14 case the side with 14 keeps true unless the blocking
            // rules below change it.
            bool myresult = true, enemyresult = true;

            string temp_str = "敵軍に正面から戦闘を仕掛けます。";

            if (my_isteisetu == true && ene_isteisetu == true)
            {//お互い流言ならスルー
                myresult = false;
                enemyresult = false;
            }
            else if (my_isteisetu == false && ene_isteisetu == false)
            {//どっちも計略なし
                myresult = DdUtility.GetRandomTrue(myrate);
                enemyresult = DdUtility.GetRandomTrue(enemyrate);
                //混乱が被った場合
                if (CL17D.GetInt(FORMAT.SENJYUTU, 0, DSENJYUTU.IPPOU, mysenjyutu) == 1 &&
                     CL17D.GetInt(FORMAT.SENJYUTU, 0, DSENJYUTU.IPPOU, enemysenjyutu) == 1)
                {
                    // When both strategies have IPPOU set to 1 and both rolls succeed, a 50 roll
                    // cancels one of them, so at most one succeeds.
                    if (myresult)
                    {
                        if (enemyresult)
                        {
                            if (DdUtility.GetRandomTrue(50))
                            {
                                myresult = false;
                            }
                            else
                            {
                                enemyresult = false;
                            }
                        }
                    }
                }

                

                // The message depends only on the two results: equal results, only the player's
                // success, or only the enemy's.
                if (myresult == enemyresult)
                {
                    temp_str = "敵軍に正面から戦闘を仕掛けます。";
                }
                else if (myresult == true)
                {
                    temp_str = "自軍が有利な条件で開戦します。";
                }
                else
                {
                    temp_str = "自軍が不利な条件で開戦します。";
                }
            }
            else
            {//どちらかが流言で、もう片方が計略を仕掛けていた場合
                int temp_resultstate;
                if (my_isteisetu)
                {//自軍が流言有り
                    temp_resultstate = -1;
                    // If the enemy's strategy has CAN_SOSHI set, a successful roll must also pass
                    // a 40 roll. A true roll followed by a false 40 roll leaves the enemy failed,
                    // the player's 14 successful and state 1; both true leave the player failed
                    // and state 0. Without CAN_SOSHI, the state stays -1 and the player's result
                    // stays true.
                    enemyresult = DdUtility.GetRandomTrue(enemyrate);
                    if (CL17D.GetInt(FORMAT.SENJYUTU, 0, DSENJYUTU.CAN_SOSHI, enemysenjyutu) == 1)
                    {
                        temp_resultstate = 0;
                        if (enemyresult)
                        {//策略が通る場合、阻止出来るか決める
                            enemyresult = DdUtility.GetRandomTrue(40);
                        }

                        if (enemyresult == false)
                        {
                            myresult = true;
                            temp_resultstate = 1;
                        }
                        else
                        {
                            myresult = false;
                        }
                    }
                    switch (temp_resultstate)
                    {
                        case -1://流言が通じなかった場合
                            temp_str = "敵軍に正面から戦闘を仕掛けます。";
                            break;
                        case 0:
                            temp_str = "敵軍の策略の阻止に失敗しました。\n自軍が不利な条件で開戦します。";
                            break;
                        case 1:
                            temp_str = "敵軍の策略を阻止しました。";
                            break;
                    }
                }
                else
                {//敵軍が流言有り
                    int temp_ene_resultstate = -1;
                    // Mirror of the case above with the sides swapped: a blockable player strategy
                    // that fails, at its own roll or at the 40 roll, hands success to the enemy's
                    // 14 and gives state 1.
                    myresult = DdUtility.GetRandomTrue(myrate);
                    if (CL17D.GetInt(FORMAT.SENJYUTU, 0, DSENJYUTU.CAN_SOSHI, mysenjyutu) == 1)
                    {
                        temp_ene_resultstate = 0;
                        if (myresult)
                        {//策略が通る場合、阻止出来るか決める
                            myresult = DdUtility.GetRandomTrue(40);
                        }

                        if (myresult == false)
                        {
                            enemyresult = true;
                            temp_ene_resultstate = 1;
                        }
                        else
                        {
                            enemyresult = false;
                        }
                    }

                    switch (temp_ene_resultstate)
                    {
                        case -1://流言が通じなかった場合
                            temp_str = "敵軍に正面から戦闘を仕掛けます。";
                            break;
                        case 0:
                            temp_str = "自軍が有利な条件で開戦します。";
                            break;
                        case 1:
                            temp_str = "自軍の策略を妨害されました。\n自軍が不利な条件で開戦します。";
                            break;
                    }
                }
            }


            // SetData reads the enemy's point changes from the table.
            StrResult.SetData(myresult, enemyresult, mysenjyutu, enemysenjyutu, mypanel, temp_str);
        }

        /// <summary>
        /// True only in WAIT, when no exchange is in progress.
        /// </summary>
        public bool CanClick()
        {
            if (CurStatus == STATUS.WAIT)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// True while the map scrolls to the units and while they flash.
        /// </summary>
        public bool IsFlashing()
        {
            if (CurStatus == STATUS.START_FLASHING ||
                CurStatus == STATUS.START_MAPMOVE)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Checks whether the given force number and list index match one of the two units set by
        /// Start. It reads MyHeishi and EneHeishi, so it needs a prior Start that found the
        /// player's unit.
        /// </summary>
        public bool IsFlasingHeishi(int snum, int heishi_listnum)
        {
            if (snum == MyHeishi.Seiryoku)
            {
                if (MyHeishi_ListNum == heishi_listnum)
                {
                    return true;
                }
            }
            else if (snum == EneHeishi.Seiryoku)
            {
                if (EneHeishi_ListNum == heishi_listnum)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Releases the panel textures and the number drawer, then calls the empty Dispose.
        /// </summary>
        public void End()
        {
            DsFunc.End(BackTex);
            DdUtility.End(SenryakuNameTex);
            DdUtility.End(CostTex);
            DdUtility.End(RateTex);
            DsFunc.End(Suuji);
            DsFunc.End(BattleResultBackTex);
            DdUtility.End(BattleResultTex);

            Dispose();
        }

        public void Dispose()
        {
        }


    }

}
