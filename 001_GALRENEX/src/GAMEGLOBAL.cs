// ゲーム全体の状態（勢力・拠点・選択・時間・友好度）と、そのセーブ・ロード
using System;
using System.Collections.Generic;
using JaldaFen;

namespace GALRENEX
{
    public static class GAMEGLOBAL
    {
        public static List<SeiryokuData> SDataList;    //SEIRYOKU の行ごと
        public static List<MapPoint> MapPo;            //添字 = CL17Num
        public static int PlayerSeiryoku;

        //選択・カーソル中のもの（-1 = なし）。値はすべて Init で入る
        public static int CurSelectedPoint, PrevSelectedPoint, CurCursoledPoint;
        public static int CurSelectedUnit, PrevSelectedUnit, CurCursoledUnit;
        public static int CurSelectedUnit_Seiryoku, PrevSelectedUnit_Seiryoku, CurCursoledUnit_Seiryoku;

        public static int MapMove_X, MapMove_Y;        //マップの表示位置（CL17C.MAPMOVE_* の範囲）
        public static int GameSpeed;                   //0～4、-1 = 停止
        public static int GameSpeedWithOutStop;        //停止を解いたときに戻す速さ
        public static float DeltaTime;                 //このフレームのゲーム内経過時間
        public static float CurTime;                   //ターン内の時間（100 で次のターン）
        public static int CurTurn;
        public static float CurTimerForHPHeal;
        public static int[,] Yuukoudo;                 //勢力間の友好度 0～100
        public static int Osendo;
        public static int GameLevel;                   //0～4、2 が普通
        public static CLEAR_CONDITION ClearCondition;

        //データセットから勢力と拠点を作り直す。isnewgame なら各勢力の初期拠点と部隊も置く
        public static void Init(bool isnewgame)
        {
            // Ends the members of the previous lists before they are replaced.
            End();
            SDataList = new List<SeiryokuData>();
            for (int i = 0; i < CL17D.GetDataNum(FORMAT.SEIRYOKU, 0); i++) SDataList.Add(new SeiryokuData(i));
            MapPo = new List<MapPoint>();
            for (int i = 0; i < CL17D.GetDataNumExtend(FORMAT.KYOTEN, 0, 2); i++) MapPo.Add(new MapPoint(i, i, i / 500));
            Yuukoudo = new int[SDataList.Count, SDataList.Count];
            // Every pair, a faction with itself included, starts at 50.
            for (int i = 0; i < SDataList.Count; i++) for (int j = 0; j < SDataList.Count; j++) Yuukoudo[i, j] = 50;
            // PlayerSeiryoku stays -1 until a caller or Load sets it.
            PlayerSeiryoku = CurSelectedPoint = PrevSelectedPoint = CurCursoledPoint = -1;
            CurSelectedUnit = PrevSelectedUnit = CurCursoledUnit = -1;
            CurSelectedUnit_Seiryoku = PrevSelectedUnit_Seiryoku = CurCursoledUnit_Seiryoku = -1;
            MapMove_X = MapMove_Y = Osendo = 0;
            GameSpeed = GameSpeedWithOutStop = 2;
            DeltaTime = CurTime = CurTimerForHPHeal = 0;
            CurTurn = 1;
            GameLevel = (int)GAMELEVEL.NORMAL;
            ClearCondition = CLEAR_CONDITION.TOP;
            if (!isnewgame) return;
            //独立勢力は残った拠点を全部取るので最後
            for (int i = 0; i < SDataList.Count; i++) if (i != CL17C.DOKURITU_SEIRYOKU) SDataList[i].InitForStartGame(ref MapPo);
            SDataList[CL17C.DOKURITU_SEIRYOKU].InitForStartGame(ref MapPo);
        }

        /// <summary>
        /// Keeps the table symmetric and within 0 to 100. For example, 95 + 10 stores 100 in both
        /// [a, b] and [b, a].
        /// </summary>
        public static void ChangeYuukoudo(int snum0, int snum1, int delta)
        {
            Yuukoudo[snum0, snum1] = Math.Clamp(Yuukoudo[snum0, snum1] + delta, 0, 100);
            Yuukoudo[snum1, snum0] = Yuukoudo[snum0, snum1];
        }

        //isinit なら新しいゲームの状態を書く
        public static void Save(DdSW sw, bool isinit)
        {
            // Rebuilds the whole state, with new random starting units, before writing. The
            // members are then saved with false so they are not reset a second time.
            if (isinit) Init(true);
            sw.Write(PlayerSeiryoku);
            sw.Write(GameLevel);
            sw.Write((int)ClearCondition);
            sw.Write(Osendo);
            sw.Write(CurTurn);
            sw.Write(CurTime);
            sw.Write(CurTimerForHPHeal);
            sw.Write(MapMove_X);
            sw.Write(MapMove_Y);
            for (int i = 0; i < SDataList.Count; i++) for (int j = 0; j < SDataList.Count; j++) sw.Write(Yuukoudo[i, j]);
            for (int i = 0; i < SDataList.Count; i++) SDataList[i].Save(sw, false);
            for (int i = 0; i < MapPo.Count; i++) MapPo[i].Save(sw, false);
            CL17G.EnemyCtrl.Save(sw);
        }

        public static void Load(DdSR sr)
        {
            // Init(false) sizes every list from the dataset, and the fields below are read in
            // exactly the order Save writes them. The table size is not stored, so the dataset
            // must match the one the save was made with.
            Init(false);
            CL17G.EnemyCtrl.Init();
            PlayerSeiryoku = sr.ReadInt(1);
            GameLevel = sr.ReadInt(1);
            ClearCondition = (CLEAR_CONDITION)sr.ReadInt(1);
            Osendo = sr.ReadInt(1);
            CurTurn = sr.ReadInt(1);
            CurTime = sr.ReadFloat(1);
            CurTimerForHPHeal = sr.ReadFloat(1);
            MapMove_X = sr.ReadInt(1);
            MapMove_Y = sr.ReadInt(1);
            for (int i = 0; i < SDataList.Count; i++) for (int j = 0; j < SDataList.Count; j++) Yuukoudo[i, j] = sr.ReadInt(1);
            for (int i = 0; i < SDataList.Count; i++) SDataList[i].Load(sr);
            for (int i = 0; i < MapPo.Count; i++) MapPo[i].Load(sr);
            CL17G.EnemyCtrl.Load(sr);
        }

        public static void End()
        {
            if (SDataList != null) foreach (SeiryokuData s in SDataList) s.End();
            if (MapPo != null) foreach (MapPoint p in MapPo) p.End();
        }
    }
}
