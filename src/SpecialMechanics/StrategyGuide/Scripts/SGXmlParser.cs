/*
 * Reads the guide XML for the current language from Resources and fills a map from chapter name to
 * first page index, plus a flat list of pages. The static Parse takes chapter nodes from any
 * source, so the screen can also feed it nodes from the localization kit. Pages are numbered
 * across all chapters in document order.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

public class SGXmlParser
{
    private XmlDocument m_document;

    public SGXmlParser()
    {
        m_document = new XmlDocument();
        // For a language whose name lowercases to "english", this gives "text/english/guide"; when
        // that asset is missing, the document stays empty and Parse adds nothing.
        var path = "text/" + Localization.currentLanguage.ToString().ToLower() + "/guide";
        var textFile = Resources.Load(path) as TextAsset;
        if (textFile != null)
            m_document.Load(new MemoryStream(textFile.bytes));
    }

    public void Parse(Dictionary<string, int> chapters, List<SGPageInfo> pages)
    {
        var chaptersList = m_document.SelectNodes("guide/chapter");
        Parse(chaptersList, chapters, pages);
    }

    public static void Parse(XmlNodeList chaptersList, Dictionary<string, int> chapters, List<SGPageInfo> pages)
    {
        var page = 0;
        foreach (XmlNode chapter in chaptersList)
        {
            var chapterName = chapter.SelectSingleNode("name").InnerText;
            // A chapter maps to the index of its first page: with chapters of 3 and 2 pages, the
            // second maps to 3. A repeated chapter name makes Add throw.
            chapters.Add(chapterName, page);

            var pagesInChapter = chapter.SelectNodes("page");
            page += pagesInChapter.Count;
            foreach (XmlNode p in pagesInChapter)
            {
                var pageInfo = new SGPageInfo();

                var images = p.SelectNodes("img");
                foreach (XmlNode image in images)
                {
                    var texName = image.Attributes.GetNamedItem("src").Value;
                    // Cuts the name at its last dot, so "map.png" becomes "map"; a name with no
                    // dot makes Substring throw.
                    pageInfo.imageNames.Add(texName.Substring(0, texName.LastIndexOf('.')));
                }

                var imageText = p.SelectSingleNode("imagetext");
                if (imageText != null)
                {
                    var texts = imageText.SelectNodes("text");
                    foreach (XmlNode text in texts)
                    {
                        // Each text becomes one line made of a dash, a tab and the text, ending in
                        // a newline.
                        pageInfo.text += "-\t" + text.InnerText + "\n";
                    }
                }
                pages.Add(pageInfo);
            }
        }
    }
}
