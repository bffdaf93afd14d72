/*
 * Checks the add-in's click end to end: Click writes a page file holding one one:OE/one:T run per
 * given text, calls OnClick on its ID and reads the rewritten file back. Images pulls each base64
 * one:Data payload out of that text and Size reads the PNG's dimensions, so tests can compare
 * rendered equations by bytes or by size. Each test uses its own page ID, so its file name differs
 * from the others'.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Office.Interop.OneNote;
using Xunit;

namespace OneNoteMath.Tests
{
    public class AddInSampleTests
    {
        // Writes a page of the given text runs where the stand-in host keeps it, clicks the add-in on it
        // and returns the page as written back.
        private static string Click(string id, params string[] runs)
        {
            File.WriteAllText(id + ".xml", Page(id, runs));
            Assert.True(new AddInSample().OnClick(id));
            string result = File.ReadAllText(id + ".xml");
            File.Delete(id + ".xml");
            return result;
        }

        private static string Page(string id, string[] runs)
        {
            // Each run sits in CDATA, so quotes and backslashes in equations reach the add-in
            // literally.
            return "<one:Page xmlns:one=\"http://schemas.microsoft.com/office/onenote/2013/onenote\" ID=\"" + id + "\">"
                + string.Concat(runs.Select(run => "<one:OE><one:T><![CDATA[" + run + "]]></one:T></one:OE>"))
                + "</one:Page>";
        }

        private static byte[][] Images(string page)
        {
            return Regex.Matches(page, "<one:Data>(.*?)</one:Data>")
                .Cast<Match>().Select(m => Convert.FromBase64String(m.Groups[1].Value)).ToArray();
        }

        // Width and height from the PNG header.
        private static int[] Size(byte[] png)
        {
            // A PNG's 8-byte signature, the 4-byte IHDR length and 4-byte type put width at 16 and
            // height at 20, each big-endian.
            return new[] { 16, 20 }.Select(at => png[at] << 24 | png[at + 1] << 16 | png[at + 2] << 8 | png[at + 3]).ToArray();
        }

        [Fact]
        public void ClickReplacesEquationWithPngAndKeepsPlainText()
        {
            string page = Click("click", "Plain text", ":eqn:x^2");

            Assert.Contains("<one:T><![CDATA[Plain text]]></one:T>", page);
            Assert.DoesNotContain(":eqn:", page);
            // These are the first four PNG signature bytes.
            Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, Assert.Single(Images(page)).Take(4));
        }

        [Fact]
        public void EventIsAcknowledged()
        {
            Assert.True(new AddInSample().OnEvent(default(OneNoteAddIn_Event), ""));
        }

        [Fact]
        public void PageWithoutRunStartingWithEqnStaysAsItIs()
        {
            string[] runs = { "Plain text", "see :eqn:x^2" };
            // A run with :eqn: anywhere but its start must leave the page byte-for-byte as
            // written.
            Assert.Equal(Page("plain", runs), Click("plain", runs));
        }

        [Fact]
        public void DifferentEquationsGetDifferentImages()
        {
            byte[][] images = Images(Click("different", ":eqn:x^2", ":eqn:\\frac{1}{2}", ":eqn:x^2"));

            Assert.Equal(3, images.Length);
            Assert.NotEqual(images[0], images[1]);
            // The same equation must render to identical bytes.
            Assert.Equal(images[0], images[2]);
        }

        [Fact]
        public void BackslashCommandAndQuoteReachMimetexIntact()
        {
            int[][] sizes = Images(Click("escape", ":eqn:\\frac{a\"b}{2}", ":eqn:\\frac{ab}{2}", ":eqn:ab")).Select(Size).ToArray();

            // The quote must widen the image; the fraction must be taller than plain ab.
            Assert.True(sizes[0][0] > sizes[1][0], "the quote is drawn");
            Assert.True(sizes[0][1] > sizes[2][1], "the fraction is drawn");
        }
    }
}
