// ゲームの定数と、ゲーム側で呼ばれる列挙
namespace GALRENEX
{
    public static class CL17C
    {
        public const int BUTAI_YOKO = 5;            //部隊のユニット配置 HeishiData.UnitList[5,3] の1次元目
        public const int BUTAI_TATE = 3;            //同じく2次元目
        public const int DOKURITU_SEIRYOKU = 41;    //独立勢力の SEIRYOKU 行（データに目印の列がないので固定）
        public const int NUM_SAVEDATA = 14;         //セーブ画面は2列×7段（SaveMode も14個）
        public static int NUM_ITEM;                 //ITEM の行数
        public static int NUMMAKOUSYOU;             //MAKOUSYOU の行数
        public static int MAKOUSYOU_START_UNIT_NUM; //最初の魔工匠ユニットの UNIT 行（なければ-1）
        public const int MAPPOINT_SIZE_LARGE_WIDTH = 128, MAPPOINT_SIZE_LARGE_HIGHT = 64;
        public const int MAPPOINT_SIZE_SMALL_WIDTH = 64, MAPPOINT_SIZE_SMALL_HIGHT = 32;
        //マップは512pxの画像が11×10枚、画面は1280×720
        public const int MAPMOVE_X_MAX = 0, MAPMOVE_X_MIN = 1280 - 512 * 11;
        /// <summary>
        /// Scroll offsets run from 0 down to screen size minus map size: X down to 1280 - 5632 =
        /// -4352, Y down to 720 - 5120 = -4400.
        /// </summary>
        public const int MAPMOVE_Y_MAX = 0, MAPMOVE_Y_MIN = 720 - 512 * 10;

        //データセットの読み込み後に一回
        public static void Init()
        {
            NUM_ITEM = CL17D.GetDataNum(FORMAT.ITEM, 0);
            NUMMAKOUSYOU = CL17D.GetDataNum(FORMAT.MAKOUSYOU, 0);
            // Takes the first UNIT row in that category, and stays -1 when no row has it.
            MAKOUSYOU_START_UNIT_NUM = CL17D.SearchData(FORMAT.UNIT, 0, DUNIT.CATEGOLY, "魔工匠");
        }
    }

    //MainInterface で使うテクスチャ番号
    public static class GRTYPE
    {
        public const int SLG = 0;   //t0_slg_part（数字の並び(351～,64)などが地図側と同じ）
        public const int MENU = 7;  //t7_slg_interface
    }

    /// <summary>
    /// Fills the value 2 that E_GAME_LEVEL leaves out.
    /// </summary>
    public enum GAMELEVEL { NORMAL = 2 }
}

namespace JaldaFen
{
    //難易度（GAMEGLOBAL.GameLevel 0～4、2 は普通）
    public enum E_GAME_LEVEL { TAIHEN = 0, KANTAN = 1, MURIGA = 3, MURI = 4 }

    //部隊の列（HeishiData.UnitList の2次元目）
    public enum E_TAIKEI { KOU, NOBU, RYOU }
}
