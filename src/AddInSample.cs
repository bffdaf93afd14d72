/*
 * Turns equations written on a OneNote page as text runs starting with ":eqn:" into embedded PNG
 * images when the add-in button is clicked. OnClick gets the page XML and finds each equation run
 * with a regex. It renders each one with mimetex to a GIF, then with gif2png to a PNG. The PNG is
 * base64-encoded into a one:Image element that replaces the run, and the edited XML is written
 * back in one UpdatePageContent call.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.OneNote;
using System.IO;
using System.Diagnostics;
using System.Text;

namespace OneNoteMath
{
    [Guid("08f8efab-a584-47bf-a2d5-39cf6445363f")]
    public class AddInSample : IOneNoteAddIn
    {
        public bool OnClick([In] string strActivePageID)
        {
            string pcontent;
            ApplicationClass onenote = new ApplicationClass();
            onenote.GetPageContent(strActivePageID, out pcontent, PageInfo.piBinaryDataSelection);

            // GetTempFileName creates an empty file whose path serves as the base name for the
            // .gif and .png outputs; all are deleted at the end.
            String tempname = System.IO.Path.GetTempFileName();

            String dumpname = System.IO.Path.GetTempFileName();
            StreamWriter t = new StreamWriter(dumpname + ".txt");
            t.Write(pcontent);
            t.Close();

            var r = new System.Text.RegularExpressions.Regex("<one:T><!\\[CDATA\\[:eqn:(?<Equation>.*?)\\]\\]></one:T>");
            foreach (System.Text.RegularExpressions.Match m in r.Matches(pcontent))
            {
                Process p = new Process();
                p.StartInfo.FileName = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles) + "\\OneNoteMathAddIne\\mimetex.exe";
                p.StartInfo.Arguments = "-e \"" + tempname + ".gif\" \"" + EscapeArgument(m.Groups["Equation"].Value) + "\"";
                p.StartInfo.CreateNoWindow = true;
                p.Start();

                // Polls HasExited until mimetex exits, since gif2png reads the GIF it writes.
                do { } while (p.HasExited == false);

                p.StartInfo.FileName = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles) + "\\OneNoteMathAddIne\\gif2png.exe";
                p.StartInfo.Arguments = "\"" + tempname + ".gif\"";
                p.StartInfo.CreateNoWindow = true;
                p.Start();

                do { } while (p.HasExited == false);
                p.Close();

                FileStream s = new FileStream(tempname + ".png", FileMode.Open, FileAccess.Read);
                byte[] b = new byte[s.Length];
                s.Read(b, 0, (int)s.Length);
                s.Close();

                string base64 = Convert.ToBase64String(b, 0, b.Length);

                // String.Replace swaps every identical copy of the matched run, not only this
                // match.
                pcontent = pcontent.Replace(
                    "<one:T><![CDATA[:eqn:" + m.Groups["Equation"].Value + "]]></one:T>",
                    "<one:Image format=\"png\" originalPageNumber=\"0\"><one:Data>" + base64 + "</one:Data></one:Image>"
                    );
            }
            onenote.UpdatePageContent(pcontent, DateTime.MinValue);
            foreach (String f in new[] { tempname, tempname + ".gif", tempname + ".png", dumpname, dumpname + ".txt" })
                File.Delete(f);
            return true;
        }

        public bool OnEvent([In] OneNoteAddIn_Event evt, [In] string strParameter)
        {
            return true;
        }

        // Escapes a value for use inside a double-quoted command line argument.
        private static string EscapeArgument(string value)
        {
            StringBuilder escaped = new StringBuilder();
            // Backslashes are held back until the next character shows how to write them. For a\"b
            // the quote gets 1*2+1 = 3 backslashes, giving a\\\"b.
            int backslashes = 0;
            foreach (char c in value)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                if (c == '"')
                {
                    escaped.Append('\\', backslashes * 2 + 1);
                }
                else
                {
                    escaped.Append('\\', backslashes);
                }
                escaped.Append(c);
                backslashes = 0;
            }
            escaped.Append('\\', backslashes * 2);
            return escaped.ToString();
        }
    }
}
