/*
 * Holds the game's shared subsystems in static fields so any code can reach them through GV.
 * DdMain.Initialize calls Init, which stores the main object and builds the shader, layout, timer,
 * input and music objects. End shuts down sound and the shader.
 */
namespace JaldaFen
{
    //ゲーム進行の規格
    public static class GV
    {
        //行列を初期化
        public static void Init(DdMain base_DdMain)
        {
            DataPath = "";

            G_Main = base_DdMain;
            // P_Shader must exist before LoadShader runs, because LoadShader fills
            // GV.P_Shader.EffectData.
            P_Shader = new DdShader();
            G_Main.LoadShader();

            P_Layout = new Dd2DLayout();
            P_Timer = new DdTimeController(base_DdMain);
            P_Input = new INPUTSYSTEM();
            P_Music = new MusicController();
            SoundController.Init();
        }

        //行列開放
        public static void End()
        {
            SoundController.End();
            P_Shader.End();
        }
        //変数

        //メインがはいったやつ
        public static DdMain G_Main = null;
        //レイアウト系
        public static Dd2DLayout P_Layout = null;
        //タイム系
        public static DdTimeController P_Timer = null;
        //入力系
        public static INPUTSYSTEM P_Input = null;
        //shader
        public static DdShader P_Shader = null;
        //音楽system
        public static MusicController P_Music = null;
        //スマホやタブレット用に用意された機能
        //ファイルの参照パスなど
        public static string DataPath = "";

        public enum CONTENT_USE_TYPE
        {//使用するcontent dataの種類
            NONE,//適応外
            ALL,//すべて
            /// <summary>
            /// These two are aliases, so RAW_DATA compares equal to NONE and NORMAL_XNA_DATA to
            /// ALL.
            /// </summary>
            RAW_DATA = NONE,//生データ(png/wav)を直接読む
            NORMAL_XNA_DATA = ALL,//Content.Loadで読む
        }
        public static CONTENT_USE_TYPE ContentUseType = CONTENT_USE_TYPE.NONE;

        public static float AllSizeRate = 1.0f; //入力した値を引き伸ばす

        public static bool IsTouchScreen = false; //タッチスクリーンであるかどうか
    }
}
