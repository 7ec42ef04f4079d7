/*
 * Animates, moves and draws every soldier on the strategy map each frame, and reports which
 * soldier the cursor is over or has selected. DrawAndGetClick walks every faction's soldier list
 * in GAMEGLOBAL.SDataList. For each soldier it advances MoveRate toward the target point, holds
 * the soldier back when it crowds another soldier or reaches a point it must stop at, and starts
 * battles with nearby enemy soldiers. It then draws the shadow, the highlight and the sprite.
 * Positions come from the GetXPosi family, which blend the centres of the base and target points
 * by MoveRate. End must be called to release the textures built in the constructor.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

//２Ｄライブラリ本体用
using JaldaFen;
using static JaldaFen.GV;

//２．５Ｄライブラリ本体（２Ｄビルボード複数枚）用
using JaldaFen_SECOND;

namespace GALRENEX
{
    //兵士を扱うクラス
    public class HeishiController : System.IDisposable
    {
        //兵士のポリゴン
        DsMultiTex[,] HeishiTex;
        Tex2D ShadowTex;//影のポリゴン
        DsMultiTex LightTex;//光のポリゴン

        //画像描画番号の指定
        int[] HeishiDrawTexOrder = new int[8] { 0,1,2,3,4,3,2,1};
        /// <summary>
        /// Both tables are indexed by the same HeishiAnimVertNum and both hold 8 entries, so the
        /// frame order 0,1,2,3,4,3,2,1 plays forward and back through five frames while the sprite
        /// bobs vertically by 0 to 2 pixels.
        /// </summary>
        int[] HeishiDrawY_Hosei = new int[8] { 2, 1, 0, 1,2,1,0,1 };//画像描画のＹ補正用
        /// <summary>
        /// Accumulates delta_time and steps the animation once every 0.2 seconds; it is shared by
        /// all soldiers, so they all animate in step.
        /// </summary>
        float HeishiAnimationTimer;//次の描画番号に移行すタイマー
        /// <summary>
        /// Index into HeishiDrawTexOrder and HeishiDrawY_Hosei, kept in the range 0 to 7.
        /// </summary>
        int HeishiAnimVertNum;//アニメーションに使用する頂点番号

        //操作方法
        public bool UnitDirectionMode;//true=方向指定する

        //コンストラクタ
        public HeishiController()
        {

            // First index is 0 for the player's faction and 1 for every other faction (tex_num
            // below); second index is the soldier's VertNum, so VertNum must stay within 0 to 3.
            HeishiTex = new DsMultiTex[2, 4];

            //味方キャラクター
            //キャラ１
            HeishiTex[0, 0] = new DsMultiTex(0, 5, DS_MULTITEX_TYPE.TWO_TOP_AND_BUTTOM, 64, 64, 64, 16);
            // Each sprite has five 64-pixel frames side by side; here frame b starts at x = 64*b
            // on row 944, so x runs 0, 64, 128, 192, 256.
            for (int b = 0; b < 5; ++b)
            {
                HeishiTex[0, 0].SetTexUV(b, 64 * b, 944);
            }
            //キャラ２
            HeishiTex[0, 1] = new DsMultiTex(0, 5, DS_MULTITEX_TYPE.TWO_TOP_AND_BUTTOM, 64, 64, 64, 16);
            // Same layout shifted five frames right: x runs 320 to 576 on row 944.
            for (int b = 0; b < 5; ++b)
            {
                HeishiTex[0, 1].SetTexUV(b, 64 * (b+5), 944);
            }
            //キャラ３
            HeishiTex[0, 2] = new DsMultiTex(0, 5, DS_MULTITEX_TYPE.TWO_TOP_AND_BUTTOM, 64, 64, 64, 16);
            // Shifted ten frames right: x runs 640 to 896 on row 944.
            for (int b = 0; b < 5; ++b)
            {
                HeishiTex[0, 2].SetTexUV(b, 64 * (b+10), 944);
            }
            //キャラ４
            HeishiTex[0, 3] = new DsMultiTex(0, 5, DS_MULTITEX_TYPE.TWO_TOP_AND_BUTTOM, 64, 64, 64, 16);
            // Only one frame fits at the end of row 944 (x 960), so frame 0 is taken from there.
            HeishiTex[0, 3].SetTexUV(0, 960, 944);
            for (int b = 1; b < 5; ++b)
            {
                // Frames 1 to 4 then come from row 864 at x 0, 64, 128, 192.
                HeishiTex[0, 3].SetTexUV(b, 64 * (b-1), 864);
            }
            //敵キャラクター
            //キャラ１
            HeishiTex[1, 0] = new DsMultiTex(0, 5, DS_MULTITEX_TYPE.TWO_TOP_AND_BUTTOM, 64, 64, 64, 16);
            for (int b = 0; b < 5; ++b)
            {
                // Enemy sprite frames on row 864 at x 256 to 512.
                HeishiTex[1, 0].SetTexUV(b, 256+64 * b, 864);
            }
            //キャラ２
            HeishiTex[1, 1] = new DsMultiTex(0, 5, DS_MULTITEX_TYPE.TWO_TOP_AND_BUTTOM, 64, 64, 64, 16);
            for (int b = 0; b < 5; ++b)
            {
                // Row 864 at x 576 to 832.
                HeishiTex[1, 1].SetTexUV(b, 576 + 64 * b, 864);
            }
            //キャラ３
            HeishiTex[1, 2] = new DsMultiTex(0, 5, DS_MULTITEX_TYPE.TWO_TOP_AND_BUTTOM, 64, 64, 64, 16);
            for (int b = 0; b < 5; ++b)
            {
                // Row 768 at x 320 to 576.
                HeishiTex[1, 2].SetTexUV(b, 320 + 64 * b, 768);
            }
            //キャラ４
            HeishiTex[1, 3] = new DsMultiTex(0, 5, DS_MULTITEX_TYPE.TWO_TOP_AND_BUTTOM, 64, 64, 64, 16);
            for (int b = 0; b < 5; ++b)
            {
                // Row 768 at x 0 to 256.
                HeishiTex[1, 3].SetTexUV(b, 64*b, 768);
            }

            //影のポリゴンを作る
            ShadowTex = new Tex2D(0, 1, 0, 0, 64, 32);
            // One 64x32 shadow frame cut from (544, 736).
            ShadowTex.SetTexUV(0, 544, 736, 64, 32);

            //光のポリゴンを作る
            LightTex = new DsMultiTex(11, 3, DS_MULTITEX_TYPE.TWO_TOP_AND_BUTTOM, 128, 128, 128, 32);
            //通常選択
            for (int b = 0; b < 2; ++b)
            {
                // Frames 0 and 1 sit at x 384 and 512 on row 0; frame 0 marks the hovered soldier
                // and frame 1 the selected one, while frame 2 (set next) is the battle flash.
                LightTex.SetTexUV(b, 384 + 128 * b, 0);
            }
            //点滅用
            LightTex.SetTexUV(2, 384, 160);

        }

        //描画・選択クリック
        public MapClickInfo DrawAndGetClick(bool canselect, float delta_time)
        {

            //戻り値
            MapClickInfo ret = null;

            //グローバル情報：カーソルが兵士上にあるか
            GAMEGLOBAL.CurCursoledUnit = CL17G.SLG_Task_Ref.CurCtrl.CursolHeishiNum;
            // Hover state is copied from the cursor controller every call, so the highlight test
            // further down always uses this frame's cursor.
            GAMEGLOBAL.CurCursoledUnit_Seiryoku = CL17G.SLG_Task_Ref.CurCtrl.CursolHeishiSeiryokuNum;
            
            //アニメーション
            HeishiAnimationTimer += delta_time;
            // Subtracting 0.2 instead of zeroing keeps leftover time, but even a long frame
            // advances only one animation step per call.
            if (HeishiAnimationTimer >= 0.2f)
            {
                HeishiAnimationTimer -= 0.2f;
                ++HeishiAnimVertNum;
                // Wraps after the eighth entry back to the start of the order table.
                if (HeishiAnimVertNum == HeishiDrawTexOrder.Length)
                {
                    HeishiAnimVertNum = 0;
                }
            }

            // s is both the faction index into SDataList and the value compared with map point
            // owners (CurSeiryoku) and GAMEGLOBAL.PlayerSeiryoku.
            for (int s = 0; s < GAMEGLOBAL.SDataList.Count; ++s)
                {
                    for (int h = 0; h < GAMEGLOBAL.SDataList[s].HeishiList.Count; ++h)
                    {
                        // Soldier lists may contain null slots; they are skipped but keep their
                        // index, so h stays a stable soldier number.
                        HeishiData heishi = GAMEGLOBAL.SDataList[s].HeishiList[h];

                        //戦闘処理
                        if (heishi != null)
                        {

                            int draw_x, draw_y;

                            //移動
                            if (heishi.Tar_PoNum != -1)
                            {
                                // Saved so the crowding and stopping rules below can undo this
                                // frame's advance and make the soldier wait in place.
                                float prev_moverate = heishi.MoveRate;//速度調整前に移動値を取得しておく
                                // A soldier moves only while GameSpeed is above zero and it is
                                // neither ASHIDOME nor PREPARATION; a soldier with no target
                                // (Tar_PoNum -1) never enters this block.
                                if (GAMEGLOBAL.GameSpeed > 0 && (heishi.Status != HeishiData.HeishiStatus.ASHIDOME && heishi.Status != HeishiData.HeishiStatus.PREPARATION))
                                {
                                    // Progress grows by 5 units of distance per second divided by
                                    // the link length; e.g. Distance 100 and delta 0.02 add 0.001,
                                    // so the link takes 20 seconds.
                                    heishi.MoveRate += delta_time * 5f / heishi.Distance;//ゲームスピードが０即ポーズがかかっているわけではないなら、移動処理を行う
                                }

                                //同じターゲットに到達しようとする兵士がいる場合、一番近い兵士が通るか止まった状態のみ移動する
                                for (int p = 0; p < GAMEGLOBAL.SDataList[s].HeishiList.Count; ++p)
                                {
                                    // This loop also visits the soldier itself; against itself
                                    // each branch either fails its test or, in the last branch,
                                    // fails the DistanceToTarget comparison, so it has no effect.
                                    HeishiData heishi1 = GAMEGLOBAL.SDataList[s].HeishiList[p];
                                    if (heishi1 == null) continue;

                                    // A same-faction soldier standing on this soldier's target
                                    // point (MoveRate 0) blocks it unless that soldier is still in
                                    // PREPARATION.
                                    if (heishi.Tar_PoNum == heishi1.Base_PoNum && heishi1.MoveRate == 0)
                                    {
                                        if(heishi1.Status != HeishiData.HeishiStatus.PREPARATION){
                                            if (heishi.DistanceToTarget <= 30)
                                            {
                                                // Pins the soldier 30 units short of the target;
                                                // e.g. Distance 150 gives (150-30)/150 = 0.8.
                                                heishi.MoveRate = (heishi.Distance - 30) / heishi.Distance;
                                            }
                                        }

                                    }
                                    else if (heishi.Tar_PoNum == heishi1.Tar_PoNum && heishi.Base_PoNum == heishi1.Base_PoNum)
                                    {

                                        // On the same link in the same direction, only the soldier
                                        // behind (smaller MoveRate) waits, and only while it is
                                        // within 30 units of the one ahead.
                                        if (heishi.MoveRate < heishi1.MoveRate)
                                        {
                                            if (JaldaFen.DdUtility.GetDistance(GetXPosi(heishi), GetYPosi(heishi), GetXPosi(heishi1), GetYPosi(heishi1)) < 30)
                                            {
                                                heishi.MoveRate = prev_moverate;
                                            }
                                        }
                                    }
                                    //進む場合と戻る場合で判定が違う
                                    else if (heishi.Tar_PoNum == heishi1.Base_PoNum && heishi.Base_PoNum == heishi1.Tar_PoNum)
                                    {
                                        // Soldiers crossing the same link in opposite directions
                                        // each wait while within 30 units of each other.
                                        if (JaldaFen.DdUtility.GetDistance(GetXPosi(heishi), GetYPosi(heishi), GetXPosi(heishi1), GetYPosi(heishi1)) < 30)
                                        {
                                            heishi.MoveRate = prev_moverate;
                                        }
                                    }
                                    else if (heishi.Tar_PoNum == heishi1.Tar_PoNum)
                                    {
                                        // Soldiers arriving at one target from different links:
                                        // only the one farther from the target waits, so the
                                        // nearer one goes first.
                                        if (JaldaFen.DdUtility.GetDistance(GetXPosi(heishi), GetYPosi(heishi), GetXPosi(heishi1), GetYPosi(heishi1)) < 30)
                                        {
                                            if (heishi.DistanceToTarget > heishi1.DistanceToTarget)
                                            {
                                                heishi.MoveRate = prev_moverate;
                                            }
                                        }
                                    }
                                }

                                //近接した敵を攻撃する
                                int target_seiryoku = GAMEGLOBAL.MapPo[heishi.Tar_PoNum].CurSeiryoku;
                                // -1 marks an unowned point; only points owned by another faction
                                // are scanned for defenders.
                                if (target_seiryoku != -1 && target_seiryoku != heishi.Seiryoku)
                                {
                                    // Every soldier of the owning faction is checked, wherever it
                                    // is on the map, using map coordinates and a 25-unit radius.
                                    for (int p = 0; p < GAMEGLOBAL.SDataList[target_seiryoku].HeishiList.Count; ++p)
                                    {
                                        HeishiData target_heishi = GAMEGLOBAL.SDataList[target_seiryoku].HeishiList[p];
                                        if (target_heishi == null) continue;

                                        //近くを移動する兵士がいる場合はその兵士と戦闘する
                                        if (JaldaFen.DdUtility.GetDistance(GetXPosi(heishi), GetYPosi(heishi), GetXPosi(target_heishi), GetYPosi(target_heishi)) < 25)
                                        {
                                            // A battle starts only when the enemy is past
                                            // PREPARATION and both the strategy and battle
                                            // controllers accept input; several enemies in range
                                            // can each trigger Start in the same frame.
                                            if (target_heishi.Status != HeishiData.HeishiStatus.PREPARATION && CL17G.SLG_Task_Ref.BattleStrategy.CanClick() && CL17G.SLG_Task_Ref.BattleCtrl.CanInput())//戦闘可能画面なら戦闘を行う
                                            {
                                                // The battle-start sound plays only when the
                                                // player's faction is one of the two sides.
                                                if (heishi.Seiryoku == GAMEGLOBAL.PlayerSeiryoku || target_heishi.Seiryoku == GAMEGLOBAL.PlayerSeiryoku){
                                                    CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.SLG_HEISHI_BATTLESTART);
                                                }
                                                // Passes the soldier indices h and p along with the
                                                // soldiers so the battle can refer back to their
                                                // list slots.
                                                CL17G.SLG_Task_Ref.BattleStrategy.Start(heishi, target_heishi, h, p);
                                            }
                                        }
                                    }
                                }

                                //兵士と拠点の当たり判定（拠点間の距離で判定）
                                if (heishi.Tar_PoNum != -1)
                                {
                                    // Within 40 units of a point not owned by this faction
                                    // (unowned included): while the point's Taikyuu is not zero
                                    // the soldier is held and fights; at zero it keeps moving and
                                    // can arrive.
                                    if (heishi.DistanceToTarget <= 40 && GAMEGLOBAL.MapPo[heishi.Tar_PoNum].CurSeiryoku != s)
                                    {
                                        if (GAMEGLOBAL.MapPo[heishi.Tar_PoNum].Taikyuu != 0)
                                        {
                                            heishi.MoveRate = prev_moverate;
                                            // Status, timer and time limit are set only on
                                            // entering SENTOU, so the action timer is not reset
                                            // every frame while the soldier stays in battle.
                                            if (heishi.Status != HeishiData.HeishiStatus.SENTOU)
                                            {
                                                heishi.Status = HeishiData.HeishiStatus.SENTOU;
                                                heishi.UnitActionTimer = 0;
                                                heishi.UnitActionMaxTime = 1;
                                            }
                                        }
                                        
                                    }//兵士と拠点の当たり判定（兵士と拠点の距離で判定）
                                    else if (heishi.DistanceToTarget <= 40 && GAMEGLOBAL.MapPo[heishi.Tar_PoNum].CurSeiryoku == s && heishi.SyozokuPoNum != heishi.Tar_PoNum)
                                    {
                                        // At a friendly point that is not its SyozokuPoNum the
                                        // soldier stops 40 units short; e.g. Distance 200 gives
                                        // 160/200 = 0.8, which stays below 1, so it does not
                                        // arrive there.
                                        heishi.MoveRate = (heishi.Distance - 40) / heishi.Distance;
                                    }
                                }
                                //途中経過
                                if (heishi.MoveRate >= 1)
                                {
                                    //到着・戻る
                                    heishi.ArriveOrReturn(false, h);
                                }
                            }

                            //描画
                            draw_x = GetXPosiOnDisplay(heishi);
                            // Screen coordinates are used for drawing and hit tests, and map
                            // coordinates for the distance checks above.
                            draw_y = GetYPosiOnDisplay(heishi);
                            //選択した兵士を光らせる（カーソルが上にある兵士）
                            //光の描画を行うかの判定
                            if (CL17G.SLG_Task_Ref.CurCtrl.SelectedHeishiSeiryokuNum == s && CL17G.SLG_Task_Ref.CurCtrl.SelectedHeishiNum == h)
                            {
                                // This block runs on every call while the selection matches, so
                                // the sound call and the global copy repeat each frame, not only
                                // on the first click.
                                CL17G.SoundCtrl.Play(SoundController.SOUNDTYPE.SLG_UNITAREASELECT);
                                GAMEGLOBAL.CurSelectedUnit = CL17G.SLG_Task_Ref.CurCtrl.SelectedHeishiNum;
                                GAMEGLOBAL.CurSelectedUnit_Seiryoku = CL17G.SLG_Task_Ref.CurCtrl.SelectedHeishiSeiryokuNum;
                                //戻り値に値を収容
                                if (s != GAMEGLOBAL.PlayerSeiryoku)
                                {//敵にカーソルを合わせた場合情報を表示する
                                    // For a soldier of another faction the click only reports it
                                    // so its information can be shown, and the cursor goes to
                                    // UNIT_SELECTMODE.
                                    ret = new MapClickInfo(-1, s, h);
                                    CL17G.SLG_Task_Ref.CurCtrl.Set(CursolSystem.CURMODE.UNIT_SELECTMODE);
                                }
                                else
                                {
                                    //カーソルが合っている兵士を動かすことができる
                                    //direction_mode==false→ユニットに重なった時、一瞬だけ矢印になる（簡単に動かす）
                                    if (!UnitDirectionMode)
                                    {
                                        // UnitDirectionMode flips on each pass through this
                                        // branch, so the cursor alternates between UNIT_SELECT and
                                        // UNIT_SELECTMODE.
                                        UnitDirectionMode = true;
                                        CL17G.SLG_Task_Ref.CurCtrl.Set(CursolSystem.CURMODE.UNIT_SELECT);
                                    }
                                    else
                                    {
                                        UnitDirectionMode = false;//direction_modeを切り替える
                                        CL17G.SLG_Task_Ref.CurCtrl.Set(CursolSystem.CURMODE.UNIT_SELECTMODE);
                                    }

                                    // The first argument is always -1 here; only one (s, h) pair
                                    // can match the selection, so ret is set at most once per
                                    // call.
                                    ret = new MapClickInfo(-1, s, h);
                                }
                            }

                            //影を描画する
                            ShadowTex.Draw(draw_x + 5, draw_y + 62);


                            //戦闘シーンで光る
                            if (CL17G.SLG_Task_Ref.BattleStrategy.IsFlashing())
                            {
                                // While a battle flash runs, only the flashing soldier gets a
                                // highlight (frame 2, on alternate flash states), and selection
                                // and hover highlights are hidden for all soldiers.
                                if (CL17G.SLG_Task_Ref.BattleStrategy.IsFlasingHeishi(s,h) && CL17G.SLG_Task_Ref.BattleStrategy.IsFlashDraw)
                                {
                                    LightTex.ChangeUseVertexNum(2);
                                    // The 128-pixel highlight is drawn at -36 and -26 from the
                                    // soldier's sprite position.
                                    LightTex.Draw(draw_x - 36, draw_y - 26, 255);
                                }
                            }
                            //選択
                            else if (GAMEGLOBAL.CurSelectedUnit_Seiryoku==s && GAMEGLOBAL.CurSelectedUnit == h)
                            {
                                // The selected highlight takes priority over the hover highlight
                                // when one soldier is both.
                                LightTex.ChangeUseVertexNum(1);
                                LightTex.Draw(draw_x - 36, draw_y - 26, 255);

                            }
                            //カーソルを重ねた時
                            else if (GAMEGLOBAL.CurCursoledUnit_Seiryoku == s && GAMEGLOBAL.CurCursoledUnit == h)
                            {
                                // The hover highlight uses the globals copied at the top of this
                                // method.
                                LightTex.ChangeUseVertexNum(0);
                                LightTex.Draw(draw_x -36, draw_y - 26, 255);
                            }
                            //兵士を表示する
                            int tex_num = 0;
                            // Every faction other than the player's uses the enemy sprite row.
                            if (s != GAMEGLOBAL.PlayerSeiryoku)
                            {
                                tex_num = 1;
                            }

                            //画像描画に使用する描画番号を決める
                            int draw_x_hosei = 0;
                            // VertNum picks both the sprite set and its horizontal offset; value 3
                            // has no case, so it gets offset 0.
                            int vert_num = heishi.VertNum;
                            switch (vert_num)
                            {
                                case 0: draw_x_hosei = -13; break;
                                case 1: draw_x_hosei = -6; break;
                                case 2: draw_x_hosei = -8; break;
                            }

                            // Frame choice follows the shared animation index, so every soldier
                            // shows the same frame at the same moment.
                            HeishiTex[tex_num, vert_num].ChangeUseVertexNum(HeishiDrawTexOrder[HeishiAnimVertNum]);//描画番号を変える

                            //描画
                            if (heishi.Status == HeishiData.HeishiStatus.PREPARATION)
                            {
                                // Soldiers in PREPARATION are drawn with 100 in the last Draw
                                // argument instead of the 255 used otherwise.
                                HeishiTex[tex_num, vert_num].Draw(draw_x + draw_x_hosei, draw_y + HeishiDrawY_Hosei[HeishiAnimVertNum], 100);//アニメーション番号に合わせて数値を変えて描画する
                            }
                            else
                            {
                                // The bob offset comes from the same animation index as the frame
                                // number, so sprite and motion stay in step.
                                HeishiTex[tex_num, vert_num].Draw(draw_x + draw_x_hosei, draw_y + HeishiDrawY_Hosei[HeishiAnimVertNum], 255);//アニメーション番号に合わせて数値を変えて描画する
                            }
                        }
                    }
                }

            // Null unless the selected soldier was found in this pass.
            return ret;
        }

        //カーソルを重ねた兵士の情報取得
        public Point GetCursolUnit()
        {
            // Cleared first so that with no hit the globals and the returned point both read -1.
            GAMEGLOBAL.CurCursoledUnit = -1;
            GAMEGLOBAL.CurCursoledUnit_Seiryoku = -1;
            // Cursor position is compared against screen coordinates from GetXPosiOnDisplay and
            // GetYPosiOnDisplay.
            Point cur = P_Input.GetCurPoint();//カーソル位置を取得する
            Point ret;
            ret.X = -1;
            ret.Y = -1;

            // Every soldier is tested and a later match overwrites an earlier one, so when ranges
            // overlap the highest faction index, then the highest soldier index, wins.
            for (int s = 0; s < GAMEGLOBAL.SDataList.Count; ++s)//国毎
            {
                for (int h = 0; h < GAMEGLOBAL.SDataList[s].HeishiList.Count; ++h)//兵士番号
                {
                    HeishiData heishi = GAMEGLOBAL.SDataList[s].HeishiList[h];

                    //戦闘処理
                    if (heishi != null)
                    {
                        // The hit circle has a 40-pixel radius and is centred at (+20, +37) from
                        // the drawn sprite position, around the soldier's lower body.
                        int draw_x = GetXPosiOnDisplay(heishi);
                        int draw_y = GetYPosiOnDisplay(heishi);
                        //兵士の影の部分を半径４０ｐｘの範囲で取得する
                        if (JaldaFen.DdUtility.GetDistance(draw_x + 20, draw_y + 37 , cur.X, cur.Y) < 40)
                        {
                            GAMEGLOBAL.CurCursoledUnit = h;
                            GAMEGLOBAL.CurCursoledUnit_Seiryoku = s;
                            // The returned Point does not hold coordinates: X is the faction index
                            // and Y is the soldier index.
                            ret.X = s;
                            ret.Y = h;
                        }
                    }
                }

            }

            // (-1, -1) means no soldier is under the cursor.
            return ret;
        }

        //兵士の行ける場所を探す
        public List<int> GetPossibleMovePoint(int snum, int heishinum)
        {
            // Stays empty when the soldier is between points.
            List<int> list = new List<int>();

            // The indices must name an existing, non-null soldier.
            HeishiData heishi = GAMEGLOBAL.SDataList[snum].HeishiList[heishinum];
            //整数値座標（移動中を除く）のとき、特殊な移動をさせるときのみ行う
            if (heishi.MoveRate == 0)
            {
                // Each point has five connection slots, CONNECT_0 to CONNECT_0+4, read from the
                // KYOTEN table for the soldier's base point; -1 marks an unused slot.
                for (int p = 0; p < 5; ++p)
                {
                    int not_syozoku_point = CL17D.GetInt(FORMAT.KYOTEN, 0, (DKYOTEN)((int)DKYOTEN.CONNECT_0 + p), heishi.Base_PoNum);
                    if (not_syozoku_point != -1)
                    {
                        list.Add(not_syozoku_point);
                    }
                }
            }

            // Holds the connected point numbers in slot order, without duplicates removed.
            return list;
        }

        //仮想座標・画面座標・兵士の状態を準拠
        public int GetXPosi(HeishiData heishi)
        {
            // A soldier with no target sits at its base point centre, shifted 22 units left.
            if (heishi.Tar_PoNum == -1)
            {
                return GAMEGLOBAL.MapPo[heishi.Base_PoNum].GetX_Center() - 22;
            }
            else
            {
                // Linear blend from base to target; e.g. base x 100, target x 300 and MoveRate
                // 0.25 give 100*0.75 + 300*0.25 - 22 = 128, truncated toward zero by the cast.
                return (int)(GAMEGLOBAL.MapPo[heishi.Base_PoNum].GetX_Center() * (1f - heishi.MoveRate) + GAMEGLOBAL.MapPo[heishi.Tar_PoNum].GetX_Center() * heishi.MoveRate - 22f);
            }
        }
        /// <summary>
        /// Same blend on the Y axis, with the same 22-unit shift.
        /// </summary>
        public int GetYPosi(HeishiData heishi)
        {
            if (heishi.Tar_PoNum == -1)
            {
                return GAMEGLOBAL.MapPo[heishi.Base_PoNum].GetY_Center() - 22;
            }
            else
            {
                return (int)(GAMEGLOBAL.MapPo[heishi.Base_PoNum].GetY_Center() * (1f - heishi.MoveRate) + GAMEGLOBAL.MapPo[heishi.Tar_PoNum].GetY_Center() * heishi.MoveRate - 22f);
            }
        }
        /// <summary>
        /// Screen-space version of GetXPosi, using each point's on-display centre with the same
        /// 22-unit shift.
        /// </summary>
        public int GetXPosiOnDisplay(HeishiData heishi)
        {
            if (heishi.Tar_PoNum == -1)
            {
                return GAMEGLOBAL.MapPo[heishi.Base_PoNum].GetXOnDisplay_Center() - 22;
            }
            else
            {
                return (int)(GAMEGLOBAL.MapPo[heishi.Base_PoNum].GetXOnDisplay_Center() * (1f - heishi.MoveRate) + GAMEGLOBAL.MapPo[heishi.Tar_PoNum].GetXOnDisplay_Center() * heishi.MoveRate - 22f);
            }
        }
        /// <summary>
        /// Screen-space Y is shifted 68 units up rather than 22, so the 64-pixel sprite stands
        /// above the point.
        /// </summary>
        public int GetYPosiOnDisplay(HeishiData heishi)
        {
            if (heishi.Tar_PoNum == -1)
            {
                return GAMEGLOBAL.MapPo[heishi.Base_PoNum].GetYOnDisplay_Center() - 68;
            }
            else
            {
                // For example, base y 200, target y 400 and MoveRate 0.5 give 100 + 200 - 68 =
                // 232.
                return (int)(GAMEGLOBAL.MapPo[heishi.Base_PoNum].GetYOnDisplay_Center() * (1f - heishi.MoveRate) + GAMEGLOBAL.MapPo[heishi.Tar_PoNum].GetYOnDisplay_Center() * heishi.MoveRate - 68f);
            }
        }

        //終了処理
        public void End()
        {
            // Textures are released here rather than in Dispose, so End is the call that frees
            // them.
            DsFunc.End(HeishiTex);
            DdUtility.End(ShadowTex);
            DsFunc.End(LightTex);
            Dispose();
        }

        //破棄
        public void Dispose()
        {

        }
    }
}
