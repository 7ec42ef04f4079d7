/*
 * Keeps twelve channels of sparse keys (a frame number and a value) over a 60-frame loop and bakes
 * them into per-frame rotation, scale, translation, alpha, texture and blend arrays. The
 * constructor seeds every channel with keys at frames 0 and 59 and then bakes. LoadFile merges
 * keys from a text file into these and bakes again. SetMatrixFromKey must run after any key change
 * before the baked arrays reflect it. GetEffectMatrix blends two adjacent baked frames into one
 * matrix, wrapping from frame 59 back to frame 0.
 */
using JaldaFen;
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace JaldaFen
{
    public class ModelEffect
    {
        /// <summary>
        /// 12種類の変形要素ごとのキー
        /// </summary>
        public EffectKey[] Key;
        /// <summary>
        /// Key[i] is the value at frame KeyNum[i]. ADdKeyData keeps KeyNum ascending without
        /// duplicates, and both lists must stay the same length for the baking loops to pair them.
        /// </summary>
        public class EffectKey
        {
            /// <summary>
            /// キーを設定したコマ番号
            /// </summary>
            public List<int> KeyNum;
            /// <summary>
            /// コマ番号に対応するキーの値
            /// </summary>
            public List<float> Key;
            public EffectKey()
            {
                KeyNum = new List<int>();
                Key = new List<float>(); 
            }

            /// <summary>
            /// コマを指定してキーを設定する。同指定のキーがすでにあったら変更する
            /// </summary>
            /// <param name="num">コマ番号</param>
            /// <param name="data">変形情報</param>
            public void ADdKeyData(int num, float data)
            {
                // The first key is appended directly because the loop below needs at least one
                // entry to compare against.
                if (Key.Count == 0)
                {
                    KeyNum.Add(num); Key.Add(data);
                }
                else
                {
                    // The walk goes in ascending order: an equal frame replaces the value, the
                    // first larger frame gets the new key inserted before it, and reaching the
                    // last entry appends. For example, with KeyNum {0, 59}, adding 30 inserts at
                    // index 1 and gives {0, 30, 59}.
                    for (int a = 0; a < KeyNum.Count; a++)
                    {
                        if (KeyNum[a] == num)
                        {
                            Key[a] = data; break;
                        }
                        else if (num < KeyNum[a])
                        {
                            Key.Insert(a, data); KeyNum.Insert(a, num); break;
                        }
                        else if (a == (KeyNum.Count - 1))
                        {
                            KeyNum.Add(num); Key.Add(data); break;
                        }
                    }
                }
            }
            /// <summary>
            /// 指定したコマのキーを削除する。（数値を戻す）
            /// ただし、0番目と59番目は削除しない
            /// </summary>
            /// <param name="num"></param>
            public void DeleteKeyData(int num)
            {
                //0と59は削除してはいけない
                if (num == 0 || num == 59) return;
                // Frame numbers are unique, so at most one entry matches. Frames 0 and 59 are
                // refused above so that every channel keeps both end keys that baking spans
                // between.
                for (int a = 0; a < KeyNum.Count; a++)
                {
                    if (KeyNum[a] == num)
                    {
                        KeyNum.RemoveAt(a); Key.RemoveAt(a);
                    }
                }
            }
            /// <summary>
            /// 指定のコマと同指定のキーがあるかどうか、あったら値を格納する
            /// </summary>
            /// <param name="num"></param>
            /// <param name="data"></param>
            /// <returns></returns>
            public bool IsTrueKey(int num, ref float data)
            {
                // This is a linear search; on a miss, data is left unchanged.
                for (int a = 0; a < KeyNum.Count; a++)
                {
                    if (num == KeyNum[a])
                    {
                        data = Key[a];
                        return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// 60コマ分のクォータニオン行列
        /// </summary>
        public Quaternion[] RotaKey;
        /// <summary>
        /// 60コマ分の平行移動行列
        /// </summary>
        public Matrix[] TransKey;
        /// <summary>
        /// 60コマ分の大きさ変更行列
        /// </summary>
        public Matrix[] ScaleKey;
        /// <summary>
        /// 60コマ分のアルファ値を格納
        /// </summary>
        public float[] AlphaKey;
        /// <summary>
        /// 60コマ分のテクスチャーナンバー情報
        /// </summary>
        public int[] TexNum;
        /// <summary>
        /// 60コマ分のブレンディングを変えるかどうか
        /// </summary>
        public int[] IsDest;
        public float EffectSpeed = 0;
        public ModelEffect()
        {
            // There is one channel per CO_CONST slot, 0 to 11.
            Key = new EffectKey[12];
            for (int a = 0; a < 12; a++) Key[a] = new EffectKey();

            // Slots 0 to 2 (size) default to 1 for unit scale, and slots 3 to 8 (position and
            // rotation) default to 0.
            for (int b = 0; b < 3; b++)
            {
                Key[b].ADdKeyData(0, 1); Key[b].ADdKeyData(59, 1);
            }
            for (int b = 3; b < 9; b++)
            {
                Key[b].ADdKeyData(0, 0); Key[b].ADdKeyData(59, 0);
            }
            Key[CO_CONST.ALPHA].ADdKeyData(0, 255);
            Key[CO_CONST.ALPHA].ADdKeyData(59, 255);

            Key[CO_CONST.TEXNUM].ADdKeyData(0, 0);
            Key[CO_CONST.TEXNUM].ADdKeyData(59, 0);

            Key[CO_CONST.ISDEST].ADdKeyData(0, 0);
            Key[CO_CONST.ISDEST].ADdKeyData(59, 0);

            // Each array is sized 60 so that frames 0 to 59 index it directly.
            RotaKey = new Quaternion[60];
            TransKey = new Matrix[60];
            ScaleKey = new Matrix[60];
            AlphaKey = new float[60];
            TexNum = new int[60];
            IsDest = new int[60];

            // The arrays are baked immediately so GetEffectMatrix has valid data before any file
            // is loaded.
            SetMatrixFromKey();
        }

        /// <summary>
        /// .COEファイルを開く
        /// </summary>
        /// <param name="path"></param>
        public void LoadFile(string path)
        {
            // load and create matrix from key

            System.IO.FileInfo fi = new FileInfo(path);
            //読み込みに失敗しても閉じる
            using (StreamReader sr = fi.OpenText())
            {
                string ss = "";
                string[] c;
                int keynum = 0;

                for (int a = 0; a < 12; a++)
                {
                    // Each channel is a line holding its key count, followed by that many "frame
                    // value" lines split on a single space. Keys merge into the existing ones, so
                    // the constructor's frame 0 and 59 keys are overwritten rather than
                    // duplicated.
                    keynum = int.Parse(sr.ReadLine());
                    for (int b = 0; b < keynum; b++)
                    {
                        ss = sr.ReadLine();
                        c = ss.Split(' ');
                        Key[a].ADdKeyData(int.Parse(c[0]), (float.Parse(c[1])));
                    }
                }
                // One trailing line after the twelve channels is read and ignored.
                sr.ReadLine();
                sr.Close();
                sr.Dispose();
            }
            // The file's keys are baked into the per-frame arrays.
            SetMatrixFromKey();
        }
        /// <summary>
        /// .COEファイルに情報を書き出す
        /// </summary>
        /// <param name="path"></param>
        public void WriteFile(string path)
        {
            // This writes the same count-then-pairs layout that LoadFile reads, channel by channel
            // in slot order.
            System.IO.StreamWriter Writer = new StreamWriter(path, false, Encoding.GetEncoding("shift_jis"));

            for (int a = 0; a < 12; a++)
            {
                Writer.WriteLine(Key[a].KeyNum.Count);
                for (int b = 0; b < Key[a].KeyNum.Count; b++)
                    Writer.WriteLine(Key[a].KeyNum[b].ToString() + " " + Key[a].Key[b].ToString());
            }
            Writer.Close();
            Writer.Dispose();
        }

        /// <summary>
        /// キーを使い60コマ分のデータを最適化してクォータニオン・行列を作る
        /// </summary>
        public void SetMatrixFromKey()
        {
            // The buffer holds one row of 60 per-frame values for each of the 12 channels.
            float[,] Key_Buffer = new float[12, 60];

            int num = 0;
            int time_all = 0;
            float a = 0;

            // Slots 0 to 9 are interpolated linearly between consecutive keys. With keys (0, 0)
            // and (10, 100), the slope is 10, so frame 4 gets 40. A shared boundary frame is
            // written by both segments with the same value.
            for (int b = 0; b < CO_CONST.TEXNUM; b++)
            {
                num = Key[b].Key.Count;
                for (int c = 0; c < num - 1; c++)
                {
                    time_all = Key[b].KeyNum[c + 1] - Key[b].KeyNum[c];
                    a = (Key[b].Key[c + 1] - Key[b].Key[c]) / (float)time_all;
                    for (int d = 0; d < (time_all + 1); d++)
                        Key_Buffer[b, Key[b].KeyNum[c] + d] = (Key[b].Key[c] + a * d);
                }
            }
            // TEXNUM and ISDEST are held stepwise: each key's value fills from its frame up to the
            // next key's frame, and the next segment then overwrites that boundary. With keys (0,
            // 0), (20, 2) and (59, 2), frames 0 to 19 get 0 and frames 20 to 59 get 2. Frames
            // outside the first and last key stay 0.
            for (int b = CO_CONST.TEXNUM; b < 12; b++)
            {
                num = Key[b].Key.Count;
                for (int c = 0; c < num; c++)
                {
                    if (c == (num - 1))
                    {
                        Key_Buffer[b, Key[b].KeyNum[c]] = (Key[b].Key[c]);
                        break;
                    }
                    else
                    {
                        time_all = Key[b].KeyNum[c + 1] - Key[b].KeyNum[c];
                        for (int d = 0; d <= time_all; d++)
                            Key_Buffer[b, Key[b].KeyNum[c] + d] = (Key[b].Key[c]);
                    }
                }
            }

            // Rotation channels go to CreateFromYawPitchRoll, which takes radians. Texture number
            // and blend flag are truncated to int.
            for(int b =0; b< 60;b++)
            {
                RotaKey[b] = Quaternion.CreateFromYawPitchRoll(Key_Buffer[CO_CONST.ROTATE_YAW,b], 
                    Key_Buffer[CO_CONST.ROTATE_PITCH, b], Key_Buffer[CO_CONST.ROTATE_ROLL, b]);
                ScaleKey[b] = Matrix.CreateScale(Key_Buffer[CO_CONST.SIZE_X, b], Key_Buffer[CO_CONST.SIZE_Y, b], Key_Buffer[CO_CONST.SIZE_Z, b]);
                TransKey[b] = Matrix.CreateTranslation(Key_Buffer[CO_CONST.POSI_X, b], Key_Buffer[CO_CONST.POSI_Y, b], Key_Buffer[CO_CONST.POSI_Z, b]);
                AlphaKey[b] = Key_Buffer[CO_CONST.ALPHA, b];
                TexNum[b] = (int)Key_Buffer[CO_CONST.TEXNUM, b];
                IsDest[b] = (int)Key_Buffer[CO_CONST.ISDEST,b];
            }
        }
        /// <summary>
        /// 60コマ分のデータから選択したコマを計算して転送する行列を生成
        /// </summary>
        /// <param name="frame">コマのナンバー</param>
        /// <param name="time">実際の経過時間</param>
        /// <returns></returns>
        public Matrix GetEffectMatrix(int frame, float time)
        {
            // 一旦クォータニオン・行列を経過時間で補間する
            Matrix pos_a;
            Matrix pos_b;
            Matrix scale_a;
            Quaternion rota;
            Matrix effectmat = Matrix.Identity;

            // time is the fraction of the way toward the next frame; frame 59 blends toward frame
            // 0 so the loop closes. At frame 10 with time 0.25, frame 10 gets weight 0.75 and
            // frame 11 gets 0.25.
            if (frame != 59)
            {
                pos_a = (DdUtility.MatrixMultipltWithFloat(TransKey[frame], (1 - time)) + DdUtility.MatrixMultipltWithFloat(TransKey[frame + 1], time));
                scale_a = (DdUtility.MatrixMultipltWithFloat(ScaleKey[frame], (1 - time)) + DdUtility.MatrixMultipltWithFloat(ScaleKey[frame + 1], time));
                // Rotation uses Slerp on the quaternions rather than blending matrices element by
                // element.
                rota = Quaternion.Slerp(RotaKey[frame], RotaKey[frame + 1], time);
            }
            else
            {
                pos_a = (DdUtility.MatrixMultipltWithFloat(TransKey[frame], (1 - time)) + DdUtility.MatrixMultipltWithFloat(TransKey[0], time));
                scale_a = (DdUtility.MatrixMultipltWithFloat(ScaleKey[frame], (1 - time)) + DdUtility.MatrixMultipltWithFloat(ScaleKey[0], time));
                rota = Quaternion.Slerp(RotaKey[frame], RotaKey[0], time);
            }

            pos_b = Matrix.CreateFromQuaternion(rota);

            // With XNA's row-vector convention, this order scales first, then rotates, then
            // translates.
            effectmat = Matrix.Multiply(scale_a, pos_b);
            effectmat = Matrix.Multiply(effectmat, pos_a);
            return effectmat;
        }
    }
}
