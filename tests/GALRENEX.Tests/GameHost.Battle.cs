// テスト用: 戦闘画面の非公開の状態を読む
using System.Reflection;
using JaldaFen;

namespace GALRENEX.Tests
{
    public static partial class GameHost
    {
        // 非公開フィールドの値（ゲームスレッドで呼ぶ）
        public static object Priv(object o, string name)
        {
            return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }
    }
}
