#if WINDOWS
using System.Windows.Forms;
#endif

namespace JaldaFen
{
    //一定インジケートを試験する用のもの
    public class DdDataStructure //構造体
    {
        public int Format_Num = -1;
        public int DataL_Num = -1;
        public int FormatPart_Num = -1;
        public int DataS_Num = -1;

        public DdDataStructure()
        {
            Reset();
        }

        public void Reset()
        {
            Format_Num = -1;
            DataL_Num = -1;
            FormatPart_Num = -1;
            DataS_Num = -1;
        }

        public bool IsAllDataInputed()
        {
            if (Format_Num != -1 && DataL_Num != -1 && FormatPart_Num != -1 && DataS_Num != -1) return true;
            else return false;
        }
    }
}
