/*
 * A DataGridView with double buffering turned on and a smaller cell font when running on the Mono
 * runtime.
 */
using System.Windows.Forms;

namespace JaldaFen
{
    public class DataGridView2 : DataGridView
    {
        public DataGridView2()
        {
            //ダブルバッファリングを有効にする
            this.DoubleBuffered = true;
            //Mono では高さ15の行に収まりきらない文字は描かれないので、セルの文字を小さくする
            if (System.Type.GetType("Mono.Runtime") != null)
                DefaultCellStyle.Font = new System.Drawing.Font(Font.FontFamily, 7.5f);
        }
    }
}
