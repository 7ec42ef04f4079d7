// ゲーム全体の設定（画面・フォント）と、タスク・コントローラーの生成と参照
using JaldaFen;
using JaldaFen_SECOND;

namespace GALRENEX
{
    public static class CL17G
    {
        public enum PROGMODE { WINDOW }

        public static int WindowWidth, WindowHeight;
        public static bool IsDebugForTouchScreen;
        public static string DataPathForGameData = "data/";
        public static int FontData;                 //DdOrgTextDraw に渡すフォント（先頭テクスチャ番号）
        public static DsInterfaceBase IfTexBase;

        public static SoundController SoundCtrl;
        public static MusicController MusicCtrl;
        public static SaveLoad SaveLoadCtrl;
        public static EnemyThinkController EnemyCtrl;

        public static SLG_System SLG_Task_Ref;
        public static MainInterface Interface_Ref;
        public static SelectMode SelectMode_Ref;
        public static OpeningEndingTask OpeningEnding_Ref;
        public static AlertWindow AlertWindowCtrlTask_Ref;
        public static ModeController ModeCtr_Ref;
        public static FadeInout FadeInOutCtr;

        //ゲーム起動時、DdMain を作る前（テクスチャはまだない）
        public static void Init(PROGMODE mode, int fontindex)
        {
            // Fixed at 1280×720, the same screen size that the map scroll limits in CL17C assume.
            WindowWidth = 1280;
            WindowHeight = 720;
            FontData = fontindex;
        }

        //テクスチャ読み込みの後
        public static void InitForContentLoader()
        {
            IfTexBase = new DsInterfaceBase(9);
            SoundCtrl = new SoundController();
            MusicCtrl = new MusicController();
            // Runs here rather than in Init, because before DdMain exists there are no textures
            // for texture 5 to come from.
            MakousyouCtrl.Init();
        }

        //データ・CL17C・GAMEGLOBAL の初期化の後。あとのプライオリティほど上に描かれる
        public static void InitTask()
        {
            SaveLoadCtrl = new SaveLoad();
            EnemyCtrl = new EnemyThinkController();
            SLG_Task_Ref = new SLG_System();
            Interface_Ref = new MainInterface();
            SelectMode_Ref = new SelectMode();
            OpeningEnding_Ref = new OpeningEndingTask();     //ロゴから始まる
            AlertWindowCtrlTask_Ref = new AlertWindow();
            ModeCtr_Ref = new ModeController();
            FadeInOutCtr = new FadeInout();
            TaskManager.Add(SLG_Task_Ref, TaskType.GAMEPARTS, (int)TaskPrio.SYSTEM_GAMEFIRST);
            TaskManager.Add(Interface_Ref, TaskType.GAMEPARTS, (int)TaskPrio.SYSTEM_GAMEMAIN);
            TaskManager.Add(SelectMode_Ref, TaskType.GAMEPARTS, (int)TaskPrio.SYSTEM_GAMEMAIN);
            TaskManager.Add(OpeningEnding_Ref, TaskType.GAMEPARTS, (int)TaskPrio.SYSTEM_GAMEMAIN);
            TaskManager.Add(AlertWindowCtrlTask_Ref, TaskType.GAMEPARTS, (int)TaskPrio.SYSTEM_DEBUGMESSAGE);
            // No reference to the debug task is kept, so only TaskManager holds it.
            TaskManager.Add(new CL17Debug(), TaskType.GAMEPARTS, (int)TaskPrio.SYSTEM_DEBUGMESSAGE);
            TaskManager.Add(ModeCtr_Ref, TaskType.GAMEPARTS, (int)TaskPrio.SYSTEM_GAMETAIL);   //フェードの描画より前に DrawCall する
            TaskManager.Add(FadeInOutCtr, TaskType.GAMEPARTS, (int)TaskPrio.SYSTEM_GAMETAIL);
        }

        //SLG_System と MainInterface の End は Task.End を隠しているので、ここで呼ぶ
        public static void End()
        {
            SLG_Task_Ref.End();
            Interface_Ref.End();
            SoundCtrl.End();
            MusicCtrl.End();
            MakousyouCtrl.End();
        }

        //魔工匠の小さい絵（t5_makousyou_small）：どこからも呼ばれない SelectMode.DrawMakousyouStatus だけが使う
        public static class MakousyouCtrl
        {
            static DsMultiTex SmallTex;

            //1024 の絵を 128×128 の升 8×8 に分け、升の左上 112×120 を描く（パネルの +4,+3 から +120 の文字の左まで）
            public static void Init()
            {
                SmallTex = new DsMultiTex(5, 64, 112, 120);
                // Cell i sits at column i % 8, row i / 8, so for i = 10 the UV origin is (256,
                // 128).
                for (int i = 0; i < 64; i++)
                    SmallTex.SetTexUV(i, (i % 8) * 128, (i / 8) * 128);
            }

            public static void DrawSmall(int num, int x, int y, int alpha)
            {
                // num picks one of the 64 cells set in Init, so it has to be 0 to 63.
                SmallTex.ChangeUseVertexNum(num);
                SmallTex.Draw(x, y, alpha);
            }

            public static void End() { DsFunc.End(SmallTex); }
        }
    }
}
