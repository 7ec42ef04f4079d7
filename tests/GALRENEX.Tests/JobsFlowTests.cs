// ゲームの流れとメニュー: ロゴ、タイトル、オープニング、難易度・クリア条件、勢力選択、オプション、セーブ・ロード、確認ウインドウ、クリア・ゲームオーバー、エンディング、終了
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using JaldaFen;
using Xunit;

namespace GALRENEX.Tests
{
    /// <summary>
    /// Each test steers one shared running game with clicks at fixed screen positions and reads its
    /// state through the CL17G references. A test first brings the game to a known place (ToTitle,
    /// EnsureMap, NewMapGame or a direct mode change), so a test does not depend on where the
    /// previous one left off.
    /// </summary>
    public class JobsFlowTests
    {
        /// <summary>
        /// These are properties, not cached fields, so every use reads whatever object the CL17G
        /// reference holds at that moment.
        /// </summary>
        static OpeningEndingTask Op { get { return CL17G.OpeningEnding_Ref; } }
        static SelectMode Menu { get { return CL17G.SelectMode_Ref; } }
        static AlertWindow Alert { get { return CL17G.AlertWindowCtrlTask_Ref; } }
        static CUR_MODE Mode() { return GameHost.Get(() => CL17G.ModeCtr_Ref.CurMode); }
        /// <summary>
        /// Idle is checked next to the mode in most waits, because CurMode can already name the new
        /// mode while the switch is still running; acting then could be ignored.
        /// </summary>
        static bool Idle() { return !CL17G.ModeCtr_Ref.IsModeChange(); }
        /// <summary>
        /// Reads a non-public member by its exact name through GameHost.Priv and casts it to T, so
        /// T must match the member's real type.
        /// </summary>
        static T Field<T>(object o, string name) { return (T)GameHost.Priv(o, name); }

        // 確認ウインドウ（開き終わるのを待って押す）
        static void Answer(bool yes)
        {
            // The 40-frame pause lets the window finish opening before the click. Yes is at
            // (540,358) and No at (704,358), so Answer(false) clicks (704,358).
            GameHost.Frames(40);
            GameHost.Click(yes ? 540 : 704, 358);
            // The test fails if the window is still open after the 300 limit, so a click that was
            // not taken shows up here rather than later.
            GameHost.WaitUntil(() => !Alert.IsEnableWindow(), 300, "確認ウインドウが閉じる");
        }

        // 条件が成り立つまで (x,y) をクリックし続ける（受け付けるまでの演出を待つ）
        static void ClickUntil(Func<bool> cond, int x, int y, string what)
        {
            // The condition is checked before each click, so no extra click is sent once it holds.
            // There are at most 40 clicks, 30 frames apart, then up to 600 more for the condition
            // to come true.
            for (int i = 0; i < 40 && !GameHost.Get(cond); i++)
            {
                GameHost.Frames(30);
                GameHost.Click(x, y);
            }
            GameHost.WaitUntil(cond, 600, what);
        }

        // SLG のマップで操作できる状態にする（そうでなければ新しいゲーム）
        static void EnsureMap()
        {
            GameHost.Start();
            GameHost.WaitUntil(Idle, 1200, "モード切替の終わり");
            // The current game is reused only if all five hold: SLG mode, SLG FuncNumber 2, no
            // confirm window, the clear/over control accepting selection, and the interface
            // accepting clicks. Anything else starts a new map game with argument 0.
            if (!GameHost.Get(() => CL17G.ModeCtr_Ref.CurMode == CUR_MODE.SLG && CL17G.SLG_Task_Ref.FuncNumber == 2 && !Alert.IsEnableWindow()
                && CL17G.SLG_Task_Ref.GameClearOverCtrl.IsCanSelect() && CL17G.Interface_Ref.IsCanClick()))
                GameHost.NewMapGame(0);
        }

        static void OpenOption()
        {
            EnsureMap();
            // The click at (1188,17) on the map opens the option screen. The wait requires both
            // the OPTION mode and a finished switch before menu items are clicked.
            GameHost.Click(1188, 17);
            GameHost.WaitUntil(() => CL17G.ModeCtr_Ref.CurMode == CUR_MODE.OPTION && Idle(), 600, "オプション");
        }

        // オプションの項目 0:情報 1:セーブ 2:ロード 3:タイトル 4:戻る
        static void MenuItem(int i) { GameHost.Click(182, 101 + 52 * i); }
        // セーブ枠 n の中心（タイトルからのロードでは左へ 215）
        static void Slot(int n, bool fromtitle = false) { GameHost.Click(667 + (n % 2) * 375 - (fromtitle ? 215 : 0), 108 + (n / 2) * 83); }

        /// <summary>
        /// Calls Init(true,false) directly and then samples the opening task's mode. Only changes
        /// are recorded, so the list is the order of phases up to TITLE.
        /// </summary>
        [Fact]
        public void LogoAnimatesThenFadesIntoTitle()
        {
            GameHost.ToTitle();
            GameHost.Do(() => Op.Init(true, false));   // 起動時（コンストラクタ）と同じ
            var seen = new List<OpeningEndingTask.Mode>();
            // The loop stops after TITLE or after 600 reads. If TITLE never appears, the list
            // lacks it and the assertion fails.
            for (int i = 0; i < 600 && (seen.Count == 0 || seen[seen.Count - 1] != OpeningEndingTask.Mode.TITLE); i++)
            {
                var m = GameHost.Get(() => Op.CurMode);
                // A repeated reading of the same mode is skipped, so a phase lasting many frames
                // appears once.
                if (seen.Count == 0 || seen[seen.Count - 1] != m) seen.Add(m);
            }
            Assert.Equal(new[] { OpeningEndingTask.Mode.LOGO_ANIMATION, OpeningEndingTask.Mode.LOGO_STABLE,
                OpeningEndingTask.Mode.LOGO_FADEOUT, OpeningEndingTask.Mode.TITLE_FADEIN, OpeningEndingTask.Mode.TITLE }, seen);
        }

        /// <summary>
        /// A click before every opening line is shown must not advance the story. Later clicks do,
        /// and the story ends with 18 lines drawn before faction select opens with interface
        /// FuncNumber 2.
        /// </summary>
        [Fact]
        public void NewGamePlaysOpeningStoryToTheEndThenLevelWindow()
        {
            GameHost.ToTitle();
            GameHost.ClickTitleItem(0);
            GameHost.WaitUntil(() => Op.CurMode == OpeningEndingTask.Mode.GAMESTART_MAIN, 600, "オープニング");
            GameHost.Click(640, 400);      // まだ全行が出ていない：進まない
            Assert.Equal(OpeningEndingTask.Mode.GAMESTART_MAIN, GameHost.Get(() => Op.CurMode));
            // Keeps clicking the middle of the screen until the opening leaves its main phase.
            // Clicks made while lines are still appearing do not move it on.
            ClickUntil(() => Op.CurMode != OpeningEndingTask.Mode.GAMESTART_MAIN, 640, 400, "オープニングの終わり");
            Assert.Equal(18, GameHost.Get(() => Field<int>(Op, "CurDrawMaxLine")));
            GameHost.WaitUntil(() => CL17G.ModeCtr_Ref.CurMode == CUR_MODE.SELECT_SEIRYOKU && Idle(), 600, "新しいゲーム");
            GameHost.WaitUntil(() => CL17G.Interface_Ref.FuncNumber == 2, 60, "難易度ウインドウ");
        }

        /// <summary>
        /// Clicks one level button and one clear-condition button, then reads each button's status
        /// from the window's private lists. It checks that only the chosen ones stay SELECTED, and
        /// that confirming stores them in GAMEGLOBAL.
        /// </summary>
        [Fact]
        public void LevelWindowKeepsChosenLevelAndConditionMarked()
        {
            GameHost.ToLevelWindow();
            // Buttons are spaced 131 apart from x=377. Level index 4 gives 377+524=901, and
            // condition index 3 gives 377+393=770 on the lower row.
            GameHost.Click(377 + 131 * 4, 289);     // むずかしい
            GameHost.Click(377 + 131 * 3, 416);     // 半数拠点
            // Moves the pointer off the buttons so that the statuses read below come from the
            // selection, not from the pointer.
            GameHost.MoveMouse(640, 660);
            var win = GameHost.Get(() => CL17G.Interface_Ref.GameLevelCtrl);
            Func<string, int, DdButton.ButtonStatus> st = (list, i) => GameHost.Get(() => Field<List<DdButton>>(win, list)[i].GetButtonStatus());
            for (int i = 0; i < 5; i++)
            {
                Assert.Equal(i == 4 ? DdButton.ButtonStatus.SELECTED : DdButton.ButtonStatus.NORMAL, st("LevelButtonList", i));
                Assert.Equal(i == 3 ? DdButton.ButtonStatus.SELECTED : DdButton.ButtonStatus.NORMAL, st("ClerConditionButtonList", i));
            }
            // Confirming the window at (877,552) moves the interface to FuncNumber 3, faction
            // select. Only then are the chosen level and condition checked in the globals.
            GameHost.Click(877, 552);
            GameHost.WaitUntil(() => CL17G.Interface_Ref.FuncNumber == 3, 600, "勢力選択");
            Assert.Equal((4, CLEAR_CONDITION.HALF), GameHost.Get(() => (GAMEGLOBAL.GameLevel, GAMEGLOBAL.ClearCondition)));
        }

        [Fact]
        public void FactionSelectPreviewsCancelsAndStartsChosenFaction()
        {
            // Selecting a point of faction 1 previews that faction. Cancel clears CurSelectedPoint
            // to -1. Selecting a faction-2 point and pressing start enters SLG with PlayerSeiryoku
            // 2.
            GameHost.ToFactionSelect();
            GameHost.SelectPointOf(1);
            Assert.Equal(1, GameHost.Get(() => GAMEGLOBAL.MapPo[GAMEGLOBAL.CurSelectedPoint].CurSeiryoku));
            // The 60-frame pauses before the cancel and start clicks let the selection settle
            // first.
            GameHost.Frames(60);
            GameHost.Click(936, 27);       // キャンセル
            GameHost.WaitUntil(() => GAMEGLOBAL.CurSelectedPoint == -1, 300, "選択の取り消し");
            GameHost.SelectPointOf(2);
            GameHost.Frames(60);
            GameHost.Click(750, 27);       // 開始
            GameHost.WaitUntil(() => CL17G.ModeCtr_Ref.CurMode == CUR_MODE.SLG && Idle() && CL17G.SLG_Task_Ref.FuncNumber == 2, 1200, "SLG");
            Assert.Equal(2, GameHost.Get(() => GAMEGLOBAL.PlayerSeiryoku));
        }

        [Fact]
        public void OptionMenuShowsEachPageAndBackReturnsToMap()
        {
            OpenOption();
            // The first entry is the page shown on entering the option screen. The next entries
            // follow items 1, 2 and 0 in that order.
            var pages = new List<SelectMode.MODE> { GameHost.Get(() => Menu.CurMode) };
            foreach (int i in new[] { 1, 2, 0 }) { MenuItem(i); pages.Add(GameHost.Get(() => Menu.CurMode)); }
            Assert.Equal(new[] { SelectMode.MODE.INFO_CHECK, SelectMode.MODE.SAVE, SelectMode.MODE.LOAD, SelectMode.MODE.INFO_CHECK }, pages);
            MenuItem(4);
            GameHost.WaitUntil(() => CL17G.ModeCtr_Ref.CurMode == CUR_MODE.SLG && Idle(), 600, "マップに戻る");
            // After going back, the SLG task, the interface and the menu must be at FuncNumbers 2,
            // 1 and 0, the state the map accepts input in.
            Assert.Equal((2, 1, 0), GameHost.Get(() => (CL17G.SLG_Task_Ref.FuncNumber, CL17G.Interface_Ref.FuncNumber, Menu.FuncNumber)));
        }

        [Fact]
        public void AlertAsksBeforeTitleAndNoLeavesMenuWorking()
        {
            // Both Title and a save slot must open the confirm window. Answering No keeps the
            // option screen usable, and Yes on Title reaches the title with the menu at FuncNumber
            // 0.
            OpenOption();
            MenuItem(3);
            Assert.True(GameHost.Get(() => Alert.IsEnableWindow()));
            Answer(false);
            // Waits 30 frames after No so that any late mode change would show up before the mode
            // is checked.
            GameHost.Frames(30);
            Assert.Equal(CUR_MODE.OPTION, Mode());
            MenuItem(1);        // いいえの後もセーブ枠は確認を出す
            Slot(0);
            Assert.True(GameHost.Get(() => Alert.IsEnableWindow()));
            Answer(false);
            MenuItem(3);
            Answer(true);
            GameHost.WaitUntil(() => Op.CurMode == OpeningEndingTask.Mode.TITLE && Idle(), 600, "タイトル");
            Assert.Equal(0, GameHost.Get(() => Menu.FuncNumber));
        }

        [Fact]
        public void SaveToSlotAsksAndWritesOnlyOnYes()
        {
            OpenOption();
            // Sets the turn to 7 so the saved slot's Phase can be told apart from other saves.
            GameHost.Do(() => GAMEGLOBAL.CurTurn = 7);
            MenuItem(1);
            // Slot 1 is written to data/save/1.dat, relative to the working directory.
            // File.GetLastWriteTimeUtc does not throw for a missing file, so this check also works
            // before the first save.
            DateTime before = File.GetLastWriteTimeUtc("data/save/1.dat");
            Slot(1);
            // Answering No must leave the file untouched. Only the later Yes changes its write
            // time.
            Answer(false);
            Assert.Equal(before, File.GetLastWriteTimeUtc("data/save/1.dat"));
            Slot(1);
            Answer(true);
            Assert.NotEqual(before, File.GetLastWriteTimeUtc("data/save/1.dat"));
            var d = GameHost.Get(() => CL17G.SaveLoadCtrl.SaveDataList[1]);
            // The in-memory slot entry must be marked used, with Phase 7 and the player's faction.
            Assert.Equal((false, 7, GameHost.Get(() => GAMEGLOBAL.PlayerSeiryoku)), (d.IsInit, d.Phase, d.SeiryokuNum));
            GameHost.Do(() => CL17G.SaveLoadCtrl.LoadControlData());    // control.dat に書かれたもの
            Assert.Equal((false, 7), (d.IsInit, d.Phase));
        }

        // 「最新」の印は使っている枠の中で日時がいちばん新しい一つにつく（年・月…の順に、ほかのすべての枠と比べる）
        [Fact]
        public void LatestMarkGoesToNewestUsedSlot()
        {
            // Works on the in-memory slot list directly, with no clicks. CheckLatestData is fed
            // controlled dates, and the list is reloaded from disk at the end because the entries
            // were overwritten.
            GameHost.Start();
            GameHost.Do(() =>
            {
                var l = CL17G.SaveLoadCtrl.SaveDataList;
                // 枠 i に (年, 月) のセーブがあるとして（年 0 は空き枠）、印のついた枠
                Func<(int, int)[], string> latest = saves =>
                {
                    string ret = "";
                    for (int i = 0; i < l.Length; i++)
                    {
                        (l[i].Year, l[i].Month) = i < saves.Length ? saves[i] : (0, 0);
                        l[i].IsInit = l[i].Year == 0;
                        // Day, hour, minute and second are all 1 in every slot, so only year and
                        // month decide which slot is latest.
                        l[i].Date = l[i].Hour = l[i].Minute = l[i].Second = 1;
                    }
                    CL17G.SaveLoadCtrl.CheckLatestData();
                    // Returns the marked slot indices joined as digits. For {(2020,12),(2021,1)}
                    // only slot 1 is marked, because 2021 beats 2020 whatever the months.
                    for (int i = 0; i < l.Length; i++) if (l[i].IsLatest) ret += i;
                    return ret;
                };
                Assert.Equal("2", latest(new[] { (0, 0), (0, 0), (2020, 5) }));          //一つだけ
                Assert.Equal("1", latest(new[] { (2020, 12), (2021, 1) }));              //年が新しければ月は問わない
                Assert.Equal("2", latest(new[] { (2021, 1), (2020, 1), (2022, 1) }));    //後ろの枠が最新
                CL17G.SaveLoadCtrl.LoadControlData();     //枠の一覧を読み直す
            });
        }

        // セーブ（枠 n、ターン turn）を用意してターンを変えておく。空き枠（テストがセーブしない後ろの枠）を返す
        static int PrepareSave(int n, int turn)
        {
            EnsureMap();
            GameHost.Do(() =>
            {
                // Also resets the in-memory slot entries to what is on disk, after
                // LatestMarkGoesToNewestUsedSlot has changed them.
                CL17G.SaveLoadCtrl.LoadControlData();     //オプション画面に入るときと同じく、先に枠の一覧を読む
                GAMEGLOBAL.CurTurn = turn;
                CL17G.SaveLoadCtrl.Save(n);
                // Sets the turn back to 1 after saving, so a later load shows up as the turn
                // changing to the saved value.
                GAMEGLOBAL.CurTurn = 1;
            });
            // Picks the last slot still marked empty. It must be above 3 so that it is not one of
            // the slots 0 to 3 that these tests write.
            int empty = GameHost.Get(() => Array.FindLastIndex(CL17G.SaveLoadCtrl.SaveDataList, d => d.IsInit));
            Assert.True(empty > 3, "空き枠がない");
            return empty;
        }

        [Fact]
        public void LoadFromMenuRestoresSlotAndIgnoresEmptySlot()
        {
            int empty = PrepareSave(2, 9);
            OpenOption();
            MenuItem(2);
            // Clicking an empty slot on the load page must not open a confirm window, which the
            // check after 20 frames shows.
            Slot(empty);
            GameHost.Frames(20);
            Assert.False(GameHost.Get(() => Alert.IsEnableWindow()));
            Slot(2);
            Answer(true);
            GameHost.WaitUntil(() => CL17G.ModeCtr_Ref.CurMode == CUR_MODE.SLG && Idle(), 600, "ロードしてマップへ");
            // Loading slot 2 restores turn 9, as written by PrepareSave(2,9), and returns to the
            // map at SLG FuncNumber 2.
            Assert.Equal((9, 2), GameHost.Get(() => (GAMEGLOBAL.CurTurn, CL17G.SLG_Task_Ref.FuncNumber)));
        }

        [Fact]
        public void LoadFromTitleRestoresSlotAndIgnoresEmptySlot()
        {
            int empty = PrepareSave(3, 11);
            GameHost.ToTitle();
            GameHost.ClickTitleItem(1);
            GameHost.WaitUntil(() => CL17G.ModeCtr_Ref.CurMode == CUR_MODE.LOAD && Idle(), 600, "ロード画面");
            // On the title's load screen the slots sit 215 further left. Slot 3 is clicked at
            // x=667+375-215=827 and y=108+83=191.
            Slot(empty, true);
            GameHost.Frames(20);
            Assert.False(GameHost.Get(() => Alert.IsEnableWindow()));
            Slot(3, true);
            Answer(true);
            GameHost.WaitUntil(() => CL17G.ModeCtr_Ref.CurMode == CUR_MODE.SLG && Idle(), 600, "ロードしてマップへ");
            // Loading from the title must leave the SLG task, the interface and the menu at 2, 1
            // and 0, the same as returning from the option screen.
            Assert.Equal((11, 2, 1, 0), GameHost.Get(() => (GAMEGLOBAL.CurTurn, CL17G.SLG_Task_Ref.FuncNumber, CL17G.Interface_Ref.FuncNumber, Menu.FuncNumber)));
        }

        // from にいる s の部隊が to の手前まで来ている（to の守備隊はなく、耐久 0）。着いたときにゲームが勝敗を判定する
        static void MarchAlmostThere(int s, int from, int to)
        {
            int owner = GAMEGLOBAL.MapPo[to].CurSeiryoku;
            // FindAll returns a new list, so removing units from HeishiList inside the loop does
            // not disturb the iteration. Each removed unit is ended first.
            foreach (HeishiData h in GAMEGLOBAL.SDataList[owner].HeishiList.FindAll(h => h.SyozokuPoNum == to))
            {
                h.End();
                GAMEGLOBAL.SDataList[owner].HeishiList.Remove(h);
            }
            GAMEGLOBAL.MapPo[to].Taikyuu = 0;
            // Takes the first unit of faction s based at from. MoveRate 0.9 puts it most of the
            // way along the link, so it arrives within a few frames.
            HeishiData u = GAMEGLOBAL.SDataList[s].HeishiList.Find(h => h.Base_PoNum == from);
            u.SetMoveData(to);
            u.MoveRate = 0.9f;
        }

        // 勝敗のウインドウ（0:時間切れ 1:クリア -1:ゲームオーバー）が出るのを待ち、クリックで閉じる
        static int EndWindowThenClick()
        {
            var ctrl = GameHost.Get(() => CL17G.SLG_Task_Ref.GameClearOverCtrl);
            // CurStatus is private, so its value is compared by its enum name. The wait lasts
            // until the result window is drawing.
            GameHost.WaitUntil(() => Field<object>(ctrl, "CurStatus").ToString() == "DRAW", 600, "勝敗のウインドウ");
            int isclear = GameHost.Get(() => Field<int>(ctrl, "IsClear"));
            GameHost.Click(640, 400);
            // Closing the window leaves the map: the SLG task drops to FuncNumber 0 and the mode
            // switch finishes.
            GameHost.WaitUntil(() => CL17G.SLG_Task_Ref.FuncNumber == 0 && Idle(), 600, "マップを出る");
            return isclear;
        }

        [Fact]
        public void GameClearShowsWindowThenEnding()
        {
            GameHost.NewMapGame(0);
            GameHost.Do(() =>
            {
                // Everything except points 3, 5 and 9 goes to the player's faction 0.
                for (int i = 0; i < GAMEGLOBAL.MapPo.Count; i++) if (i != 3 && i != 5 && i != 9) GAMEGLOBAL.MapPo[i].CurSeiryoku = 0;
                MarchAlmostThere(0, 1, 9);      // 取れば 13 対 2 で、2位と10拠点差
            });
            Assert.Equal(1, EndWindowThenClick());
            // A clear leads into the ENDING mode with the opening/ending task at FuncNumber 4.
            Assert.Equal((CUR_MODE.ENDING, 4), GameHost.Get(() => (CL17G.ModeCtr_Ref.CurMode, Op.FuncNumber)));
        }

        [Fact]
        public void GameOverAndTimeOverReturnToTitle()
        {
            // 最後の拠点を奪われる
            GameHost.NewMapGame(0);
            GameHost.Do(() =>
            {
                // Faction 1 gets every point but point 9. When faction 1's unit from point 4 takes
                // it, the player has no point left.
                for (int i = 0; i < GAMEGLOBAL.MapPo.Count; i++) GAMEGLOBAL.MapPo[i].CurSeiryoku = i == 9 ? 0 : 1;
                MarchAlmostThere(1, 4, 9);
            });
            Assert.Equal(-1, EndWindowThenClick());
            Assert.Equal((CUR_MODE.TITLE, 2), GameHost.Get(() => (CL17G.ModeCtr_Ref.CurMode, Op.FuncNumber)));
            // 25ターンを過ぎて最大勢力でない
            GameHost.NewMapGame(0);
            GameHost.Do(() =>
            {
                // Under TURN25, turn 26 is already past the limit. Giving points 10 to 14 to
                // faction 1 keeps it the biggest faction after the capture.
                GAMEGLOBAL.ClearCondition = CLEAR_CONDITION.TURN25;
                GAMEGLOBAL.CurTurn = 26;
                for (int i = 10; i < 15; i++) GAMEGLOBAL.MapPo[i].CurSeiryoku = 1;
                MarchAlmostThere(0, 1, 9);      // 取っても 4 対 8
            });
            Assert.Equal(0, EndWindowThenClick());
            Assert.Equal((CUR_MODE.TITLE, 2), GameHost.Get(() => (CL17G.ModeCtr_Ref.CurMode, Op.FuncNumber)));
        }

        [Fact]
        public void EndingPagesThroughToLogo()
        {
            GameHost.ToTitle();
            // Enters the ending straight from the title, with TITLE as the mode after it.
            GameHost.Do(() => CL17G.ModeCtr_Ref.MoveToNextMode(CUR_MODE.ENDING, CUR_MODE.TITLE, false));   // クリア後と同じ入り方
            GameHost.WaitUntil(() => Op.CurMode == OpeningEndingTask.Mode.ENDING_MAIN, 600, "エンディング");
            // Clicks until the task leaves FuncNumber 4, the ending pages. It then checks that 5
            // pages were shown and that FuncNumber 1 follows.
            ClickUntil(() => Op.FuncNumber != 4, 640, 400, "エンディングの終わり");
            Assert.Equal((5, 1), GameHost.Get(() => (Field<int>(Op, "CurEndingTextNum"), Op.FuncNumber)));   // 5頁のあとロゴへ
            GameHost.WaitUntil(() => Op.CurMode == OpeningEndingTask.Mode.TITLE, 1200, "タイトル");
        }

        [Fact]
        public void QuitFromTitleEndsProgram()
        {
            // 終了は共有のゲームを止めてしまうので、同じ Program を別のプロセスで起動して押す。共有のゲームの窓はその間隠す
            GameHost.Start();
            // Prefix of an xdotool search matching windows of this test process. It is used to
            // hide and later restore the shared game's window.
            string self = "search --pid " + Environment.ProcessId + " . ";
            GameHost.XDoTool(self + "windowunmap --sync");
            // Starts the same program built next to the tests. Its output is redirected and
            // drained by BeginOutputReadLine, so a full output pipe cannot block the child.
            Process p = Process.Start(new ProcessStartInfo(Path.Combine(AppContext.BaseDirectory, "GALRENEX")) { UseShellExecute = false, RedirectStandardOutput = true });
            p.BeginOutputReadLine();
            try
            {
                // Up to 60 tries, 500 ms apart. Each try looks for the child's visible window and
                // clicks (1175,152) inside it, moving the pointer one pixel right and back first
                // so the item sees the pointer before the press.
                for (int i = 0; i < 60 && !p.HasExited; i++)
                {
                    System.Threading.Thread.Sleep(500);
                    GameHost.XDoTool("search --onlyvisible --pid " + p.Id + " . mousemove --window %1 1175 152 mousemove_relative 1 0 mousemove_relative -- -1 0 mousedown 1 sleep 0.1 mouseup 1");
                }
                // The child must exit within 10 seconds with exit code 0.
                Assert.True(p.WaitForExit(10000), "終了しない");
                Assert.Equal(0, p.ExitCode);
            }
            finally
            {
                // Runs even when an assertion fails: the child is killed if still running and the
                // shared window is mapped and focused again, so later tests can click it.
                if (!p.HasExited) p.Kill();
                GameHost.XDoTool(self + "windowmap --sync windowfocus --sync");
                GameHost.Frames(10);
            }
        }

        [Fact]
        public void TitleItemAndAlertButtonActOncePerClick()
        {
            // 押している間は何もせず、離したときに一回だけ
            GameHost.ToTitle();
            // Holds the button down on title item 1. After 20 frames the title must still be idle.
            // The release must start the blink within 10 and choose item 1, which opens the load
            // screen.
            GameHost.MoveMouse(1175, 102);
            GameHost.XDoTool("mousedown 1");
            GameHost.Frames(20);
            Assert.Equal(OpeningEndingTask.Mode.TITLE, GameHost.Get(() => Op.CurMode));
            GameHost.XDoTool("mouseup 1");
            GameHost.WaitUntil(() => Op.CurMode == OpeningEndingTask.Mode.TITLE_BUTTONBLINK, 10, "点滅");
            Assert.Equal(1, GameHost.Get(() => Field<int>(Op, "SelectedButtonNum")));
            GameHost.WaitUntil(() => CL17G.ModeCtr_Ref.CurMode == CUR_MODE.LOAD && Idle(), 600, "ロード画面");
            // 確認ウインドウ：「いいえ」を押し続けても答えは離したときの一回
            EnsureMap();
            OpenOption();
            MenuItem(1);
            Slot(0);
            GameHost.Frames(40);
            // Holds No down and samples Result 20 times while pressed and 20 times after release.
            // Exactly one sample may read 1 and none may read 0, so the answer is given once, on
            // release.
            GameHost.MoveMouse(704, 358);
            GameHost.XDoTool("mousedown 1");
            var results = new List<int>();
            for (int i = 0; i < 20; i++) results.Add(GameHost.Get(() => Alert.Result));
            GameHost.XDoTool("mouseup 1");
            for (int i = 0; i < 20; i++) results.Add(GameHost.Get(() => Alert.Result));
            Assert.Single(results.FindAll(r => r == 1));
            Assert.DoesNotContain(0, results);
        }
    }
}
