using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
#if WINDOWS
using System.Windows.Forms;
#endif

using System.IO;//ファイル読み込み用

namespace JaldaFen
{
    /// <summary>
    /// デバッグ用メッセージボックスクラス、ディスポス、初期化処理はない
    /// </summary>
    public static class MsgBox
    {
        /// <summary>
        /// デバッグ用メッセージを表示する
        /// </summary>
        public static void Show(string mes)
        {
#if WINDOWS
            System.Windows.Forms.MessageBox.Show(mes);
#else
            Console.WriteLine(mes);
#endif
        }
        public static void Show()
        {
#if WINDOWS
            System.Windows.Forms.MessageBox.Show("");
#else
            Console.WriteLine();
#endif
        }
    }

    /// <summary>
    /// WEBブラウザを起動するライブラリ。ディスポス、初期化処理はない
    /// </summary>
    public static class DdWebBrowser
    {
        public static void Start(string url)
        {
            Process.Start(url);
        }
    }

    /// <summary>
    /// Ｆｌｏａｔ型変数のフレーム管理アニメーションの制御クラス
    /// </summary>
    public class DdFloat
    {
        /// <summary>
        /// フレーム管理で計算された値
        /// </summary>
        private float Value = 0.0f;

        /// <summary>
        /// 現在のフレームでの進行時間
        /// </summary>
        private float CurrentTime = 0.0f;

        /// <summary>
        /// 現在進行中のフレームナンバー
        /// </summary>
        private int CurrentFrameNum = 0;

        /// <summary>
        /// 現在のフレーム管理のループカウント数
        /// </summary>
        private int CurrentRepeatFrameNum = 0;

        /// <summary>
        /// フレームの時間管理
        /// </summary>
        private float[] FrameTime = null;

        /// <summary>
        /// 各フレームでの値
        /// </summary>
        private float[] FrameValue = null;

        /// <summary>
        /// このクラスで管理されているフレーム数
        /// </summary>
        private int NumFrameCount = 0;

        /// <summary>
        /// フレーム管理を何回行うか、マイナス１でインフィニット
        /// </summary>
        private int NumRepaet = -1;

        /// <summary>
        /// フレーム管理計算を一時中止するフラグ
        /// </summary>
        private bool IsStop = false;

        public DdFloat()
        {
            FrameTime = new float[0];
            FrameValue = new float[0];
        }

        /// <summary>
        /// このクラスのフレーム管理を開始する
        /// </summary>
        /// <param name="frametime"></param>
        /// <param name="value"></param>
        public void SetData(float[] frametime, float[] value)
        {
            this.NumFrameCount = frametime.Length;
            FrameTime = new float[NumFrameCount];
            FrameValue = new float[NumFrameCount];

            for (int count = 0; count < NumFrameCount; count++)
            {
                FrameTime[count] = frametime[count];
                FrameValue[count] = value[count];
            }
        }

        /// <summary>
        /// フレーム管理をリピートさせて使用する場合の、リピート回数設定
        /// 0入力でインフィニット
        /// 0以外は、指定カウント数だけ計算を行い、終了する
        /// </summary>
        /// <param name="num"></param>
        public void SetRepeatNum(int num)
        {
            NumRepaet = num;
        }

        /// <summary>
        /// 現在の値を取得する
        /// </summary>
        /// <returns></returns>
        public float GetValue()
        {
            return Value;
        }

        /// <summary>
        /// 現在値を強制設定する
        /// </summary>
        /// <param name="value"></param>
        public void SetValue(float value)
        {
            Value = value;
        }

        /// <summary>
        /// 現在フレーム状態から、経過時間分の変化を計算して代入する
        /// </summary>
        public void Calc()
        {
            if (!IsStop)
                CurrentTime += (float)GV.P_Timer.GetDeltaTime(true);

            if (CurrentTime >= FrameTime[CurrentFrameNum])
            {
                CurrentTime -= FrameTime[CurrentFrameNum];
                CurrentFrameNum++;

                if (CurrentFrameNum >= NumFrameCount)
                {
                    if (NumRepaet == 0 || (CurrentRepeatFrameNum == NumRepaet && NumRepaet != 0))
                    {
                        IsStop = true;
                        //最後のフレームの終わり＝最初のフレームの値で止める
                        CurrentFrameNum = 0;
                        CurrentTime = 0.0f;
                    }
                    else if (NumRepaet != -1)
                    {
                        CurrentRepeatFrameNum++;
                        CurrentFrameNum = 0;
                    }
                    else
                    {
                        CurrentFrameNum = 0;
                    }
                }
            }
            float amari = CurrentTime / FrameTime[CurrentFrameNum];
            if (CurrentFrameNum != NumFrameCount - 1)
                Value = (FrameValue[CurrentFrameNum] * (1 - amari)) + (FrameValue[CurrentFrameNum + 1] * amari);
            else
                Value = (FrameValue[CurrentFrameNum] * (1 - amari)) + (FrameValue[0] * amari);
        }
    }

    /// <summary>
    /// 文字列の分割を行う
    /// </summary>
    public class DdString
    {
        public static string[] DevineString(string data)
        {
            char[] cd = data.ToCharArray();
            for (int count = 0; count < cd.Length; count++)
            {
                //テキストの桁区切りを@で統一する
                switch (cd[count])
                {
                    case ' ':
                        cd[count] = '@';
                        break;
                    case ';':
                        cd[count] = '@';
                        break;
                    case ',':
                        cd[count] = '@';
                        break;
                    case '@':
                        cd[count] = '@';
                        break;
                    case '\t':
                        cd[count] = '@';
                        break;
                    case '\"':
                        cd[count] = '@';
                        break;
                    case '(':
                        cd[count] = '@';
                        break;
                    case ')':
                        cd[count] = '@';
                        break;
                }
            }

            List<char> list = new List<char>();

            list.AddRange(cd);
            for (int count = 0; count < list.Count - 1; count++)
            {
                //冒頭の文字がデリミタだった
                if (count == 0 && list[count] == '@')
                {
                    list.RemoveAt(count);
                    count--;
                }
                else if (list[count] == '@' && list[count + 1] == '@')
                {
                    list.RemoveAt(count + 1);
                    count--;
                }
                //改行文字対応
                else if (list[count] == '/' && list[count + 1] == '/')
                {
                    int length = list.Count - count;
                    for (int count2 = 0; count2 < length; count2++)
                    {
                        list.RemoveAt(count);
                    }
                }
            }

            //終了時にデリミタがあればそれをオートワイズで削除する
            if (list.Count > 0 && list[list.Count - 1] == '@')
                list.RemoveAt(list.Count - 1);

            cd = list.ToArray();
            data = new string(cd);

            return data.Split('@');
        }
    }

    public class DdFolder
    {
        /// <summary>
        /// パスにファイルが存在するか判断する
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool IsExistFile(string path)
        {
            //定数分をつけて、ファイルシステム上のフルパスを返還する
            path = GV.DataPath + path;
            if (System.IO.File.Exists(path))
                return true;
            else
                return false;
        }
        /// <summary>
        /// パスにおけるファイルの削除
        /// </summary>
        /// <param name="path"></param>
        public static void DeleteFile(string path)
        {
            if (DdFolder.IsExistFile(path))
            {
                //定数分をつけて、ファイルシステム上のフルパスを返還する
                path = GV.DataPath + path;
                System.IO.File.Delete(path);//ファイルを削除する
            }
        }
        /// <summary>
        /// パスにフォルダーが存在するか確認する
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool IsExistFolder(string path)
        {
            //定数分をつけて、ファイルシステム上のフルパスを返還する
            path = GV.DataPath + path;

            if (System.IO.Directory.Exists(path))
                return true;
            else
                return false;
        }
        /// <summary>
        /// パスにフォルダーを作成する
        /// </summary>
        /// <param name="path"></param>
        public static void CreateFolder(string path)
        {
            if (!DdFolder.IsExistFolder(path))
            {
                //定数分をつけて、ファイルシステム上のフルパスを返還する
                path = GV.DataPath + path;
                System.IO.Directory.CreateDirectory(path);//フォルダを作成する
            }
        }
        /// <summary>
        /// パスにあるフォルダーを削除する
        /// </summary>
        /// <param name="path"></param>
        public static void DeleteFolder(string path)
        {
            if (DdFolder.IsExistFolder(path))
            {
                //定数分をつけて、ファイルシステム上のフルパスを返還する
                path = GV.DataPath + path;
                System.IO.Directory.Delete(path);//フォルダを削除する
            }
        }

    }

    /// <summary>
    /// テキストＦｉｌｅリーダー
    /// </summary>
    public class DdSR : IDisposable
    {
        private StreamReader SR = null;

        private char Kugiri = ',';

        /// <summary>
        /// このクラスが管理するテキストファイルのデータ
        /// </summary>
        private List<string> AllData = null;

        /// <summary>
        /// 現在呼び出し中の行数
        /// </summary>
        public string ReadData = "";
        public string[] SplitData = null;
        public int CurLineNum = -1;

        /// <summary>
        /// テキストファイルを読み込む
        /// 一行分をデータとしているので、CSVの場合通常は行数を２で割ったほうが現実的な数値になる
        /// </summary>
        /// <param name="path"></param>
        public DdSR(string path, bool is_tab, bool isskip_comment)
        {
            string temp_data = null;

            List<string> lines = new List<string>();

            CurLineNum = -1;

            if (is_tab)
                Kugiri = '\t';

            //==================================
            //拡張子から処理を分ける
            //==================================

            bool is_sysdata = false;
            string[] ex_path = path.Split('.');

            //エディットデータ、ビルディングデータ化、csv化された場合
            if (GV.ContentUseType == GV.CONTENT_USE_TYPE.ALL)
            {
                if (ex_path[ex_path.Length - 1] == "cbd" || ex_path[ex_path.Length - 1] == "efd" || ex_path[ex_path.Length - 1] == "csv")
                    is_sysdata = true;
            }

            //記事データ読み込みの場合
            if (!is_sysdata)
            {
                path = GV.DataPath + path;
                SR = new StreamReader(path, System.Text.Encoding.GetEncoding("shift_jis"));
            }
            else
            {
                try
                {
                    //ビルドされたコンテンツからテキストデータを読み出す。
                    temp_data = GV.G_Main.Content.Load<string>(ex_path[0]);
                }
                catch
                {
                    MsgBox.Show("Contentからのテキストデータがありません：" + ex_path[0]);
                    throw;
                }
            }

            if (!is_sysdata)
            {
                while (true)
                {
                    string line = SR.ReadLine();
                    if (line != null)
                        lines.Add(line);
                    else
                        break;
                }
            }
            else
            {
                //記事データ読み込みの場合
                temp_data = temp_data.Replace("\r\n", "$");
                lines = new List<string>(temp_data.Split('$'));
                temp_data = null;
            }



            AllData = new List<string>();

            int count = -1;
            while (true)
            {
                count++;
                if (count == lines.Count)
                {
                    break;
                }
                temp_data = lines[count];
                //コメントアウトの処理を入れる
                if (isskip_comment)
                {
                    char[] check_data = temp_data.ToCharArray();
                    bool is_goto_add = false;
                    for (int count2 = 0; count2 < check_data.Length - 1; count2++)
                    {
                        if (check_data[count2] == '/' && check_data[count2 + 1] == '/')
                            is_goto_add = true;
                        else if (check_data[count2] == ' ' || check_data[count2] == '	')
                        {
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }

                    if (!is_goto_add)
                        AllData.Add(temp_data);
                }
                else
                    AllData.Add(temp_data);
            }

            //記事データの場合は、ここで処理を終了する。
            if (!is_sysdata)
            {
                SR.Close();
                SR.Dispose();
            }
        }

        /// <summary>
        /// 数値データを行列配列で受け取る
        /// </summary>
        /// <param name="startlow"></param>
        /// <param name="startcolumn"></param>
        /// <param name="delete_lastlow"></param>
        /// <param name="delete_lastcolumn"></param>
        /// <returns></returns>
        public string[,] GetMatrixData(int startlow, int startcolumn, bool delete_lastlow, bool delete_lastcolumn)
        {
            string[,] numdata = null;
            int row = AllData.Count - startlow;
            if (delete_lastlow)
                row--;
            string[] tempval = AllData[0].Split(Kugiri);
            int column = tempval.Length - startcolumn;
            if (delete_lastcolumn)
                column--;
            numdata = new string[column, row];

            for (int count2 = 0; count2 < row; count2++)
            {
                tempval = AllData[count2 + startlow].Split(Kugiri);
                for (int count = 0; count < column; count++)
                {
                    numdata[count, count2] = tempval[count + startcolumn];
                }
            }
            return numdata;
        }


        /// <summary>
        /// 行を動かしながら文字列配列を戻り値に帰す
        /// </summary>
        /// <param name="movedegree"></param>
        /// <returns></returns>
        public string[] ReadStringSet(int movedegree)
        {
            CurLineNum += movedegree;
            if (CurLineNum < 0)
            {
                MsgBox.Show("文字列番号が0未満です：DdSR:Read()");
                return null;
            }
            if (CurLineNum >= AllData.Count)
            {
                MsgBox.Show("文字列番号が最大データ数を超えています：DdSR:Read()");
                return null;
            }


            return AllData[CurLineNum].Split(Kugiri);
        }

        /// <summary>
        /// 行を動かしながら文字列を戻り値に帰す
        /// </summary>
        /// <param name="values"></param>
        public string ReadString(int movedegree)
        {
            CurLineNum += movedegree;
            if (CurLineNum < 0)
            {
                MsgBox.Show("文字列番号が0未満です：DdSR:Read()");
                return null;
            }
            if (CurLineNum >= AllData.Count)
            {
                MsgBox.Show("文字列番号が最大データ数を超えています：DdSR:Read()");
                return null;
            }
            return AllData[CurLineNum];
        }

        /// <summary>
        /// 行を動かしながらintデータを戻り値で帰す
        /// </summary>
        /// <param name="values"></param>
        public int ReadInt(int movedegree = 1)
        {
            int value = -1;

            if (int.TryParse(ReadString(movedegree), out value))
                return value;
            else
            {
                MsgBox.Show("Int型に変換できません：message=" + this.ReadString(0));
                return -1;
            }
        }

        /// <summary>
        /// 行を動かしながらfloatデータを戻り値で帰す
        /// </summary>
        /// <param name="values"></param>
        public float ReadFloat(int movedegree = 1)
        {
            float value = -1.0f;

            if (float.TryParse(ReadString(movedegree), out value))
                return float.Parse(ReadString(0));
            else
            {
                MsgBox.Show("Float型に変換できません：message=" + this.ReadString(0));
                return -1.0f;
            }
        }

        /// <summary>
        /// 行を動かしながらマニュアルデータチェックを戻り値で返す
        /// 内容が不正の場合はシステムで文字列のチェックをかける。
        /// </summary>
        /// <param name="values"></param>
        public bool Check(int movedegree, string check_string)
        {
            if (ReadString(movedegree) == check_string)
            {
                return true;
            }
            else
            {
                MsgBox.Show("所定のメッセージがありません。所定メッセージ：" + check_string + "実際のメッセージ：" + ReadString(0));
                return false;
            }
        }
        public int GetDataNum()
        {
            return AllData.Count;
        }

        public bool IsEnd()
        {
            if (AllData.Count <= CurLineNum + 1)
                return true;
            else return false;
        }
        public void Dispose()
        {
        }

        public void End()
        {
            Dispose();
        }
    }

    public class DdSW : IDisposable
    {
        private StreamWriter SW = null;


        private List<string> SaveData = null;
        private string SaveDataPath = "";

        public DdSW(string path)
        {
            SaveDataPath = GV.DataPath + path;
            this.SaveData = new List<string>();
        }

        /// <summary>
        /// ファイルへの書き出し処理予約を行う
        /// </summary>
        /// <param name="data"></param>
        public void Write(string data)
        {
            SaveData.Add(data);
        }
        public void Write(int data)
        {
            SaveData.Add(data.ToString());
        }
        public void Write(float data)
        {
            SaveData.Add(data.ToString());
        }
        public void Dispose()
        {
        }

        /// <summary>
        /// 終了時に予約処理を実行する
        /// </summary>
        public void End()
        {

            SW = new StreamWriter(SaveDataPath, false, System.Text.Encoding.GetEncoding("shift_jis"));

            for (int count = 0; count < this.SaveData.Count; count++)
                SW.WriteLine(SaveData[count]);

            SW.Close();
            SW.Dispose();

            SaveData.Clear();

            Dispose();
        }
    }

    /// <summary>
    /// ベクトル２次元版
    /// </summary>
    public class DdVector2
    {
        public DdFloat X = null;
        public DdFloat Y = null;

        public DdVector2()
        {
            X = new DdFloat();
            Y = new DdFloat();
        }
    }

    /// <summary>
    /// ベクトル３次元版
    /// </summary>
    public class DdVector3
    {
        public DdFloat X = null;
        public DdFloat Y = null;
        public DdFloat Z = null;

        public DdVector3()
        {
            X = new DdFloat();
            Y = new DdFloat();
            Z = new DdFloat();
        }
    }

    /// <summary>
    /// 時間経過で増加減少を繰り返す機能を持つクラス
    /// 生成して数字を取り出して描画するのを１セットで使う。
    /// アルファ値とか制限値の再利用のため
    /// </summary>
    public class DdTimer
    {
        /// <summary>
        /// 現在値を増加させるフラグ
        /// </summary>
        private bool Flag = false;
        /// <summary>
        /// 現在値
        /// </summary>
        private float Data = 0.0f;
        /// <summary>
        /// 最大値
        /// </summary>
        private float MaxNum = 0.0f;
        /// <summary>
        /// 最小値
        /// </summary>
        private float MinNum = 0.0f;
        /// <summary>
        /// 変化速度
        /// </summary>
        private int Speed = 0;

        /// <summary>
        /// 生成時に設定するデータ
        /// </summary>
        /// <param name="initnum"></param>
        /// <param name="maxnum"></param>
        /// <param name="minnum"></param>
        public DdTimer(float initnum, float maxnum, float minnum, int speed)
        {
            Data = initnum;
            MaxNum = maxnum;
            MinNum = minnum;
            Speed = speed;
        }

        /// <summary>
        /// 呼び出し時に計算を行って経過時間で変更された数値を戻り値で返す
        /// </summary>
        /// <returns></returns>
        public float Calc()
        {
            if (Flag)
            {
                Data += (float)GV.P_Timer.GetDeltaTime(true) * Speed;
                if (Data >= MaxNum)
                {
                    Data = MaxNum;
                    Flag = false;
                }
            }
            else
            {
                Data -= (float)GV.P_Timer.GetDeltaTime(true) * Speed;
                if (Data <= MinNum)
                {
                    Data = MinNum;
                    Flag = true;
                }
            }
            return Data;
        }

        /// <summary>
        /// 数値を取り出す
        /// </summary>
        /// <returns></returns>
        public float GetData()
        {
            return Data;
        }
    }



}
