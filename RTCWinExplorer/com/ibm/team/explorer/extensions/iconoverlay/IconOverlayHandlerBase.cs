/*
 * Base for shell icon-overlay handlers, where subclasses decide whether a path gets the overlay
 * and which icon file it uses. IsMemberOf stores the queried path in m_path before calling
 * CanShowIcon, so subclasses read the path from that shared field. The other methods write their
 * answers into caller-supplied unmanaged memory.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

using com.ibm.team.explorer.extensions.common;

namespace com.ibm.team.explorer.extensions.iconoverlay
{
	[ComVisible(false)]
	public abstract class IconOverLayHandlerBase : IShellIconOverlayIdentifier
	{
		/// <summary>
		/// Set by IsMemberOf, so it only holds the path being asked about during or after that
		/// call.
		/// </summary>
		protected string m_path = "";

		public IconOverLayHandlerBase()
		{
		}

		protected abstract bool CanShowIcon();
		protected abstract string GetIconPath();
		protected abstract string GetTitle();


		public long IsMemberOf(string filename, uint dwAttrib)
		{
			  m_path = filename;
		
			  bool rt = this.CanShowIcon();
			  // Returns 1 (S_FALSE) to hide the overlay and 0 (S_OK) to show it.
			  if (rt == false)
			  {
			    return 1L;
			  }
			    return 0L;
		}

		// Buffer that receives the path of the handler's icon.
		// The number of characters to copy to the buffer.
		public long GetOverlayInfo(IntPtr pwszIconFile, int cchMax, IntPtr pIndex, IntPtr pdwFlags)
		{     
			var path = GetIconPath();
			// UTF-16 uses two bytes per character, so a 10-character path gives 20 bytes and a
			// 22-byte terminated buffer.
			byte[] sDllNameArray = Encoding.Unicode.GetBytes(path.ToString());
			// The copied data must be terminated by two bytes of 0x00.
            byte[] terminatedbyte = new byte[sDllNameArray.Length + 2];
			int count;
            for (count = 0; count < sDllNameArray.Length; count++)
                terminatedbyte[count] = sDllNameArray[count];
            terminatedbyte[sDllNameArray.Length] = 0x00;
            terminatedbyte[sDllNameArray.Length + 1] = 0x00;

            Marshal.Copy(terminatedbyte, 0, pwszIconFile, terminatedbyte.Length);
            uint dwFlags = 1u;

            byte[] DllFlags = BitConverter.GetBytes(dwFlags);
            Marshal.Copy(DllFlags, 0, pdwFlags, DllFlags.Length);
            return 0L;
		}
		 
		 public long GetPriority(IntPtr pIPriority)
		 {
      		// Zero is the highest priority the shell accepts for an overlay.
      		int priority = 0;
            byte[] iPriority = BitConverter.GetBytes(priority);
            Marshal.Copy(iPriority, 0, pIPriority, iPriority.Length);
            return 0L;
		 }
	
	}

}
