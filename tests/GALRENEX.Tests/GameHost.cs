// テスト用: Program.Main をそのまま別スレッドで起動し、ゲームスレッド上で処理を実行し、xdotool で実際のマウスを動かす
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using JaldaFen;

namespace GALRENEX.Tests
{
    public static partial class GameHost
    {
        /// <summary>
        /// Start sets this once. When it is non-null, later Start calls return at once, and Do
        /// compares against it to detect calls made on the game thread.
        /// </summary>
        static Thread GameThread;
        /// <summary>
        /// The game thread writes this if Program.Main throws; Start and Do check it and rethrow it
        /// as an inner exception.
        /// </summary>
        static Exception GameError;
        /// <summary>
        /// This is MonoGame's internal Threading.BlockOnUIThread, bound once by reflection; Do uses
        /// it to run work on the game thread and wait for the work to finish.
        /// </summary>
        static Action<Action> BlockOnUIThread;
        // MsgBox.Show（Linux ではコンソール出力）に出たもの
        public static StringWriter ConsoleLog = new StringWriter();

        // ゲームを一度だけ起動する（Program.Main と同じ手順、同じデータ）
        public static void Start()
        {
            // Only the first call starts the game, so every test shares one running game and its
            // state.
            if (GameThread != null) return;
            string dir = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "001_GALRENEX", "data"))) dir = Path.GetDirectoryName(dir);
            // Relative paths such as data/sound/... and data/save/... resolve against this folder.
            Directory.SetCurrentDirectory(Path.Combine(dir, "001_GALRENEX"));
            // Console output from the game thread is collected here; the synchronized writer lets
            // both threads write to it and read it.
            Console.SetOut(TextWriter.Synchronized(ConsoleLog));

            // Main is static and non-public, and Invoke passes no arguments, so the Main found
            // here takes no parameters.
            MethodInfo main = typeof(CL17G).Assembly.GetType("GALRENEX.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
            GameThread = new Thread(() => { try { main.Invoke(null, null); } catch (Exception e) { GameError = e; } });
            // A background thread does not keep the test process alive after the tests end.
            GameThread.IsBackground = true;
            GameThread.Start();

            MethodInfo block = typeof(Microsoft.Xna.Framework.Game).Assembly.GetType("Microsoft.Xna.Framework.Threading")
                .GetMethod("BlockOnUIThread", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public, null, new[] { typeof(Action) }, null);
            BlockOnUIThread = (Action<Action>)block.CreateDelegate(typeof(Action<Action>));

            Stopwatch sw = Stopwatch.StartNew();
            // Polls every 50 ms for CL17G.ModeCtr_Ref, the sign that start-up has finished. It
            // gives up after 60 s, and fails early if Main has already thrown.
            while (CL17G.ModeCtr_Ref == null)
            {
                if (GameError != null) throw new Exception("ゲームの起動に失敗", GameError);
                if (sw.Elapsed.TotalSeconds > 60) throw new TimeoutException("InitTask が終わらない");
                Thread.Sleep(50);
            }
            // Lets two frames run, so the first test starts against a running loop.
            Frames(2);
        }

        // ゲームスレッドでフレームの合間に実行する
        public static void Do(Action action)
        {
            // Calling BlockOnUIThread from the game thread would make that thread wait on itself,
            // so the action runs inline instead.
            if (Thread.CurrentThread == GameThread) { action(); return; }   // ゲームスレッドの中から呼ばれたとき
            Exception err = null;
            // The blocking call runs on a pool thread so the test thread can give up after 30 s.
            // An exception inside the action is caught there and rethrown below, on the test
            // thread.
            System.Threading.Tasks.Task wait = System.Threading.Tasks.Task.Run(() => BlockOnUIThread(() => { try { action(); } catch (Exception e) { err = e; } }));
            if (!wait.Wait(30000)) throw new TimeoutException("ゲームスレッドが応答しない", GameError);
            if (err != null) throw new Exception("ゲームスレッドで例外", err);
            // This is checked last, so a game that stopped while the action ran is reported even
            // when the action itself succeeded.
            if (GameError != null) throw new Exception("ゲームが止まった", GameError);
        }

        public static T Get<T>(Func<T> func)
        {
            T ret = default(T);
            // The lambda captures ret and assigns it on the game thread; Do has returned before
            // ret is read.
            Do(() => ret = func());
            return ret;
        }

        public static void Frames(int n)
        {
            // Each empty Do is one round trip to the game thread, and the helpers count each one
            // as a frame.
            for (int i = 0; i < n; i++) Do(() => { });
        }

        // 毎フレーム（入力の計算の後）action を実行するタスクを登録する。止めるときは TaskManager.TargetKill
        public static Task EveryFrame(Action action)
        {
            // The task is created and added on the game thread, because TaskManager is game state.
            return Get(() => { Task t = new FrameTask(action); TaskManager.Add(t, TaskType.GAMEPARTS, 1); return (Task)t; });
        }

        class FrameTask : Task
        {
            public FrameTask(Action action)
            {
                // There is a single main function, so each run of the task calls action.
                MainFunc = new taskMainFunc[1];
                MainFunc[0] = () => action();
            }
        }

        // 非公開フィールドの値（ゲームスレッドで呼ぶ）
        public static object Priv(object o, string name)
        {
            // Only instance fields are searched. An unknown name makes GetField return null, and
            // GetValue then throws a NullReferenceException.
            return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        // 条件が成り立つまでフレームを進める
        public static void WaitUntil(Func<bool> cond, int maxframes = 1200, string what = "")
        {
            for (int i = 0; i < maxframes; i++)
            {
                // Each check is one Get, so maxframes counts game-thread round trips, not wall
                // time.
                if (Get(cond)) return;
            }
            throw new TimeoutException("待ち切れない: " + what);
        }

        // ウィンドウ内座標 (x,y) に実際のマウスを動かす
        public static void MoveMouse(int x, int y)
        {
            // ClientBounds gives the window's position on screen, which turns window coordinates
            // into the screen coordinates xdotool needs.
            Microsoft.Xna.Framework.Rectangle r = Get(() => GV.G_Main.Window.ClientBounds);
            // WM のない Xvfb では絶対移動だけだとゲームに届かないので、1px 往復させる
            XDoTool("mousemove " + (r.X + x) + " " + (r.Y + y) + " mousemove_relative 1 0 mousemove_relative -- -1 0");
            Frames(3);
        }

        // 押して、数フレーム保持して、離す（button 1:左 3:右）
        public static void Click(int x, int y, int button = 1)
        {
            MoveMouse(x, y);
            XDoTool("mousedown " + button);
            // The button is held for 4 frames so the game's input polling sees it pressed before
            // it is released.
            Frames(4);
            XDoTool("mouseup " + button);
            Frames(4);
        }

        public static void XDoTool(string args)
        {
            Process p = Process.Start(new ProcessStartInfo("xdotool", args) { UseShellExecute = false });
            // Blocks until xdotool exits; xdotool must be on PATH, with an X display available.
            p.WaitForExit();
        }
    }
}
