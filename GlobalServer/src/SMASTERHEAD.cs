/*
 * Bundles an int, two bytes, a short and a byte array.
 */
namespace GlobalServer
{
	public struct SMASTERHEAD
	{
		public int LN;
		public byte CF;
		public byte FC;
		public byte[] CID;
		public short CTN;
	}
}
