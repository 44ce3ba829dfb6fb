/*
 * Puts the command-line arguments, joined by spaces, plus any piped standard input on the
 * clipboard as text, or empties the clipboard when there is neither.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace Talvevia
{
    public class Clip
    {
        [STAThread]
        static void Main(string[] args)
        {
            var all = String.Join(" ", args);
            if (Console.IsInputRedirected) {
                using(var read = new StreamReader(Console.OpenStandardInput(), Console.InputEncoding)){
                    // No separator is added here, so arguments "a b" with piped input "c" give "a
                    // bc".
                    all += read.ReadToEnd();
                }
            }
            if(all != "") {
                Clipboard.SetText(all);
            } else {
                Clipboard.Clear();
            }
        }
    }
}
