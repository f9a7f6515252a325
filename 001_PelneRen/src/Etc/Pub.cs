using System.Windows.Forms;

namespace Etc{
	public class Pub{

		public static NormeNia.BraverixDiskLog log=new NormeNia.BraverixDiskLog();

        private static bool initialized=false;

		/// <summary>
		/// Calls after the first do nothing.
		/// </summary>
		public static void init(){
			if(initialized) return;

			initialized=true;
		}
	}
}
