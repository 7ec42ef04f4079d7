using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
#if WINDOWS
using System.Windows.Forms;
#endif
using JaldaFen;

namespace JaldaFen
{
    public class DdUtility
    {
        #region メンバリスト

        //------ランダム------
        private static Random Rand = null;                       //ランダム

        public delegate void Func(int data);
        #endregion メンバリスト


        //---ランダム関係---
        //int型の乱数を返す関数
        public static int GetRandomNum(int min, int max)
        {
            if (Rand == null)
                Rand = new System.Random();
            return Rand.Next(min, max);
        }
        //一定の確率でtrueを返す関数
        public static bool GetRandomTrue(int rate)
        {
            if (Rand == null)
                Rand = new System.Random();
            if (Rand.Next(0, 100) < rate)
                return true;
            else
                return false;
        }

        //---算術系---
        //配列の中に挿入したい値があるかどうかを探す関数(-1でなければ範囲内)
        public static int IsExistNumInAllay(int num, List<int> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] == num)
                    return i;
            }
            return -1;
        }

        //与えられた整数の桁数を返す
        public static int CalcDidits(int num)
        {
            if (num == 0)
                return 1;
            return (int)Math.Log10(Math.Abs(num)) + 1;
        }

        //昇順・降順で整数をソートする
        public enum SORT_TYPE
        {
            RISING,
            DECREASING,
        }
        public static List<int> ListSort(List<int> list, SORT_TYPE type)
        {
            List<int> list_temp = new List<int>();

            switch (type)
            {
                //昇順
                case SORT_TYPE.RISING:
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (i == 0)
                        {
                            list_temp.Add(list[0]);
                        }
                        else
                        {
                            int j = 0;
                            while ( true)
                            {
                                if (list_temp[j] > list[i])
                                {
                                    list_temp.Insert(j, list[i]);
                                    break;
                                }
                                else if (j == list_temp.Count - 1)
                                {
                                    list_temp.Add(list[i]);
                                    break;
                                }
                                j++;
                            }
                        }
                    }
                    break;
                //降順
                case SORT_TYPE.DECREASING:
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (i == 0)
                        {
                            list_temp.Add(list[0]);
                        }
                        else
                        {
                            int j = 0;
                            while (true)
                            {
                                if (list_temp[j] < list[i])
                                {
                                    list_temp.Insert(j, list[i]);
                                    break;
                                }
                                else if (j == list_temp.Count - 1)
                                {
                                    list_temp.Add(list[i]);
                                    break;
                                }
                                j++;
                            }
                        }
                    }
                    break;
                default:
                    MsgBox.Show("ソートタイプが対応していません");
                    break;
            }

            return list_temp;
        }

        //オブジェクトと数値の配列をセットにして昇順・降順でソートする
        public static List<int> ObjectSort(out List<object> objlist_out, List<object> objlist, List<int> list, SORT_TYPE type)
        {
            objlist_out = new List<object>();
            List<int> list_temp = new List<int>();

            switch (type)
            {
                //昇順
                case SORT_TYPE.RISING:
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (i == 0)
                        {
                            list_temp.Add(list[0]);
                            objlist_out.Add(objlist[0]);
                        }
                        else
                        {
                            int j = 0;
                            while (true)
                            {
                                if (list_temp[j] > list[i])
                                {
                                    list_temp.Insert(j, list[i]);
                                    objlist_out.Insert(j, objlist[i]);
                                    break;
                                }
                                else if (j == list_temp.Count - 1)
                                {
                                    list_temp.Add(list[i]);
                                    objlist_out.Add(objlist[i]);
                                    break;
                                }
                                j++;
                            }
                        }
                    }
                    break;
                //降順
                case SORT_TYPE.DECREASING:
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (i == 0)
                        {
                            list_temp.Add(list[0]);
                            objlist_out.Add(objlist[0]);
                        }
                        else
                        {
                            int j = 0;
                            while (true)
                            {
                                if (list_temp[j] < list[i])
                                {
                                    list_temp.Insert(j, list[i]);
                                    objlist_out.Insert(j, objlist[i]);
                                    break;
                                }
                                else if (j == list_temp.Count - 1)
                                {
                                    list_temp.Add(list[i]);
                                    objlist_out.Add(objlist[i]);
                                    break;
                                }
                                j++;
                            }
                        }
                    }
                    break;
                default:
                    MsgBox.Show("ソートタイプが対応していません");
                    break;
            }
            return list_temp;
        }
        public static List<int> DeleteDuplicatedNumFromList(List<int> list)
        {
            List<int> newlist = new List<int>();
            for (int i = 0; i < list.Count; i++)
            {
                bool isok = true;
                for (int j = 0; j < newlist.Count; j++)
                {
                    if (list[i] == newlist[j])
                    {
                        isok = false;
                        break;
                    }
                }
                if (isok)
                    newlist.Add(list[i]);
            }
            list.Clear();
            return newlist;
        }


        //配列の中で、ある値を除いて最小の値のものの順番を返す
        public static int[] GetOrderArray(int[] list, int exceptnum)
        {
            int[] returnarray = new int[list.Length];

            for (int i = 0; i < list.Length; i++)
            {
                int num = 0;
                if (list[i] == exceptnum)
                {
                    returnarray[i] = 10000;
                    continue;
                }
                for (int j = 0; j < list.Length; j++)
                {
                    if (i == j || list[j] == exceptnum)
                        continue;

                    if (list[i] < list[j])
                        num++;
                }
                returnarray[i] = num;
            }
            return returnarray;
        }

        //配列の中からもっとも小さいもの順番を見つける
        public static int GetSmallestNumInAllay(int[] list)
        {
            int num = 0;
            for (int i = 0; i < list.Length; i++)
            {
                if (list[i] < list[num])
                    num = i;
            }
            return num;
        }
        //配列の中からもっとも大きいもの順番を見つける
        public static int GetBiggestNumInAllay(int[] list)
        {
            int num = 0;
            for (int i = 0; i < list.Length; i++)
            {
                if (list[i] > list[num])
                    num = i;
            }
            return num;
        }



        //---画像描画系---
        //二点の距離を得る
        public static float GetDistance(Microsoft.Xna.Framework.Vector2 v1, Microsoft.Xna.Framework.Vector2 v2)
        {
            float distance;
            distance = (v1.X - v2.X) * (v1.X - v2.X) + (v1.Y - v2.Y) * (v1.Y - v2.Y);
            distance = (float)Math.Sqrt(distance);
            return distance;
        }
        public static float GetDistance(int p1_x, int p1_y, int p2_x, int p2_y)
        {
            float distance;
            distance = (p1_x - p2_x) * (p1_x - p2_x) + (p1_y - p2_y) * (p1_y - p2_y);
            distance = (float)Math.Sqrt(distance);
            return distance;
        }

        //画像のポイントから指定サイズ外にいるかどうか調べる関数
        //左上から
        public static bool IsObjectInScreen(Point tar_po, int size_from_point)
        {
            if ((tar_po.X + size_from_point < 0) || (GV.G_Main.Window_Width < tar_po.X - size_from_point))
                return false;
            else if ((tar_po.Y + size_from_point < 0) || (GV.G_Main.Window_Height < tar_po.Y - size_from_point))
                return false;
            else
                return true;
        }
        //x,y
        public static bool IsObjectInScreen(int x, int y, int size_from_point)
        {
            if ((x + size_from_point < 0) || (GV.G_Main.Window_Width < x - size_from_point))
                return false;
            else if ((y + size_from_point < 0) || (GV.G_Main.Window_Height < y - size_from_point))
                return false;
            else
                return true;
        }

        //matrixの演算
        public static Matrix MatrixMultipltWithFloat(Matrix mat, float f)
        {
            Matrix m;
            m.M11 = mat.M11 * f;m.M12 = mat.M12 * f;m.M13 = mat.M13 * f;m.M14 = mat.M14 * f;
            m.M21 = mat.M21 * f;m.M22 = mat.M22 * f;m.M23 = mat.M23 * f;m.M24 = mat.M24 * f;
            m.M31 = mat.M31 * f;m.M32 = mat.M32 * f;m.M33 = mat.M33 * f;m.M34 = mat.M34 * f;
            m.M41 = mat.M41 * f;m.M42 = mat.M42 * f;m.M43 = mat.M43 * f;m.M44 = mat.M44 * f;
            return m;
        }



        public static Color ChangeColorV(Color col)
        {
            return col;
        }

        #region End処理
        //---メモリ開放---
        //テクスチャのメモリ開放
        public static void End(Tex2D tex)
        {
            if (tex != null)
            {
                tex.End();
                tex = null;
            }
        }

        public static void End(Tex2DList texlist)
        {
            if (texlist != null)
            {
                texlist.End();
                texlist = null;
            }
        }
        public static void End(Tex2DList[] texlist)
        {
            if (texlist != null)
            {
                for (int i = 0; i < texlist.Length; i++)
                {
                    if (texlist[i] != null)
                    {
                        texlist[i].End();
                        texlist[i] = null;
                    }
                }
                texlist = null;
            }
        }
        public static void End(List<Tex2DList> texlist)
        {
            if (texlist != null)            
            {
                for (int i = 0; i < texlist.Count; i++)
                {
                    if (texlist[i] != null)
                    {
                        texlist[i].End();
                        texlist[i] = null;
                    }
                }
                texlist.Clear();
                texlist = null;
            }
        }
        public static void End(Tex2D[] tex)
        {
            if (tex != null)
            {
                for (int i = 0; i < tex.Length; i++)
                {
                    if (tex[i] != null)
                    {
                        tex[i].End();
                        tex[i] = null;
                    }
                }
                tex = null;
            }
        }
        public static void End(List<Tex2D> tex)
        {
            if (tex != null)
            {
                for (int i = 0; i < tex.Count; i++)
                    if (tex[i] != null) tex[i].End();
                tex = null;
            }
        }
        public static void End(List<List<Tex2D>> tex)
        {
            if (tex != null)
            {
                for (int j = 0; j < tex.Count; j++)
                {
                    if (tex[j] != null)
                    {
                        for (int i = 0; i < tex[j].Count; i++)
                        {
                            if (tex[j][i] != null)
                            {
                                tex[j][i].End();
                                tex[j][i] = null;
                            }
                        }
                    }
                }
                tex = null;
            }
        }

        //ボタン
        public static void End(DdButton button)
        {
            if (button != null)
            {
                button.End();
                button = null;
            }
        }
        public static void End(List<DdButton> buttonlist)
        {
            if (buttonlist != null)
            {
                for (int i = 0; i < buttonlist.Count; i++)
                {
                    if (buttonlist[i] != null)
                    {
                        buttonlist[i].End();
                        buttonlist[i] = null;
                    }
                }
                buttonlist.Clear();
                buttonlist = null;
            }
        }
        public static void End(List<List<DdButton>> buttonlist)
        {
            if (buttonlist != null)
            {
                for (int j = 0; j < buttonlist.Count; j++)
                {
                    if (buttonlist[j] != null)
                    {
                        for (int i = 0; i < buttonlist[j].Count; i++)
                        {
                            if (buttonlist[j][i] != null)
                            {
                                buttonlist[j][i].End();
                                buttonlist[j][i] = null;
                            }
                        }
                    }
                }
                buttonlist.Clear();
                buttonlist = null;
            }
        }
        public static void End(DdButton[] buttonlist)
        {
            if (buttonlist != null)
            {
                for (int i = 0; i < buttonlist.Length; i++)
                {
                    if (buttonlist[i] != null)
                    {
                        buttonlist[i].End();
                        buttonlist[i] = null;
                    }
                }
                buttonlist = null;
            }
        }
        public static void End(DdButton[,] buttonlist)
        {
            if(buttonlist != null)
            {
                for (int j = 0; j < buttonlist.GetLength(0); j++)
                {
                    for (int i = 0; i < buttonlist.GetLength(1); i++)
                    {
                        if (buttonlist[j, i] != null) buttonlist[j, i].End();
                        buttonlist[j, i] = null;
                    }
                }

                buttonlist = null;
            }
        }


        //ゲージ
        public static void End(DdGage gage)
        {
            if (gage != null)
            {
                gage.End();
                gage = null;
            }
        }
        public static void End(List<DdGage> gagelist)
        {
            if (gagelist != null)
            {
                for (int i = 0; i < gagelist.Count; i++)
                {
                    if (gagelist[i] != null)
                    {
                        gagelist[i].End();
                        gagelist[i] = null;
                    }
                }
            }
        }

        //テキスト
        public static void End(DdOrgTextDraw td)
        {
            if (td != null)
            {
                td.End();
                td = null;
            }
        }
        public static void End(DdOrgTextDraw[] td)
        {
            if (td != null)
            {
                for (int i = 0; i < td.Length; i++)
                {
                    if (td[i] != null)
                    {
                        td[i].End();
                        td[i] = null;
                    }
                }
            }
        }


        //キー値
        public static void End(DdKey key)
        {
            if (key != null) key.End();
            key = null;
        }


        //エフェクト
        public static void End(Effect ef)
        {
            if (ef != null) ef.Dispose();
            ef = null;
        }
        #endregion
    }
}
