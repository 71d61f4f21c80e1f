using System.Runtime.InteropServices;

namespace DiceClient
{
	/// <summary>
	/// One mail, as the world server sends it: state bit 0x1 is read, 0x2 its item taken.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
	public struct sMailInfo
	{
		public const int READ = 0x1;
		public const int TAKEN = 0x2;

		public long idx;
		public int state;
		/// <summary>
		/// The attached item (0 for none) and its count.
		/// </summary>
		public sItemInfo item;
		public int sendDate;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=65)]
		public string title;

		public bool IsReadable()
		{
			return (state & READ) == 0;
		}

		public bool isTakableItem()
		{
			return item.id != 0 && (state & TAKEN) == 0;
		}

		/// <summary>
		/// Mail with something left to do first, then the newest.
		/// </summary>
		public int CompareTo(sMailInfo other)
		{
			bool open = IsReadable() || isTakableItem();
			if (open != (other.IsReadable() || other.isTakableItem()))
				return open ? -1 : 1;
			return other.idx.CompareTo(idx);
		}
	}
}
