/*
 * Tests three clipboard programs end to end by running each in a separate mono process with a
 * chosen clipboard text, stdin and locale. When its first argument is "child", Main sets the
 * clipboard from CLIP, runs the named exe inside its own process and writes a NUL and the final
 * clipboard to stderr. Otherwise it is the driver: it calls Run or RunIn for each case and hands
 * the combined text to Check, whose counters set the exit code.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

// Runs each program's own exe in a child of this program, which prints after it the clipboard it left:
// Mono drops a process's clipboard when that process exits.
class Tests
{
    static int passed, failed;

    [STAThread]
    static void Main(string[] args)
    {
        if (args.Length > 0 && args[0] == "child")
        {
            var clip = Environment.GetEnvironmentVariable("CLIP");
            if (clip == "") Clipboard.Clear(); else Clipboard.SetText(clip);
            // ExecuteAssembly runs the program's Main inside this process, so the clipboard it
            // sets still belongs to a live process when it is read on the next line.
            AppDomain.CurrentDomain.ExecuteAssembly(AppDomain.CurrentDomain.BaseDirectory + args[1] + ".exe", args.Skip(2).ToArray());
            // The NUL marks where the clipboard starts, so RunIn can skip anything written to
            // stderr before it.
            Console.Error.Write("\0" + Clipboard.GetText());
            return;
        }
        Check("Paste prints the clipboard exactly", Run("é a\nb", "", "Paste"), "é a\nb|é a\nb");
        Check("Clip copies its arguments and stdin", Run("old", "c\nd\n", "Clip", "a", "é"), "|a éc\nd\n");
        Check("Clip clears the clipboard on empty input", Run("old", "", "Clip"), "|");
        Check("--paste prints UTF-8 with a BOM; trimmed, it wins over --copy", Run("é", "new\n", "CopyPasteApp", " --paste ", "--copy"), "\uFEFFé\n|é");
        Check("--paste prints nothing for an empty clipboard", Run("", "", "CopyPasteApp", "--paste"), "|");
        Check("--copy copies all of stdin", Run("old", "é b\nc\n", "CopyPasteApp", "--copy"), "|é b\nc\n");
        Check("--copy reads stdin in the console's charset", RunIn("en_US.ISO-8859-1", "old", "é\n", "CopyPasteApp", "--copy"), "|é\n");
        Check("no switch prints the usage", Run("old", "", "CopyPasteApp", "-x"), "use --paste or --copy, --paste will paste any text in stdout, and copy will copy any stdin.\n|old");
        Console.WriteLine($"{passed} passed, {failed} failed");
        Environment.Exit(failed > 0 ? 1 : 0);
    }

    static string Run(string clip, string stdin, params string[] args) => RunIn("C.UTF-8", clip, stdin, args);

    // Returns what the program printed, "|", and the clipboard after it ran, in the locale lang,
    // whose charset the child's stdin and stderr use.
    static string RunIn(string lang, string clip, string stdin, params string[] args)
    {
        // Every argument is wrapped in double quotes so that padded switches such as " --paste "
        // reach the program with their spaces.
        var start = new ProcessStartInfo("mono", string.Join(" ", new[] { typeof(Tests).Assembly.Location, "child" }.Concat(args).Select(a => "\"" + a + "\"")))
        {
            UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
        };
        start.EnvironmentVariables["CLIP"] = clip;
        start.EnvironmentVariables["LANG"] = lang;
        // The charset is the text after the first dot, e.g. "en_US.ISO-8859-1" gives ISO-8859-1
        // and "C.UTF-8" gives UTF-8.
        var charset = Encoding.GetEncoding(lang.Substring(lang.IndexOf('.') + 1));
        using (var child = Process.Start(start))
        {
            var input = charset.GetBytes(stdin);
            child.StandardInput.BaseStream.Write(input, 0, input.Length);
            child.StandardInput.Close();
            // The detection flag is false and this encoding has no preamble, so a BOM is kept as
            // U+FEFF in the text the --paste case expects.
            var output = new StreamReader(child.StandardOutput.BaseStream, new UTF8Encoding(false), false).ReadToEnd();
            var after = new StreamReader(child.StandardError.BaseStream, charset).ReadToEnd();  // Mono may warn on stderr before the \0
            child.WaitForExit();
            // With no NUL, LastIndexOf gives -1 and the whole of stderr is kept.
            return output + "|" + after.Substring(after.LastIndexOf('\0') + 1);
        }
    }

    static void Check(string name, string got, string want)
    {
        // Comparison is exact, so every newline, BOM and the "|" separator must match.
        if (got == want) passed++; else failed++;
        Console.WriteLine((got == want ? "ok   " : "FAIL ") + name + (got == want ? "" : ": got " + got));
    }
}
