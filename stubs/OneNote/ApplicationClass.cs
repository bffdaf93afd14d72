// Stand-in for the OneNote host's interop types, only what the add-in uses. OneNote is not rebuilt
// here: each page is a file "<page ID>.xml" in the current folder.
using System;
using System.IO;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.OneNote
{
    public enum PageInfo
    {
        piBinaryDataSelection
    }

    // The add-in only passes events through; the stand-in raises none.
    public enum OneNoteAddIn_Event
    {
    }

    public class ApplicationClass
    {
        // Reads the whole page file, whatever part of the page is asked for.
        public void GetPageContent(string pageId, out string xml, PageInfo pageInfo)
        {
            xml = File.ReadAllText(pageId + ".xml");
        }

        // Writes the page to the file named by the ID attribute of its root one:Page element.
        public void UpdatePageContent(string xml, DateTime lastModified)
        {
            File.WriteAllText(XDocument.Parse(xml).Root.Attribute("ID").Value + ".xml", xml);
        }
    }
}
