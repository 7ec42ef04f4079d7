/*
 * Runs one battle screen between the player's force and an opposing force, and also resolves
 * battles between two forces with no drawing at all. SetStart copies both forces' units into two
 * mirrored panel grids, where column 0 is the front line, and starts a fade-in. The caller then
 * calls Draw every frame until it returns false. Each frame, DrawMain first advances the
 * BATTLE_MODE state machine (player selection, attack and counterattack animations, enemy thinking
 * and moves), then draws everything and reads clicks that can change that mode. CalcDamage writes
 * an attack's outcome into the shared B_Result, and SetBattleResultAndEnd copies it onto units and
 * morale only after the damage numbers have shown; when the fade-out ends, SetBattleResult applies
 * the winner and loser to the global force data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using JaldaFen;
using JaldaFen_SECOND;

namespace GALRENEX
{
    public class BattleController : IDisposable
    {
        /// <summary>
        /// Inner state machine of a battle, switched on by DrawMain once per frame. The player
        /// states come first and the ENEMY_ states mirror them. Clicks on units and both buttons
        /// take effect only while the value is NOTSELECT, so every other state blocks player input.
        /// LASTRESULT holds until the result window allows the fade-out.
        /// </summary>
        public enum BATTLE_MODE 
        { 
            NOTSELECT , 
            CURSOL_MYUNIT , 
            ATTACK_EFFECT , 
            ATTACK_DAMAGE , 
            DIFFENCE_EFFECT , 
            DIFFENCE_DAMAGE , 
            /// <summary>
            /// Entered after a player attack when a front slot has emptied. It animates one forward
            /// move at a time, and UnitMoveFunc_Total returns NOTSELECT after the last one.
            /// </summary>
            UNITMOVE_NOUNIT , 
            ENEMY_THINK , 
            ENEMY_WAIT , 
            ENEMY_ATTACK_EFFECT , 
            ENEMY_ATTACK_DAMAGE , 
            ENEMY_DIFFENCE_EFFECT , 
            ENEMY_DIFFENCE_DAMAGE , 
            /// <summary>
            /// The enemy's own repositioning chain, started from ENEMY_THINK. When it finishes, the
            /// enemy turn ends through TurnEndFunc.
            /// </summary>
            ENEMY_UNITMOVE , 
            /// <summary>
            /// Gap-filling moves after an enemy attack; when they finish, control goes back to
            /// ENEMY_THINK so another enemy unit can act.
            /// </summary>
            ENEMY_UNITMOVE_NOUNIT , 
            LASTRESULT 
        }
        /// <summary>
        /// One fixed screen slot of a side's grid. The slot keeps its coordinates and its action
        /// flag while UnitRef is swapped as units move, die or a new battle starts. The panels are
        /// created once in the BattleController constructor and reused for every battle.
        /// </summary>
        public class BattleUnitPanel : IDisposable
        {
            public UnitData UnitRef = null;
            /// <summary>
            /// Belongs to the slot, not to the unit. UnitMoveFunc_Total reassigns UnitRef only, so
            /// a unit that is moved inherits whatever flag the destination slot already holds.
            /// </summary>
            public bool IsAreadyAction = false;

            bool IsMyData = true;
            public int X_Num = -1;
            public int Y_Num = -1;
            public int XPosi = -1;
            public int YPosi = -1;

            /// <summary>
            /// Player panels extend leftward from the base and enemy panels rightward, and columns
            /// 2 and beyond get an extra 8 px gap. Example with the bases the constructor uses: a
            /// player panel at column 2, row 1 lands at X = 539 − 172 − 8 = 359, Y = 220 + 86 =
            /// 306, and the enemy panel at the same indices lands at X = 656 + 172 + 8 = 836.
            /// </summary>
            public BattleUnitPanel(bool ismydata,int x_num , int y_num , int x_posi_base , int y_posi_base )
            {
                IsMyData = ismydata;
                X_Num = x_num;
                Y_Num = y_num;
                if (IsMyData)
                {
                    XPosi = x_posi_base - 86*x_num;
                    if (x_num >= 2)
                    { XPosi -= 8; }
                    YPosi = y_posi_base + 86 * y_num;
                }
                else
                {
                    XPosi = x_posi_base + 86 * x_num;
                    if (x_num >= 2)
                    { XPosi += 8; }
                    YPosi = y_posi_base + 86 * y_num;
                }
            }


            //生きていて混乱していないユニットは未行動にする
            public void SetUnit(UnitData unit_ref)
            {
                // UnitRef is stored even when it is null, dead or KONRAN. In those cases the early
                // returns leave IsAreadyAction at its previous value instead of clearing it.
                UnitRef = unit_ref;
                if (unit_ref == null) { return; }
                if (unit_ref.CurHP == 0) { return; }
                if (unit_ref.Status == UNIT_STATUS.KONRAN) { return; }
                IsAreadyAction = false;
            }



            //-1  なんもしてない 
            //0 :ユニットを捉えてる
            //1 :ユニットをクリックしている
            public int DrawAndGetInput(int alpha, bool canselect)
            {
                // The cursor index passed to the draw call is 0 only when the slot is highlighted
                // and −1 otherwise. Empty or dead slots are drawn as an empty frame and keep
                // result at −1, so only a slot holding a living unit can ever report a click.
                int result = -1;
                int cursol_num = -1;
                if (canselect == true)
                { 
                    cursol_num = 0; }

                if (UnitRef == null)
                { CL17G.SLG_Task_Ref.UnitDrawCtrl.DrawNoUnit(XPosi, YPosi, 0, cursol_num, alpha, true); }
                else if (UnitRef.CurHP == 0)
                { CL17G.SLG_Task_Ref.UnitDrawCtrl.DrawNoUnit(XPosi, YPosi, 0, cursol_num, alpha, true); }
                else
                { result = CL17G.SLG_Task_Ref.UnitDrawCtrl.DrawBattleUnit(UnitRef.CL17D_Num, UnitRef.CurHP, XPosi-1, YPosi-1, alpha, cursol_num, UnitRef.Status); }

                return result;
            }

            public bool IsOnCursol(Point curpo)
            {
                // Hit-tests with YPosi − 1, the same one-pixel shift DrawAndGetInput applies when
                // drawing a unit. The clickable area therefore matches the drawn unit rather than
                // the raw slot position.
                return CL17G.SLG_Task_Ref.UnitDrawCtrl.IsOnUnitBattle(XPosi, YPosi-1, curpo);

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
        /// Scratch outcome of one attack. CalcDamage fills it, DrawMain reads it to queue effects
        /// and numbers, and SetBattleResultAndEnd applies it afterwards. The grids share the panel
        /// grids' [column][row] shape, while CanRecover is indexed by row of the attacker's front
        /// column.
        /// </summary>
        public class BattleResult
        {
            //アタック側ユニットの残りHP
            //-1なら、対象がいないことを表す
            public List<List<int>> AttackUnitHP = null;
            //アタック側ユニットへの回復量
            public List<List<int>> AttackHPCure = null;
            //アタックユニットへのダメージ
            public int AttackUnitDamage = 0;
            //アタック側ユニット士気への影響
            public int AttackSeni = 0;
            //アタック側ユニットの状態
            public UNIT_STATUS AttackUnitStatus = UNIT_STATUS.NORMAL;

            //ディフェンス側ユニットへのダメージ
            public List<List<int>> DiffenceUnitDamage = null;
            //ディフェンス側ユニットの残りHP
            public List<List<int>> DiffenceUnitHP = null;
            //ディフェンス側ユニット士気への影響
            public int DiffenceSeni = 0;
            //ディフェンス側ユニットの状態
            public List<List<UNIT_STATUS>> DiffenceUnitStatus = null;
            /// <summary>
            /// Gates DiffenceUnitStatus: SetBattleResultAndEnd copies a status only where this flag
            /// is true, so NORMAL in the status grid does not by itself overwrite a unit's status.
            /// </summary>
            public List<List<bool>> IsChangeDiffenceUnitStatus = null;


            //回復できるか
            public List<bool> CanRecover = null;

            /// <summary>
            /// Rewritten by every CalcDamage call. When true, DrawMain plays a counterattack from
            /// the target before the result is applied; when false, the result is applied right
            /// after the attacker's damage numbers.
            /// </summary>
            public bool IsHangeki = true;

            /// <summary>
            /// Allocates the grids with AttackUnitHP at 0. SetBattleResultAndEnd treats −1 as "no
            /// unit here", so Init must run before any result is used; CalcDamage calls it first
            /// for that reason.
            /// </summary>
            public BattleResult()
            {
                AttackUnitHP = new List<List<int>>();
                AttackHPCure = new List<List<int>>();
                DiffenceUnitDamage = new List<List<int>>();
                DiffenceUnitHP = new List<List<int>>();
                DiffenceUnitStatus = new List<List<UNIT_STATUS>>();
                IsChangeDiffenceUnitStatus = new List<List<bool>>();
                for (int i = 0; i < CL17C.BUTAI_YOKO + 1; i++)
                {
                    AttackUnitHP.Add(new List<int>());
                    AttackHPCure.Add(new List<int>());
                    DiffenceUnitDamage.Add(new List<int>());
                    DiffenceUnitHP.Add(new List<int>());
                    DiffenceUnitStatus.Add(new List<UNIT_STATUS>());
                    IsChangeDiffenceUnitStatus.Add(new List<bool>());
                    for (int j = 0; j < CL17C.BUTAI_TATE; j++)
                    {
                        AttackUnitHP[i].Add(0);
                        AttackHPCure[i].Add(0);
                        DiffenceUnitDamage[i].Add(0);
                        DiffenceUnitHP[i].Add(0);
                        DiffenceUnitStatus[i].Add(UNIT_STATUS.NORMAL);
                        IsChangeDiffenceUnitStatus[i].Add(false);
                    }
                }

                CanRecover = new List<bool>();
                for (int i = 0; i < CL17C.BUTAI_TATE; i++)
                { CanRecover.Add(false); }
            }
            /// <summary>
            /// Clears the per-slot grids, AttackUnitDamage and CanRecover. IsHangeki and the two
            /// morale fields are not reset here, because CalcDamage assigns them on every run.
            /// </summary>
            public void Init()
            {
                AttackUnitDamage = 0;
                for (int i = 0; i < CL17C.BUTAI_YOKO + 1; i++)
                {
                    for (int j = 0; j < CL17C.BUTAI_TATE; j++)
                    {
                        AttackUnitHP[i][j] = -1;
                        AttackHPCure[i][j] = 0;
                        DiffenceUnitDamage[i][j] = 0;
                        DiffenceUnitHP[i][j] = 0;
                        DiffenceUnitStatus[i][j] = UNIT_STATUS.NORMAL;
                        IsChangeDiffenceUnitStatus[i][j] = false;
                    }
                }

                for (int i = 0; i < CanRecover.Count; i++)
                { CanRecover[i] = false; }
            }


        }
        /// <summary>
        /// Outer screen mode driven by Draw. The order is NO → FADEIN (set by SetStart) → BATTLE →
        /// FADEOUT (set when the result window allows it) → NO.
        /// </summary>
        public enum MODE
        {
            NO , 
            FADEIN , 
            BATTLE , 
            FADEOUT

        }


        MODE CurMode;
        UnitDrawController UnitDrawCtrl_Link;
        AttackEffectController AttackEffectCtrl_Link;
        DsMultiTex BackTex;
        DsMultiTex TurnBackTex;
        DsMultiTex TurnMessageTex;
        DsSuuji TurnSuujiTex;
        DsSuuji SeniSuujiTex;
        DsSuuji GijyutuMajyutuSuujiTex;
        DsMultiTex SeiryokuNameTex;
        DsMultiTex[] WakuTex;
        DdButton TurnEndButton;
        DdButton TetaiButton;
        HeishiData MyHeishi_Ref;
        HeishiData EnemyHeishi_Ref;
        /// <summary>
        /// Indexed [column][row] with column 0 as the front line. The panels are built once in the
        /// constructor; SetStart and moves only change their UnitRef.
        /// </summary>
        List<List<BattleUnitPanel>> MyUnitList;
        List<List<BattleUnitPanel>> EnemyUnitList;
        DamageSuujiController DamageSuujiCtrl;
        BlinkWaku BlinkWakuCtrl;
        BattleResultWindow BResultWindow;
        BATTLE_MODE B_Mode;
        /// <summary>
        /// The unit currently acting: the player's selected unit, the enemy attacker chosen in
        /// ENEMY_THINK, or the unit being shifted by a move. SetBattleResultAndEnd writes the
        /// attacker's new status to it, so it must point at the attacker when a result is applied.
        /// </summary>
        UnitData CursolMoveUnit;
        UnitData TargetUnit;
        /// <summary>
        /// Chooses which side's grid the EnemyMovePoint indices refer to, both for drawing and for
        /// the final UnitRef swap.
        /// </summary>
        bool IsMyUnitMove;
        /// <summary>
        /// Despite its name, it holds moves for either side: entry 0 is the source slot and entry 1
        /// the destination while a move animates, and the list is empty otherwise. Entries beyond 1
        /// are never read.
        /// </summary>
        List<Point> EnemyMovePoint;
        float EnemyWait;
        /// <summary>
        /// Interpolation factor from 0 to 1 for the move animation. It is reset to 0 after each
        /// move.
        /// </summary>
        float EnemyMoveRate;
        /// <summary>
        /// Counts down once per full round, when the enemy turn ends. At 0, CheckBattleEnd decides
        /// the battle on morale.
        /// </summary>
        int TurnNokori;
        /// <summary>
        /// Per-slot highlight flags passed to DrawAndGetInput as canselect. SetCursolStatus
        /// recomputes them according to the current BATTLE_MODE.
        /// </summary>
        List<List<bool>> MyUnitCursolStatus;
        List<List<bool>> EnemyUnitCursolStatus;
        BattleResult B_Result;
        /// <summary>
        /// Used only by the auto-battle search, to skip units that have already attacked during one
        /// AutoBattleFunc call.
        /// </summary>
        Point[] AttackedUnit;
        /// <summary>
        /// Fade level on the 0–255 scale, kept as a float so that fractional steps per frame
        /// accumulate.
        /// </summary>
        float Alpha = 255f;
        int MySeiryokuNum = -1;
        int EnemySeiryokuNum = -1;
        int MyHeishi_ListNum = -1;
        int EnemyHeishi_ListNum = -1;
        /// <summary>
        /// Grid position of the acting unit. It is (−1, −1) whenever no unit is selected, and
        /// SetBattleResultAndEnd resets it after every attack.
        /// </summary>
        Point CursolUnitNum = Point.Zero;
        Point TargetUnitNum = Point.Zero;
        Point EnemyMovePointXY = Point.Zero;
        /// <summary>
        /// True until the first round completes. While set, attacks are limited to the unit types
        /// allowed by strategies 15 and 16, and confusion cannot clear.
        /// </summary>
        bool IsFirstTurn = true;
        /// <summary>
        /// Strategy ids for each side, stored by SetStart and consulted throughout damage,
        /// selection and turn-end rules. The value is −1 before any battle.
        /// </summary>
        int MySenryaku = -1;
        int EnemySenryaku = -1;

        public BattleController(UnitDrawController unitdraw_ctrl , AttackEffectController attackeffect_ctrl)
        {
            CurMode = MODE.NO;

            UnitDrawCtrl_Link = unitdraw_ctrl;
            AttackEffectCtrl_Link = attackeffect_ctrl;
            //背景テクスチャ
            BackTex = new DsMultiTex(6, 3, DS_MULTITEX_TYPE.XYXY, 64, 512, 64, 128);
            // Frame 0 is the left cap, frame 1 the repeated middle piece and frame 2 the right
            // cap, which is the order DrawBack selects them in.
            BackTex.SetTexUV(0, 00,  0);
            BackTex.SetTexUV(1, 15,  0);
            BackTex.SetTexUV(2, 115, 0);


            // The 48 frames are chosen later with a force's Seiryoku value through
            // ChangeUseVertexNum, so each force number from 0 to 47 has its own name image.
            SeiryokuNameTex = new DsMultiTex(1, 48, DS_MULTITEX_TYPE.XXXX, 128 , 32, 64 , 32);
            for(int i=0;i<32;i++)
            { SeiryokuNameTex.SetTexUV(i, 0,32 * i); }
            for (int i=32;i<47;i++)
            { SeiryokuNameTex.SetTexUV(i , 192,32*(i-32)); }
            SeiryokuNameTex.SetTexUV(47 , 192,672);


            TurnBackTex = new DsMultiTex(6, 1, DS_MULTITEX_TYPE.XYXY,256, 32, 256, 8);
            TurnBackTex.SetTexUV(0, 542, 672);
            // DrawMain draws frame 1 alone on the first turn and frame 0 followed by the
            // TurnNokori digits afterwards.
            TurnMessageTex = new DsMultiTex(6, 3, DS_MULTITEX_TYPE.XXXX, 128, 32, 32, 32);
            TurnMessageTex.SetTexUV(0, 800, 672);
            TurnMessageTex.SetTexUV(1, 800, 704);
            TurnMessageTex.SetTexUV(2, 640 ,736);
            // Each digit strip maps glyph i to digit i. The morale and technology strips use
            // identical UVs and differ only in the second DsSuuji argument.
            Tex2D suujitex = new Tex2D(6,10, 0, 0, 32, 32);
            for(int i=0;i<10;i++)
            { suujitex.SetTexUV(i, 32 * i, 736,32,32); }
            TurnSuujiTex = new DsSuuji(suujitex, 18);

            Tex2D suujitex1 = new Tex2D(6, 10, 0, 0, 32, 32);
            for (int i = 0; i < 10; i++)
            { suujitex1.SetTexUV(i, 320+32*i, 736, 32, 32); }
            SeniSuujiTex = new DsSuuji(suujitex1, 16);

            Tex2D suujitex2 = new Tex2D(6, 10, 0, 0, 32, 32);
            for (int i = 0; i < 10; i++)
            { suujitex2.SetTexUV(i, 320 + 32 * i, 736, 32, 32); }
            GijyutuMajyutuSuujiTex = new DsSuuji(suujitex2, 11);
            
            
            //自軍と敵軍情報
            WakuTex = new DsMultiTex[3];
            // Three frame pieces. DrawMain places piece 0 at the layout origin, piece 1 737 px to
            // its right, and piece 2 below piece 1.
            WakuTex[0] = new DsMultiTex(6, 1, DS_MULTITEX_TYPE.YYYY,true, 512, 256, 256, 128);
            WakuTex[0].SetTexUV(0, 160, 0);
            WakuTex[1] = new DsMultiTex(6, 1, DS_MULTITEX_TYPE.YYYY, true, 256, 128, 256, 64);
            WakuTex[1].SetTexUV(0, 160, 384);
            WakuTex[2] = new DsMultiTex(6, 1, DS_MULTITEX_TYPE.XXXX, 256, 16, 128, 16);
            WakuTex[2].SetTexUV(0, 160, 704);

            // Both buttons show one image for NORMAL and another shared by CURSOL, PUSH and CLICK,
            // so a pressed button looks the same as a hovered one.
            TurnEndButton = new DdButton(6, 0, 0, 256, 64, 234, 46, null);
            TurnEndButton.SetTexUV(DdButton.ButtonStatus.NORMAL, 704, 416);
            TurnEndButton.SetTexUV(DdButton.ButtonStatus.CURSOL, 704, 480);
            TurnEndButton.SetTexUV(DdButton.ButtonStatus.PUSH, 704, 480);
            TurnEndButton.SetTexUV(DdButton.ButtonStatus.CLICK, 704, 480);

            TetaiButton = new DdButton(6, 0, 0, 256, 64, 140, 46, null);
            TetaiButton.SetTexUV(DdButton.ButtonStatus.NORMAL, 704, 544);
            TetaiButton.SetTexUV(DdButton.ButtonStatus.CURSOL, 704, 608);
            TetaiButton.SetTexUV(DdButton.ButtonStatus.PUSH, 704, 608);
            TetaiButton.SetTexUV(DdButton.ButtonStatus.CLICK, 704, 608);

            DamageSuujiCtrl = new DamageSuujiController();
            BlinkWakuCtrl = new BlinkWaku();

            //ユニットリスト初期化
            MyUnitList = new List<List<BattleUnitPanel>>();
            EnemyUnitList = new List<List<BattleUnitPanel>>();
            // Builds both panel grids with BUTAI_YOKO + 1 columns, one more than a force's
            // UnitList holds. SetStart uses that extra column as an empty column 1, which the
            // front line is later refilled from.
            for (int i = 0; i < CL17C.BUTAI_YOKO+1; i++)
            { 
                MyUnitList.Add(new List<BattleUnitPanel>());
                EnemyUnitList.Add(new List<BattleUnitPanel>());
                for (int j = 0; j < CL17C.BUTAI_TATE; j++)
                { 
                    MyUnitList[i].Add(new BattleUnitPanel(true, i, j, 539, 220));
                    EnemyUnitList[i].Add(new BattleUnitPanel(false, i, j, 656, 220));
                }
            }
            // Gives CursolMoveUnit a non-null placeholder, so code that reads it before the first
            // selection of a battle does not dereference null.
            CursolMoveUnit = new UnitData(0, 0, 0);
            MyUnitCursolStatus = new List<List<bool>>();
            EnemyUnitCursolStatus = new List<List<bool>>();
            for (int i = 0; i < CL17C.BUTAI_YOKO + 1; i++)
            {
                MyUnitCursolStatus.Add(new List<bool>());
                EnemyUnitCursolStatus.Add(new List<bool>());
                for (int j = 0; j < CL17C.BUTAI_TATE; j++)
                {
                    MyUnitCursolStatus[i].Add(false);
                    EnemyUnitCursolStatus[i].Add(false);
                }
            }
            B_Result = new BattleResult();
            BResultWindow = new BattleResultWindow();

            // Three entries are allocated, but the auto-battle search writes only entries 0 and 1.
            AttackedUnit = new Point[3];

        }
        void Check(int alpha)
        {
        }
        /// <summary>
        /// Returns false only in MODE.NO, which lets the caller tell when the battle screen has
        /// finished. Every other mode draws the full screen through DrawMain.
        /// </summary>
        public bool Draw()
        {
            bool result = true;
            switch(CurMode)
            {
                case MODE.FADEIN:
                    // Alpha rises by 500 per unit of GetDeltaTime. For example, a fade from 0
                    // reaches 255 after 255/500 = 0.51 accumulated GetDeltaTime, and then the
                    // controller switches to BATTLE.
                    Alpha += GV.P_Timer.GetDeltaTime() * 500.0f;
                    if (Alpha > 255)
                    {
                        Alpha = 255;
                        CurMode = MODE.BATTLE;
                    }
                    DrawMain((int)Alpha);
                    break;
                case MODE.BATTLE:
                    Check((int)Alpha);
                    DrawMain((int)Alpha);
                    break;
                case MODE.FADEOUT:
                    Check(0);
                    // When the fade-out reaches 0, the mode becomes NO, so the outcome is applied
                    // exactly once. SetBattleResult then reads the winner from the result window,
                    // and B_Mode is reset so a new SetStart begins cleanly.
                    Alpha -= GV.P_Timer.GetDeltaTime() * 500.0f;
                    if (Alpha <= 0)
                    {
                        CL17G.MusicCtrl.Play(MusicController.TYPE.FIELD_MUSIC, true);

                        Alpha = 0;

                        CurMode = MODE.NO;
                        B_Mode = BATTLE_MODE.NOTSELECT;
                        SetBattleResult(BResultWindow.IsPlayerWin);
                        


                    }
                    // Still drawn on the frame that reaches alpha 0. Draw returns false only from
                    // the next call on.
                    DrawMain((int)Alpha);
                    break;
                default:
                    Check(0);
                    // With no battle running, Draw returns false and draws nothing, so the caller
                    // can keep calling it every frame.
                    result = false;
                    break;


            }
            return result;


        }
        /// <summary>
        /// Runs in two halves. The switch advances B_Mode for this frame; the drawing code after it
        /// also handles clicks on units and buttons, which can change B_Mode for the next frame.
        /// The order of drawing below sets the layering: background, frames, units, blink frames,
        /// attack effects, damage numbers, labels, buttons, the dragged or moving unit, then the
        /// result window.
        /// </summary>
        void DrawMain(int alpha)
        {
            Point curpo = GV.P_Input.GetCurPoint();

            switch (B_Mode)
            {
                case BATTLE_MODE.NOTSELECT:
                    // Only refreshes the highlights here. The actual selection of a player unit
                    // happens in the unit drawing loop below, when a highlighted slot reports a
                    // click.
                    SetCursolStatus(BATTLE_MODE.NOTSELECT);
                    break;
                case BATTLE_MODE.CURSOL_MYUNIT:
                    //カーソルセット
                    SetCursolStatus(BATTLE_MODE.CURSOL_MYUNIT);

                    // Acts on the first left-button DOWN after selection. A click on a highlighted
                    // enemy starts an attack, a click on one of the player's own slots tries a
                    // move, and any click that does neither cancels the selection.
                    if (GV.P_Input.GetButtonData(BUTTONDATA.LEFT) == BUTTONSTATUS.DOWN)
                    {
                        for (int i = 0; i < CL17C.BUTAI_YOKO+1; i++)
                        {
                            for (int j = 0; j < CL17C.BUTAI_TATE; j++)
                            {
                                if (EnemyUnitList[i][j].IsOnCursol(curpo) == true)
                                {
                                    if (EnemyUnitCursolStatus[i][j] == false)
                                    { continue; }

                                    // The mode changes before CalcDamage runs. The later check
                                    // against ATTACK_EFFECT relies on this to tell an attack apart
                                    // from a cancel or a move.
                                    B_Mode = BATTLE_MODE.ATTACK_EFFECT;
                                    CL17G.SoundCtrl.PlayAttackSound(CursolMoveUnit.CL17D_Num);
                                    TargetUnitNum.X = i;
                                    TargetUnitNum.Y = j;
                                    TargetUnit = EnemyUnitList[i][j].UnitRef;

                                    //ダメージ算定等々
                                    CalcDamage(MySeiryokuNum, EnemySeiryokuNum, CursolMoveUnit, CursolUnitNum.X, CursolUnitNum.Y, MyUnitList, TargetUnit, i, j, EnemyUnitList, MyHeishi_Ref, EnemyHeishi_Ref, MySenryaku , EnemySenryaku);
                                    BlinkWakuCtrl.StartBlink(true, CursolUnitNum.X, CursolUnitNum.Y);

                                    // Only columns 0 and 1 are scanned. Every attack pattern in
                                    // CalcDamage for a target the player can highlight writes
                                    // damage only into those two enemy columns.
                                    for (int ii = 0; ii < 2; ii++)
                                    {
                                        for (int jj = 0; jj < CL17C.BUTAI_TATE; jj++)
                                        {
                                            if (B_Result.DiffenceUnitDamage[ii][jj] != 0)
                                            {
                                                CL17G.SLG_Task_Ref.AttackDrawCtrl.StartEffect(EnemyUnitList[ii][jj].XPosi - 23, EnemyUnitList[ii][jj].YPosi - 23, CursolMoveUnit.CL17D_Num);
                                                BlinkWakuCtrl.StartBlink(false, ii, jj);
                                            }
                                        }
                                    }
                                }
                                else if (MyUnitList[i][j].IsOnCursol(curpo) == true)
                                {
                                    // canmove lists empty or dead slots that the selected unit's
                                    // column may move to (see CheckCanMove). Clicking any other
                                    // own slot still clears the selection below.
                                    List<Point> canmove = CheckCanMove(true, CursolUnitNum.X, CursolUnitNum.Y);
                                    bool IsMove = false;
                                    for (int k = 0; k < canmove.Count; k++)
                                    {
                                        if (canmove[k].X == i && canmove[k].Y == j)
                                        { IsMove = true; }
                                    }
                                    if (IsMove == true)
                                    {
                                        CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.BATTLE_UNITSET);
                                        MyUnitList[i][j].SetUnit(MyUnitList[CursolUnitNum.X][CursolUnitNum.Y].UnitRef);
                                        // Advancing from column 1 to column 0 keeps the unit able
                                        // to act this turn; any other move uses up its action.
                                        // SetUnit has already reset the flag, and these lines
                                        // overwrite that.
                                        if (i == 0 && CursolUnitNum.X == 1)
                                        { MyUnitList[i][j].IsAreadyAction = false; }
                                        else 
                                        { MyUnitList[i][j].IsAreadyAction = true; }
                                        // The source is cleared after SetUnit has copied the
                                        // reference, so the unit ends up in exactly one slot.
                                        MyUnitList[CursolUnitNum.X][CursolUnitNum.Y].UnitRef = null;

                                    }
                                    CursolUnitNum.X = -1;
                                    CursolUnitNum.Y = -1;
                                }
                            }
                        }
                        // Reached when the click started no attack, whether the unit moved or
                        // nothing was hit. Both cases return to NOTSELECT.
                        if (B_Mode != BATTLE_MODE.ATTACK_EFFECT)
                        { B_Mode = BATTLE_MODE.NOTSELECT; }

                    }
                    break;
                case BATTLE_MODE.ATTACK_EFFECT:

                    SetCursolStatus(BATTLE_MODE.ATTACK_EFFECT);
                    // Waits for the attack animation to finish. It then queues a damage number
                    // over each enemy slot with positive damage, a cure number over each healed
                    // attacker slot, and a cure effect on front-column rows flagged in CanRecover.
                    if (CL17G.SLG_Task_Ref.AttackDrawCtrl.IsAnimationEnd(10) == true)
                    {
                        //攻撃エフェクト終了
                        B_Mode = BATTLE_MODE.ATTACK_DAMAGE;

                        for (int i = 0; i < B_Result.DiffenceUnitDamage.Count; i++)
                        {
                            for (int j = 0; j < B_Result.DiffenceUnitDamage[i].Count; j++)
                            {
                                if (B_Result.DiffenceUnitDamage[i][j] > 0)
                                {
                                    DamageSuujiCtrl.AddDamageItem(EnemyUnitList[i][j].XPosi, EnemyUnitList[i][j].YPosi, false, i, j, B_Result.DiffenceUnitDamage[i][j]);
                                }
                            }
                        }
                        for (int i = 0; i < B_Result.AttackHPCure.Count; i++)
                        {
                            for (int j = 0; j < B_Result.AttackHPCure[i].Count; j++)
                            {
                                if (B_Result.AttackHPCure[i][j] != 0)
                                {
                                    DamageSuujiCtrl.AddCureItem(MyUnitList[i][j].XPosi, MyUnitList[i][j].YPosi, true, i, j, B_Result.AttackHPCure[i][j]);
                                }
                            }
                        }

                        //回復エフェクト
                        for (int i = 0; i < B_Result.CanRecover.Count; i++)
                        {
                            if (B_Result.CanRecover[i] == true)
                            {
                                // CanRecover rows refer to the attacker's column 0, matching the
                                // medic logic in CalcDamage, which only looks at that column.
                                BattleUnitPanel panel = MyUnitList[0][i];
                                CL17G.SLG_Task_Ref.AttackDrawCtrl.StartEffectCure(panel.XPosi - 23, panel.YPosi - 19);
                            }
                        }
                    }
                    break;
                case BATTLE_MODE.ATTACK_DAMAGE:
                    // IsEndDraw turns true once every number is older than 0.5, so the next phase
                    // starts while the numbers are still fading out.
                    if (DamageSuujiCtrl.IsEndDraw() == true)
                    {
                        //反撃が終わったか
                        if (B_Result.IsHangeki == true)
                        {
                            // Counterattack: the target's attack sound plays and an effect of the
                            // target's unit type is drawn over the attacker's slot. The attacker's
                            // damage number is queued once that effect ends.
                            CL17G.SoundCtrl.PlayAttackSound(EnemyUnitList[TargetUnitNum.X][TargetUnitNum.Y].UnitRef.CL17D_Num);
                            BattleUnitPanel panel = MyUnitList[CursolUnitNum.X][CursolUnitNum.Y];
                            CL17G.SLG_Task_Ref.AttackDrawCtrl.StartEffect(panel.XPosi - 23, panel.YPosi - 23, TargetUnit.CL17D_Num);
                            B_Mode = BATTLE_MODE.DIFFENCE_EFFECT;
                        }

                        else
                        {
                            BlinkWakuCtrl.EndBlink();

                            //攻撃側からの攻撃は終了
                            //ダメージとかの反映は行動終了後に反映

                            SetBattleResultAndEnd(true, MyUnitList, EnemyUnitList, MyHeishi_Ref, EnemyHeishi_Ref);

                            // CheckBattleEnd returns 0 for a player win and 1 for a loss. It runs
                            // before any gap-filling move, so a decided battle does not animate
                            // further moves.
                            int rslt = CheckBattleEnd();
                            if (rslt != -1)
                            {
                                string msg = "敵軍との戦闘に勝利しました。";
                                if (rslt == 1)
                                {
                                    msg = "敵軍との戦闘に敗北しました。";
                                }
                                BResultWindow.SetStart(rslt, msg);
                                B_Mode = BATTLE_MODE.LASTRESULT;
                            }
                            //ユニットリストに変更がないか確認
                            else if (UnitMoveFunc_Total(BATTLE_MODE.DIFFENCE_DAMAGE, true) == BATTLE_MODE.UNITMOVE_NOUNIT)
                            { B_Mode = BATTLE_MODE.UNITMOVE_NOUNIT; }
                            else
                            { B_Mode = BATTLE_MODE.NOTSELECT; }

                        }

                    }
                    break;

                case BATTLE_MODE.DIFFENCE_EFFECT:
                    if (CL17G.SLG_Task_Ref.AttackDrawCtrl.IsAnimationEnd(10) == true)
                    {
                        //ディフェンスエフェクト終了
                        B_Mode = BATTLE_MODE.DIFFENCE_DAMAGE;

                        // The attacker receives B_Result.AttackUnitDamage, the retaliation
                        // CalcDamage clamped to the attacker's remaining HP.
                        DamageSuujiCtrl.AddDamageItem(MyUnitList[CursolUnitNum.X][CursolUnitNum.Y].XPosi, MyUnitList[CursolUnitNum.X][CursolUnitNum.Y].YPosi, false, CursolUnitNum.X, CursolUnitNum.Y, B_Result.AttackUnitDamage);


                    }

                    break;

                case BATTLE_MODE.DIFFENCE_DAMAGE:
                    if (DamageSuujiCtrl.IsEndDraw() == true)
                    {
                        BlinkWakuCtrl.EndBlink();

                        //ディフェンス側からの攻撃は終了
                        //ダメージとかの反映は行動終了後に反映
                        SetBattleResultAndEnd(true, MyUnitList, EnemyUnitList, MyHeishi_Ref, EnemyHeishi_Ref);

                        // Same finishing sequence as the attack without a counter: apply the
                        // result, test for the end of the battle, then fill front gaps or return
                        // to selection.
                        int rslt = CheckBattleEnd();
                        if (rslt != -1)
                        {
                            string msg = "敵軍との戦闘に勝利しました。";
                            if (rslt == 1)
                            {
                                msg = "敵軍との戦闘に敗北しました。";
                            }
                            BResultWindow.SetStart(rslt, msg);
                            B_Mode = BATTLE_MODE.LASTRESULT;
                        }
                        //ユニットリストに変更がないか確認
                        else if (UnitMoveFunc_Total(BATTLE_MODE.DIFFENCE_DAMAGE, true) == BATTLE_MODE.UNITMOVE_NOUNIT)
                        { B_Mode = BATTLE_MODE.UNITMOVE_NOUNIT; }
                        else
                        { B_Mode = BATTLE_MODE.NOTSELECT; }

                    }
                    break;

                case BATTLE_MODE.UNITMOVE_NOUNIT:
                    // While moves animate, UnitMoveFunc_Total returns the curmode it was given. It
                    // returns NOTSELECT once no player or enemy front gap remains.
                    if (UnitMoveFunc_Total(BATTLE_MODE.DIFFENCE_DAMAGE, false) == BATTLE_MODE.NOTSELECT)
                    {
                        B_Mode = BATTLE_MODE.NOTSELECT;

                    }
                    break;
                case BATTLE_MODE.ENEMY_THINK:
                    //---------------------------------------
                    //ここで思考する
                    //---------------------------------------
                    SetCursolStatus(BATTLE_MODE.ENEMY_WAIT);
                    // Choose the attacker first, then a target it can reach. If no enemy unit can
                    // act, the target stays (−1, −1) and the enemy turn moves on to repositioning.
                    Point choised_attack_unit = EnemyThink_ChoiseAttackUnit();
                    Point choised_target_unit = new Point();
                    choised_target_unit.X = -1; choised_target_unit.Y = -1;
                    if (choised_attack_unit.X != -1)
                    { choised_target_unit = EnemyThink_ChoiseTargetUnit(choised_attack_unit, EnemyUnitList[choised_attack_unit.X][choised_attack_unit.Y]); }
                    

                    if (choised_target_unit.X != -1)
                    {
                        BlinkWakuCtrl.StartBlink(false, choised_attack_unit.X, choised_attack_unit.Y);
                        //バトル
                        B_Mode = BATTLE_MODE.ENEMY_WAIT;
                        TargetUnit = MyUnitList[choised_target_unit.X][choised_target_unit.Y].UnitRef;

                        //ダメージ算定等々
                        CalcDamage(EnemySeiryokuNum , MySeiryokuNum, EnemyUnitList[choised_attack_unit.X][choised_attack_unit.Y].UnitRef, choised_attack_unit.X, choised_attack_unit.Y, EnemyUnitList, TargetUnit, choised_target_unit.X, choised_target_unit.Y, MyUnitList, EnemyHeishi_Ref,MyHeishi_Ref, EnemySenryaku, MySenryaku);
                        for (int i = 0; i < 2; i++)
                        {
                            for (int j = 0; j < CL17C.BUTAI_TATE; j++)
                            {
                                if (B_Result.DiffenceUnitDamage[i][j] != 0)
                                {
                                    BlinkWakuCtrl.StartBlink(true, i, j);
                                }
                            }
                        }
                        
                        //攻撃側のデータを変更
                        CursolUnitNum = choised_attack_unit;
                        CursolMoveUnit = EnemyUnitList[choised_attack_unit.X][choised_attack_unit.Y].UnitRef;
                        TargetUnitNum = choised_target_unit;
                        TargetUnit = MyUnitList[choised_target_unit.X][choised_target_unit.Y].UnitRef;

                    }
                    //攻撃するユニットがいないなら、移動の確認
                    else if (UnitMoveFunc_Total(BATTLE_MODE.ENEMY_THINK, true) == BATTLE_MODE.ENEMY_UNITMOVE)
                    {
                        B_Mode = BATTLE_MODE.ENEMY_UNITMOVE;

                    }

                    else
                    {
                        //ターンエンド関数を呼び出し
                        TurnEndFunc(MyUnitList, EnemyUnitList, true, MySenryaku , true);
                        if (B_Mode != BATTLE_MODE.LASTRESULT)
                        { B_Mode = BATTLE_MODE.NOTSELECT; }

                    }
                    break;
                case BATTLE_MODE.ENEMY_WAIT:
                    
                    SetCursolStatus(BATTLE_MODE.ENEMY_WAIT);
                    // Adds a pause of 0.5 accumulated GetDeltaTime before the enemy attack
                    // animates. It then starts one effect over each damaged player slot in columns
                    // 0 and 1.
                    EnemyWait += GV.P_Timer.GetDeltaTime();
                    //もう少しバトルしたる感を出すために、敵が考えてる感を・・・
                    if (EnemyWait >= 0.5F)
                    {
                        EnemyWait = 0;
                        B_Mode = BATTLE_MODE.ENEMY_ATTACK_EFFECT;
                        CL17G.SoundCtrl.PlayAttackSound(EnemyUnitList[CursolUnitNum.X][CursolUnitNum.Y].UnitRef.CL17D_Num);
                        
                        for (int i = 0; i < 2; i++)
                        {
                            for (int j = 0; j < CL17C.BUTAI_TATE; j++)
                            {
                                if (B_Result.DiffenceUnitDamage[i][j] != 0)
                                {
                                    CL17G.SLG_Task_Ref.AttackDrawCtrl.StartEffect(MyUnitList[i][j].XPosi - 23, MyUnitList[i][j].YPosi - 23, EnemyUnitList[CursolUnitNum.X][CursolUnitNum.Y].UnitRef.CL17D_Num);

                                }
                            }
                        }
                        
                    }

                    break;
                case BATTLE_MODE.ENEMY_ATTACK_EFFECT:
                    SetCursolStatus(BATTLE_MODE.ENEMY_ATTACK_EFFECT);
                    // Mirror of ATTACK_EFFECT with the grids swapped: damage numbers go over
                    // player slots and cure numbers over enemy slots.
                    if (CL17G.SLG_Task_Ref.AttackDrawCtrl.IsAnimationEnd(10) == true)
                    {
                        //攻撃エフェクト終了
                        B_Mode = BATTLE_MODE.ENEMY_ATTACK_DAMAGE;
                        
                        for (int i = 0; i < B_Result.DiffenceUnitDamage.Count; i++)
                        {
                            for (int j = 0; j < B_Result.DiffenceUnitDamage[i].Count; j++)
                            {
                                if (B_Result.DiffenceUnitDamage[i][j] > 0)
                                {
                                    DamageSuujiCtrl.AddDamageItem(MyUnitList[i][j].XPosi, MyUnitList[i][j].YPosi, true, i, j, B_Result.DiffenceUnitDamage[i][j]);
                                }
                            }
                        }
                        for (int i = 0; i < B_Result.AttackHPCure.Count; i++)
                        {
                            for (int j = 0; j < B_Result.AttackHPCure[i].Count; j++)
                            {
                                if (B_Result.AttackHPCure[i][j] != 0)
                                {
                                    DamageSuujiCtrl.AddCureItem(EnemyUnitList[i][j].XPosi, EnemyUnitList[i][j].YPosi, true, i, j, B_Result.AttackHPCure[i][j]);
                                }
                            }
                        }
                    }

                    break;


                case BATTLE_MODE.ENEMY_ATTACK_DAMAGE:
                    SetCursolStatus(BATTLE_MODE.ENEMY_ATTACK_DAMAGE);
                    if (DamageSuujiCtrl.IsEndDraw() == true)
                    {
                        // Counterattack by the player's target: its attack sound plays and its
                        // effect is drawn over the enemy attacker's slot.
                        if (B_Result.IsHangeki == true)
                        {
                            CL17G.SoundCtrl.PlayAttackSound(TargetUnit.CL17D_Num);
                            BattleUnitPanel panel = EnemyUnitList[CursolUnitNum.X][CursolUnitNum.Y];
                            CL17G.SLG_Task_Ref.AttackDrawCtrl.StartEffect(panel.XPosi - 23, panel.YPosi - 23, MyUnitList[TargetUnitNum.X][TargetUnitNum.Y].UnitRef.CL17D_Num);
                            B_Mode = BATTLE_MODE.ENEMY_DIFFENCE_EFFECT;
                        }

                        else
                        {
                            BlinkWakuCtrl.EndBlink();

                            //攻撃側からの攻撃は終了
                            //ダメージとかの反映は行動終了後に反映

                            SetBattleResultAndEnd(false, EnemyUnitList, MyUnitList, EnemyHeishi_Ref, MyHeishi_Ref);

                            int rslt = CheckBattleEnd();
                            if (rslt != -1)
                            {
                                string msg = "敵軍との戦闘に勝利しました。";
                                if (rslt == 1)
                                {
                                    msg = "敵軍との戦闘に敗北しました。";
                                }
                                BResultWindow.SetStart(rslt, msg);
                                B_Mode = BATTLE_MODE.LASTRESULT;
                            }
                            //ユニットリストに変更がないか確認
                            else if (UnitMoveFunc_Total(BATTLE_MODE.ENEMY_DIFFENCE_DAMAGE, true) == BATTLE_MODE.ENEMY_UNITMOVE_NOUNIT)
                            { B_Mode = BATTLE_MODE.ENEMY_UNITMOVE_NOUNIT; }
                            else
                            { B_Mode = BATTLE_MODE.ENEMY_THINK; }

                        }

                    }
                    break;

                case BATTLE_MODE.ENEMY_DIFFENCE_EFFECT:
                    SetCursolStatus(BATTLE_MODE.ENEMY_DIFFENCE_EFFECT);
                    if (CL17G.SLG_Task_Ref.AttackDrawCtrl.IsAnimationEnd(10) == true)
                    {
                        //ディフェンスエフェクト終了
                        DamageSuujiCtrl.AddDamageItem(EnemyUnitList[CursolUnitNum.X][CursolUnitNum.Y].XPosi, EnemyUnitList[CursolUnitNum.X][CursolUnitNum.Y].YPosi, false, CursolUnitNum.X, CursolUnitNum.Y, B_Result.AttackUnitDamage);
                        B_Mode = BATTLE_MODE.ENEMY_DIFFENCE_DAMAGE;


                    }

                    break;

                case BATTLE_MODE.ENEMY_DIFFENCE_DAMAGE:
                    SetCursolStatus(BATTLE_MODE.ENEMY_DIFFENCE_DAMAGE);
                    if (DamageSuujiCtrl.IsEndDraw() == true)
                    {
                        BlinkWakuCtrl.EndBlink();

                        //ディフェンス側からの攻撃は終了
                        //ダメージとかの反映は行動終了後に反映
                        SetBattleResultAndEnd(false, EnemyUnitList, MyUnitList, EnemyHeishi_Ref, MyHeishi_Ref);

                        int rslt = CheckBattleEnd();
                        if (rslt != -1)
                        {
                            string msg = "敵軍との戦闘に勝利しました。";
                            if (rslt == 1)
                            {
                                msg = "敵軍との戦闘に敗北しました。";
                            }
                            BResultWindow.SetStart(rslt, msg);
                            B_Mode = BATTLE_MODE.LASTRESULT;
                        }
                        //ユニットリストに変更がないか確認
                        else if (UnitMoveFunc_Total(BATTLE_MODE.ENEMY_DIFFENCE_DAMAGE, true) == BATTLE_MODE.ENEMY_UNITMOVE_NOUNIT)
                        { B_Mode = BATTLE_MODE.ENEMY_UNITMOVE_NOUNIT; }
                        else
                        { B_Mode = BATTLE_MODE.ENEMY_THINK; }
                        

                    }
                    break;
                case BATTLE_MODE.ENEMY_UNITMOVE_NOUNIT:
                    // Keeps animating gap-filling moves. UnitMoveFunc_Total returns ENEMY_THINK
                    // after the last one because curmode is ENEMY_UNITMOVE_NOUNIT.
                    if (UnitMoveFunc_Total(BATTLE_MODE.ENEMY_UNITMOVE_NOUNIT, false) == BATTLE_MODE.ENEMY_THINK)
                    {
                        B_Mode = BATTLE_MODE.ENEMY_THINK;

                    }

                    break;

                case BATTLE_MODE.ENEMY_UNITMOVE:
                    // Each finished enemy move asks EnemyThink_UnitMove for another. NOTSELECT
                    // means none is left, and the enemy turn ends.
                    if (UnitMoveFunc_Total(BATTLE_MODE.ENEMY_UNITMOVE, false) == BATTLE_MODE.NOTSELECT)
                    {

                        //ターンエンド関数を呼び出し
                        //---------------------------
                        TurnEndFunc(MyUnitList, EnemyUnitList, true, MySenryaku , true);
                        //最後に勝敗が出てしまえば、終わり
                        int rslt = CheckBattleEnd();
                        if (rslt != -1)
                        {
                            string msg = "敵軍との戦闘に勝利しました。";
                            if (rslt == 1)
                            {
                                msg = "敵軍との戦闘に敗北しました。";
                            }
                            BResultWindow.SetStart(rslt, msg);
                            B_Mode = BATTLE_MODE.LASTRESULT;
                        }
                        else
                        {
                            B_Mode = BATTLE_MODE.NOTSELECT;
                        }
                    }
                    break;
                case BATTLE_MODE.LASTRESULT:
                    // The support HP is removed only on the first frame the window allows it. The
                    // same frame switches CurMode to FADEOUT, and the check above skips the
                    // removal after that.
                    if (BResultWindow.IsOKtoFadeoutAll() == true)
                    {
                        if (CurMode != MODE.FADEOUT)
                        {
                            //ここで支援HPクリア
                            MyHeishi_Ref.RemoveSupportHP(MySenryaku);
                            EnemyHeishi_Ref.RemoveSupportHP(EnemySenryaku);
                        }
                        CurMode = MODE.FADEOUT;
                    }
                    break;


            }




            //背景描画
            DrawBack(19, 130, Alpha);

            //枠描画
            int start_waku_drawpoint_x = 97;
            // Layout origin of the frame pieces. Every label, counter and button position below is
            // an offset from it.
            int start_waku_drawpoint_y = 152;
            WakuTex[0].Draw(start_waku_drawpoint_x, start_waku_drawpoint_y, Alpha);
            WakuTex[1].Draw(start_waku_drawpoint_x + 737, start_waku_drawpoint_y, Alpha);
            WakuTex[2].Draw(start_waku_drawpoint_x + 737, start_waku_drawpoint_y + 256 + 64, Alpha);

            //ターン描画
            TurnBackTex.Draw(start_waku_drawpoint_x + 428, start_waku_drawpoint_y + 5, Alpha);
            // The first turn shows a fixed message with no counter. Later turns show frame 0
            // followed by the TurnNokori digits.
            if (IsFirstTurn == true)
            {
                TurnMessageTex.ChangeUseVertexNum(1);
                TurnMessageTex.Draw(start_waku_drawpoint_x + 428 + 21 + 15, start_waku_drawpoint_y + 7, Alpha);
            }
            else
            {
                TurnMessageTex.ChangeUseVertexNum(0);
                TurnMessageTex.Draw(start_waku_drawpoint_x + 428 + 21, start_waku_drawpoint_y + 7, Alpha);
                TurnSuujiTex.Draw(start_waku_drawpoint_x + 428 + 166, start_waku_drawpoint_y + 10, TurnNokori, (int)Alpha,0);
            }
            //ユニット描画
            for (int i = 0; i < CL17C.BUTAI_YOKO + 1; i++)
            {
                for (int j = 0; j < CL17C.BUTAI_TATE; j++)
                {
                    bool draw = true;
                    // The source slot of an animating move is skipped, because the moving unit is
                    // drawn at its interpolated position further down.
                    if (EnemyMovePoint.Count != 0 && IsMyUnitMove == true)
                    {
                        if (EnemyMovePoint[0].X == i && EnemyMovePoint[0].Y == j)
                        { draw = false; }

                    }

                    // While a unit is selected, its slot is left undrawn, since the unit follows
                    // the cursor instead.
                    if (!(i == CursolUnitNum.X && j == CursolUnitNum.Y && B_Mode == BATTLE_MODE.CURSOL_MYUNIT))
                    {
                        if (draw == true)
                        {
                            // The && order matters: UnitRef.Status is read only after
                            // DrawAndGetInput returned 1, which it can do only for a non-null
                            // living unit.
                            if (MyUnitList[i][j].DrawAndGetInput(alpha, MyUnitCursolStatus[i][j]) == 1
                                && B_Mode == BATTLE_MODE.NOTSELECT
                                && MyUnitList[i][j].IsAreadyAction == false
                                && MyUnitList[i][j].UnitRef.Status != UNIT_STATUS.KONRAN)
                            {
                                // Under MySenryaku 10 or EnemySenryaku 10 or 17, only columns 0
                                // and 1 can be picked. This matches the highlight rule in
                                // SetCursolStatus.
                                if (MySenryaku == 10 || EnemySenryaku == 10 || EnemySenryaku == 17)
                                {
                                    //挟み撃ち、待ち伏せ
                                    if (i <= 1)
                                    {
                                        B_Mode = BATTLE_MODE.CURSOL_MYUNIT;
                                        CursolUnitNum.X = i;
                                        CursolUnitNum.Y = j;
                                        CursolMoveUnit = MyUnitList[i][j].UnitRef;
                                        CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.BATTLE_UNITSELECT);
                                    }
                                }
                                else
                                {
                                    //移動可能なユニットの場合
                                    B_Mode = BATTLE_MODE.CURSOL_MYUNIT;
                                    CursolUnitNum.X = i;
                                    CursolUnitNum.Y = j;
                                    CursolMoveUnit = MyUnitList[i][j].UnitRef;
                                    CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.BATTLE_UNITSELECT);
                                }
                            }
                        }

                    }


                }
            }
            for (int i = 0; i < CL17C.BUTAI_YOKO + 1; i++)
            {
                for (int j = 0; j < CL17C.BUTAI_TATE; j++)
                {
                    bool draw = true;
                    // Enemy slots are drawn with their highlights, but their click result is
                    // ignored; enemy targets are picked in the CURSOL_MYUNIT branch instead.
                    if (EnemyMovePoint.Count != 0 && IsMyUnitMove == false)
                    {
                        if (EnemyMovePoint[0].X == i && EnemyMovePoint[0].Y == j)
                        { draw = false; }
                    }
                    if (draw == true)
                    { EnemyUnitList[i][j].DrawAndGetInput(alpha, EnemyUnitCursolStatus[i][j]); }

                }
            }
            BlinkWakuCtrl.Draw();

            //戦闘アニメーション
            CL17G.SLG_Task_Ref.AttackDrawCtrl.DrawAll();
            DamageSuujiCtrl.Draw();

            //勢力名
            SeiryokuNameTex.ChangeUseVertexNum(MyHeishi_Ref.Seiryoku);
            SeiryokuNameTex.Draw(start_waku_drawpoint_x + 5, start_waku_drawpoint_y + 5, Alpha);
            SeiryokuNameTex.ChangeUseVertexNum(EnemyHeishi_Ref.Seiryoku);
            SeiryokuNameTex.Draw(start_waku_drawpoint_x + 828, start_waku_drawpoint_y + 5, Alpha);

            //兵士
            SeniSuujiTex.Draw(start_waku_drawpoint_x + 5 + 223, start_waku_drawpoint_y + 26, MyHeishi_Ref.Seni, (int)Alpha,1);
            SeniSuujiTex.Draw(start_waku_drawpoint_x + 828 + 223, start_waku_drawpoint_y + 26, EnemyHeishi_Ref.Seni, (int)Alpha,1);
            // The technology values come from GAMEGLOBAL.SDataList by force number; these are the
            // same values that CalcGunjiGijyutuMajyutuGijyutuHosei turns into damage multipliers.
            GijyutuMajyutuSuujiTex.Draw(start_waku_drawpoint_x + 5 + 46, start_waku_drawpoint_y + 37, GAMEGLOBAL.SDataList[MySeiryokuNum].GunjiGijyutu, (int)Alpha,0);
            GijyutuMajyutuSuujiTex.Draw(start_waku_drawpoint_x + 5 + 143, start_waku_drawpoint_y + 37, GAMEGLOBAL.SDataList[MySeiryokuNum].MajyutuGijyutu, (int)Alpha,0);
            GijyutuMajyutuSuujiTex.Draw(start_waku_drawpoint_x + 5 + 46 + 828, start_waku_drawpoint_y + 37, GAMEGLOBAL.SDataList[EnemySeiryokuNum].GunjiGijyutu, (int)Alpha,0);
            GijyutuMajyutuSuujiTex.Draw(start_waku_drawpoint_x + 5 + 143 + 828, start_waku_drawpoint_y + 37, GAMEGLOBAL.SDataList[EnemySeiryokuNum].MajyutuGijyutu, (int)Alpha,0);


            



            //ターンエンドボタン
            if (TurnEndButton.GetButtonStatusAndDraw(start_waku_drawpoint_x + 2, start_waku_drawpoint_y + 502 - 140, Alpha) == DdButton.ButtonStatus.CLICK && B_Mode == BATTLE_MODE.NOTSELECT)
            {
                //敵味方テーブル、ターンリセットと味方優先
                B_Mode = BATTLE_MODE.ENEMY_THINK;
                TurnEndFunc(EnemyUnitList, MyUnitList, false, EnemySenryaku , false);

            }

            //撤退ボタン
            if (TetaiButton.GetButtonStatusAndDraw(start_waku_drawpoint_x + 244, start_waku_drawpoint_y + 502 - 140, Alpha) == DdButton.ButtonStatus.CLICK && B_Mode == BATTLE_MODE.NOTSELECT)
            {
                // Retreat shows result 1, the same code CheckBattleEnd uses for a defeat, and then
                // goes to LASTRESULT.
                BResultWindow.SetStart(1, "自軍は撤退しました。");
                B_Mode = BATTLE_MODE.LASTRESULT;

            }

            //カーソル位置の兵士を表示
            if (B_Mode == BATTLE_MODE.CURSOL_MYUNIT)
            {
                // The selected unit is drawn at the cursor position, replacing its hidden slot.
                CL17G.SLG_Task_Ref.UnitDrawCtrl.Draw(CursolMoveUnit.CL17D_Num, curpo.X, curpo.Y, alpha);
            }
            //移動のときは現在移動中のユニット
            else if (EnemyMovePoint.Count != 0)
            {
                //マネージ側は記録しているポジションから変数を参照して情報を取ればいい
                if (IsMyUnitMove == true)
                {
                    // The source slot still holds the moving unit until the move finishes, because
                    // UnitMoveFunc_Total swaps UnitRef only at the end.
                    CL17G.SLG_Task_Ref.UnitDrawCtrl.Draw(MyUnitList[EnemyMovePoint[0].X][EnemyMovePoint[0].Y].UnitRef.CL17D_Num, EnemyMovePointXY.X, EnemyMovePointXY.Y, alpha);
                }
                else
                {
                    CL17G.SLG_Task_Ref.UnitDrawCtrl.Draw(EnemyUnitList[EnemyMovePoint[0].X][EnemyMovePoint[0].Y].UnitRef.CL17D_Num, EnemyMovePointXY.X, EnemyMovePointXY.Y, alpha);

                }

            }

            BResultWindow.Draw();









        }



        /*******************************************************
         * ターンエンド関数
         * 引数1:次ターンのユニットリスト
         * 引数2:現ターンのユニットリスト
         * 引数3:ターン経過をするか
         * 引数4:ターンエンド先の戦略
         * 引数5:ターンエンド先が敵か
         * ****************************************************
         * 説明
         * ターンエンドしたときの
         * 持続ダメージ
         * ユニット状態変化
         * ターン経過
         * *****************************************************
         */
        void TurnEndFunc(List<List<BattleUnitPanel>> nextunitlist ,List<List<BattleUnitPanel>> curunitlist ,bool isturnchange , int next_seiryoku_senryaku, bool ismyturn)
        {
            //次のターンの更新
            for (int i = 0; i < nextunitlist.Count; i++)
            {
                // Every living unit in the side about to act is made ready, in any column and
                // including confused units. Selection rejects KONRAN separately.
                for (int j = 0; j < nextunitlist[i].Count; j++)
                {
                    if (CheckCanSelect(nextunitlist[i][j], false, false , -1 , -1) == true)
                    {
                        nextunitlist[i][j].IsAreadyAction = false;
                    }
                }
            }

            //現ターンのユニットリスト
            for (int i = 0; i < curunitlist.Count; i++)
            {
                for (int j = 0; j < curunitlist[i].Count; j++)
                {
                    // The turn-end effects below apply only to living units of the side that has
                    // just acted.
                    if (CheckCanSelect(curunitlist[i][j], false, false, -1, -1) == true)
                    {

                        //混乱は毎ターンチェックされる
                        if (curunitlist[i][j].UnitRef.Status == UNIT_STATUS.KONRAN)
                        {
                            // Confusion clears after a successful GetRandomTrue(40) roll, but
                            // never during the first round. A unit that stays confused skips the
                            // burn and stance steps below, while one that recovers goes on to them
                            // in the same call.
                            if (DdUtility.GetRandomTrue(40) == true)
                            {
                                if (IsFirstTurn == true)
                                { continue; }
                                curunitlist[i][j].UnitRef.Status = UNIT_STATUS.NORMAL;
                            }
                            else
                            { continue; }
                        }


                        if (curunitlist[i][j].UnitRef.Status == UNIT_STATUS.GOUKA)
                        {
                            // Burn takes an eighth of the current HP, at least 1, and cannot kill.
                            // Example: HP 20 loses 2 and ends at 18; HP 5 loses 1 and ends at 4;
                            // HP 1 drops to 0 and is set back to 1, although a damage of 1 is
                            // still shown. This method never clears GOUKA, and a burning unit
                            // skips the stance rolls.
                            int damage = curunitlist[i][j].UnitRef.CurHP / 8;
                            if (damage == 0)
                            { damage = 1; }
                            curunitlist[i][j].UnitRef.CurHP -= damage;
                            if (curunitlist[i][j].UnitRef.CurHP <= 0)
                            { curunitlist[i][j].UnitRef.CurHP = 1; }
                            DamageSuujiCtrl.AddDamageItem(curunitlist[i][j].XPosi, curunitlist[i][j].YPosi, ismyturn, i, j, damage);

                        }
                        else
                        {
                            //防御スキル発現
                            int taisei = -1;//使わないと-1、0なら射撃、1なら結界

                            // Each unit type either gets a stance category (0 or 1), rolled below,
                            // or rolls its own status directly. When a direct roll fails, the unit
                            // keeps its previous status, and types with no case here are left
                            // unchanged.
                            switch (curunitlist[i][j].UnitRef.CL17D_Num)
                            {
                                case 1:
                                    taisei = 0;
                                    break;
                                case 2:
                                    taisei = 1;
                                    break;
                                case 3:
                                    if (DdUtility.GetRandomTrue(33) == true)
                                    { curunitlist[i][j].UnitRef.Status = UNIT_STATUS.ISSEN; }
                                    break;
                                case 4:
                                    if (DdUtility.GetRandomTrue(33) == true)
                                    { curunitlist[i][j].UnitRef.Status = UNIT_STATUS.MAKOU; }
                                    break;
                                case 6:
                                    if (DdUtility.GetRandomTrue(40) == true)
                                    { curunitlist[i][j].UnitRef.Status = UNIT_STATUS.TEPPEKI; }
                                    break;
                                case 7:
                                    taisei = 1;
                                    break;
                                case 8:
                                    taisei = 1;
                                    break;
                                case 9:
                                    taisei = 1;
                                    break;
                                case 10:
                                    taisei = 1;
                                    break;
                                case 11:
                                    taisei = 0;
                                    break;
                                case 12:
                                    taisei = 0;
                                    break;
                                case 13:
                                    taisei = 0;
                                    break;
                                case 14:
                                    if (DdUtility.GetRandomTrue(90) == true)
                                    { curunitlist[i][j].UnitRef.Status = UNIT_STATUS.SYAGEKI; }
                                    break;
                                default:
                                    break;
                            }


                            //戦略が錯綜なら、作用しない
                            if (next_seiryoku_senryaku != 13)
                            {
                                switch (taisei)
                                {
                                    // Category 0 draws SYAGEKI or NORMAL on a GetRandomTrue(50)
                                    // roll. Category 1 draws KEKKAI or NORMAL the same way, so a
                                    // stance held from the last turn can also be lost here.
                                    case 0:
                                        if (curunitlist[i][j].UnitRef.CL17D_Num == 14)
                                        { continue; }
                                        if (DdUtility.GetRandomTrue(50) == true)
                                        { curunitlist[i][j].UnitRef.Status = UNIT_STATUS.SYAGEKI; }
                                        else
                                        { curunitlist[i][j].UnitRef.Status = UNIT_STATUS.NORMAL; }
                                        break;
                                    case 1:
                                        if (DdUtility.GetRandomTrue(50) == true)
                                        { curunitlist[i][j].UnitRef.Status = UNIT_STATUS.KEKKAI; }
                                        else
                                        { curunitlist[i][j].UnitRef.Status = UNIT_STATUS.NORMAL; }
                                        break;
                                    default:
                                        break;
                                }
                            }






                        }

                    }
                }
            }



            if (isturnchange == true)
            {
                // Runs only when the enemy turn ends. Clearing IsFirstTurn unlocks normal attacks
                // and confusion recovery, and with TurnNokori at 0, CheckBattleEnd decides on
                // morale.
                IsFirstTurn = false;
                TurnNokori--;

                //ターンが０になっているかのチェック
                int rslt = CheckBattleEnd();
                if (rslt != -1)
                {
                    string msg = "敵軍との戦闘に勝利しました。";
                    if (rslt == 1)
                    {
                        msg = "敵軍との戦闘に敗北しました。";
                    }
                    BResultWindow.SetStart(rslt, msg);
                    B_Mode = BATTLE_MODE.LASTRESULT;
                }
                
            }
        }

        /// <summary>
        /// Recomputes both highlight grids for the given mode. Drawing uses them as the clickable
        /// and marked slots, and the click handlers rely on them to know which enemy may be
        /// attacked.
        /// </summary>
        void SetCursolStatus(BATTLE_MODE b_mode)
        {
            switch(b_mode)
            {
                case BATTLE_MODE.NOTSELECT:
                    for(int i=0;i<MyUnitCursolStatus.Count;i++)
                    {
                        for(int j=0;j<MyUnitCursolStatus[i].Count;j++)
                        {
                            // Confusion is not checked here, so a confused unit can be
                            // highlighted; the click handler in DrawMain rejects KONRAN units.
                            if (MyUnitList[i][j].UnitRef == null)
                            {MyUnitCursolStatus[i][j] = false;}
                            else if (MyUnitList[i][j].UnitRef.CurHP <= 0)
                            { MyUnitCursolStatus[i][j] = false; }
                            else if (MyUnitList[i][j].IsAreadyAction == true)
                            { MyUnitCursolStatus[i][j] = false; }
                            else if (MySenryaku == 10 || EnemySenryaku == 10 || EnemySenryaku == 17)
                            {
                                if (i > 1)
                                { MyUnitCursolStatus[i][j] = false; }
                                else
                                { MyUnitCursolStatus[i][j] = true; }
                            }
                            else
                            { MyUnitCursolStatus[i][j] = true; }
                        }
                    }
                    for(int i=0;i<EnemyUnitCursolStatus.Count;i++)
                    {
                        for(int j=0;j<EnemyUnitCursolStatus[i].Count;j++)
                        {
                            EnemyUnitCursolStatus[i][j] = false;
                        }
                    }

                    break;
                case BATTLE_MODE.CURSOL_MYUNIT:
                    // While a unit is held, own slots are lit only where it may move, and enemy
                    // slots only where it may attack.
                    List<Point> movelist = CheckCanMove(true, CursolUnitNum.X, CursolUnitNum.Y);
                    for (int i = 0; i < MyUnitCursolStatus.Count; i++)
                    {
                        for (int j = 0; j < MyUnitCursolStatus[i].Count; j++)
                        {
                            //移動か攻撃か、廻りよう
                            bool ismove = false;
                            for(int k=0;k<movelist.Count;k++)
                            {
                                if (i == movelist[k].X && j == movelist[k].Y)
                                { ismove = true; }
                            }
                            if (ismove == true)
                            { MyUnitCursolStatus[i][j] = true; }
                            else
                            { MyUnitCursolStatus[i][j] = false; }
                        }
                    }
                    for (int i = 0; i < EnemyUnitCursolStatus.Count; i++)
                    {
                        for (int j = 0; j < EnemyUnitCursolStatus[i].Count; j++)
                        {
                            // In the first round, MySenryaku 15 allows only units whose type
                            // string is "間接" to attack, and 16 only "魔術"; with any other strategy,
                            // no enemy is highlighted.
                            if (IsFirstTurn == true)
                            {
                                if (MySenryaku == 15)
                                {
                                    SetUnitStatusForBattle(i, j, IsFirstTurn, true, false);
                                }
                                else if (MySenryaku == 16)
                                {
                                    SetUnitStatusForBattle(i, j, IsFirstTurn, false, true);
                                }
                                else
                                { EnemyUnitCursolStatus[i][j] = false; }
                            }

                            else
                            { SetUnitStatusForBattle(i, j, IsFirstTurn, false, false); }
                        }
                    }
                    break;
                case BATTLE_MODE.ATTACK_EFFECT:
                    SetCursolStatus_MyAttack();
                    break;
                case BATTLE_MODE.ATTACK_DAMAGE:
                    SetCursolStatus_MyAttack();
                    break;
                case BATTLE_MODE.DIFFENCE_EFFECT:
                    SetCursolStatus_MyAttack();
                    break;
                case BATTLE_MODE.DIFFENCE_DAMAGE:
                    SetCursolStatus_MyAttack();
                    break;


                case BATTLE_MODE.ENEMY_ATTACK_EFFECT:
                    SetCursolStatus_EnemyAttack();
                    break;

                case BATTLE_MODE.ENEMY_ATTACK_DAMAGE:
                    SetCursolStatus_EnemyAttack();
                    break;
                case BATTLE_MODE.ENEMY_DIFFENCE_EFFECT:
                    SetCursolStatus_EnemyAttack();
                    break;
                case BATTLE_MODE.ENEMY_DIFFENCE_DAMAGE:
                    SetCursolStatus_EnemyAttack();
                    break;

                // These two modes leave the flags as they were, so the last highlights stay
                // visible while moves animate or the enemy decides.
                case BATTLE_MODE.UNITMOVE_NOUNIT:
                case BATTLE_MODE.ENEMY_THINK:
                    break;
                case BATTLE_MODE.ENEMY_WAIT:
                    SetCursolStatus_EnemyAttack();
                    break;

                default:
                    break;
            }
        }

        //対ユニットの場合のセットカーソルステータス方式
        void SetUnitStatusForBattle(int x , int y , bool isfirstturn , bool is_syageki , bool is_mahou)
        {
            int move_unitnum = CursolMoveUnit.CL17D_Num;
            if (EnemyUnitList[x][y].UnitRef == null)
            {EnemyUnitCursolStatus[x][y] = false;return;}

            if (EnemyUnitList[x][y].UnitRef.CurHP <= 0)
            { EnemyUnitCursolStatus[x][y] = false; return; }

            bool result = true;

            if (isfirstturn == true)
            {
                result = false;
                if (is_syageki == true && CL17D.GetString(FORMAT.UNIT, 0, DUNIT.TYPE, move_unitnum) == "間接")
                { result = true; }
                if (is_mahou == true && CL17D.GetString(FORMAT.UNIT, 0, DUNIT.TYPE, move_unitnum) == "魔術")
                { result = true; }
            }
            if(result == false)
            { EnemyUnitCursolStatus[x][y] = false;return;}

            //CursolUnitNumが味方のユニット
            switch (CursolUnitNum.X)
            {
                //味方が１列目なら
                case 0:
                    if (x == 0)
                    { EnemyUnitCursolStatus[x][y] = true; }
                    else
                    { EnemyUnitCursolStatus[x][y] = false; }
                    break;
                case 1:
                    if (MyUnitList[CursolUnitNum.X][CursolUnitNum.Y].UnitRef.CL17D_Num == 12 && MyUnitList[CursolUnitNum.X][CursolUnitNum.Y].UnitRef.Status == UNIT_STATUS.NORMAL && x == 0)
                    {
                        EnemyUnitCursolStatus[x][y] = true;
                    }
                    else if (MySenryaku == 9 && x == 0)
                    { EnemyUnitCursolStatus[x][y] = true; }
                    else
                    { EnemyUnitCursolStatus[x][y] = false; }
                    break;
                default:
                    EnemyUnitCursolStatus[x][y] = false;
                    break;
            }
        }


        //攻撃のチェック
        void SetCursolStatus_MyAttack()
        {
            //テーブルのリセット
            for (int j = 0; j < MyUnitCursolStatus.Count; j++)
            {
                for (int k = 0; k < MyUnitCursolStatus[j].Count; k++)
                {
                    if (CursolUnitNum.X == j && CursolUnitNum.Y == k)
                    { MyUnitCursolStatus[j][k] = true; }
                    else
                    { MyUnitCursolStatus[j][k] = false; }
                }
            }
            for (int j = 0; j < EnemyUnitCursolStatus.Count; j++)
            {
                for (int k = 0; k < EnemyUnitCursolStatus[j].Count; k++)
                {
                    if (B_Result.DiffenceUnitDamage[j][k] != 0)
                    { EnemyUnitCursolStatus[j][k] = true; }
                    else
                    { EnemyUnitCursolStatus[j][k] = false; }
                }
            }
        }
        /// <summary>
        /// Mirror for enemy attacks: the enemy attacker is lit on its side and the player's damaged
        /// slots on the other.
        /// </summary>
        void SetCursolStatus_EnemyAttack()
        {
            //テーブルのリセット
            for (int j = 0; j < EnemyUnitCursolStatus.Count; j++)
            {
                for (int k = 0; k < EnemyUnitCursolStatus[j].Count; k++)
                {
                    if (CursolUnitNum.X == j && CursolUnitNum.Y == k)
                    { EnemyUnitCursolStatus[j][k] = true; }
                    else
                    { EnemyUnitCursolStatus[j][k] = false; }
                }
            }
            for (int j = 0; j < MyUnitCursolStatus.Count; j++)
            {
                for (int k = 0; k < MyUnitCursolStatus[j].Count; k++)
                {
                    if (B_Result.DiffenceUnitDamage[j][k] != 0)
                    { MyUnitCursolStatus[j][k] = true; }
                    else
                    { MyUnitCursolStatus[j][k] = false; }
                }
            }

        }

        /// <summary>
        /// Computes a whole exchange into B_Result: the retaliation the attacker takes, damage and
        /// remaining HP for each hit defender, heals, recover flags, both morale values and status
        /// changes. Unit data is not modified here except for the unit-11 status reset at the end.
        /// </summary>
        void CalcDamage(int attack_seiryoku, int diffence_seiryoku, UnitData attack_unit, int attack_x, int attack_y, List<List<BattleUnitPanel>> attack_panellist, UnitData diffence_unit, int diffence_x, int diffence_y, List<List<BattleUnitPanel>> diffence_panellist, HeishiData attack_heishi, HeishiData diffence_heishi, int attack_senryaku, int diffence_senryaku)
        {
            B_Result.Init();

            // Holds X = damage and Y = remaining HP per defender slot. Slots left at zero were not
            // hit, which the later loops read as no change.
            Point[,] result_matrix = new Point[CL17C.BUTAI_YOKO + 1, CL17C.BUTAI_TATE];
            for (int i = 0; i < CL17C.BUTAI_YOKO + 1; i++)
            {
                for (int j = 0; j < CL17C.BUTAI_TATE; j++)
                {
                    result_matrix[i, j] = Point.Zero;
                }
            }
            //攻撃し、２つのバトルを算出
            float diffence_unit_teikou0 = (int)((float)CL17D.GetInt(FORMAT.UNIT, 0, DUNIT.TEIKOU, diffence_unit.CL17D_Num) * (2.0f + 0.7f * (float)diffence_unit.CurHP / 8.0f));
            // Called with the defender as the attacking force, because this multiplier applies to
            // the retaliation, not to the attacker's damage.
            float gunji_gijyutu_majyutu_hosei = CalcGunjiGijyutuMajyutuGijyutuHosei(diffence_seiryoku, attack_seiryoku);
            int attack_unit_diffence0 = CL17D.GetInt(FORMAT.UNIT, 0, DUNIT.DIFFENCE, attack_unit.CL17D_Num);
            // damage_hosei0 scales the attacker's outgoing damage and damage_hosei1 the
            // retaliation it receives. Both start at 1 and are adjusted by statuses, morale and
            // strategies below.
            float damage_hosei0 = 1.0f;
            float damage_hosei1 = 1.0f;

            bool hangeki = true;
            // An attacker in KEKKAI takes 0.7 retaliation. A defender in KEKKAI cuts outgoing
            // damage to 0.7 and removes its own morale loss, and TEPPEKI cuts outgoing damage to
            // 0.4.
            if (attack_unit.Status == UNIT_STATUS.KEKKAI)
            {
                damage_hosei1 = 0.7f;
            }
            if (diffence_unit.Status == UNIT_STATUS.KEKKAI)
            {
                damage_hosei0 = 0.7f;
                hangeki = false;
            }
            else if (diffence_unit.Status == UNIT_STATUS.TEPPEKI)
            { damage_hosei0 = 0.4f; }

            // These are added after the defender multiplier. Example: a MAKOU attacker against a
            // TEPPEKI defender ends at 0.4 + 0.3 = 0.7.
            switch (attack_unit.Status)
            {
                //魔光で増加
                case UNIT_STATUS.MAKOU:
                    damage_hosei0 += 0.3f;
                    break;
                //一閃で減少
                case UNIT_STATUS.ISSEN:
                    damage_hosei0 -= 0.1f;
                    break;
                default:
                    break;
            }
            
            //士気による調整
            if (attack_unit.CL17D_Num != 5)
            {
                // Morale scales damage less for units whose type string is "直接". Example at Seni
                // 50: "直接" gives 350/400 = 0.875 and other types 150/200 = 0.75; at Seni 100 both
                // give 1.0. Unit 5 is left out of this scaling on both sides.
                if (CL17D.GetString(FORMAT.UNIT, 0, DUNIT.TYPE, attack_unit.CL17D_Num) == "直接")
                { damage_hosei0 *= (float)(attack_heishi.Seni + 300) / (float)400; }
                else
                { damage_hosei0 *= (float)(attack_heishi.Seni + 100) / (float)200; }
            }

            if (diffence_unit.CL17D_Num != 5)
            {
                //診療兵は計算から除外
                if (CL17D.GetString(FORMAT.UNIT, 0, DUNIT.TYPE, diffence_unit.CL17D_Num) == "直接")
                { damage_hosei1 *= (float)(diffence_heishi.Seni+300) / (float)400; }
                else
                { damage_hosei1 *= (float)(diffence_heishi.Seni + 100) / (float)200; }
            }
            
            //戦略効果を取得して補正
            switch (attack_senryaku)
            {
                case 2://火計
                    damage_hosei1 *= 0.75f;
                    damage_hosei0 *= 0.75f;
                    break;
                case 5://空城計
                    damage_hosei1 *= 0.25f;
                    damage_hosei0 *= 0.25f;
                    break;
                case 6://苦肉検
                    if (CL17D.GetString(FORMAT.UNIT, 0, DUNIT.TYPE, attack_unit.CL17D_Num) == "直接")
                    { damage_hosei0 *= 1.5f; }
                    else
                    { damage_hosei0 *= 1.4f; }
                    damage_hosei1 *= 1.4f;
                    break;
                case 7://修練試合
                    if (CL17D.GetString(FORMAT.UNIT, 0, DUNIT.TYPE, attack_unit.CL17D_Num) == "魔術")
                    { damage_hosei0 *= 1.2f; }
                    break;
                case 14://夜襲
                    damage_hosei0 *= 0.95f;
                    break;
                case 3://董
                case 4://神速
                case 13://錯綜
                default:
                    break;
            }
            switch (diffence_senryaku)
            {
                case 2://火計
                    damage_hosei1 *= 0.75f;
                    damage_hosei0 *= 0.75f;
                    break;
                case 5://空城計
                    damage_hosei1 *= 0.25f;
                    damage_hosei0 *= 0.2f;
                    break;
                case 6://苦肉検
                    if (CL17D.GetString(FORMAT.UNIT, 0, DUNIT.TYPE, diffence_unit.CL17D_Num) == "直接")
                    { damage_hosei1 *= 1.5f; }
                    else
                    { damage_hosei1 *= 1.4f; }

                    damage_hosei0 *= 1.4f;
                    break;
                case 7://修練試合
                    if (CL17D.GetString(FORMAT.UNIT, 0, DUNIT.TYPE, diffence_unit.CL17D_Num) == "魔術")
                    { damage_hosei1 *= 1.2f; }
                    break;
                case 14://夜襲
                    damage_hosei1 *= 0.95f;
                    break;
                case 3://董
                case 4://神速
                case 13://錯綜
                default:
                    break;
            }
            //adはダメージ
            int attack_dead_c = 0;
            // Retaliation is the scaled base divided by the attacker's DIFFENCE, truncated.
            // Example: 34 × 1.0 × 1.0 / 5 = 6; a confused defender cuts that to 2; and a result
            // below 1 is raised to 1.
            int ad0_count = (int)(diffence_unit_teikou0 * gunji_gijyutu_majyutu_hosei * damage_hosei1 / attack_unit_diffence0);
            if (diffence_unit.Status == UNIT_STATUS.KONRAN)
            { ad0_count /= 3; }

            if (ad0_count <= 0)
            { ad0_count = 1; }


            // A NORMAL attacker takes no counterattack unless the defender is unit 11. Any other
            // attacker status (a stance, TEPPEKI or GOUKA) is countered, and this flag decides
            // whether the counterattack animation plays.
            if (attack_unit.Status == UNIT_STATUS.NORMAL && diffence_unit.CL17D_Num != 11)
            {
                ad0_count = 0;
                B_Result.IsHangeki = false;
            }
            else
            { B_Result.IsHangeki = true; }

            // Retaliation is clamped to the attacker's HP, and reaching 0 counts as a death for
            // morale. Example: HP 4 against retaliation 6 gives nokori −2, so the shown damage
            // becomes 4.
            int nokori_0 = attack_unit.CurHP - ad0_count;
            if (nokori_0 <= 0)
            {ad0_count += nokori_0;nokori_0 = 0;attack_dead_c++;}


            // The single-target damage stays 0 for the ISSEN and unit-13 patterns, so the MAKOU
            // and unit-9 heals computed from it depend on the single-target branch.
            int tantai_damage = 0;
            // ISSEN hits every living unit in the defender's front column, whichever target was
            // clicked.
            if (attack_unit.Status == UNIT_STATUS.ISSEN)
            {
                //一閃は列攻撃
                for (int i = 0; i < CL17C.BUTAI_TATE; i++)
                {
                    if (diffence_panellist[0][i].UnitRef != null)
                    {
                        if (diffence_panellist[0][i].UnitRef.CurHP != 0)
                        { result_matrix[0, i] = CalcEnemyDamage(attack_seiryoku, diffence_seiryoku, attack_unit, diffence_panellist, 0, i, attack_senryaku, diffence_senryaku, damage_hosei0); }
                    }
                }


            }
            else if (attack_unit.CL17D_Num == 13 && attack_unit.Status == UNIT_STATUS.NORMAL)
            {
                //1列目2列目攻撃
                for (int i = 0; i < 2; i++)
                {
                    for (int j = 0; j < CL17C.BUTAI_TATE; j++)
                    {
                        if (diffence_panellist[i][j].UnitRef != null)
                        {
                            if (diffence_panellist[i][j].UnitRef.CurHP != 0)
                            {
                                float damage_hosei_ij = damage_hosei0;    //列ごとの補正（前の対象の分を持ち越さない）
                                if (i == 0)
                                { damage_hosei_ij += 0.1f; }
                                else
                                { damage_hosei_ij -= 0.1f; }
                                result_matrix[i, j] = CalcEnemyDamage(attack_seiryoku, diffence_seiryoku, attack_unit, diffence_panellist, i, j, attack_senryaku, diffence_senryaku, damage_hosei_ij); 
                            }

                        }
                    }
                }


            }
            else
            {
                //単体攻撃
                result_matrix[diffence_x, diffence_y] = CalcEnemyDamage(attack_seiryoku, diffence_seiryoku, attack_unit, diffence_panellist, diffence_x, diffence_y, attack_senryaku , diffence_senryaku , damage_hosei0);
                tantai_damage = result_matrix[diffence_x, diffence_y].X;
            }

            //回復量を計算する
            //魔光
            if (attack_unit.Status == UNIT_STATUS.MAKOU)
            {
                B_Result.AttackHPCure[attack_x][attack_y] = (int)((float)tantai_damage * 0.5f);
                if (B_Result.AttackHPCure[attack_x][attack_y] == 0)
                { B_Result.AttackHPCure[attack_x][attack_y] = 1; }
            }

                // Unit 9 heals other living units in columns 0 and 1 that share its column or row,
                // by a tenth of its single-target damage with a minimum of 1. Example: from (0,2)
                // with 25 damage, (1,2) and every other row of column 0 each get 2.
                if (attack_unit.CL17D_Num == 9)
                {
                    //十字陣の回復
                    for (int i = 0; i < 2; i++)
                    {
                        for (int j = 0; j < CL17C.BUTAI_TATE; j++)
                        {
                            if (i != attack_x || j != attack_y)
                            {
                                if (i == attack_x || j == attack_y)
                                {
                                    if (CheckCanSelect(attack_panellist[i][j], false, false, -1, -1) == true)
                                    {
                                        B_Result.AttackHPCure[i][j] = tantai_damage / 10;
                                        if (B_Result.AttackHPCure[i][j] < 1)
                                        { B_Result.AttackHPCure[i][j] = 1; }
                                    }
                                }
                            }
                        }
                    }
                }

                //救護兵が回復を計算する
                if (attack_unit.CL17D_Num == 5)
                {
                    // For unit 5, each other row of column 0 whose unit is alive and has already
                    // acted may win a GetRandomTrue(22) roll. A win sets CanRecover, which later
                    // makes that unit ready again and shows a cure effect on the player side.
                    for (int i = 0; i < CL17C.BUTAI_TATE; i++)
                    {
                        if (i != attack_y && CheckCanSelect(attack_panellist[0][i], false, false, -1, -1) == true)
                        {
                            if (attack_panellist[0][i].IsAreadyAction == true)
                            {
                                if (DdUtility.GetRandomTrue(22) == true)
                                {
                                    B_Result.CanRecover[i] = true;
                                }

                            }
                        }
                    }
                }

                B_Result.AttackUnitDamage = ad0_count;
                //HPを計算
                for (int i = 0; i < attack_panellist.Count; i++)
                {
                    for (int j = 0; j < attack_panellist[i].Count; j++)
                    {
                        if (attack_panellist[i][j].UnitRef != null)
                        {
                            if (attack_panellist[i][j].UnitRef.CurHP != 0)
                            {
                                B_Result.AttackUnitHP[i][j] = attack_panellist[i][j].UnitRef.CurHP;
                                if(attack_x == i && attack_y == j)
                                { B_Result.AttackUnitHP[i][j] -= ad0_count; }

                                //回復を加える
                                if (B_Result.AttackHPCure[i][j] != 0)
                                {
                                    B_Result.AttackUnitHP[i][j] += B_Result.AttackHPCure[i][j];
                                    //最大ＨＰの超えるなら、最大にもどす
                                    if (B_Result.AttackUnitHP[i][j] > attack_panellist[i][j].UnitRef.MaxHP)
                                    { B_Result.AttackUnitHP[i][j] = attack_panellist[i][j].UnitRef.MaxHP; }
                                }
                            }
                        }
                    }
                }
                int dead_c = 0;

                // A slot counts as a kill only when it took damage and ended at 0 HP. Untouched
                // slots are zero in both fields and are not counted.
                for (int i = 0; i < result_matrix.GetLength(0); i++)
                {
                    for (int j = 0; j < result_matrix.GetLength(1); j++)
                    {
                        B_Result.DiffenceUnitDamage[i][j] = result_matrix[i, j].X;
                        B_Result.DiffenceUnitHP[i][j] = result_matrix[i, j].Y;

                        if (result_matrix[i, j].Y == 0 && result_matrix[i, j].X != 0)
                        { dead_c++; }
                    }
                }

                //士気消費量を計算する
                B_Result.AttackSeni = attack_heishi.Seni;
                B_Result.DiffenceSeni = diffence_heishi.Seni;

                // The attacker loses 8 morale if it died. The defender's base loss is 1, reduced
                // to 0 when the defender was in KEKKAI or when a NORMAL attacker hits without
                // strategy 8.
                int at_seni_down = attack_dead_c * (-8);
                int def_seni_down = -1;
                if (!hangeki)
                { def_seni_down = 0; }
                if (attack_unit.Status == UNIT_STATUS.NORMAL)
                { if(attack_senryaku != 8)
                    {def_seni_down = 0; } }
                // Unit 10 overrides that base with 2 if the defender was not in KEKKAI and 1
                // otherwise, and it takes 10 instead of 8 per kill. Example: unit 10 killing one
                // unit, no KEKKAI: −2 − 10 = −12.
                if (attack_unit.CL17D_Num == 10)
                { 
                    if(hangeki)
                    {def_seni_down = -2; }
                    else
                    { def_seni_down = -1; }
                }
                if (attack_unit.CL17D_Num == 10)
                {def_seni_down += dead_c * (-10);}
                else
                { def_seni_down += dead_c * (-8); }

                // Both morale values are floored at 0 here. SetBattleResultAndEnd copies them to
                // the forces unchanged, and CheckBattleEnd ends the battle at 0.
                B_Result.AttackSeni += at_seni_down;
                if (B_Result.AttackSeni < 0)
                { B_Result.AttackSeni = 0; }

                B_Result.DiffenceSeni += def_seni_down;
                if (B_Result.DiffenceSeni < 0)
                { B_Result.DiffenceSeni = 0; }



                //ユニットステータスを計算する
                switch (attack_unit.Status)
                {
                    case UNIT_STATUS.ISSEN:
                        B_Result.AttackUnitStatus = UNIT_STATUS.NORMAL;
                        break;
                    case UNIT_STATUS.MAKOU:
                        B_Result.AttackUnitStatus = UNIT_STATUS.NORMAL;
                        break;
                    case UNIT_STATUS.KEKKAI:
                        B_Result.AttackUnitStatus = UNIT_STATUS.NORMAL;
                        break;
                    case UNIT_STATUS.SYAGEKI:
                        B_Result.AttackUnitStatus = UNIT_STATUS.NORMAL;
                        break;
                    default:
                        break;
                }
                // Only the chosen target's KEKKAI or TEPPEKI is used up. Defenders hit by ISSEN or
                // unit 13 at other slots keep theirs.
                switch (diffence_unit.Status)
                {
                    case UNIT_STATUS.KEKKAI:
                        B_Result.IsChangeDiffenceUnitStatus[diffence_x][diffence_y] = true;
                        B_Result.DiffenceUnitStatus[diffence_x][diffence_y] = UNIT_STATUS.NORMAL;
                        break;
                    case UNIT_STATUS.TEPPEKI:
                        B_Result.IsChangeDiffenceUnitStatus[diffence_x][diffence_y] = true;
                        B_Result.DiffenceUnitStatus[diffence_x][diffence_y] = UNIT_STATUS.NORMAL;
                        break;
                    default:
                        break;
                }

                //状態異常攻撃
                if (attack_unit.CL17D_Num == 7 && DdUtility.GetRandomTrue(25))
                {
                    B_Result.IsChangeDiffenceUnitStatus[diffence_x][diffence_y] = true;
                    B_Result.DiffenceUnitStatus[diffence_x][diffence_y] = UNIT_STATUS.KONRAN;

                }
                if (attack_unit.CL17D_Num == 8 && DdUtility.GetRandomTrue(30))
                {
                    B_Result.IsChangeDiffenceUnitStatus[diffence_x][diffence_y] = true;
                    B_Result.DiffenceUnitStatus[diffence_x][diffence_y] = UNIT_STATUS.GOUKA;
                }

                //諸葛亮
                if (attack_unit.CL17D_Num == 11 && diffence_unit.Status!=UNIT_STATUS.KONRAN && diffence_unit.Status!=UNIT_STATUS.GOUKA)
                {
                    // Writes straight to the defender's UnitData, before any animation, unless it
                    // is KONRAN or GOUKA. A pending KEKKAI or TEPPEKI is cleared even if the
                    // result is never shown.
                    diffence_unit.Status = UNIT_STATUS.NORMAL;
                }
            }


        /// <summary>
        /// Returns (damage, remaining HP) for one defender slot, or (−1, −1) when that slot has no
        /// living unit. The clamping keeps damage plus remaining HP equal to the defender's current
        /// HP.
        /// </summary>
        Point CalcEnemyDamage(int attack_snum, int diffence_snum, UnitData attack_unit , List<List<BattleUnitPanel>> diffence_unitlist , int dif_x_num , int dif_y_num , int attack_senryaku , int diffence_senryaku , float damage_hosei)
        {
            Point result = Point.Zero;
            result.X = -1;
            result.Y = -1;

            if (CheckCanSelect(diffence_unitlist[dif_x_num][dif_y_num], false, false, -1, -1) == false)
            { return result; }

            float gunji_gijyutu_majyutu_hosei = CalcGunjiGijyutuMajyutuGijyutuHosei(attack_snum, diffence_snum);

            // Attack is the unit's ATTACK scaled by its HP, the status and strategy factor, and
            // the technology multiplier, truncated. Example: ATTACK 12 at HP 8 gives 12 × 2.7 =
            // 32.4; ×1.0 ×1.0 → 32; against DIFFENCE 4 that is 8 damage.
            float attack_unit_attack = (int)((float)CL17D.GetInt(FORMAT.UNIT, 0, DUNIT.ATTACK, attack_unit.CL17D_Num) * (2.0f + 0.7f * (float)attack_unit.CurHP / 8.0f) * damage_hosei * gunji_gijyutu_majyutu_hosei);
            int enermy_unit_diffence = CL17D.GetInt(FORMAT.UNIT, 0, DUNIT.DIFFENCE, diffence_unitlist[dif_x_num][dif_y_num].UnitRef.CL17D_Num);
            float other_keisuu = 1.0f;

            int ad0_count = (int)((attack_unit_attack / (float)enermy_unit_diffence)* other_keisuu);
            if(ad0_count <= 0)
            {ad0_count = 1; }
            int nokori0 = diffence_unitlist[dif_x_num][dif_y_num].UnitRef.CurHP - ad0_count;
            // Damage is trimmed to what the defender has left. Example: HP 5 against 8 gives
            // nokori −3, so 5 damage is reported with 0 HP remaining.
            if(nokori0 < 0)
            {ad0_count += nokori0;nokori0=0; }


            result.X = ad0_count;
            result.Y = nokori0;


            return result;
        }

        //攻撃する値を倍率に変位させる
        float CalcGunjiGijyutuMajyutuGijyutuHosei(int attack_snum, int diffence_snum)
        {
            // The multiplier is one plus a hundredth of the gap between the attacker's
            // GunjiGijyutu and the defender's MajyutuGijyutu. Example: 60 against 20 gives 1.4,
            // and a gap of −90 gives 0.1, raised to the floor of 0.25; reaching the cap of 4.0
            // takes a gap of 300.
            float result = 1.0f + ((float)(GAMEGLOBAL.SDataList[attack_snum].GunjiGijyutu - GAMEGLOBAL.SDataList[diffence_snum].MajyutuGijyutu) / (float)100);
            if(result < 0.25f)
            {result = 0.25f;}
            if(result > 4.0f)
            {result = 4.0f; }

            return result;
        }



        /***************************************
         * バトル結果反映関数
         * 引数1:自軍が攻撃側か
         * 引数2:攻撃側ユニットリスト
         * 引数3:防御側ユニットリスト
         * 引数4:攻撃側の兵力
         * 引数5:防御側の兵力
         * 説明
         * バトル終了後の各ユニット状態を決める	戦闘兵士の減少やダメージ反映を行う
         */
        public void SetBattleResultAndEnd(bool ismy_attack, List<List<BattleUnitPanel>> at_panellist, List<List<BattleUnitPanel>> dif_panellist, HeishiData at_heishi , HeishiData def_heishi)
        {
            // HP is written only where AttackUnitHP is not −1, that is, only for units that were
            // alive on the attacking side. A unit that drops to 0 is made not-acted, so its slot
            // does not stay marked.
            for (int i = 0; i < B_Result.AttackUnitHP.Count; i++)
            {
                for (int j = 0; j < B_Result.AttackUnitHP[i].Count; j++)
                {
                    if (B_Result.AttackUnitHP[i][j] != -1)
                    {

                        at_panellist[i][j].UnitRef.CurHP = B_Result.AttackUnitHP[i][j];
                        //戦闘不能なら未行動扱い
                        if (at_panellist[i][j].UnitRef.CurHP == 0)
                        { at_panellist[i][j].IsAreadyAction = false; }
                    }
                }
            }
            // Requires CursolMoveUnit to be the attacker, as DrawMain and ENEMY_THINK arrange. A
            // burning attacker keeps GOUKA instead of taking the computed status.
            if (CursolMoveUnit.Status != UNIT_STATUS.GOUKA)
            { CursolMoveUnit.Status=B_Result.AttackUnitStatus; }
            for (int i = 0; i < B_Result.DiffenceUnitDamage.Count; i++)
            {
                for (int j = 0; j < B_Result.DiffenceUnitDamage[i].Count; j++)
                {
                    // Only defender slots that took damage are updated. Statuses are copied only
                    // where CalcDamage flagged a change.
                    if (B_Result.DiffenceUnitDamage[i][j] != 0)
                    {
                        dif_panellist[i][j].UnitRef.CurHP = B_Result.DiffenceUnitHP[i][j];
                        //戦闘不能なら未行動扱い
                        if (dif_panellist[i][j].UnitRef.CurHP == 0)
                        { dif_panellist[i][j].IsAreadyAction = false; }

                        if (B_Result.IsChangeDiffenceUnitStatus[i][j] == true)
                        { dif_panellist[i][j].UnitRef.Status = B_Result.DiffenceUnitStatus[i][j]; }
                    }
                }
            }

            // Recovered rows of the attacker's front column become ready again. This happens
            // before the attacker is marked acted, and the medic's own row is never flagged.
            for (int i = 0; i < B_Result.CanRecover.Count; i++)
            {
                if (B_Result.CanRecover[i] == true)
                {
                    //未行動に戻す
                    at_panellist[0][i].IsAreadyAction = false;
                }
            }

            at_heishi.Seni = B_Result.AttackSeni;
            def_heishi.Seni = B_Result.DiffenceSeni;

            //攻撃側を行動済みにする
            if (CursolMoveUnit.CurHP != 0)
            { at_panellist[CursolUnitNum.X][CursolUnitNum.Y].IsAreadyAction = true; }

            // Clearing both positions here means any caller that still needs the attacker or
            // target must read them before this call.
            CursolUnitNum.X = -1;
            CursolUnitNum.Y = -1;
            TargetUnitNum.X = -1;
            TargetUnitNum.Y = -1;


        }

        //ユニットリストの状態を確認し、移動する必要があるかを確認する
        public Point CheckIsNecessaryUnitMove()
        {
            // Returns (0, row) for the first player row whose front slot is empty or dead while
            // column 1 holds a living unit, otherwise the same test on the enemy grid as (1, row),
            // otherwise (−1, −1). X names the side, not a column, and the player side is always
            // checked first.
            Point result_point = Point.Zero;
            result_point.X = -1; result_point.Y = -1;
            for (int i = 0; i < CL17C.BUTAI_TATE; i++)
            {
                if (CheckCanSelect(MyUnitList[0][i], false, false, -1, -1) == false && CheckCanSelect(MyUnitList[1][i], false, false, -1, -1) == true)
                { result_point.X = 0; result_point.Y = i; return result_point; }
            }
            for (int i = 0; i < CL17C.BUTAI_TATE; i++)
            {
                if (CheckCanSelect(EnemyUnitList[0][i], false, false, -1, -1) == false && CheckCanSelect(EnemyUnitList[1][i], false, false, -1, -1) == true)
                { result_point.X = 1; result_point.Y = i; return result_point; }
            }


            return result_point;
        }

        //ユニットリストの状態を確認し、移動する必要があるかを確認する
        public List<Point> GetUnitMove_NoUnit(List<List<BattleUnitPanel>> panels)
        {
            // Returns [(1, row), (0, row)] for the first row of the given grid that needs its
            // front slot refilled, or an empty list.
            List<Point> result_point_list = new List<Point>();
            for (int i = 0; i < CL17C.BUTAI_TATE; i++)
            {
                if (CheckCanSelect(panels[0][i], false, false, -1, -1) == false && CheckCanSelect(panels[1][i], false, false, -1, -1) == true)
                {
                    result_point_list.Add(new Point(1, i)); result_point_list.Add(new Point(0, i));
                    break;
                }
            }

            return result_point_list;
        }



        //戦いが終わっているのかチェック
        //-1なら終わっていない
        public int CheckBattleEnd()
        {
            //ターンがなくなった時
            if (TurnNokori == 0)
            {
                // Checks run in a fixed order. When turns run out, higher player morale wins and a
                // tie is a loss. An enemy at 0 morale is a win even when the player is also at 0,
                // and no living player unit in columns 0–1 is a loss before the enemy grid is
                // checked. Units in columns 2 and beyond do not keep a side in the battle.
                if (MyHeishi_Ref.Seni > EnemyHeishi_Ref.Seni)
                {
                    //自軍の勝ち
                    return 0;
                }
                else
                {
                    //それ以外負け
                    return 1;
                }

            }

            //士気が0になっているのかの確認
            if (EnemyHeishi_Ref.Seni == 0)
            {
                return 0;
            }
            if (MyHeishi_Ref.Seni == 0)
            {
                return 1;
            }

            bool live_unit = false;
            //ユニットが残っているか存在確認
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < CL17C.BUTAI_TATE; j++)
                {
                    if (MyUnitList[i][j].UnitRef != null)
                    {
                        if (MyUnitList[i][j].UnitRef.CurHP != 0)
                        {
                            live_unit = true;
                        }
                    }
                }
            }
            if (live_unit == false)
            { return 1; }

            live_unit = false;
            //ユニットが残っているか存在確認
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < CL17C.BUTAI_TATE; j++)
                {
                    if (EnemyUnitList[i][j].UnitRef != null)
                    {
                        if (EnemyUnitList[i][j].UnitRef.CurHP != 0)
                        {
                            live_unit = true;
                        }
                    }
                }
            }
            if (live_unit == false)
            { return 0; }

            return -1;
        }
        //戦闘結果を反映
        public void SetBattleResult(bool isplayer_win)
        {

            // Applies the outcome to map-wide data. The loser is returned to its base, and if
            // ArriveOrReturn leaves it off a point, it also loses 30 morale, floored at 0. The
            // winner's SpecialPoint grows by 2, capped at 99, and each of its actions' CurCost
            // drops by 1 but not below 1, so for example a cost of 1 stays at 1.
            if (isplayer_win==true)
            { 
                //負けた兵力を帰還させる
                EnemyHeishi_Ref.ArriveOrReturn(true, EnemyHeishi_ListNum);
                //拠点でないなら、士気消費して帰還
                if (EnemyHeishi_Ref.IsONPoint() == false)
                {
                    EnemyHeishi_Ref.Seni -= 30;
                    if (EnemyHeishi_Ref.Seni < 0)
                    { EnemyHeishi_Ref.Seni = 0; }
                }

                //勝った勢力の戦略ポイント加算
                GAMEGLOBAL.SDataList[MyHeishi_Ref.Seiryoku].SpecialPoint += 2;
                if (GAMEGLOBAL.SDataList[MyHeishi_Ref.Seiryoku].SpecialPoint > 99)
                { GAMEGLOBAL.SDataList[MyHeishi_Ref.Seiryoku].SpecialPoint = 99; }

                //勝った勢力の戦略コストを減らす
                for (int i = 0; i < GAMEGLOBAL.SDataList[MyHeishi_Ref.Seiryoku].ActionList.Count; i++)
                {
                    GAMEGLOBAL.SDataList[MyHeishi_Ref.Seiryoku].ActionList[i].CurCost -= 1;
                    if (GAMEGLOBAL.SDataList[MyHeishi_Ref.Seiryoku].ActionList[i].CurCost <= 0)
                    { GAMEGLOBAL.SDataList[MyHeishi_Ref.Seiryoku].ActionList[i].CurCost = 1; }
                }
            }
            else
            {
                //負けた兵力を帰還させる
                MyHeishi_Ref.ArriveOrReturn(true, MyHeishi_ListNum);
                //拠点でないなら、士気消費して帰還
                if (MyHeishi_Ref.IsONPoint() == false)
                {
                    MyHeishi_Ref.Seni -= 30;
                    if (MyHeishi_Ref.Seni < 0)
                    { MyHeishi_Ref.Seni = 0; }
                }

                //勝った勢力の戦略ポイント加算
                GAMEGLOBAL.SDataList[EnemyHeishi_Ref.Seiryoku].SpecialPoint += 2;
                if (GAMEGLOBAL.SDataList[EnemyHeishi_Ref.Seiryoku].SpecialPoint > 99)
                { GAMEGLOBAL.SDataList[EnemyHeishi_Ref.Seiryoku].SpecialPoint = 99; }

                //勝った勢力の戦略コストを減らす
                for (int i = 0; i < GAMEGLOBAL.SDataList[EnemyHeishi_Ref.Seiryoku].ActionList.Count; i++)
                {
                    GAMEGLOBAL.SDataList[EnemyHeishi_Ref.Seiryoku].ActionList[i].CurCost -= 1;
                    if (GAMEGLOBAL.SDataList[EnemyHeishi_Ref.Seiryoku].ActionList[i].CurCost <= 0)
                    { GAMEGLOBAL.SDataList[EnemyHeishi_Ref.Seiryoku].ActionList[i].CurCost = 1; }
                }

            }
        }

        public void BattleEndFunc(bool isplayer_win)
        {
            
        }

        //攻撃する敵ユニットを選ぶ
        Point EnemyThink_ChoiseAttackUnit()
        {
            Point result;
            result.X = -1; result.Y = -1;
            List<Point> canattack_list = new List<Point>();
            // Candidates come from columns 0 and 1 and are listed column 0 first. CheckCanSelect
            // in attack mode applies the first-round strategy rule and the acted and confusion
            // checks.
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < CL17C.BUTAI_TATE; j++)
                {
                    if (CheckCanSelect(EnemyUnitList[i][j], true, false, -1, -1) == true)
                    { canattack_list.Add(new Point(i, j)); }
                }
            }

            //HPの多いユニットを選ぶ(1列目を優先)
            int choise_num = 0;
            // The first candidate starts as the pick. Column-1 candidates are skipped while the
            // pick is in column 0, so any front unit wins; among the rest, the highest HP wins and
            // ties keep the earlier one. Example: front HP 5, front HP 9, column-1 HP 20 picks the
            // HP 9 unit.
            for (int k = 1; k < canattack_list.Count; k++)
            {
                int cur_x = canattack_list[choise_num].X;
                int cur_y = canattack_list[choise_num].Y;
                int next_x = canattack_list[k].X;
                int next_y = canattack_list[k].Y;
                if (cur_x == 0 && next_x == 1)
                { continue; }
                if (EnemyUnitList[cur_x][cur_y].UnitRef.CurHP < EnemyUnitList[next_x][next_y].UnitRef.CurHP)
                { choise_num = k; }
            }
            if (canattack_list.Count != 0)
            { result = canattack_list[choise_num]; }
            canattack_list.Clear();
            return result;
        }

        //攻撃対象の味方ユニットを選ぶ
        Point EnemyThink_ChoiseTargetUnit(Point attackunit, BattleUnitPanel attack_panel)
        {
            Point result;
            result.X = -1; result.Y = -1;
            List<Point> target_list = new List<Point>();
            // A front attacker can target the player's living front units. A column-1 attacker can
            // do so only as unit 12 in NORMAL status or under EnemySenryaku 9; any other attacker
            // gets no target.
            if (attackunit.X == 0)
            {
                for (int i = 0; i < CL17C.BUTAI_TATE; i++)
                {
                    if (CheckCanSelect(MyUnitList[0][i], false, false, -1, -1) == true)
                    { target_list.Add(new Point(0, i)); }
                }
            }
            else if ((attack_panel.UnitRef.CL17D_Num == 12 && attack_panel.UnitRef.Status == UNIT_STATUS.NORMAL) || EnemySenryaku == 9)
            {
                for (int i = 0; i < CL17C.BUTAI_TATE; i++)
                {
                    if (CheckCanSelect(MyUnitList[0][i], false, false, -1, -1) == true)
                    { target_list.Add(new Point(0, i)); }
                }
            }
            if (target_list.Count == 0)
            { return result; }

            //HPの少ないユニットを狙う
            int choise_num = 0;
            // Picks the lowest-HP target, with ties keeping the earlier row.
            for (int k = 1; k < target_list.Count; k++)
            {
                int cur_x = target_list[choise_num].X;
                int cur_y = target_list[choise_num].Y;
                int next_x = target_list[k].X;
                int next_y = target_list[k].Y;
                if (MyUnitList[cur_x][cur_y].UnitRef.CurHP > MyUnitList[next_x][next_y].UnitRef.CurHP)
                { choise_num = k; }
            }
            result = target_list[choise_num];
            target_list.Clear();
            return result;
        }

        //移動中ユニットの描画位置を更新
        void UpdateMovePointXY()
        {
            List<List<BattleUnitPanel>> panels = EnemyUnitList;
            if (IsMyUnitMove == true)
            { panels = MyUnitList; }
            BattleUnitPanel from = panels[EnemyMovePoint[0].X][EnemyMovePoint[0].Y];
            BattleUnitPanel to = panels[EnemyMovePoint[1].X][EnemyMovePoint[1].Y];
            // Linear interpolation between the two panel origins. Example: from a player column-1
            // panel at X 453 to column 0 at X 539 with rate 0.4 gives 453 × 0.6 + 539 × 0.4 =
            // 487.4, drawn at 487.
            EnemyMovePointXY.X = (int)(from.XPosi * (1f - EnemyMoveRate) + to.XPosi * EnemyMoveRate);
            EnemyMovePointXY.Y = (int)(from.YPosi * (1f - EnemyMoveRate) + to.YPosi * EnemyMoveRate);
        }

        //ユニット移動の処理
        BATTLE_MODE UnitMoveFunc_Total(BATTLE_MODE curmode, bool isfirst_setting)
        {
            //敵の移動開始
            if (isfirst_setting == true && curmode == BATTLE_MODE.ENEMY_THINK)
            {
                // The list is replaced with the enemy's plan, and only its first two entries are
                // animated. An empty plan returns NOTSELECT, which ENEMY_THINK reads as the end of
                // the enemy turn.
                EnemyMovePoint = EnemyThink_UnitMove();
                if (EnemyMovePoint.Count == 0)
                { return BATTLE_MODE.NOTSELECT; }
                CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.BATTLE_UNITMOVE);
                IsMyUnitMove = false;
                CursolMoveUnit = EnemyUnitList[EnemyMovePoint[0].X][EnemyMovePoint[0].Y].UnitRef;
                BlinkWakuCtrl.StartBlink(false, EnemyMovePoint[0].X, EnemyMovePoint[0].Y);
                BlinkWakuCtrl.StartBlink(false, EnemyMovePoint[1].X, EnemyMovePoint[1].Y);
                UpdateMovePointXY();
                return BATTLE_MODE.ENEMY_UNITMOVE;
            }

            //戦闘後の空き列を埋める移動の開始
            if (isfirst_setting == true)
            {
                if (curmode == BATTLE_MODE.ENEMY_DIFFENCE_DAMAGE || curmode == BATTLE_MODE.ENEMY_ATTACK_DAMAGE || curmode == BATTLE_MODE.ATTACK_DAMAGE || curmode == BATTLE_MODE.DIFFENCE_DAMAGE)
                {
                    // The next mode follows the side that attacked. The gap to fill may be on
                    // either side, with the player's checked first. Adding to EnemyMovePoint
                    // relies on the list being empty, which is true because it is cleared after
                    // every move and recreated by SetStart.
                    BATTLE_MODE nextmode = BATTLE_MODE.ENEMY_UNITMOVE_NOUNIT;
                    if (curmode == BATTLE_MODE.DIFFENCE_DAMAGE || curmode == BATTLE_MODE.ATTACK_DAMAGE)
                    { nextmode = BATTLE_MODE.UNITMOVE_NOUNIT; }

                    Point need_move = CheckIsNecessaryUnitMove();
                    switch (need_move.X)
                    {
                        case 0:
                            CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.BATTLE_UNITMOVE);
                            IsMyUnitMove = true;
                            EnemyMovePoint.Add(new Point(1, need_move.Y));
                            EnemyMovePoint.Add(new Point(0, need_move.Y));
                            CursolMoveUnit = MyUnitList[EnemyMovePoint[0].X][EnemyMovePoint[0].Y].UnitRef;
                            BlinkWakuCtrl.StartBlink(true, EnemyMovePoint[0].X, EnemyMovePoint[0].Y);
                            BlinkWakuCtrl.StartBlink(true, EnemyMovePoint[1].X, EnemyMovePoint[1].Y);
                            UpdateMovePointXY();
                            return nextmode;
                        case 1:
                            CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.BATTLE_UNITMOVE);
                            IsMyUnitMove = false;
                            EnemyMovePoint.Add(new Point(1, need_move.Y));
                            EnemyMovePoint.Add(new Point(0, need_move.Y));
                            CursolMoveUnit = EnemyUnitList[EnemyMovePoint[0].X][EnemyMovePoint[0].Y].UnitRef;
                            BlinkWakuCtrl.StartBlink(false, EnemyMovePoint[0].X, EnemyMovePoint[0].Y);
                            BlinkWakuCtrl.StartBlink(false, EnemyMovePoint[1].X, EnemyMovePoint[1].Y);
                            UpdateMovePointXY();
                            return nextmode;
                        default:
                            // Returning the unchanged curmode tells the caller that no move is
                            // needed.
                            return curmode;
                    }
                }
            }

            //移動中
            bool ismove_end = false;
            // Each call adds 2.5 × GetDeltaTime, so one move spans 1/2.5 = 0.4 accumulated
            // GetDeltaTime.
            EnemyMoveRate += GV.P_Timer.GetDeltaTime() * 2.5f;
            if (EnemyMoveRate >= 1f)
            {
                EnemyMoveRate = 1f;
                ismove_end = true;
            }
            UpdateMovePointXY();

            if (ismove_end == true)
            {
                BlinkWakuCtrl.EndBlink();
                if (IsMyUnitMove == true)
                {
                    // Only UnitRef is moved, not through SetUnit, so the unit takes on the
                    // destination slot's IsAreadyAction and the source slot keeps its own.
                    MyUnitList[EnemyMovePoint[1].X][EnemyMovePoint[1].Y].UnitRef = MyUnitList[EnemyMovePoint[0].X][EnemyMovePoint[0].Y].UnitRef;
                    MyUnitList[EnemyMovePoint[0].X][EnemyMovePoint[0].Y].UnitRef = null;
                }
                else
                {
                    EnemyUnitList[EnemyMovePoint[1].X][EnemyMovePoint[1].Y].UnitRef = EnemyUnitList[EnemyMovePoint[0].X][EnemyMovePoint[0].Y].UnitRef;
                    EnemyUnitList[EnemyMovePoint[0].X][EnemyMovePoint[0].Y].UnitRef = null;
                }
                EnemyMoveRate = 0f;
                EnemyMovePoint.Clear();

                // An enemy repositioning chain asks for a fresh plan after each move. Its first
                // frame is positioned by the next call's UpdateMovePointXY.
                if (curmode == BATTLE_MODE.ENEMY_UNITMOVE)
                {
                    //次に移動する敵ユニット
                    EnemyMovePoint = EnemyThink_UnitMove();
                    if (EnemyMovePoint.Count == 0)
                    { return BATTLE_MODE.NOTSELECT; }
                    CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.BATTLE_UNITMOVE);
                    BlinkWakuCtrl.StartBlink(false, EnemyMovePoint[0].X, EnemyMovePoint[0].Y);
                    BlinkWakuCtrl.StartBlink(false, EnemyMovePoint[1].X, EnemyMovePoint[1].Y);
                    CursolMoveUnit = EnemyUnitList[EnemyMovePoint[0].X][EnemyMovePoint[0].Y].UnitRef;
                }
                else
                {
                    // Gap-filling chains keep going while any front gap remains, on either side.
                    // At the end, an enemy chain goes back to ENEMY_THINK and any other chain goes
                    // to NOTSELECT.
                    Point need_move = CheckIsNecessaryUnitMove();
                    switch (need_move.X)
                    {
                        case 0:
                            IsMyUnitMove = true;
                            EnemyMovePoint.Add(new Point(1, need_move.Y));
                            EnemyMovePoint.Add(new Point(0, need_move.Y));
                            CursolMoveUnit = MyUnitList[EnemyMovePoint[0].X][EnemyMovePoint[0].Y].UnitRef;
                            BlinkWakuCtrl.StartBlink(true, EnemyMovePoint[0].X, EnemyMovePoint[0].Y);
                            BlinkWakuCtrl.StartBlink(true, EnemyMovePoint[1].X, EnemyMovePoint[1].Y);
                            UpdateMovePointXY();
                            break;
                        case 1:
                            IsMyUnitMove = false;
                            EnemyMovePoint.Add(new Point(1, need_move.Y));
                            EnemyMovePoint.Add(new Point(0, need_move.Y));
                            CursolMoveUnit = EnemyUnitList[EnemyMovePoint[0].X][EnemyMovePoint[0].Y].UnitRef;
                            BlinkWakuCtrl.StartBlink(false, EnemyMovePoint[0].X, EnemyMovePoint[0].Y);
                            BlinkWakuCtrl.StartBlink(false, EnemyMovePoint[1].X, EnemyMovePoint[1].Y);
                            UpdateMovePointXY();
                            break;
                        default:
                            if (curmode == BATTLE_MODE.ENEMY_UNITMOVE_NOUNIT)
                            { return BATTLE_MODE.ENEMY_THINK; }
                            return BATTLE_MODE.NOTSELECT;
                    }
                }
            }
            return curmode;
        }

        //敵ユニットの移動先を考える
        List<Point> EnemyThink_UnitMove()
        {
            // Plans enemy repositioning as (source, destination) pairs, and callers use only the
            // first pair. A ready column-1 unit that can step straight into an empty front slot of
            // its own row comes first, and that is the only move allowed under strategy 10 on
            // either side or MySenryaku 17.
            List<Point> result_list = new List<Point>();
            //1列目が空いていて、2列目に動けるユニットがいれば前に出す
            for (int i = 0; i < CL17C.BUTAI_TATE; i++)
            {
                if (CheckChanMovePoint(false, 0, i) == true && CheckCanSelect(EnemyUnitList[1][i], true, true, -1, -1) == true)
                {
                    result_list.Add(new Point(1, i));
                    result_list.Add(new Point(0, i));
                    return result_list;
                }
            }
            if (MySenryaku == 10 || EnemySenryaku == 10)
            { return result_list; }
            if (MySenryaku == 17)
            { return result_list; }

            //1列目の空きに後列からHPの多いユニットを出す
            for (int i = 0; i < CL17C.BUTAI_TATE; i++)
            {
                if (CheckChanMovePoint(false, 0, i) == true)
                {
                    List<Point> canmove_list = new List<Point>();
                    for (int x = 1; x < CL17C.BUTAI_YOKO + 1; x++)
                    {
                        for (int y = 0; y < CL17C.BUTAI_TATE; y++)
                        {
                            if (CheckCanSelect(EnemyUnitList[x][y], true, true, -1, -1) == true)
                            { canmove_list.Add(new Point(x, y)); }
                        }
                    }
                    int choise_num = -1;
                    int max_hp = 0;
                    for (int k = 0; k < canmove_list.Count; k++)
                    {
                        if (EnemyUnitList[canmove_list[k].X][canmove_list[k].Y].UnitRef.CurHP > max_hp)
                        {
                            choise_num = k;
                            max_hp = EnemyUnitList[canmove_list[k].X][canmove_list[k].Y].UnitRef.CurHP;
                        }
                    }
                    if (choise_num != -1)
                    {
                        result_list.Add(new Point(canmove_list[choise_num].X, canmove_list[choise_num].Y));
                        result_list.Add(new Point(0, i));
                    }
                }
            }

            //2列目の空きに3列目以降からHPの多いユニットを出す
            for (int i = 0; i < CL17C.BUTAI_TATE; i++)
            {
                if (CheckChanMovePoint(false, 1, i) == true)
                {
                    List<Point> canmove_list = new List<Point>();
                    for (int x = 2; x < CL17C.BUTAI_YOKO + 1; x++)
                    {
                        for (int y = 0; y < CL17C.BUTAI_TATE; y++)
                        {
                            if (CheckCanSelect(EnemyUnitList[x][y], true, true, -1, -1) == true)
                            { canmove_list.Add(new Point(x, y)); }
                        }
                    }
                    int choise_num = -1;
                    int max_hp = 0;
                    for (int k = 0; k < canmove_list.Count; k++)
                    {
                        if (EnemyUnitList[canmove_list[k].X][canmove_list[k].Y].UnitRef.CurHP > max_hp)
                        {
                            choise_num = k;
                            max_hp = EnemyUnitList[canmove_list[k].X][canmove_list[k].Y].UnitRef.CurHP;
                        }
                    }
                    if (choise_num != -1)
                    {
                        result_list.Add(new Point(canmove_list[choise_num].X, canmove_list[choise_num].Y));
                        result_list.Add(new Point(1, i));
                    }
                }
            }
            return result_list;
        }

        //選択できるユニットか
        bool CheckCanSelect(BattleUnitPanel panel, bool isattack, bool ismove, int attack_senryaku, int diffence_senryaku)
        {
            // With isattack false, this only checks for a living unit. Turn-end and heal code use
            // it that way.
            if (panel.UnitRef == null)
            { return false; }
            if (panel.UnitRef.CurHP <= 0)
            { return false; }

            //最初のターンは戦略により先制攻撃できるユニットのみ
            if (IsFirstTurn == true && isattack == true && ismove == false)
            {
                if (panel.IsAreadyAction == true)
                { return false; }
                if (EnemySenryaku == 15 && CL17D.GetString(FORMAT.UNIT, 0, DUNIT.TYPE, panel.UnitRef.CL17D_Num) == "間接")
                { return true; }
                if (EnemySenryaku == 16 && CL17D.GetString(FORMAT.UNIT, 0, DUNIT.TYPE, panel.UnitRef.CL17D_Num) == "魔術")
                { return true; }
                return false;
            }
            if (isattack == true)
            {
                if (panel.IsAreadyAction == true)
                { return false; }
                if (panel.UnitRef.Status == UNIT_STATUS.KONRAN)
                { return false; }
            }
            return true;
        }

        //移動できる場所のリスト
        List<Point> CheckCanMove(bool ismy_unit, int cur_x, int cur_y)
        {
            // Column 0 may move back to columns 2 and beyond, column 1 may move only to column 0,
            // and columns 2 and beyond may move to columns 0 or 1. Only empty or dead slots are
            // listed, and the unit's own column is never included.
            List<Point> result_list = new List<Point>();
            BattleUnitPanel panel = null;
            for (int i = 0; i < CL17C.BUTAI_YOKO + 1; i++)
            {
                switch (cur_x)
                {
                    case 0:
                        if (i == 0 || i == 1)
                        { continue; }
                        break;
                    case 1:
                        if (i != 0)
                        { continue; }
                        break;
                    default:
                        if (i != 0 && i != 1)
                        { continue; }
                        break;
                }
                for (int j = 0; j < CL17C.BUTAI_TATE; j++)
                {
                    if (ismy_unit == true)
                    { panel = MyUnitList[i][j]; }
                    else
                    { panel = EnemyUnitList[i][j]; }

                    //空いている場所に移動できる
                    if (panel.UnitRef == null || panel.UnitRef.CurHP == 0)
                    { result_list.Add(new Point(i, j)); }
                }
            }
            return result_list;
        }

        //その場所が空いているか
        bool CheckChanMovePoint(bool ismy_unit, int tar_x, int tar_y)
        {
            BattleUnitPanel panel = null;
            if (ismy_unit == true)
            { panel = MyUnitList[tar_x][tar_y]; }
            else
            { panel = EnemyUnitList[tar_x][tar_y]; }

            // A slot counts as free when it is empty or its unit is dead; a dead unit can be
            // overwritten by a move.
            if (panel.UnitRef != null && panel.UnitRef.CurHP != 0)
            { return false; }
            return true;
        }

        //背景描画
        void DrawBack(int x, int y, float alpha)
        {
            // Draws a left cap, 18 middle tiles and a right cap, 64 px apart. Example from x 19:
            // the left cap is at 19, the middles from 83 to 1171, and the right cap at 1235.
            int draw_x = x;
            BackTex.ChangeUseVertexNum(0);
            BackTex.Draw(draw_x, y, alpha);
            BackTex.ChangeUseVertexNum(1);
            for (int i = 0; i < 18; i++)
            {
                draw_x += 64;
                BackTex.Draw(draw_x, y, alpha);
            }
            draw_x += 64;
            BackTex.ChangeUseVertexNum(2);
            BackTex.Draw(draw_x, y, alpha);
        }

        public bool CanInput()
        {
            // True only when no battle is running, so the caller knows the battle screen is not
            // taking input.
            if (CurMode == MODE.NO)
            { return true; }
            return false;
        }

        //戦闘開始
        public void SetStart(HeishiData myheishi, HeishiData enemyheishi, int myheihi_listnum, int enemyheishi_listnum, int my_senryaku, int enemy_senryaku, int allturn)
        {
            // The support HP is reset before the alliance strategy (3) computes new support for
            // either side, so support from an earlier battle does not carry over.
            Check(0);
            CL17G.MusicCtrl.Play(MusicController.TYPE.BATTLE_MUSIC, true);
            myheishi.ResetSupportHP();
            enemyheishi.ResetSupportHP();
            //同盟の支援
            if (my_senryaku == 3)
            { CheckDoumeiUnit(myheishi, enemyheishi); }
            if (enemy_senryaku == 3)
            { CheckDoumeiUnit(enemyheishi, myheishi); }

            // Per-battle state is reset here, so the same controller and panels can run any number
            // of battles in sequence.
            IsFirstTurn = true;
            TurnNokori = allturn;
            MySenryaku = my_senryaku;
            EnemySenryaku = enemy_senryaku;
            CurMode = MODE.FADEIN;
            Alpha = 0;
            B_Mode = BATTLE_MODE.NOTSELECT;
            CursolUnitNum.X = -1;
            CursolUnitNum.Y = -1;
            EnemyWait = 0f;
            EnemyMovePoint = new List<Point>();

            //プレイヤーの勢力を自軍側にする
            if (enemyheishi.Seiryoku == GAMEGLOBAL.PlayerSeiryoku)
            {
                MySeiryokuNum = enemyheishi.Seiryoku;
                EnemySeiryokuNum = myheishi.Seiryoku;
                MyHeishi_Ref = enemyheishi;
                EnemyHeishi_Ref = myheishi;
                MyHeishi_ListNum = enemyheishi_listnum;
                EnemyHeishi_ListNum = myheihi_listnum;
            }
            else
            {
                MySeiryokuNum = myheishi.Seiryoku;
                EnemySeiryokuNum = enemyheishi.Seiryoku;
                MyHeishi_Ref = myheishi;
                EnemyHeishi_Ref = enemyheishi;
                MyHeishi_ListNum = myheihi_listnum;
                EnemyHeishi_ListNum = enemyheishi_listnum;
            }

            //ユニット配置(2列目は空けておく)
            int unit_x = 0;
            // Panel column 1 is left empty. Panel column 0 takes UnitList column 0, and each later
            // panel column i takes UnitList column i − 1, so unit_x stops at BUTAI_YOKO.
            for (int i = 0; i < CL17C.BUTAI_YOKO + 1; i++)
            {
                if (i == 1)
                {
                    for (int j = 0; j < CL17C.BUTAI_TATE; j++)
                    {
                        MyUnitList[i][j].SetUnit(null);
                        EnemyUnitList[i][j].SetUnit(null);
                    }
                }
                else
                {
                    for (int j = 0; j < CL17C.BUTAI_TATE; j++)
                    {
                        MyUnitList[i][j].SetUnit(MyHeishi_Ref.UnitList[unit_x, j]);
                        EnemyUnitList[i][j].SetUnit(EnemyHeishi_Ref.UnitList[unit_x, j]);
                    }
                    unit_x++;
                }
            }

            //戦略による混乱
            if (my_senryaku == 1 || my_senryaku == 4 || enemy_senryaku == 4)
            {
                for (int i = 0; i < CL17C.BUTAI_YOKO + 1; i++)
                {
                    for (int j = 0; j < CL17C.BUTAI_TATE; j++)
                    {
                        if (CheckCanSelect(EnemyUnitList[i][j], false, false, -1, -1) == true && DdUtility.GetRandomTrue(75) == true)
                        { EnemyUnitList[i][j].UnitRef.Status = UNIT_STATUS.KONRAN; }
                    }
                }
            }
            if (enemy_senryaku == 1 || my_senryaku == 4 || enemy_senryaku == 4)
            {
                for (int i = 0; i < CL17C.BUTAI_YOKO + 1; i++)
                {
                    for (int j = 0; j < CL17C.BUTAI_TATE; j++)
                    {
                        if (CheckCanSelect(MyUnitList[i][j], false, false, -1, -1) == true && DdUtility.GetRandomTrue(75) == true)
                        { MyUnitList[i][j].UnitRef.Status = UNIT_STATUS.KONRAN; }
                    }
                }
            }

            //戦略による士気低下
            if (my_senryaku == 12)
            {
                // Strategy 12 lowers the other side's morale by 10 plus a random amount from
                // GetRandomNum(0, 11), floored at 0.
                EnemyHeishi_Ref.Seni -= 10 + DdUtility.GetRandomNum(0, 11);
                if (EnemyHeishi_Ref.Seni <= 0)
                { EnemyHeishi_Ref.Seni = 0; }
            }
            if (enemy_senryaku == 12)
            {
                MyHeishi_Ref.Seni -= 10 + DdUtility.GetRandomNum(0, 11);
                if (MyHeishi_Ref.Seni <= 0)
                { MyHeishi_Ref.Seni = 0; }
            }
        }

        //支援の兵力計算
        public void CheckDoumeiUnit(HeishiData heishi, HeishiData ene_heishi)
        {
            //現在地の隣接拠点を計算し、友軍がいれば、その兵力の7.5割を加算
            int support_hei = 0;
            
            // Adds 75% of the strength, truncated per point, of each valid adjacent map point held
            // by any force other than the opponent. That includes points of the force itself and
            // of third forces. Example: a neighbour with 40 strength adds 30.
            for(int i=0;i<GAMEGLOBAL.MapPo[heishi.Base_PoNum].NextPoNum.Count;i++)
            {
                if (GAMEGLOBAL.MapPo[heishi.Base_PoNum].NextPoNum[i] != -1)
                {
                    MapPoint next = GAMEGLOBAL.MapPo[GAMEGLOBAL.MapPo[heishi.Base_PoNum].NextPoNum[i]];
                    if (next.CurSeiryoku != ene_heishi.Seiryoku && next.CurSeiryoku != -1)
                    {
                        support_hei += (int)(next.GetHeiryoku() * 0.75f);
                    }
                }
            }
            heishi.SetSupportHP(support_hei);
        }



        public void CalcEnemyBattleAuto(HeishiData heishi0 , HeishiData heishi1 , int heishi0_listnum , int heishi1_listnum)
        {
            
            // Resolves a battle between two forces with no screen. Each side's strategy is chosen
            // and applied first, then up to 5 rounds are fought in which each force attacks in
            // turn. result_flag is kept from heishi0's point of view, where 0 means heishi0 won.
            int senjyutu0 = CL17G.SLG_Task_Ref.BattleStrategy.CalcEnemyThink(heishi0, heishi1);
            int senjyutu1 = CL17G.SLG_Task_Ref.BattleStrategy.CalcEnemyThink(heishi1, heishi0);
            CL17G.SLG_Task_Ref.BattleStrategy.CalcSenjyutuResult(senjyutu0, -1, senjyutu1, null, heishi0, heishi1);
            
            //ループの上限を設ける
            int up = 5;
            int result_flag = -1;

            for (int j = 0; j < up; j++)
            {
                switch (AutoBattleFunc(heishi0 , heishi1))
                {
                    case 0:
                        result_flag = 0;
                        break;
                    case 1:
                        result_flag = 1;
                        break;
                }
                // Both calls run in every round before the flag is tested, and a decisive second
                // call overrides the first, with its codes flipped because heishi1 is the attacker
                // there.
                switch(AutoBattleFunc(heishi1 , heishi0))
                {
                    case 0:
                        result_flag = 1;
                        break;
                    case 1:
                        result_flag = 0;
                        break;
                }
                if(result_flag != -1)
                { break; }

            }


            //決着がつかない場合は、士気で決める
            if (result_flag == -1)
            {
                // After 5 undecided rounds, morale decides and a tie goes to heishi0. Only the
                // loser's return is applied here, with none of SetBattleResult's morale penalty or
                // point and cost changes.
                if (heishi0.Seni >= heishi1.Seni)
                {
                    result_flag = 0;
                }
                else
                {
                    result_flag = 1;
                }

            }
            if (result_flag == 0)
            { heishi1.ArriveOrReturn(true, heishi1_listnum); }
            else
            { heishi0.ArriveOrReturn(true, heishi0_listnum); }



        }
        //引数の兵力同士が戦っている
        //0が帰ったら攻撃側の勝ち
        //1が帰ったら、守備側の勝ち
        //-1ならまだ決着していない
        public int AutoBattleFunc(HeishiData attack_heishi, HeishiData diffence_heishi)
        {
            // Clears the already-attacked markers, then runs up to BUTAI_TATE one-to-one
            // exchanges. It returns as soon as one side's morale hits 0 or the defender has no
            // living unit.
            for (int i = 0; i < AttackedUnit.Length; i++)
            { AttackedUnit[i].X = -1;AttackedUnit[i].Y = -1; }
            for (int i = 0; i < CL17C.BUTAI_TATE; i++)
            {
                //攻撃側するユニットを抜き取る
                Point attack_unitnum = SearchAttackUnit(attack_heishi);
                //一つも計算しなかったら、抜ける
                if (attack_unitnum.X == -1)
                { break; }

                //攻撃に 攻撃されるの関係で計算していくので
                Point diffence_unitnum = SearchDiffenceUnit(diffence_heishi);
                //いないなら、攻撃側が勝ち
                if (diffence_unitnum.X == -1)
                { return 0; }

                //計算を行う
                int bresult = CalcDamageAndSet_AutoBattle(attack_heishi, diffence_heishi, attack_heishi.UnitList[attack_unitnum.X, attack_unitnum.Y], diffence_heishi.UnitList[diffence_unitnum.X, diffence_unitnum.Y]);
                if (bresult == 0)
                { return 0; }
                if (bresult == 1)
                { return 1; }

            }

            return -1;
        }

        public Point SearchAttackUnit(HeishiData heishi)
        {
            Point result;
            result.X = -1; result.Y = -1;
            //攻撃を探す
            //１列目の生きているユニットを抜き取る
            for (int i = 0; i < CL17C.BUTAI_TATE; i++)
            {
                // Scans row by row, taking the first living unit in each row from any column, and
                // skips the units recorded in the first two AttackedUnit entries.
                for (int j = 0; j < CL17C.BUTAI_YOKO; j++)
                {
                    if (heishi.UnitList[j, i] != null && heishi.UnitList[j, i].CurHP != 0)
                    {

                        //一度攻撃したユニットは、攻撃できないので外す
                        if (AttackedUnit[0].X != j || AttackedUnit[0].Y != i)
                        {
                            if (AttackedUnit[1].X != j || AttackedUnit[1].Y != i)
                            {
                                result.X = j; result.Y = i;
                                if (AttackedUnit[0].X == -1)
                                {
                                    AttackedUnit[0].X = j;
                                    AttackedUnit[0].Y = i;
                                }
                                else if (AttackedUnit[1].X == -1)
                                {
                                    AttackedUnit[1].X = j;
                                    AttackedUnit[1].Y = i;
                                }
                                return result;
                            }
                        }
                        
                     }
                }
            }
            return result;
        }

        public Point SearchDiffenceUnit(HeishiData heishi)
        {
            Point result;
            result.X = -1; result.Y = -1;
            //１列目の生きているユニットを抜き取る
            for (int i = 0; i < CL17C.BUTAI_YOKO; i++)
            {
                for (int j = 0; j < CL17C.BUTAI_TATE; j++)
                {
                    if (heishi.UnitList[i, j] != null && heishi.UnitList[i, j].CurHP != 0)
                    {
                        result.X = i; result.Y = j;
                        return result;

                    }
                }
            }
            return result;
        }
        /// <summary>
        /// A simultaneous exchange: both damages are computed from HP before either is applied.
        /// There are no statuses, strategies, morale scaling or minimum damage, so a result can be
        /// 0.
        /// </summary>
        public int CalcDamageAndSet_AutoBattle(HeishiData at_heishi, HeishiData def_heishi ,UnitData attack_unit, UnitData deffence_unit)
        {
            
            //お互いに武力補正をかける
            float gijyutu_hosei = CalcGunjiGijyutuMajyutuGijyutuHosei(at_heishi.Seiryoku, def_heishi.Seiryoku);
            float gijyutu_hosei2 = CalcGunjiGijyutuMajyutuGijyutuHosei(def_heishi.Seiryoku, at_heishi.Seiryoku);

            //攻撃側が受けるダメージ
            float diffence_unit_teikou0 = (int)((float)CL17D.GetInt(FORMAT.UNIT, 0, DUNIT.TEIKOU, deffence_unit.CL17D_Num) * (2.0f + 0.7f * (float)deffence_unit.CurHP / 8.0f));
            int attack_unit_diffence0 = CL17D.GetInt(FORMAT.UNIT, 0, DUNIT.DIFFENCE, attack_unit.CL17D_Num);
            // Retaliation uses the defender's TEIKOU at its current HP with the defender-first
            // technology multiplier. A DIFFENCE of 0 or less forces the count to 1.
            int ad0_count = (int)(diffence_unit_teikou0 * gijyutu_hosei2 / attack_unit_diffence0);
            if (attack_unit_diffence0 <= 0)
            { ad0_count = 1; }
            int nokori_0 = attack_unit.CurHP - ad0_count;
            if (nokori_0 <= 0)
            { nokori_0 = 0; }

            //相手に対する計算
            //************************************************
            float attack_unit_attack1 = (int)((float)CL17D.GetInt(FORMAT.UNIT, 0, DUNIT.ATTACK, attack_unit.CL17D_Num) * (2.0f + 0.7f * (float)attack_unit.CurHP / 8.0f));
            int deffence_unit_diffence1 = CL17D.GetInt(FORMAT.UNIT, 0, DUNIT.DIFFENCE, deffence_unit.CL17D_Num);
            int ad0_count2 = (int)(attack_unit_attack1 * gijyutu_hosei / deffence_unit_diffence1);
            if (deffence_unit_diffence1 <= 0)
            { ad0_count2 = 1; }
            int nokori_02 = deffence_unit.CurHP - ad0_count2;
            if (nokori_02 <= 0)
            { nokori_02 = 0; }
            //**************************************************

            //結果を反映し、士気を下げる
            attack_unit.CurHP = nokori_0;
            // The attacker's side loses 5 morale when its unit dies. The defender's side loses 6
            // on a death and 1 otherwise, and both values are floored at 0.
            if (attack_unit.CurHP == 0)
            {
                at_heishi.Seni -= 5;
                if (at_heishi.Seni < 0)
                { at_heishi.Seni = 0; }
            }
            deffence_unit.CurHP = nokori_02;
            if (deffence_unit.CurHP == 0)
            { def_heishi.Seni -= 6; }
            else
            { def_heishi.Seni--; }
            if (def_heishi.Seni < 0)
            { def_heishi.Seni = 0; }

            // The attacker's morale is checked first. Example: defender Seni 3, defender unit dies
            // → 0, so the method returns 0 unless the attacker also reached 0, in which case it
            // returns 1.
            if (at_heishi.Seni == 0)
            { return 1; }
            if (def_heishi.Seni == 0)
            { return 0; }


            return -1;


        }
        /// <summary>
        /// Releases every texture and button, then the child controllers. Call it once, when the
        /// controller is no longer used.
        /// </summary>
        public void End()
        {

            JaldaFen_SECOND.DsFunc.End(SeiryokuNameTex);
            JaldaFen_SECOND.DsFunc.End(BackTex);
            JaldaFen_SECOND.DsFunc.End(TurnBackTex);
            JaldaFen_SECOND.DsFunc.End(TurnMessageTex);
            JaldaFen_SECOND.DsFunc.End(TurnSuujiTex);
            JaldaFen_SECOND.DsFunc.End(SeniSuujiTex);
            JaldaFen_SECOND.DsFunc.End(GijyutuMajyutuSuujiTex);
            JaldaFen_SECOND.DsFunc.End(WakuTex);
            DdUtility.End(TurnEndButton);
            DdUtility.End(TetaiButton);
            DamageSuujiCtrl.End();
            BlinkWakuCtrl.End();
            BResultWindow.End();
            
            Dispose();

        }

        public void Dispose()
        {
        }


        /// <summary>
        /// Blinking frame markers over slots during attacks and moves. StartBlink may add several,
        /// duplicates included, and EndBlink removes them all at once.
        /// </summary>
        public class BlinkWaku : IDisposable
        {
            private class BlinkItem : IDisposable
            {
                public int X;
                public int Y;
                public float Timer1;
                public int Timer2;
                public bool IsPlayer = true;
                public BlinkItem(bool isplayer, int xnum, int ynum)
                {
                    IsPlayer = isplayer;
                    if (isplayer == true)
                    {
                        // Positions are placed 2 px left of and above the matching panel origin.
                        // Example: a player column 1, row 0 marker sits at (451, 218).
                        X = 537 - 86 * xnum;
                        Y = 158 + 86 * ynum + 60;

                    }
                    else
                    {
                        int x_gap = 0;
                        if (xnum >= 2)
                        { x_gap = 8; }

                        X = 654 + 86 * xnum + x_gap;
                        Y = 158 + 86 * ynum + 60;

                    }

                }
                public void Dispose()
                {

                }
                public void End()
                {
                    Dispose();
                }
            }
            //点滅ユニット
            List<BlinkItem> ItemList;
            DsMultiTex WakuTex;
            public BlinkWaku()
            {
                ItemList = new List<BlinkItem>();
                WakuTex = new DsMultiTex(0, 2, DS_MULTITEX_TYPE.YYYY, true, 64, 32, 64, 32);
                WakuTex.SetTexUV(0, 576, 640);
                WakuTex.SetTexUV(1, 672, 640);

            }

            public void Draw()
            {
                for (int i = 0; i < ItemList.Count; i++)
                {
                    // Timer2 advances each time Timer1 crosses a multiple of 0.15, and its parity
                    // picks the frame, so the marker toggles every 0.15. Markers are drawn at full
                    // alpha regardless of the screen fade.
                    int count0 = (int)(ItemList[i].Timer1 / 0.15f);
                    ItemList[i].Timer1 += GV.P_Timer.GetDeltaTime();
                    if ((int)(ItemList[i].Timer1 / 0.15f) != count0)
                    { ItemList[i].Timer2++; }

                    if (ItemList[i].Timer2 % 2 == 0)
                    { WakuTex.ChangeUseVertexNum(0); }
                    else
                    { WakuTex.ChangeUseVertexNum(1); }
                    WakuTex.Draw(ItemList[i].X, ItemList[i].Y, 255f);
                }
            }

            public void StartBlink(bool ismyunit, int x, int y)
            {
                ItemList.Add(new BlinkItem(ismyunit, x, y));
            }

            public void EndBlink()
            {
                ItemList.Clear();
            }
            bool IsBlinking()
            {
                return true;
            }

            public void Dispose()
            { }

            public void End()
            {
                JaldaFen_SECOND.DsFunc.End(WakuTex);
            }

        }

        //戦闘内ダメージ表示を行うクラス
        public class DamageSuujiController : IDisposable
        {
            //ダメージアイテム
            private class DamageSuujiItem : IDisposable
            {
                public bool IsDamage = true;
                public int Damage = -1;
                public int X = -1;
                public int Y = -1;
                public bool IsMyUnit = false;
                public int X_Num = -1;
                public int Y_Num = -1;
                public float Timer = 0;
                
                public DamageSuujiItem(bool isdamage ,int damage , int x , int y , bool ismy , int x_num , int y_num)
                {
                    IsDamage = isdamage;
                    Damage = damage;
                    X = x; Y = y;
                    IsMyUnit = ismy;
                    X_Num = x_num;
                    Y_Num = y_num;
                    Timer = 0;
                }
                public void End()
                {
                    Dispose();
                }
                public void Dispose()
                {}
            }

            /// <summary>
            /// Numbers rise and fade over 1.6 of GetDeltaTime and are then removed. Draw also
            /// advances their timers, so it must be called once per frame.
            /// </summary>
            DsSuuji DamageSuujiTex;
            DsSuuji CureSuujiTex;
            List<DamageSuujiItem> DamageItemList;

            public DamageSuujiController()
            {
                Tex2D damagetex = new Tex2D(0, 10, 0, 0, 16, 32);
                for (int i = 0; i < 10; i++)
                { damagetex.SetTexUV(i, 352+16*i, 64, 16, 32); }
                
                DamageSuujiTex = new DsSuuji(damagetex, 15);

                Tex2D curetex = new Tex2D(0, 10, 0, 0, 16, 32);
                for (int i = 0; i < 10; i++)
                { curetex.SetTexUV(i, 416 + 16 * i, 224, 16, 32); }

                CureSuujiTex = new DsSuuji(curetex, 15);

                DamageItemList = new List<DamageSuujiItem>();
            }
            //updateをここで行っていますので、注意してください
            public void Draw()
            {
                for (int i = 0; i < DamageItemList.Count; i++)
                {
                    DamageSuujiItem item = DamageItemList[i];
                    int draw_gain_y = item.Y;
                    int alpha = 255;

                    // From 0 to 0.3, a number fades in while rising from 15 px below its position;
                    // from 1.3 to 1.6 it fades out while rising up to 15 px above. Example: at
                    // 0.15 it is 7 px low at alpha 127.
                    if (item.Timer < 0.3f)
                    {
                        draw_gain_y = item.Y + (int)((0.3f - item.Timer) * 50.0f);
                        alpha = (int)(255.0f * item.Timer / 0.3f);
                    }
                    else if (item.Timer > 1.3f)
                    {
                        draw_gain_y = item.Y - (int)((item.Timer - 1.3f) * 50.0f);
                        alpha = (int)(255.0f * (1.6f - item.Timer) / 0.3f);
                        if (alpha < 0)
                        { alpha = 0; }
                    }

                    if(item.IsDamage == true)
                    { DamageSuujiTex.Draw(item.X, draw_gain_y, item.Damage, alpha,1); }
                    else
                    { CureSuujiTex.Draw(item.X, draw_gain_y,item.Damage,alpha,1); }
                    item.Timer += GV.P_Timer.GetDeltaTime();

                    if (item.Timer >= 1.6f)
                    {
                        item.End();
                        // Decrementing i after RemoveAt keeps the next item from being skipped.
                        DamageItemList.RemoveAt(i--);
                    }
                }

            }
            public bool IsEndDraw()
            {
                // True when the list is empty or every number is older than 0.5. The state machine
                // moves on then, and the remaining fade overlaps the next phase.
                if (DamageItemList.Count == 0)
                { return true; }

                bool result = true;
                for (int i = 0; i < DamageItemList.Count; i++)
                {
                    //0.5秒経つまでは終了しない
                    if (DamageItemList[i].Timer <= 0.5F)
                    { result = false; }
                }
                return result;
            }

            public void AddDamageItem(int x, int y, bool ismy_unit, int x_num, int y_num, int damage)
            {
                // Offsets the number by (42, 30) from the panel origin, so it is drawn over the
                // unit.
                DamageItemList.Add(new DamageSuujiItem(true , damage, x + 42, y + 30, ismy_unit, x_num, y_num));
            }
            public void AddCureItem(int x, int y, bool ismy_unit, int x_num, int y_num, int curehp)
            {
                DamageItemList.Add(new DamageSuujiItem(false, curehp, x + 42, y + 30, ismy_unit, x_num, y_num));
            }
            
            public void End()
            {
                JaldaFen_SECOND.DsFunc.End(DamageSuujiTex);
                JaldaFen_SECOND.DsFunc.End(CureSuujiTex);

                Dispose();
            }
            public void Dispose()
            { }
        }
    }
}
