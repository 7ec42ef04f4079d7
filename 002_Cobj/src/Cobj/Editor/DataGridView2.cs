using System.Windows.Forms;

namespace JaldaFen
{
    public class DataGridView2 : DataGridView
    {
        public DataGridView2()
        {
            //ダブルバッファリングを有効にする
            this.DoubleBuffered = true;
        }
    }
}
