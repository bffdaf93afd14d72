using System;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.OneNote;

namespace OneNoteMath
{
	/// <summary>
	/// This interface represents the programmable behavior that an add-in that is callable from a user interface
	/// component provides.  
	/// </summary>
	[Guid("C9590FA7-2132-47fb-9A78-AF0BF19AF4E6")]
	[ComImport]
	public interface IOneNoteAddIn
	{
		/// <summary>
		/// The method order and the Guid must match the host's COM interface, because calls bind by
		/// slot position.
		/// </summary>
		bool OnClick([In]
			string strActivePageID);
        bool OnEvent(
        [In]
            OneNoteAddIn_Event evt,
        [In]
            string strParameter);
	}
}
