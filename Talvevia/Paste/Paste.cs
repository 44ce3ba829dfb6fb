/*
 * Prints the clipboard's text to standard output, adding no newline.
 */
using System;
using System.Windows.Forms;
namespace Talvevia {
	public class Paste {
		/// <summary>
		/// Clipboard calls need a single-threaded apartment thread.
		/// </summary>
		[STAThread]
		static void Main(String[] args) {
			Console.Write(Clipboard.GetText());
		}
	}
}
