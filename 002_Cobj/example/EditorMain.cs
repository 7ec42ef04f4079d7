/*
 * Starts the grid editor as a standalone window, first loading the data folder given as the first
 * argument into the shared G_Data set when one is passed.
 */
using System;
using System.Windows.Forms;
using JaldaFen;

namespace BribeTra
{
    //データエディタ単体起動 (CL17D の EDITOR モードと同じ手順)
    //使い方: mono JaldaFenEditor.exe <データフォルダ>
    public static class EditorMain
    {
        [STAThread]
        public static void Main(string[] args)
        {
            GridEditorForm editor = new GridEditorForm();
            if (args.Length > 0)
            {
                // The data set must be created and loaded before SetDataFromGData, which takes its
                // data from G_Data; without an argument the editor opens empty.
                G_Data.DataSet = new DdDataSet();
                G_Data.DataSet.Load(args[0]);
                editor.SetDataFromGData();
                editor.SetFileNameToTitle();
            }
            Application.Run(editor);
        }
    }
}
