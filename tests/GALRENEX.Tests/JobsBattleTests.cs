// 戦闘と AI: 戦闘前の策略選択と結果、戦術戦闘と結果窓、AI 同士の戦闘、敵の手番。規則: ダメージと抵抗、策略の成否と阻止、敵の選択、クリア条件
using System.Linq;
using JaldaFen;
using Xunit;

namespace GALRENEX.Tests
{
    public class JobsBattleTests
    {
        /// <summary>
        /// Shortcut to the running SLG task; its members are read inside Get or Do.
        /// </summary>
        static SLG_System Slg { get { return CL17G.SLG_Task_Ref; } }
        /// <summary>
        /// Reads a private field on the game thread and turns it into a string, so enum states are
        /// compared by name, such as "MAIN" or "NOTSELECT".
        /// </summary>
        static string Mode(object o, string field) { return GameHost.Get(() => GameHost.Priv(o, field).ToString()); }
        /// <summary>
        /// s indexes GAMEGLOBAL.SDataList and n indexes that faction's HeishiList. The returned
        /// troop is the live object, so later reads see its changes.
        /// </summary>
        static HeishiData Heishi(int s, int n) { return GameHost.Get(() => GAMEGLOBAL.SDataList[s].HeishiList[n]); }

        // 戦術戦闘の撤退ボタン → 結果窓をクリック → 地図に戻る
        static void Retreat()
        {
            // This is the tactical battle's retreat button.
            GameHost.Click(411, 537);
            // A retreat leaves the result window in DRAW. The window is reached through two
            // private fields: BResultWindow, then its CurStatus.
            GameHost.WaitUntil(() => Slg.BattleCtrl != null && GameHost.Priv(GameHost.Priv(Slg.BattleCtrl, "BResultWindow"), "CurStatus").ToString() == "DRAW", 300, "結果窓");
            // Clicking the result window closes it; CanInput turning true marks the return to the
            // map.
            GameHost.Click(640, 330);
            GameHost.WaitUntil(() => Slg.BattleCtrl.CanInput(), 300, "地図に戻る");
        }

        [Fact]
        public void TacticChosenByClickDecidesTheBattleStart()
        {
            GameHost.NewMapGame(0);
            // 自軍の部隊（拠点1）と独立勢力の部隊（拠点9）が互いに向かって進み、途中で出会う
            GameHost.Do(() => { GAMEGLOBAL.GameSpeed = 20; Heishi(0, 1).SetMoveData(9); Heishi(41, 0).SetMoveData(1); });
            GameHost.WaitUntil(() => Mode(Slg.BattleStrategy, "CurStatus") == "MAIN", 1200, "策略選択画面");
            GameHost.Click(434, 227);   // 先頭の策略（流言）
            // Strategy number 0 is the first item, the one just clicked.
            Assert.Equal(0, GameHost.Get(() => Slg.BattleStrategy.StrResult.My_StrategyNum));
            GameHost.Click(434, 297);   // 消えていく途中の選択画面は押しても選び直さない
            // The second click lands on another item, yet the chosen number must stay 0.
            Assert.Equal(0, GameHost.Get(() => Slg.BattleStrategy.StrResult.My_StrategyNum));
            // 結果画面は 4 回のクリックで進む（計略名・成否・本文・閉じる）
            for (int i = 0; i < 4; i++)
            {
                // Each click waits until the result parts are fully opaque (alpha 255), so no
                // click is spent while they fade in.
                GameHost.WaitUntil(() => Mode(Slg.BattleStrategy, "CurStatus") == "BATTLERESULT_MAIN" && (float)GameHost.Priv(Slg.BattleStrategy, "BattleResult_PartsAlpha") == 255f, 300, "結果画面");
                GameHost.Click(640, 400);
            }
            // CanInput turning false marks the start of the tactical battle.
            GameHost.WaitUntil(() => !Slg.BattleCtrl.CanInput(), 300, "戦術戦闘の開始");
            bool success = GameHost.Get(() => Slg.BattleStrategy.StrResult.IsMyStrategySuccess);
            int sp = GameHost.Get(() => GAMEGLOBAL.SDataList[0].SpecialPoint);
            // A successful rumour gives at least 2 special points and a failed one gives none, so
            // the outcome and the point count must agree.
            Assert.True(success ? sp >= 2 : sp == 0, "流言の成否と技巧 " + success + " " + sp);
            // The battle's MySenryaku carries the chosen strategy 0 only when it succeeded, and -1
            // otherwise.
            Assert.Equal(success ? 0 : -1, GameHost.Get(() => (int)GameHost.Priv(Slg.BattleCtrl, "MySenryaku")));
            GameHost.WaitUntil(() => Mode(Slg.BattleCtrl, "CurMode") == "BATTLE", 300, "戦闘画面");
            Retreat();
        }

        [Fact]
        public void TacticalBattleAttackThenRetreatShowsResultAndReturns()
        {
            GameHost.NewMapGame(0);
            HeishiData my = Heishi(0, 1), en = Heishi(41, 0);
            GameHost.Do(() => Slg.BattleCtrl.SetStart(my, en, 1, 0, -1, -1, 5));   // 策略結果の後と同じ開始（策略なし）
            GameHost.WaitUntil(() => Mode(Slg.BattleCtrl, "CurMode") == "BATTLE", 300, "戦闘画面");
            GameHost.Click(216, 537);   // ターンエンド（初手は攻撃できない）→ 敵の手番
            // The enemy's turn is over once the battle is back in NOTSELECT and IsFirstTurn has
            // been cleared.
            GameHost.WaitUntil(() => Mode(Slg.BattleCtrl, "B_Mode") == "NOTSELECT" && !(bool)GameHost.Priv(Slg.BattleCtrl, "IsFirstTurn"), 600, "敵の手番の終わり");
            // Records the HP of the enemy's front unit, in slot [0, 0], before the attack.
            int hp = GameHost.Get(() => en.UnitList[0, 0].CurHP);
            GameHost.Click(581, 262);   // 自軍の前列の部隊を選び
            GameHost.Click(698, 262);   // 敵の前列の部隊を攻撃
            GameHost.WaitUntil(() => Mode(Slg.BattleCtrl, "B_Mode") == "NOTSELECT", 600, "攻撃の終わり");
            Assert.True(GameHost.Get(() => en.UnitList[0, 0].CurHP) < hp);
            // 攻撃と回復の効果は一回につき一つずつ動く
            Assert.Equal(2, GameHost.Get(() =>
            {
                // ParamSet is the effect controller's private list of running effects.
                var fx = (System.Collections.IList)GameHost.Priv(Slg.AttackDrawCtrl, "ParamSet");
                int n = fx.Count;
                Slg.AttackDrawCtrl.StartEffect(675, 239, 0);
                Slg.AttackDrawCtrl.StartEffectCure(675, 243);
                // Counting before and after makes the check independent of effects already
                // running; the two calls together must add two entries.
                return fx.Count - n;
            }));
            GameHost.Click(216, 537);   // 敵が攻撃してくる
            GameHost.WaitUntil(() => Mode(Slg.BattleCtrl, "B_Mode") == "NOTSELECT", 900, "敵の攻撃の終わり");
            Retreat();
            Assert.Equal(HeishiData.HeishiStatus.PREPARATION, GameHost.Get(() => my.Status));   // 負けた側は拠点に戻って出陣待機
            Assert.Equal(2, GameHost.Get(() => GAMEGLOBAL.SDataList[41].SpecialPoint));         // 勝った側に技巧 +2
        }

        [Fact]
        public void AiOnlyBattleIsSettledWithoutAWindow()
        {
            GameHost.NewMapGame(0);
            HeishiData a = Heishi(1, 1), d = Heishi(41, 3);
            GameHost.Do(() => { GAMEGLOBAL.GameSpeed = 20; a.SetMoveData(12); d.SetMoveData(4); });
            GameHost.WaitUntil(() =>
            {
                // This assert runs on every polled frame: neither the tactic window nor the battle
                // screen may open for a fight between two AI factions.
                Assert.True(Slg.BattleStrategy.CanClick() && Slg.BattleCtrl.CanInput());   // プレイヤーの画面は出ない
                // A troop that loses goes back to PREPARATION, so either troop reaching that
                // status ends the wait.
                return a.Status == HeishiData.HeishiStatus.PREPARATION || d.Status == HeishiData.HeishiStatus.PREPARATION;
            }, 600, "出会って決着");
            HeishiData loser = GameHost.Get(() => a.Status == HeishiData.HeishiStatus.PREPARATION ? a : d);
            HeishiData winner = loser == a ? d : a;
            // The loser must have no target point left, while the winner still has one.
            Assert.Equal(-1, GameHost.Get(() => loser.Tar_PoNum));
            Assert.NotEqual(-1, GameHost.Get(() => winner.Tar_PoNum));
        }

        [Fact]
        public void EnemyTurnSortiesToTheWeakestNeighbourAndTakesIt()
        {
            GameHost.NewMapGame(0);
            // The level is saved here and restored after the capture.
            int level = GameHost.Get(() => GAMEGLOBAL.GameLevel);
            // 勢力1 に物資を与え、隣の独立拠点12 の守備隊を兵力1 にする。勢力1 の隣の拠点9 はプレイヤーが落とす
            GameHost.Do(() =>
            {
                GAMEGLOBAL.GameSpeed = 20;
                GAMEGLOBAL.GameLevel = (int)E_GAME_LEVEL.TAIHEN;   // プレイヤーの拠点は 0.7 倍に見る
                GAMEGLOBAL.SDataList[1].Bussi = 9999;
                // Troop is used here only to build a unit list with one HP-1 unit, which replaces
                // the garrison's units.
                Heishi(41, 3).UnitList = Troop(41, 12, 0, 1).UnitList;
                Heishi(0, 1).SetMoveData(9);
                Heishi(0, 1).ArriveOrReturn(false, 1);
                GAMEGLOBAL.SDataList[1].HeishiList.Add(Troop(1, 3, 0, 50));   // 拠点3 に二つ目の部隊
            });
            GameHost.Frames(1);
            // Point 3's power must equal the first troop's HP plus the 50 of the added troop; a
            // first troop with 120 HP, for example, gives 170.
            Assert.Equal(GameHost.Get(() => Heishi(1, 0).GetHP() + 50), GameHost.Get(() => CL17G.EnemyCtrl.EnemyPointList[3].PowerWithSurroud));
            // This is faction 1's AI state; its AttackTargetPo is read only inside Get.
            var think = CL17G.EnemyCtrl.EnemyDataList[1];
            GameHost.WaitUntil(() => think.AttackTargetPo.Count > 0, 1200, "攻撃目標");
            // Point 12, with its single HP-1 defender, must be the only target.
            Assert.Equal(new[] { 12 }, GameHost.Get(() => think.AttackTargetPo.ToArray()));
            // The troops based at points 4 and 5 must both be sent to point 12.
            Assert.Equal(new[] { 12, 12 }, GameHost.Get(() => GAMEGLOBAL.SDataList[1].HeishiList.Where(h => h.Base_PoNum == 4 || h.Base_PoNum == 5).Select(h => h.Tar_PoNum).ToArray()));
            // Allows up to 1800 frames for the troops to arrive and take the point.
            GameHost.WaitUntil(() => GAMEGLOBAL.MapPo[12].CurSeiryoku == 1, 1800, "拠点12 の制圧");
            GameHost.Do(() =>
            {
                GAMEGLOBAL.GameLevel = level;
                // 部隊の訓練は、行動一覧の並びが違っても行動の番号で見分ける
                SeiryokuData s2 = GAMEGLOBAL.SDataList[2];
                s2.HeishiList[0].Seni = 50;
                s2.ActionList.Reverse();
                // The index passed to SetUnitAction is looked up by CL17D_Num in the reversed
                // list; the list is restored before the status is checked.
                CL17G.EnemyCtrl.EnemyDataList[2].SetUnitAction(2, 0, s2.ActionList.FindIndex(a => a.CL17D_Num == (int)GALRENEX_Event.EVENT.M_TRAINING));
                s2.ActionList.Reverse();
                Assert.Equal(HeishiData.HeishiStatus.KUNREN, s2.HeishiList[0].Status);
            });
        }

        static HeishiData Troop(int seiryoku, int ponum, int unit, int hp)
        {
            // The troop belongs to seiryoku and is based at ponum. Only unit slot [0, 0] is
            // filled, with unit type unit and both MaxHP and CurHP set to hp.
            HeishiData h = new HeishiData(seiryoku, ponum);
            h.UnitList[0, 0] = new UnitData(unit, 0, 0) { MaxHP = hp, CurHP = hp };
            return h;
        }

        [Fact]
        public void AutoBattleDamageFollowsResistanceAndTechnology()
        {
            GameHost.Start();
            GameHost.Do(() =>
            {
                var s1 = GAMEGLOBAL.SDataList[1]; var s2 = GAMEGLOBAL.SDataList[2];
                // The technology values belong to the shared game state, so they are saved here
                // and restored at the end for the tests that follow.
                int[] keep = { s1.GunjiGijyutu_Base, s1.GunjiGijyutu_Up, s1.MajyutuGijyutu_Base, s1.MajyutuGijyutu_Up, s2.GunjiGijyutu_Base, s2.GunjiGijyutu_Up, s2.MajyutuGijyutu_Base, s2.MajyutuGijyutu_Up };
                s1.GunjiGijyutu_Up = s1.MajyutuGijyutu_Up = s2.GunjiGijyutu_Up = s2.MajyutuGijyutu_Up = 0;
                s1.GunjiGijyutu_Base = s2.MajyutuGijyutu_Base = 30;   // 攻撃補正 1.0
                s2.GunjiGijyutu_Base = s1.MajyutuGijyutu_Base = 30;   // 反撃補正 1.0
                // 歩兵(攻10 防10) HP40 が魔術兵(防7 抵抗12) HP40 を攻撃: 与 55/7=7、反撃 抵抗12×5.5/防10=6
                HeishiData at = Troop(1, 4, 0, 40), df = Troop(2, 8, 2, 40);
                // -1 means the fight goes on, because both units still have HP and morale.
                Assert.Equal(-1, Slg.BattleCtrl.CalcDamageAndSet_AutoBattle(at, df, at.UnitList[0, 0], df.UnitList[0, 0]));
                // The attacker has 40 - 6 = 34 HP after the counter, and the defender 40 - 7 = 33.
                // Morale ends at 100 for the attacker and 99 for the defender.
                Assert.Equal(new[] { 34, 33, 100, 99 }, new[] { at.UnitList[0, 0].CurHP, df.UnitList[0, 0].CurHP, at.Seni, df.Seni });
                // 抵抗の低い歩兵(抵抗8) なら反撃は 44/10=4
                df = Troop(2, 8, 0, 40); at = Troop(1, 4, 0, 40);
                Slg.BattleCtrl.CalcDamageAndSet_AutoBattle(at, df, at.UnitList[0, 0], df.UnitList[0, 0]);
                // The counter of 4 leaves the attacker 40 - 4 = 36.
                Assert.Equal(36, at.UnitList[0, 0].CurHP);
                // 軍事技術が相手の魔術技術を 100 上回ると与ダメージ 2 倍: 110/7=15
                s1.GunjiGijyutu_Base = 130;
                df = Troop(2, 8, 2, 40); at = Troop(1, 4, 0, 40);
                Slg.BattleCtrl.CalcDamageAndSet_AutoBattle(at, df, at.UnitList[0, 0], df.UnitList[0, 0]);
                // 15 damage leaves the defender 40 - 15 = 25.
                Assert.Equal(25, df.UnitList[0, 0].CurHP);
                // 倒すと戦意 -6、戦意 0 で攻撃側の勝ち
                df = Troop(2, 8, 2, 10); df.Seni = 6; at = Troop(1, 4, 0, 40);
                // The 15 damage leaves the HP-10 unit at 0, not -5. Losing the unit costs 6
                // morale, so 6 - 6 = 0, and the return value 0 means the attacker won.
                Assert.Equal(0, Slg.BattleCtrl.CalcDamageAndSet_AutoBattle(at, df, at.UnitList[0, 0], df.UnitList[0, 0]));
                Assert.Equal(new[] { 0, 0 }, new[] { df.UnitList[0, 0].CurHP, df.Seni });
                s1.GunjiGijyutu_Base = keep[0]; s1.GunjiGijyutu_Up = keep[1]; s1.MajyutuGijyutu_Base = keep[2]; s1.MajyutuGijyutu_Up = keep[3];
                s2.GunjiGijyutu_Base = keep[4]; s2.GunjiGijyutu_Up = keep[5]; s2.MajyutuGijyutu_Base = keep[6]; s2.MajyutuGijyutu_Up = keep[7];
            });
        }

        [Fact]
        public void TacticSuccessBlockingAndEnemyChoice()
        {
            GameHost.NewMapGame(0);
            GameHost.Do(() =>
            {
                BattleStrategy bs = Slg.BattleStrategy;
                BattleStrategy.StrategyResult r = bs.StrResult;
                // strong is faction 1's first troop; weak is a new HP-10 troop of faction 2.
                HeishiData strong = GAMEGLOBAL.SDataList[1].HeishiList[0], weak = Troop(2, 6, 0, 10);
                // 定説(14) 同士は両方不成立
                bs.CalcSenjyutuResult(14, -1, 14, null, strong, weak);
                Assert.False(r.IsMyStrategySuccess || r.IsEneStragegySuccess);
                // 阻止できない策略(撤退戦 1) には定説は効かず、正面から
                bs.CalcSenjyutuResult(14, -1, 1, null, strong, weak);
                Assert.True(r.IsMyStrategySuccess);
                Assert.Equal("敵軍に正面から戦闘を仕掛けます。", r.ResultMessage);
                Assert.Equal(3 - 1, r.My_SpecialPoint);   // 成功した定説は +3（費用 -1 と合わせて）
                // The outcomes are random, so the checks in this loop run 30 times and must hold
                // on every run.
                for (int i = 0; i < 30; i++)
                {
                    // 阻止できる策略(火計 2) に定説: どちらか一方だけが通る
                    bs.CalcSenjyutuResult(14, -1, 2, null, strong, weak);
                    Assert.NotEqual(r.IsMyStrategySuccess, r.IsEneStragegySuccess);
                    Assert.Equal(r.IsMyStrategySuccess ? "敵軍の策略を阻止しました。" : "敵軍の策略の阻止に失敗しました。\n自軍が不利な条件で開戦します。", r.ResultMessage);
                    // 一方的な策略(苦肉の計 6・錯綜 13)が重なると、両方は通らない
                    bs.CalcSenjyutuResult(6, 100, 13, null, strong, weak);
                    Assert.False(r.IsMyStrategySuccess && r.IsEneStragegySuccess);
                    // 失敗した流言は技巧を生まない
                    bs.CalcSenjyutuResult(0, 0, 9, null, strong, weak);
                    Assert.Equal(0, r.My_SpecialPoint);
                    // 敵の選択: 圧倒的に優位なら攻めの策略、圧倒的に不利なら守りの策略から
                    Assert.Contains(bs.CalcEnemyThink(strong, weak), new[] { 2, 6, 7, 8, 14, 15, 16 });
                    Assert.Contains(bs.CalcEnemyThink(weak, strong), new[] { 1, 4, 10, 11, 12, 15, 16, 17 });
                }
                // 選択肢: 流言・籠城の後に候補が重ならずに並び、前の戦闘より少なければ残りの枠は空
                SeiryokuData p = GAMEGLOBAL.SDataList[0];
                HeishiData my = p.HeishiList[1], en = GAMEGLOBAL.SDataList[41].HeishiList[0];
                // With plenty of points, the first Start offers every option. The second Start,
                // with none, must leave the unused slots at -1 instead of keeping the first list.
                p.SpecialPoint = p.GaikouTyouryakuPoint = 99;
                bs.Start(my, en, 1, 0);
                p.SpecialPoint = p.GaikouTyouryakuPoint = 0;
                bs.Start(my, en, 1, 0);
                // Setting CurStatus to WAIT by reflection keeps the tactic window from showing.
                typeof(BattleStrategy).GetField("CurStatus", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(bs, BattleStrategy.STATUS.WAIT);   // 画面は出さない
                var can = bs.GetCanSenjyutuNum(my, en, true);
                // The expected list is 0 and 5, then the candidates, then -1 up to six candidate
                // slots. With two candidates it is 0, 5, c1, c2, -1, -1, -1, -1.
                Assert.Equal(new[] { 0, 5 }.Concat(can).Concat(Enumerable.Repeat(-1, 6 - can.Count)),
                    ((System.Collections.Generic.List<BattleStrategy.BattleStrategyItem>)GameHost.Priv(bs, "ItemList")).Select(x => x.StrategyNum));
            });
            // Waits for the map's automatic scrolling to stop before the test ends.
            GameHost.WaitUntil(() => !Slg.Map.IsMapAutoMove, 300, "地図の移動");
        }

        [Fact]
        public void ClearConditionsDecideClearOverAndTimeOver()
        {
            GameHost.NewMapGame(0);
            // 拠点 15: 独立勢力は数えない。戻り値 1:クリア 0:ゲームオーバー 2:時間切れ -1:続行
            int Check(CLEAR_CONDITION c, int turn, int mine, int theirs)
            {
                return GameHost.Get(() =>
                {
                    GAMEGLOBAL.ClearCondition = c;
                    GAMEGLOBAL.CurTurn = turn;
                    // Points 0 to 14 are handed out in order: the first mine to faction 0, the
                    // next theirs to faction 1, the rest to faction 41. For example, Check(TOP, 1,
                    // 11, 1) gives points 0-10 to faction 0, point 11 to faction 1 and points
                    // 12-14 to faction 41.
                    for (int i = 0; i < 15; i++) GAMEGLOBAL.MapPo[i].CurSeiryoku = i < mine ? 0 : i < mine + theirs ? 1 : 41;
                    int ret = Slg.GameClearOverCtrl.CheckGameClearOrGameOver();
                    if (c == CLEAR_CONDITION.TOP || c == CLEAR_CONDITION.HALF)   //情報窓の「あと何拠点」と一致
                        Assert.Equal(ret == 1, Slg.GameClearOverCtrl.GetNeedAditionalPointForClear() == 0);
                    // Init resets the controller so no clear or game-over screen opens, and the
                    // next call starts fresh.
                    Slg.GameClearOverCtrl.Init();   // 結果画面は出さない
                    return ret;
                });
            }
            // Under TOP, 11 points clear when faction 1 holds one point, but not when it holds
            // two.
            Assert.Equal(1, Check(CLEAR_CONDITION.TOP, 1, 11, 1));
            Assert.Equal(-1, Check(CLEAR_CONDITION.TOP, 1, 11, 2));
            // Owning no point is game over.
            Assert.Equal(0, Check(CLEAR_CONDITION.TOP, 1, 0, 5));
            // Under HALF, 6 points clear when faction 1 holds 5, but 5 against 5 does not.
            Assert.Equal(1, Check(CLEAR_CONDITION.HALF, 1, 6, 5));
            Assert.Equal(-1, Check(CLEAR_CONDITION.HALF, 1, 5, 5));
            // Under ALL, 3 points clear when faction 1 holds none, even with 12 points left to
            // faction 41; a single point of faction 1 keeps the game going.
            Assert.Equal(1, Check(CLEAR_CONDITION.ALL, 1, 3, 0));
            Assert.Equal(-1, Check(CLEAR_CONDITION.ALL, 1, 13, 1));
            // Under TURN25, turn 25 still continues. On turn 26, holding more points than faction
            // 1 (5 to 1) clears, and holding fewer (1 to 5) is time over.
            Assert.Equal(-1, Check(CLEAR_CONDITION.TURN25, 25, 5, 1));
            Assert.Equal(1, Check(CLEAR_CONDITION.TURN25, 26, 5, 1));
            Assert.Equal(2, Check(CLEAR_CONDITION.TURN25, 26, 1, 5));
            // Under TURN50, turn 51 with fewer points is time over as well.
            Assert.Equal(2, Check(CLEAR_CONDITION.TURN50, 51, 1, 5));
            // Check rewrote the owners of points 0-14, the turn and the clear condition, so a
            // fresh game is started for the tests that follow.
            GameHost.NewMapGame(0);
        }
    }
}
