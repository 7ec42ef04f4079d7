// テスト用: ゲームの流れ（タイトル・新しいゲーム・勢力選択）を、どの状態からでもプレイヤーの操作でたどる
using JaldaFen;

namespace GALRENEX.Tests
{
    public static partial class GameHost
    {
        // どの状態からでもタイトル画面（入力待ち）にする。開いている確認ウインドウは「いいえ」で閉じる
        public static void ToTitle()
        {
            Start();
            // A mode switch already in progress is allowed to finish first, for up to 1200 frames.
            WaitUntil(() => !CL17G.ModeCtr_Ref.IsModeChange(), 1200, "モード切替の終わり");
            if (Get(() => CL17G.AlertWindowCtrlTask_Ref.IsEnableWindow()))
            {
                // Waits 40 frames, then clicks the dialog's No button at (705, 358) and allows up
                // to 300 frames for the dialog to close.
                Frames(40);
                Click(705, 358);
                WaitUntil(() => !CL17G.AlertWindowCtrlTask_Ref.IsEnableWindow(), 300, "確認ウインドウが閉じる");
            }
            // If the title is already showing with FuncNumber 2, the method returns without
            // switching modes.
            if (Get(() => CL17G.OpeningEnding_Ref.FuncNumber == 2 && CL17G.OpeningEnding_Ref.CurMode == OpeningEndingTask.Mode.TITLE)) return;
            Do(() =>
            {
                // 今の画面から出て（出る処理は、入っていない画面には何もしない）、タイトルに入る
                CL17G.SelectMode_Ref.GoOut();
                CL17G.SLG_Task_Ref.GoOut(CUR_MODE.TITLE);
                CL17G.Interface_Ref.GoOut();
                CL17G.ModeCtr_Ref.MoveToNextMode(CUR_MODE.TITLE, CUR_MODE.TITLE, false);
            });
            // Waits for both the title mode and the end of the switch, so the caller can click
            // straight away.
            WaitUntil(() => CL17G.OpeningEnding_Ref.CurMode == OpeningEndingTask.Mode.TITLE && !CL17G.ModeCtr_Ref.IsModeChange(), 1200, "タイトル");
        }

        // タイトルのボタン（0:はじめから 1:つづきから 2:終了）の中心
        public static void ClickTitleItem(int i) { Click(1175, 52 + 50 * i); }

        // タイトルから「はじめから」、オープニングを最後まで見てクリックし、難易度・クリア条件ウインドウが操作できるまで
        public static void ToLevelWindow()
        {
            ToTitle();
            ClickTitleItem(0);
            // オープニング：全行が出たらクリックで進む
            WaitUntil(() => CL17G.OpeningEnding_Ref.CurMode == OpeningEndingTask.Mode.GAMESTART_MAIN, 600, "オープニング");
            // Clicks every 30 frames, up to 60 times (at most 1800 frames), and stops as soon as
            // the opening leaves GAMESTART_MAIN.
            for (int i = 0; i < 60 && Get(() => CL17G.OpeningEnding_Ref.CurMode == OpeningEndingTask.Mode.GAMESTART_MAIN); i++)
            {
                Frames(30);
                Click(640, 400);
            }
            WaitUntil(() => CL17G.Interface_Ref.FuncNumber == 2 && CL17G.Interface_Ref.GameLevelCtrl.IsCanSelect() == false, 600, "難易度ウインドウ");
            // After the condition holds, 90 more frames pass before the caller may click the
            // window.
            Frames(90);
        }

        // 難易度・クリア条件はそのままで OK を押し、勢力選択の地図まで
        public static void ToFactionSelect()
        {
            ToLevelWindow();
            // This is the OK button of the difficulty and clear-condition window, with its
            // defaults left as they are.
            Click(877, 552);
            WaitUntil(() => CL17G.Interface_Ref.FuncNumber == 3 && CL17G.SLG_Task_Ref.CurMode == SLG_System.MODE.SELECT_SEIRYOKU, 600, "勢力選択");
        }

        // 勢力選択の地図で seiryoku の拠点を画面の中ほどに出してクリックする
        public static void SelectPointOf(int seiryoku)
        {
            Microsoft.Xna.Framework.Point p = Get(() =>
            {
                // Find returns null when no point belongs to seiryoku; the NullReferenceException
                // that follows comes back from Get wrapped as a game-thread exception.
                MapPoint po = GAMEGLOBAL.MapPo.Find(m => m.CurSeiryoku == seiryoku);
                // Scrolls so the point would sit at screen (640, 400). Near the map edge the clamp
                // stops short: a point at X 100 asks for 540, which is cut to MAPMOVE_X_MAX if
                // that is smaller.
                GAMEGLOBAL.MapMove_X = System.Math.Clamp(640 - po.X, CL17C.MAPMOVE_X_MIN, CL17C.MAPMOVE_X_MAX);
                GAMEGLOBAL.MapMove_Y = System.Math.Clamp(400 - po.Y, CL17C.MAPMOVE_Y_MIN, CL17C.MAPMOVE_Y_MAX);
                // Points of Type -1 and other points use different click offsets from their
                // display position: (23, 12) and (44, 8).
                return po.Type == -1 ? new Microsoft.Xna.Framework.Point(po.GetXOnDisplay() + 23, po.GetYOnDisplay() + 12)
                    : new Microsoft.Xna.Framework.Point(po.GetXOnDisplay() + 44, po.GetYOnDisplay() + 8);
            });
            Click(p.X, p.Y);
        }
    }
}
