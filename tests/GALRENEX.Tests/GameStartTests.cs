// ゲームの土台: 同梱データの読み込み、新しいゲーム、セーブとロード、モード切り替え、友好度
using System.IO;
using System.Linq;
using JaldaFen;
using Xunit;

namespace GALRENEX.Tests
{
    public class GameStartTests
    {
        // 現在のモードから next へ（フェードなし）切り替え、終わるまで待つ
        static void ModeTo(CUR_MODE next)
        {
            // Waits out any earlier switch first, because a request made during a switch is
            // ignored (see ModeChangeIsIgnoredWhilePendingAndFadesWhite).
            GameHost.WaitUntil(() => !CL17G.ModeCtr_Ref.IsModeChange(), 600, "前の切り替え");
            GameHost.Do(() => CL17G.ModeCtr_Ref.MoveToNextMode(next, CL17G.ModeCtr_Ref.CurMode, false));
            GameHost.WaitUntil(() => CL17G.ModeCtr_Ref.CurMode == next && !CL17G.ModeCtr_Ref.IsModeChange(), 600, next.ToString());
        }

        [Fact]
        public void ShippedDataLoadsAndIsConsistent()
        {
            GameHost.Start();
            // Start sends console output to ConsoleLog, so a mismatch message printed while the
            // data loads fails this test.
            Assert.DoesNotContain("合いません", GameHost.ConsoleLog.ToString());
            GameHost.Do(() =>
            {
                int points = CL17D.GetDataNumExtend(FORMAT.KYOTEN, 0, 2);
                for (int p = 0; p < points; p++)
                    for (int r = (int)DKYOTEN.RINSETSU0; r <= (int)DKYOTEN.RINSETSU4; r++)
                    {
                        // Each point has five neighbour slots, RINSETSU0 to RINSETSU4, and -1
                        // marks an empty slot.
                        int q = CL17D.GetInt(FORMAT.KYOTEN, 0, r, p);
                        if (q == -1) continue;
                        // Adjacency must be mutual: if p lists q, one of q's five slots must list
                        // p. Range assumes the five slot indices are consecutive, as the loop
                        // above does.
                        Assert.Contains(p, Enumerable.Range((int)DKYOTEN.RINSETSU0, 5).Select(k => CL17D.GetInt(FORMAT.KYOTEN, 0, k, q)));
                    }
                for (int s = 0; s < CL17D.SDataSet.Count; s++)
                {
                    // Empty names mark unused slots and are skipped; SearchData gives -1 when no
                    // row has the name.
                    foreach (string a in CL17D.SDataSet[s].ActionName.Where(n => n != ""))
                        Assert.NotEqual(-1, CL17D.SearchData(FORMAT.ACTION, 0, DACTION.NAME, a));
                    foreach (string u in CL17D.SDataSet[s].UnitName.Where(n => n != ""))
                        Assert.NotEqual(-1, CL17D.SearchData(FORMAT.UNIT, 0, DUNIT.NAME, u));
                }
            });
        }

        [Fact]
        public void NewGameBuildsFactionsAndOwnsEveryPoint()
        {
            GameHost.Start();
            ModeTo(CUR_MODE.SELECT_SEIRYOKU);
            GameHost.Do(() =>
            {
                // There must be one SeiryokuData for each row of the faction table.
                Assert.Equal(CL17D.GetDataNum(FORMAT.SEIRYOKU, 0), GAMEGLOBAL.SDataList.Count);
                Assert.All(GAMEGLOBAL.MapPo, p => Assert.NotEqual(-1, p.CurSeiryoku));
                // The point named in faction 0's POINT_0 column must belong to faction 0.
                Assert.Equal(0, GAMEGLOBAL.MapPo[CL17D.GetInt(FORMAT.SEIRYOKU, 0, DSEIRYOKU.POINT_0, 0)].CurSeiryoku);
                // At least one point must be held by the independent faction.
                Assert.Contains(GAMEGLOBAL.MapPo, p => p.CurSeiryoku == CL17C.DOKURITU_SEIRYOKU);
                Assert.Equal(1, CL17G.SLG_Task_Ref.FuncNumber);   // 勢力選択
            });
        }

        [Fact]
        public void SaveAndLoadRestoreTheGameExactly()
        {
            GameHost.Start();
            GameHost.NewMapGame(1);
            GameHost.Do(() => GAMEGLOBAL.MapPo[3].ActionNum = 3);   // 技術研究中: 軍事技術に上乗せがつく
            GameHost.Frames(30);
            // Uses the last save slot, so saves in the other slots are left alone; the file is
            // named after the slot number.
            int slot = CL17C.NUM_SAVEDATA - 1;
            string file = "data/save/" + slot + ".dat";
            int gunji = 0;
            byte[] saved = null;
            GameHost.Do(() =>
            {
                CL17G.SaveLoadCtrl.LoadControlData();   // メニューを開いたときと同じく、先に枠の一覧を読む
                GAMEGLOBAL.CurTurn = 7;
                // The Load below must bring Yuukoudo[2, 1] back to 20, the value saved after this
                // change.
                GAMEGLOBAL.ChangeYuukoudo(1, 2, -30);
                GAMEGLOBAL.MapPo[9].CurSeiryoku = 1;
                gunji = GAMEGLOBAL.SDataList[1].GunjiGijyutu_Base;
                // After the Load, faction 2's troop list must hold two entries, its count after
                // this deletion.
                GAMEGLOBAL.SDataList[2].DeleteHeishi(0);    //先頭の部隊を消す（空きが残る）
                CL17G.SaveLoadCtrl.Save(slot);
                // The saved bytes are kept to compare with a second save made after loading.
                saved = File.ReadAllBytes(file);

                // Each value changed here differs from the saved one, so each assert after the
                // Load shows that the load restored it.
                GAMEGLOBAL.CurTurn = 1;
                GAMEGLOBAL.ChangeYuukoudo(1, 2, 50);
                GAMEGLOBAL.MapPo[9].CurSeiryoku = CL17C.DOKURITU_SEIRYOKU;
                GAMEGLOBAL.SDataList[1].HeishiList.Clear();
                CL17G.SaveLoadCtrl.Load(slot);
                Assert.Equal(7, GAMEGLOBAL.CurTurn);
                Assert.Equal(2, GAMEGLOBAL.SDataList[2].HeishiList.Count);
                Assert.Equal(20, GAMEGLOBAL.Yuukoudo[2, 1]);
                Assert.Equal(1, GAMEGLOBAL.MapPo[9].CurSeiryoku);
                // Saving again must give a byte-identical file, so every saved field, troops
                // included, survives the round trip.
                CL17G.SaveLoadCtrl.Save(slot);
                Assert.Equal(saved, File.ReadAllBytes(file));   // 部隊なども含めて同じ
            });
            GameHost.Frames(2);
            // 上乗せは毎フレーム計算し直すもので、読み込んだ基本値には入らない
            Assert.Equal(1, GameHost.Get(() => GAMEGLOBAL.SDataList[1].GunjiGijyutu_Up));
            Assert.Equal(gunji, GameHost.Get(() => GAMEGLOBAL.SDataList[1].GunjiGijyutu_Base));
        }

        [Fact]
        public void ModeChangeIsIgnoredWhilePendingAndFadesWhite()
        {
            GameHost.Start();
            GameHost.NewMapGame(0);
            GameHost.Do(() =>
            {
                // The fade flag is true, so the switch to OPTION takes several frames.
                CL17G.ModeCtr_Ref.MoveToNextMode(CUR_MODE.OPTION, CUR_MODE.SLG, true);
                CL17G.ModeCtr_Ref.MoveToNextMode(CUR_MODE.TITLE, CUR_MODE.SLG, true);   // 切り替え中なので無視
            });
            GameHost.Frames(1);
            Assert.Equal(CUR_MODE.SLG, GameHost.Get(() => CL17G.ModeCtr_Ref.CurMode));   // まだ白くなる途中
            GameHost.WaitUntil(() => !CL17G.ModeCtr_Ref.IsModeChange(), 600, "OPTION");
            // The mode ends as OPTION, not TITLE, which confirms that the second request was
            // dropped.
            Assert.Equal(CUR_MODE.OPTION, GameHost.Get(() => CL17G.ModeCtr_Ref.CurMode));
            Assert.Equal(0, GameHost.Get(() => CL17G.SLG_Task_Ref.FuncNumber));   // SLG は止まっている
            ModeTo(CUR_MODE.SLG);
            // Switching back resumes the SLG task in FuncNumber 2, the value that NewMapGame waits
            // for.
            Assert.Equal(2, GameHost.Get(() => CL17G.SLG_Task_Ref.FuncNumber));
        }

        [Fact]
        public void FriendshipStaysWithinBoundsBothWays()
        {
            GameHost.Start();
            GameHost.Do(() =>
            {
                // Adding 500 is clamped at the upper bound, 100.
                GAMEGLOBAL.ChangeYuukoudo(0, 1, 500);
                Assert.Equal(100, GAMEGLOBAL.Yuukoudo[1, 0]);
                GAMEGLOBAL.ChangeYuukoudo(1, 0, -500);
                // Subtracting 500 is clamped at the lower bound, 0. Both checks read the index
                // pair in the reverse order of the ChangeYuukoudo arguments.
                Assert.Equal(0, GAMEGLOBAL.Yuukoudo[0, 1]);
            });
        }
    }
}
