/*
 * Bridges the Windows clipboard and standard streams: --paste prints clipboard text to stdout,
 * --copy replaces it with all of stdin, anything else prints usage.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace CopyPasteApp
{
    class Program
    {
        /// <summary>
        /// Clipboard calls require a single-threaded apartment.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // If both flags are given, --paste wins because it is tested first.
            if (args != null && args.Any((s) => s.Trim() == "--paste"))
            {
                // With no Unicode text on the clipboard, paste prints nothing.
                if (Clipboard.ContainsText(TextDataFormat.UnicodeText))
                {
                    StreamWriter outputStream = new StreamWriter(Console.OpenStandardOutput(), Encoding.UTF8);
                    outputStream.AutoFlush = true;
                    Console.SetOut(outputStream);


                    outputStream.WriteLine(Clipboard.GetText(TextDataFormat.UnicodeText));

                    outputStream.Flush();
                    outputStream.Close();
                    outputStream.Dispose();
                }
            }
            else if (args != null && args.Any((s) => s.Trim() == "--copy"))
            {
                // Clearing first means empty stdin leaves the clipboard empty, not unchanged.
                Clipboard.Clear();

                string text = Console.In.ReadToEnd();
                if (text != "")
                {
                    Clipboard.SetText(text, TextDataFormat.UnicodeText);
                }
            }
            else
            {
                Console.WriteLine("use --paste or --copy, --paste will paste any text in stdout, and copy will copy any stdin.");
            }
        }
    }
}
