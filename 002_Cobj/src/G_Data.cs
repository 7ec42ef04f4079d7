/*
 * Static holder for shared main and data-set state; DataSet stays null until Init creates it.
 */
namespace JaldaFen
{
	public class G_Data
	{
		public static DdMain MainData = null;
		public static DdDataSet DataSet = null;
		public static bool ok = false;



		public static void Init()
		{
			DataSet = new DdDataSet();
		}


	}
}
