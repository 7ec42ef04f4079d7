// テスト用: 新しいゲームを始めて SLG の地図に入る。戦闘画面の非公開の状態を読む
using System.Reflection;
using JaldaFen;

namespace GALRENEX.Tests
{
    public static partial class GameHost
    {
        // 新しいゲームを seiryoku で始める（モード制御の新規ゲームと、勢力選択画面の開始ボタンと同じ手順）
        public static void NewBattleGame(int seiryoku)
        {
            Start();
            WaitUntil(() => !CL17G.ModeCtr_Ref.IsModeChange(), 1200, "前のモード切り替え");
            Do(() => CL17G.ModeCtr_Ref.MoveToNextMode(CUR_MODE.SELECT_SEIRYOKU, CL17G.ModeCtr_Ref.CurMode, false));
            WaitUntil(() => CL17G.Interface_Ref.FuncNumber == 2, 60, "難易度画面");
            Do(() =>
            {
                CL17G.Interface_Ref.FuncNumber = 3;
                GAMEGLOBAL.PlayerSeiryoku = seiryoku;
                CL17G.ModeCtr_Ref.MoveToNextMode(CUR_MODE.SLG, CUR_MODE.SELECT_SEIRYOKU, false);
            });
            WaitUntil(() => CL17G.SLG_Task_Ref.FuncNumber == 2 && !CL17G.ModeCtr_Ref.IsModeChange(), 60, "SLG");
            Frames(5);
        }

        // 非公開フィールドの値（ゲームスレッドで呼ぶ）
        public static object Priv(object o, string name)
        {
            return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }
    }
}
