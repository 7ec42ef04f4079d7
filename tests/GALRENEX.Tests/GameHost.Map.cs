// テスト用: 新しいゲームを始めて SLG の地図に入る（モード制御と勢力選択画面の開始と同じ手順）、地図の上の位置
using JaldaFen;

namespace GALRENEX.Tests
{
    public static partial class GameHost
    {
        // 新しいゲームを seiryoku で始め、地図が操作できるまで進める
        public static void NewMapGame(int seiryoku)
        {
            Start();
            WaitUntil(() => !CL17G.ModeCtr_Ref.IsModeChange(), 1200, "前のモード切り替え");
            Do(() =>
            {
                CL17G.Interface_Ref.GoOut();    //どの画面からでも、インターフェースは待機から勢力選択へ入る
                CL17G.ModeCtr_Ref.MoveToNextMode(CUR_MODE.SELECT_SEIRYOKU, CL17G.ModeCtr_Ref.CurMode, false);
            });
            // The four conditions together mean the difficulty screen is up, the switch is over
            // and the interface has no pending mode.
            WaitUntil(() => CL17G.ModeCtr_Ref.CurMode == CUR_MODE.SELECT_SEIRYOKU && !CL17G.ModeCtr_Ref.IsModeChange()
                && CL17G.Interface_Ref.FuncNumber == 2 && CL17G.Interface_Ref.NextMode == CUR_MODE.NONE, 600, "難易度画面");
            // 難易度は既定のまま、勢力選択画面の開始ボタンと同じく勢力を決めて SLG へ
            Do(() =>
            {
                // Does directly what the selection screen's start button does, instead of clicking
                // a point on the map.
                CL17G.Interface_Ref.FuncNumber = 3;
                GAMEGLOBAL.PlayerSeiryoku = seiryoku;
                CL17G.ModeCtr_Ref.MoveToNextMode(CUR_MODE.SLG, CUR_MODE.SELECT_SEIRYOKU, false);
            });
            // Waits until both the interface and the SLG task have moved to their map-playing
            // function numbers and the switch has ended.
            WaitUntil(() => CL17G.Interface_Ref.FuncNumber == 1 && CL17G.SLG_Task_Ref.FuncNumber == 2 && !CL17G.ModeCtr_Ref.IsModeChange(), 600, "SLG");
            Frames(5);
            //前のテストが開いたままにした右の一覧・部隊編成は右クリックで閉じる
            System.Func<bool> closed = () => CL17G.Interface_Ref.RightMode == MainInterface.INTERFACE_MODE_RIGHT.OPTION && CL17G.SLG_Task_Ref.UnitSetItfc.IsCanSelect();
            if (!Get(closed))
            {
                // Button 3 is the right mouse button; up to 120 frames are allowed for the panel
                // to close.
                Click(1000, 300, 3);
                WaitUntil(closed, 120, "一覧を閉じる");
            }
        }

        // 拠点の、上の部隊に掛からないところ
        public static (int, int) PointPos(int p)
        {
            // The offsets (23, 20) and (44, 30) lie lower than the spots SelectPointOf clicks,
            // below any unit drawn over the point.
            return Get(() => GAMEGLOBAL.MapPo[p].Type == -1
                ? (GAMEGLOBAL.MapPo[p].GetXOnDisplay() + 23, GAMEGLOBAL.MapPo[p].GetYOnDisplay() + 20)
                : (GAMEGLOBAL.MapPo[p].GetXOnDisplay() + 44, GAMEGLOBAL.MapPo[p].GetYOnDisplay() + 30));
        }

        // 部隊の当たり判定の中心
        public static (int, int) UnitPos(int s, int h)
        {
            // s indexes the faction in SDataList and h the troop in its HeishiList; the offset
            // (20, 37) from the troop's drawn position is its hit-area centre.
            return Get(() => (CL17G.SLG_Task_Ref.HeishiCtrl.GetXPosiOnDisplay(GAMEGLOBAL.SDataList[s].HeishiList[h]) + 20,
                CL17G.SLG_Task_Ref.HeishiCtrl.GetYPosiOnDisplay(GAMEGLOBAL.SDataList[s].HeishiList[h]) + 37));
        }

        // クリックして、カーソルの自動移動と右の一覧の出入りが終わるまで待つ
        public static void ClickAt((int x, int y) p, int button = 1)
        {
            Click(p.x, p.y, button);
            // Returns once the cursor has stopped moving and the right panel shows either OPTION
            // or ITEMSELECT, waiting up to 120 frames.
            WaitUntil(() => !GV.P_Input.IsCurMove() && (CL17G.Interface_Ref.RightMode == MainInterface.INTERFACE_MODE_RIGHT.OPTION
                || CL17G.Interface_Ref.RightMode == MainInterface.INTERFACE_MODE_RIGHT.ITEMSELECT), 120, "カーソル移動");
        }

        // 右の行動一覧の i 番目（15 はページ切り替え）
        public static void ClickItem(int i) { ClickAt((1184, 36 + 43 * i)); }

        // 押したまま動かして離す
        public static void Drag(int x1, int y1, int x2, int y2)
        {
            MoveMouse(x1, y1);
            XDoTool("mousedown 1");
            Frames(3);
            // The move through the midpoint gives the game an intermediate position while the
            // button is down. Each MoveMouse waits 3 frames, so the game sees every position in a
            // frame of its own.
            MoveMouse((x1 + x2) / 2, (y1 + y2) / 2);
            MoveMouse(x2, y2);
            XDoTool("mouseup 1");
            Frames(3);
        }

        // 下の情報欄に出ている文
        public static string InfoMessage()
        {
            // MesPart is private, so it is read through Priv inside Get, on the game thread as
            // Priv requires.
            return Get(() => ((LWR_SLGInfoWindow.LWR_MessagePart)Priv(CL17G.SLG_Task_Ref.LwrInfoWindowCtrl, "MesPart")).MessageForDraw);
        }
    }
}
