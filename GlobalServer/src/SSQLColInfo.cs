/*
 * Describes one column by its index, name, width and offset.
 */
using System.Windows.Forms;
namespace GlobalServer
{
	public struct SSQLColInfo
	{
		public int nColIndex;
		public string strName;
		public int nWidth;
		public int nOffset;
	}
}
