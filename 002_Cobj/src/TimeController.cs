/*
 * Measures frame time with a Stopwatch that CalcTime restarts on each call. It keeps the last 120
 * frame durations to give a smoothed delta time, an FPS figure and the total running time. Callers
 * read the delta scaled by one of two rates, main or sub, each starting at 1.0. None of these
 * values change until CalcTime runs.
 */
using System.Diagnostics;

namespace JaldaFen
{
    //DeltaTime関連を取り扱うクラス
    public class DdTimeController
    {
        public DdMain BaseDdMain = null;
        private int FPS = 0;
        //1フレーム間の時間
        private Stopwatch Sw = null;//1フレームの瞬間を捉えるストップウォッチ
        /// <summary>
        /// Holds the last 120 frame times in seconds, newest at index 0. Zero marks a slot not yet
        /// filled.
        /// </summary>
        private double[] DeltaTimeForCalc = null;
        private double DeltaTime = 0.0;
        private double AllTime = 0.0;
        //時間の速度
        private float[] TimeRate = null;//0→main　 1→sub 

        //コンストラクタ
        public DdTimeController(DdMain base_DdMain)
        {
            BaseDdMain = base_DdMain;
            Sw = new Stopwatch();
            Sw.Start();
            //配列を確保する
            DeltaTimeForCalc = new double[120];
            for (int i = 0; i < DeltaTimeForCalc.Length; i++) DeltaTimeForCalc[i] = 0.0;
            TimeRate = new float[2];
            TimeRate[0] = 1.0f;
            TimeRate[1] = 1.0f;
        }

        //DeltaTimeを調べる
        public double GetDeltaTime(bool ismain)
        {
            if (ismain)
                return DeltaTime * TimeRate[0];
            else
                return DeltaTime * TimeRate[1];
        }

        //DeltaTimeを調べる
        public float GetDeltaTime()
        {
            // This overload applies the sub rate (TimeRate[1]), not the main one.
            return (float)GetDeltaTime(false);
        }

        //FPSを取得する
        public float GetFPS()
        {
            return FPS;
        }

        //アプリケーションを立ち上げてからの時間を取得する
        public double GetAllTime()
        {
            return AllTime;
        }

        //TimeRateを確認する
        public float GetTimeRate(bool ismain)
        {
            if (ismain)
                return TimeRate[0];
            else
                return TimeRate[1];
        }

        //時間の進行を設定する
        public void SetTimeRate(bool ismain, float rate)
        {
            if (ismain)
                TimeRate[0] = rate;
            else
                TimeRate[1] = rate;
        }

        //毎フレーム現在のDeltaTimeを測定する
        public void CalcTime()
        {
            int calccount = 0;
            //基礎データをシフトさせる
            for (int i = DeltaTimeForCalc.Length - 2; i >= 0; i--)
            {
                DeltaTimeForCalc[i + 1] = DeltaTimeForCalc[i];
            }
            //最新のデータを登録する
            DeltaTimeForCalc[0] = (double)Sw.ElapsedTicks / Stopwatch.Frequency;
            // AllTime sums the raw frame times and is not scaled by TimeRate.
            AllTime += DeltaTimeForCalc[0];
            DeltaTime = 0.0;

            //DeltaTimeを120フレームの平均を取る
            for (int i = 0; i < DeltaTimeForCalc.Length; i++)
            {
                // Stopping at the first zero averages only the filled slots. For example, after
                // frames of 0.016, 0.017 and 0.015 s, DeltaTime is 0.016.
                if (DeltaTimeForCalc[i] == 0)
                {
                    break;
                }
                DeltaTime += DeltaTimeForCalc[i];

                calccount++;
            }
            DeltaTime /= (double)calccount;

            //FPSを割り出す
            FPS = (int)(1.0 / DeltaTime);
            // The reset makes the next reading cover exactly the time from this call to the next
            // one.
            Sw.Reset();
            Sw.Start();
        }
    }

}
