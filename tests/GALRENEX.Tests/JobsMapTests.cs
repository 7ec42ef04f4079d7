// SLG の地図の上の操作: スクロール、拠点・部隊の選択と行動一覧、進軍、行動、部隊編成、速度、表示の切り替え、収入
using JaldaFen;
using Xunit;
using static GALRENEX.Tests.GameHost;
using RIGHT = GALRENEX.MainInterface.INTERFACE_MODE_RIGHT;

namespace GALRENEX.Tests
{
    /// <summary>
    /// Map tests built on GameHost's static helpers. Most start a fresh game with NewMapGame(0),
    /// click at positions from PointPos and UnitPos, and read the result inside Get or change state
    /// inside Do.
    /// </summary>
    public class JobsMapTests
    {
        static SeiryokuData Player => GAMEGLOBAL.SDataList[GAMEGLOBAL.PlayerSeiryoku];
        /// <summary>
        /// Looks a unit up by its index in the faction's list, so these tests depend on the order
        /// of units in a new game.
        /// </summary>
        static HeishiData Unit(int s, int h) => GAMEGLOBAL.SDataList[s].HeishiList[h];
        static readonly (int, int) Empty = (1000, 300);     //拠点も部隊もないところ

        // 独立勢力の部隊 41/0 を、拠点1（自拠点）のすぐ手前の道の上に止めておく
        static void EnemyUnitNearPoint1()
        {
            // GameSpeed -1 is the stopped state, as GameSpeedChangesAndPauses shows. The unit
            // therefore stays 0.7 of the way along its link.
            Do(() => { GAMEGLOBAL.GameSpeed = -1; Unit(41, 0).SetMoveData(1); Unit(41, 0).MoveRate = 0.7f; });
        }

        [Fact]
        public void MapScrollsByDragging()
        {
            NewMapGame(0);
            var (x, y) = PointPos(11);
            // Dragging 100 left and 50 up moves the map offset by (-100,-50), and point 11 moves
            // on screen by the same amount.
            Drag(640, 300, 540, 250);
            Assert.Equal((-100, -50), Get(() => (GAMEGLOBAL.MapMove_X, GAMEGLOBAL.MapMove_Y)));
            Assert.Equal((x - 100, y - 50), PointPos(11));
            // This drag would give (-100+360, -50+350) = (260,300), but the offset is clamped at
            // (0,0).
            Drag(540, 250, 900, 600);     //左上の端で止まる
            Assert.Equal((0, 0), Get(() => (GAMEGLOBAL.MapMove_X, GAMEGLOBAL.MapMove_Y)));
        }

        [Fact]
        public void PointClickOpensItsActionList()
        {
            NewMapGame(0);
            ClickAt(PointPos(1));
            Assert.Equal((1, RIGHT.ITEMSELECT), Get(() => (GAMEGLOBAL.CurSelectedPoint, CL17G.Interface_Ref.RightMode)));
            //カーソルは一覧の先頭に運ばれ、その行動の説明が出る
            Assert.Equal(Get(() => CL17D.GetString(FORMAT.ACTION, 0, DACTION.COMMENT, Player.ActionList[0].CL17D_Num)), InfoMessage());
            ClickAt(Empty, 3);    //右クリックで閉じる
            Assert.Equal((-1, RIGHT.OPTION), Get(() => (GAMEGLOBAL.CurSelectedPoint, CL17G.Interface_Ref.RightMode)));
        }

        [Fact]
        public void OwnUnitMarchesToNeighbourOrIsCancelled()
        {
            NewMapGame(0);
            // One click on an own unit starts choosing a destination. A right-click on empty
            // ground cancels it and clears CurSelectedUnit to -1.
            ClickAt(UnitPos(0, 1));
            Assert.True(Get(() => CL17G.SLG_Task_Ref.HeishiCtrl.UnitDirectionMode && GAMEGLOBAL.CurSelectedUnit == 1));
            ClickAt(Empty, 3);    //取り消し
            Assert.False(Get(() => CL17G.SLG_Task_Ref.HeishiCtrl.UnitDirectionMode || GAMEGLOBAL.CurSelectedUnit != -1));
            ClickAt(UnitPos(0, 1));
            ClickAt(PointPos(4));   //隣でない拠点には行かない
            Assert.Equal(-1, Get(() => Unit(0, 1).Tar_PoNum));
            ClickAt(PointPos(0));
            // Choosing the neighbour point 0 sets the target, keeps the base point 1 and ends the
            // destination mode.
            Assert.Equal((1, 0, false), Get(() => (Unit(0, 1).Base_PoNum, Unit(0, 1).Tar_PoNum, CL17G.SLG_Task_Ref.HeishiCtrl.UnitDirectionMode)));
            WaitUntil(() => Unit(0, 1).MoveRate > 0.01f, 300, "進軍");
            // Clicking unit 2 enters destination mode again, so NewMapGame has to reset it for the
            // new game.
            ClickAt(UnitPos(0, 2));    //行き先を選んでいる途中で地図を離れても、次のゲームの地図は動く
            NewMapGame(0);
            Assert.False(Get(() => CL17G.SLG_Task_Ref.HeishiCtrl.UnitDirectionMode));
        }

        [Fact]
        public void EnemyUnitShowsItsInfo()
        {
            NewMapGame(0);
            var pos = UnitPos(1, 1);
            MoveMouse(pos.Item1, pos.Item2);
            Frames(2);
            // The hover text is built from the owner's name, the current and maximum HP and a
            // morale of 100.
            Assert.Equal(Get(() => "所属:" + CL17D.GetString(FORMAT.SEIRYOKU, 0, DSEIRYOKU.NAME, 1) + ", 現在の兵力:" + Unit(1, 1).GetHP()
                + ", 最大兵力:" + Unit(1, 1).GetMaxHP() + ", 戦意:100"), InfoMessage());
            ClickAt(pos);
            Assert.Equal((1, 1, RIGHT.ITEMSELECT), Get(() => (GAMEGLOBAL.CurSelectedUnit_Seiryoku, GAMEGLOBAL.CurSelectedUnit, CL17G.Interface_Ref.RightMode)));
            ClickAt(Empty, 3);
        }

        [Fact]
        public void RightPanelTurnsPages()
        {
            NewMapGame(0);
            //上の帯は y=0 に止まっている
            Assert.Equal(0f, Get(() => (float)GameHost.Priv(CL17G.Interface_Ref, "MoveY")));
            ClickAt(PointPos(4));
            // Item 15 toggles the action list between pages 0 and 1. On page 1 the first entry is
            // action 15, whose description shows on hover.
            ClickItem(15);
            Assert.Equal(1, Get(() => CL17G.Interface_Ref.CurItemListPage));
            MoveMouse(1184, 36);
            Assert.Equal(Get(() => CL17D.GetString(FORMAT.ACTION, 0, DACTION.COMMENT, Player.ActionList[15].CL17D_Num)), InfoMessage());
            ClickItem(15);
            Assert.Equal(0, Get(() => CL17G.Interface_Ref.CurItemListPage));
            ClickAt(Empty, 3);
        }

        [Fact]
        public void ActionsRunOnOwnPointOwnUnitAndEnemyTargets()
        {
            NewMapGame(0);
            EnemyUnitNearPoint1();
            Do(() => Unit(0, 1).Seni = 50);
            int gn = Get(() => Player.GunjiNaiseiPoint), gt = Get(() => Player.GaikouTyouryakuPoint);
            // All costs are read up front, because CurCost can change once an action is used. The
            // later checks use these prices.
            int[] cost = Get(() => Player.ActionList.ConvertAll(a => a.CurCost).ToArray());
            ClickAt(PointPos(1));
            ClickItem(0);          //町開発（クリック一回で一回だけ払う）
            // After paying for action 0, point 1 shows action 0 running and the points have gone
            // down by one cost[0].
            Assert.Equal((0, gn - cost[0]), Get(() => (GAMEGLOBAL.MapPo[1].ActionNum, Player.GunjiNaiseiPoint)));
            ClickAt(UnitPos(0, 1));
            // The first click on the unit starts choosing a destination. The second click on the
            // same unit is followed by the item click that selects training.
            ClickAt(UnitPos(0, 1));
            ClickItem(8);          //訓練
            Assert.Equal((HeishiData.HeishiStatus.KUNREN, gn - cost[0] - cost[8]), Get(() => (Unit(0, 1).Status, Player.GunjiNaiseiPoint)));
            ClickAt(UnitPos(41, 0));
            ClickItem(15);
            // On page 1, item n is action 15+n. Item 3 is action 18 and item 6 is action 21, which
            // is why cost[18] and cost[21] are taken from the points.
            ClickItem(3);          //戦意低下
            Assert.True(Get(() => Unit(41, 0).Seni) < 100);
            ClickAt(PointPos(4));
            ClickItem(15);
            ClickItem(6);          //破壊工作
            Assert.Equal(gt - cost[18] - cost[21], Get(() => Player.GaikouTyouryakuPoint));
            Assert.True(Get(() => GAMEGLOBAL.MapPo[4].Taikyuu) < 100);
            // Durability is set to 40. The second sabotage must leave it exactly 40.
            Do(() => GAMEGLOBAL.MapPo[4].Taikyuu = 40);
            ClickAt(PointPos(4));
            ClickItem(15);
            ClickItem(6);          //耐久50未満の拠点には効かず、上がりもしない
            Assert.Equal(40, Get(() => GAMEGLOBAL.MapPo[4].Taikyuu));
        }

        [Fact]
        public void UnitSetPlacesDisbandsAndStrengthensUnits()
        {
            NewMapGame(0);
            Do(() => Player.Bussi = 500);
            ClickAt(UnitPos(0, 0));
            ClickAt(UnitPos(0, 0));
            ClickItem(5);          //部隊編成
            Frames(40);
            HeishiData unit = Get(() => Unit(0, 0));
            // The reserve units, taken from the positions SetTargetUnitNum lists in UnitList_Set.
            UnitData[] stock = Get(() => System.Array.ConvertAll(CL17G.SLG_Task_Ref.UnitSetItfc.SetTargetUnitNum, p => Player.UnitList_Set[p.X][p.Y]));
            float plus1 = Get(() => stock[1].CalcUpHP_Plus(0)), plus2 = Get(() => stock[2].CalcUpHP_Plus(0));
            // Reserve HP before any change. The checks at the end compare against these.
            float hp1 = stock[1].HP_ForSet, hp2 = stock[2].HP_ForSet;
            int shikin = Get(() => Player.Shikin);
            Drag(696, 290, 352, 263);      //控えの1体目を空いた枠 [2,0] へ
            // Placing the first reserve in the free slot [2,0] costs 30 Shikin.
            Assert.Equal((stock[0].CL17D_Num, shikin - 30), Get(() => (unit.UnitList[2, 0].CL17D_Num, Player.Shikin)));
            int max = unit.UnitList[2, 0].MaxHP, up = (int)Get(() => unit.UnitList[2, 0].CalcUpHP_Plus(0));
            Drag(1090, 416, 352, 263);     //増兵をその枠へ
            // Reinforcing adds the computed increase to MaxHP and uses 45 Bussi, 500 becomes 455.
            Assert.Equal((max + up, 455f), Get(() => (unit.UnitList[2, 0].MaxHP, Player.Bussi)));
            Drag(998, 290, 524, 263);      //解散を [0,0] へ
            Assert.Null(unit.UnitList[0, 0]);
            Drag(1090, 290, 788, 290);     //武装強化を控えの2体目へ
            Drag(998, 416, 640, 650);      //臨時召集を枠の外に落とすと、あとで買えない控えをクリックしても使われない
            int shikin2 = Get(() => Player.Shikin);
            Do(() => Player.Shikin = 0);
            Click(880, 290);
            // After arming reserve 2 for 35 Bussi, its HP is unchanged and Bussi is 420. Clicking
            // a reserve with Shikin at 0 uses nothing more.
            Assert.Equal((hp2, 455f - 35), Get(() => (stock[2].HP_ForSet, Player.Bussi)));
            Do(() => Player.Shikin = shikin2);
            Drag(998, 416, 880, 290);      //臨時召集を控えの3体目へ：残りの控え全部
            Assert.Equal(hp1 + plus1 * 3.5f, stock[1].HP_ForSet, 3);
            Assert.Equal(hp2 + plus2, stock[2].HP_ForSet, 3);
            // The temporary call adds plus1 times 3.5 to reserve 1 and plus2 to reserve 2, and
            // takes 90 more Bussi: 420-90=330.
            Assert.Equal(455f - 35 - 90, Get(() => Player.Bussi));
            Click(600, 650, 3);            //右クリックで閉じる
            WaitUntil(() => CL17G.SLG_Task_Ref.UnitSetItfc.IsCanSelect(), 120, "部隊編成を閉じる");
        }

        [Fact]
        public void GameSpeedChangesAndPauses()
        {
            NewMapGame(0);
            // (104,703) sets speed 1 and (148,703) toggles the stop. (186,703) raises the speed
            // only while the game runs, so after resuming it goes from 1 to 2 and the clock moves
            // again.
            Click(104, 703);
            Assert.Equal(1, Get(() => GAMEGLOBAL.GameSpeed));
            Click(148, 703);       //停止
            float t = Get(() => GAMEGLOBAL.CurTime);
            Click(186, 703);       //停止中は上がらない
            Frames(20);
            Assert.Equal((-1, t), Get(() => (GAMEGLOBAL.GameSpeed, GAMEGLOBAL.CurTime)));
            Click(148, 703);       //停止前の速さに戻る
            Click(186, 703);
            Assert.Equal(2, Get(() => GAMEGLOBAL.GameSpeed));
            Frames(20);
            Assert.True(Get(() => GAMEGLOBAL.CurTime) > t);
        }

        [Fact]
        public void OverlayButtonsCycleMapInfo()
        {
            NewMapGame(0);
            // Each click advances the point overlay. Six clicks read 1 to 5 and then wrap to 0.
            for (int i = 1; i <= 6; i++)
            {
                Click(690, 25);
                Assert.Equal(i % 6, Get(() => CL17G.Interface_Ref.KyotenInfoNum));
            }
            for (int i = 1; i <= 3; i++)
            {
                Click(800, 25);
                Assert.Equal(i % 3, Get(() => CL17G.Interface_Ref.UnitInfoNum));
            }
        }

        [Fact]
        public void EconomyTicksAndHoverShowsPointInfo()
        {
            NewMapGame(0);
            var pos = PointPos(1);
            MoveMouse(pos.Item1, pos.Item2);
            Frames(2);
            Assert.Equal(Get(() => "所属:" + CL17D.GetString(FORMAT.SEIRYOKU, 0, DSEIRYOKU.NAME, 0) + ", 耐久値:100"), InfoMessage());
            // Expected values for the next turn. The point gain is integer division capped at 99,
            // so 20 points with 35 domestic and 30 magic gives 20+3+2=25.
            var (shikin, bussi, gn) = Get(() => (Player.Shikin + Player.CalcShikinSyuunyuu(), Player.Bussi + Player.CalcBusshiSyuunyuu(),
                System.Math.Min(99, Player.GunjiNaiseiPoint + Player.CurGunjiNaisei / 10 + Player.MajyutuGijyutu / 15)));
            // Sets the clock close to the end of the turn, so turn 2 comes within 120 frames.
            Do(() => GAMEGLOBAL.CurTime = 99.9f);
            WaitUntil(() => GAMEGLOBAL.CurTurn == 2, 120, "次のターン");
            Assert.Equal((shikin, bussi, gn), Get(() => (Player.Shikin, Player.Bussi, Player.GunjiNaiseiPoint)));
            //交易の拠点は、友好度が 60 を超える隣の勢力ごとに内政軍事・外交調略 +4（拠点9 を自拠点にして隣の勢力1 と）
            Assert.Equal((4, 4), Get(() =>
            {
                // Point 9, action 26 and friendship are changed and restored within one Get. The
                // gain is the difference in both rates, which must be 4 each.
                int n = Player.CalcGunjiNaiseiUp(), g = Player.CalcGaikouTyouryakuUp(), y = GAMEGLOBAL.Yuukoudo[0, 1];
                MapPoint po = GAMEGLOBAL.MapPo[9];
                po.CurSeiryoku = 0; po.ActionNum = 26; GAMEGLOBAL.Yuukoudo[0, 1] = 70;
                var up = (Player.CalcGunjiNaiseiUp() - n, Player.CalcGaikouTyouryakuUp() - g);
                po.CurSeiryoku = 41; po.ActionNum = -1; GAMEGLOBAL.Yuukoudo[0, 1] = y;
                return up;
            }));
        }

        // 行動の支払いと拒否: ポイント不足・対象違い・技巧ポイント不足の項目は押しても何も起きず、足りれば一回分払って費用が戻る
        [Fact]
        public void ActionsAreRefusedUnlessPayableAndTargeted()
        {
            NewMapGame(0);
            EnemyUnitNearPoint1();
            // Point 1's first action costs 4 with only 3 points. Both clicks must be refused,
            // leaving ActionNum -1, the points at 3 and the list still open.
            Do(() => { Player.GunjiNaiseiPoint = 3; Player.ActionList[0].CurCost = 4; });
            ClickAt(PointPos(1));
            ClickItem(0);          //町開発：内政軍事が足りない
            ClickItem(8);          //訓練：部隊向け
            Assert.Equal((-1, 3, RIGHT.ITEMSELECT), Get(() => (GAMEGLOBAL.MapPo[1].ActionNum, Player.GunjiNaiseiPoint, CL17G.Interface_Ref.RightMode)));
            ClickAt(Empty, 3);
            Do(() => Player.GunjiNaiseiPoint = 20);
            ClickAt(PointPos(1));
            ClickItem(0);
            // With 20 points the action runs once (20-4=16), and its current cost goes back to the
            // base cost.
            Assert.Equal((0, 16, true), Get(() => (GAMEGLOBAL.MapPo[1].ActionNum, Player.GunjiNaiseiPoint, Player.ActionList[0].CurCost == Player.ActionList[0].Cost_Base)));
            var (gt, hp) = Get(() => (Player.GaikouTyouryakuPoint, Unit(41, 0).GetHP()));
            ClickAt(UnitPos(41, 0));
            ClickItem(15);
            // Item 5 on page 1 is action 20. With too few special points, neither points nor the
            // enemy's HP change.
            ClickItem(5);          //遠隔魔法：技巧ポイントが足りない
            Assert.Equal((gt, hp, RIGHT.ITEMSELECT), Get(() => (Player.GaikouTyouryakuPoint, Unit(41, 0).GetHP(), CL17G.Interface_Ref.RightMode)));
            ClickAt(Empty, 3);
            Do(() => Player.SpecialPoint = 2);
            // The log length is noted so that only output after this point is searched.
            int log = ConsoleLog.ToString().Length, cost25 = Get(() => Player.ActionList[25].CurCost);
            ClickAt(UnitPos(41, 0));
            ClickItem(15);
            ClickItem(10);         //援軍要請：技巧ポイント2も払い、未実装とは言わない
            // Item 10 on page 1 is action 25. It spends both special points and one cost25.
            Assert.Equal((0, gt - cost25), Get(() => (Player.SpecialPoint, Player.GaikouTyouryakuPoint)));
            Assert.DoesNotContain("実装されていない", ConsoleLog.ToString().Substring(log));
        }

        // 敵部隊への行動は、その部隊の隣の自拠点の部隊がそばにいるときだけ（よそへ向かう自部隊がそばにいても選べない）
        [Fact]
        public void EnemyUnitActionNeedsUnitOfNeighbourPoint()
        {
            NewMapGame(0);
            Do(() =>
            {
                GAMEGLOBAL.GameSpeed = -1;
                // The game is stopped, so the enemy unit stays at 0.1 of its link to point 1, far
                // from point 1's units.
                Unit(41, 0).SetMoveData(1); Unit(41, 0).MoveRate = 0.1f;     //拠点9から拠点1へ出たところ（拠点1の部隊は遠い）
                GAMEGLOBAL.MapPo[11].CurSeiryoku = 0;                        //拠点11から拠点9へ向かう自部隊がそのそばにいる
                Unit(0, 2).Base_PoNum = Unit(0, 2).SyozokuPoNum = 11; Unit(0, 2).SetMoveData(9); Unit(0, 2).MoveRate = 0.8f;
            });
            int gt = Get(() => Player.GaikouTyouryakuPoint);
            ClickAt(UnitPos(41, 0));
            ClickItem(15);
            ClickItem(3);          //戦意低下
            // The own unit near the enemy is heading elsewhere, so morale drop is refused. Points
            // and morale stay unchanged and the list stays open.
            Assert.Equal((gt, 100, RIGHT.ITEMSELECT), Get(() => (Player.GaikouTyouryakuPoint, Unit(41, 0).Seni, CL17G.Interface_Ref.RightMode)));
            ClickAt(Empty, 3);
        }

        // 進軍: 自拠点へは手前で止まり、敵拠点では手前で攻城に入る。道の上で出会った部隊同士は戦い、負けた方が所属拠点へ戻る
        [Fact]
        public void MarchStopsBeforePointsAndUnitsMeetOnLinks()
        {
            NewMapGame(0);
            Do(() =>
            {
                // Unit 0/1 goes to its own point 0 and unit 0/2 to enemy point 10. Units 1/2 and
                // 41/3 start toward each other on the same link.
                Unit(0, 1).SetMoveData(0); Unit(0, 1).MoveRate = 0.8f;
                Unit(0, 2).SetMoveData(10); Unit(0, 2).MoveRate = 0.8f;
                Unit(1, 2).SetMoveData(12); Unit(1, 2).MoveRate = 0.44f;
                Unit(41, 3).SetMoveData(5); Unit(41, 3).MoveRate = 0.44f;
            });
            WaitUntil(() => Unit(0, 2).Status == HeishiData.HeishiStatus.SENTOU, 300, "攻城");
            WaitUntil(() => Unit(1, 2).Status == HeishiData.HeishiStatus.PREPARATION || Unit(41, 3).Status == HeishiData.HeishiStatus.PREPARATION, 300, "出会い");
            Frames(30);
            // Both own units stop 40 short of their targets. One waits there and the other
            // besieges.
            Assert.Equal((0, 40), Get(() => (Unit(0, 1).Tar_PoNum, (int)System.Math.Round(Unit(0, 1).DistanceToTarget))));
            Assert.Equal((10, 40), Get(() => (Unit(0, 2).Tar_PoNum, (int)System.Math.Round(Unit(0, 2).DistanceToTarget))));
            //負けた方は所属拠点に戻って出陣待ち、勝った方はそのまま進む
            Assert.True(Get(() => Unit(1, 2).Tar_PoNum == -1 && Unit(1, 2).Base_PoNum == 5 ? Unit(41, 3).Tar_PoNum == 5 : Unit(41, 3).Tar_PoNum == -1 && Unit(41, 3).Base_PoNum == 12 && Unit(1, 2).Tar_PoNum == 12));
        }

    }
}
