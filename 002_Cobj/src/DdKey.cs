/*
 * Stores keyframes as two parallel lists sorted by time and samples them by linear interpolation.
 * SetKey keeps the lists ordered and unique by time, and GetData relies on that order when it
 * scans for the pair of keys around a time. Times outside the keyed range take the first or last
 * value. End empties both lists.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace JaldaFen
{
    public class DdKey : IDisposable
    {
        //######Memberlist################################
        private List<float> Key_Time = null;
        /// <summary>
        /// Key_Value[i] is the value for Key_Time[i], so every insert or overwrite must touch both
        /// lists at the same index.
        /// </summary>
        private List<float> Key_Value = null;  

        //####################################
        //#####コンストラクタ・デストラクタ#####
        //####################################
        public DdKey()
        {
            Key_Time = new List<float>();
            Key_Value = new List<float>();
        }

        /// <summary>
        /// Scans from the front for the first larger time and inserts there, so times stay strictly
        /// ascending; an equal time overwrites the value. Example: times {0,10}, SetKey(5,v)
        /// inserts at index 1, giving {0,5,10}.
        /// </summary>
        public void SetKey(float time, float value)
        {
            //----一つもない最初の場合----
            if (Key_Time.Count == 0)
            {
                Key_Time.Add(time);
                Key_Value.Add(value);
                return;
            }

            //---新しいTimeの小さい方から大きい方に探していく--- 
            for (int i = 0; i < this.Key_Time.Count; i++)
            {
                //----新しいTimeがすでにある値より小さかったら挿入する----
                if (time < this.Key_Time[i])
                {
                    Key_Time.Insert(i, time);
                    Key_Value.Insert(i, value);
                    return;
                }
                //----新しいTimeがすでにある値と同じだったら書き換える----
                if (time == this.Key_Time[i])
                {
                    this.Key_Value[i] = value;
                    return;
                }
            }

            //----ループを抜けた場合、一番後ろに追加することになる----
            Key_Time.Add(time);
            Key_Value.Add(value);
        }


        /// <summary>
        /// Returns -1 when there are no keys. Example: keys (0,0) and (10,100), time 2.5: the loop
        /// stops at i=1, gradient = 2.5/10 = 0.25, and the result is 0 + 100*0.25 = 25.
        /// </summary>
        public float GetData(float time)
        {
            //----キーがない場合はエラー----
            if (Key_Time.Count == 0) return -1;

            //----キーの数が一つの場合、その値を返す----
            if (Key_Time.Count == 1) return Key_Value[0];

            //----もしTimeが配列の最大値を超えていたら配列の一番最後の値を返す----
            if (Key_Time[Key_Time.Count - 1] <= time) return Key_Value[Key_Time.Count - 1];

            //----最初のKey_Timeの前だったら、一番最初のKey_Valueを返す----
            if (Key_Time[0] >= time) return Key_Value[0];


            //----走査していき、timeを超えたキーとその前のキーで線形補間する----
            for (int i = 0; i < Key_Time.Count; i++)
            {
                // The clamps above guarantee Key_Time[0] < time, so the first match has i >= 1 and
                // i-1 is a valid index.
                if (Key_Time[i] > time)
                {
                    float gradient = ((time - Key_Time[i - 1]) / (Key_Time[i] - Key_Time[i - 1]));
                    return Key_Value[i - 1] + (Key_Value[i] - Key_Value[i - 1]) * gradient;
                }
            }

            //----エラー----
            return -1;
        }

        public void Dispose()
        {

        }

        public void End()
        {
            Key_Time.Clear();
            Key_Value.Clear();
            this.Dispose();
        }
    }
}
