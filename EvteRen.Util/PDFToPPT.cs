/*
 * Builds a .pptx by writing each part's XML by hand through the Open XML SDK. One slide master,
 * one layout and one theme are shared by all slides, and each converted page becomes one slide
 * holding a single text box. PDFToPPTByPath chooses line text or merged paragraphs for each page.
 * SavePresentation links the parts together and feeds each one its XML.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using EvteRen.UIModel;

namespace EvteRen.Util
{
    /// <summary>
    /// PDF转PPT（PPTX）：每页一张幻灯片；保持排版每行一段，易于编辑按段落合并
    /// </summary>
    public class PDFToPPT
    {
        /// <summary>
        /// Declared on every root element so that the a:, r: and p: prefixes in the XML strings
        /// resolve.
        /// </summary>
        private const string Namespaces = "xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\" "
            + "xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\" "
            + "xmlns:p=\"http://schemas.openxmlformats.org/presentationml/2006/main\"";

        /// <summary>
        /// The group properties each spTree starts with. The group takes id 1, and the slide text
        /// shape uses id 2.
        /// </summary>
        private const string EmptyShapeTree = "<p:nvGrpSpPr><p:cNvPr id=\"1\" name=\"\"/><p:cNvGrpSpPr/><p:nvPr/></p:nvGrpSpPr><p:grpSpPr/>";

        public DealFileInfoModel PDFToPPTByPath(string filePath, string savePath, string convertType, string psw)
        {
            return PDFToPPTByPath(filePath, savePath, "全部", convertType, psw);
        }

        public DealFileInfoModel PDFToPPTByPath(string filePath, string savePath, string pages, string convertType, string psw)
        {
            return PDFDocumentReader.Convert(filePath, psw, pages, (reader, pageIndexes) =>
            {
                string resultPath = PDFDocumentReader.GetResultPath(filePath, savePath, "pptx");
                // Only an exact "保持排版" keeps one paragraph per line; any other value merges lines
                // into paragraphs.
                var slides = pageIndexes.Select(x => convertType == "保持排版" ? reader.GetPageLines(x) : reader.GetPageParagraphs(x)).ToList();
                SavePresentation(resultPath, slides);
                return resultPath;
            });
        }

        /// <summary>
        /// 写PPTX：一个母版、一个版式、一个主题，每张幻灯片一个文本框
        /// </summary>
        private static void SavePresentation(string resultPath, List<List<string>> slides)
        {
            using (var document = PresentationDocument.Create(resultPath, PresentationDocumentType.Presentation))
            {
                var presentationPart = document.AddPresentationPart();
                // The ids given here are the ones the XML refers to. The master's layout list
                // points to the layout as rId1 of the master, and the presentation's master list
                // points to the master as rId1 of the presentation.
                var masterPart = presentationPart.AddNewPart<SlideMasterPart>("rId1");
                var layoutPart = masterPart.AddNewPart<SlideLayoutPart>("rId1");
                // Links the layout back to its master.
                layoutPart.AddPart(masterPart);
                var themePart = masterPart.AddNewPart<ThemePart>("rId2");
                // The theme is shared: the master owns it, and the presentation references the
                // same part as rId2.
                presentationPart.AddPart(themePart, "rId2");

                Feed(themePart, ThemeXml());
                Feed(masterPart, "<p:sldMaster " + Namespaces + "><p:cSld><p:spTree>" + EmptyShapeTree + "</p:spTree></p:cSld>"
                    + "<p:clrMap bg1=\"lt1\" tx1=\"dk1\" bg2=\"lt2\" tx2=\"dk2\" accent1=\"accent1\" accent2=\"accent2\" accent3=\"accent3\" accent4=\"accent4\" accent5=\"accent5\" accent6=\"accent6\" hlink=\"hlink\" folHlink=\"folHlink\"/>"
                    + "<p:sldLayoutIdLst><p:sldLayoutId id=\"2147483649\" r:id=\"rId1\"/></p:sldLayoutIdLst></p:sldMaster>");
                Feed(layoutPart, "<p:sldLayout " + Namespaces + "><p:cSld><p:spTree>" + EmptyShapeTree + "</p:spTree></p:cSld>"
                    + "<p:clrMapOvr><a:masterClrMapping/></p:clrMapOvr></p:sldLayout>");

                var slideIds = new StringBuilder();
                for (int i = 0; i < slides.Count; i++)
                {
                    // Slide relationship ids start at rId10 so they never clash with rId1 (master)
                    // and rId2 (theme) on the presentation part. Slide ids start at 256, so the
                    // third slide gets rId12 and id 258.
                    string relationshipId = "rId" + (i + 10);
                    var slidePart = presentationPart.AddNewPart<SlidePart>(relationshipId);
                    // Every slide uses the single layout.
                    slidePart.AddPart(layoutPart);
                    // Each text entry becomes one paragraph with one run. The text is HTML-encoded
                    // so & and < stay valid XML.
                    string paragraphs = string.Concat(slides[i].Select(x => "<a:p><a:r><a:rPr lang=\"zh-CN\"/><a:t>" + WebUtility.HtmlEncode(x) + "</a:t></a:r></a:p>"));
                    // The text box starts 457200 from the left and top and is 8229600 × 5943600 in
                    // size, which leaves 457200 free on every side of the 9144000 × 6858000 slide
                    // size set below. A slide with no text gets one empty paragraph, because a
                    // text body needs at least one.
                    Feed(slidePart, "<p:sld " + Namespaces + "><p:cSld><p:spTree>" + EmptyShapeTree
                        + "<p:sp><p:nvSpPr><p:cNvPr id=\"2\" name=\"Text\"/><p:cNvSpPr txBox=\"1\"/><p:nvPr/></p:nvSpPr>"
                        + "<p:spPr><a:xfrm><a:off x=\"457200\" y=\"457200\"/><a:ext cx=\"8229600\" cy=\"5943600\"/></a:xfrm><a:prstGeom prst=\"rect\"><a:avLst/></a:prstGeom></p:spPr>"
                        + "<p:txBody><a:bodyPr wrap=\"square\"/><a:lstStyle/>" + (paragraphs == "" ? "<a:p/>" : paragraphs) + "</p:txBody></p:sp>"
                        + "</p:spTree></p:cSld><p:clrMapOvr><a:masterClrMapping/></p:clrMapOvr></p:sld>");
                    slideIds.Append("<p:sldId id=\"" + (256 + i) + "\" r:id=\"" + relationshipId + "\"/>");
                }

                // Written last, once all slide ids are known. With no slides, the id list element
                // is left out entirely.
                Feed(presentationPart, "<p:presentation " + Namespaces + "><p:sldMasterIdLst><p:sldMasterId id=\"2147483648\" r:id=\"rId1\"/></p:sldMasterIdLst>"
                    + (slideIds.Length > 0 ? "<p:sldIdLst>" + slideIds + "</p:sldIdLst>" : "")
                    + "<p:sldSz cx=\"9144000\" cy=\"6858000\"/><p:notesSz cx=\"6858000\" cy=\"9144000\"/></p:presentation>");
            }
        }

        /// <summary>
        /// 最简单的主题：黑白配色、宋体，其余样式为纯色
        /// </summary>
        private static string ThemeXml()
        {
            // Every colour slot whose name starts with "lt" is white and all others are black, so
            // dark text sits on a light background.
            string colors = string.Concat(new[] { "dk1", "lt1", "dk2", "lt2", "accent1", "accent2", "accent3", "accent4", "accent5", "accent6", "hlink", "folHlink" }
                .Select(x => "<a:" + x + "><a:srgbClr val=\"" + (x.StartsWith("lt") ? "FFFFFF" : "000000") + "\"/></a:" + x + ">"));
            string font = "<a:latin typeface=\"SimSun\"/><a:ea typeface=\"\"/><a:cs typeface=\"\"/>";
            string fill = "<a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill>";
            // Each style list gets three identical entries, the count the theme format expects for
            // these lists.
            string three(string item) => item + item + item;
            return "<a:theme xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\" name=\"EvteRen\"><a:themeElements>"
                + "<a:clrScheme name=\"EvteRen\">" + colors + "</a:clrScheme>"
                + "<a:fontScheme name=\"EvteRen\"><a:majorFont>" + font + "</a:majorFont><a:minorFont>" + font + "</a:minorFont></a:fontScheme>"
                + "<a:fmtScheme name=\"EvteRen\"><a:fillStyleLst>" + three(fill) + "</a:fillStyleLst>"
                + "<a:lnStyleLst>" + three("<a:ln>" + fill + "</a:ln>") + "</a:lnStyleLst>"
                + "<a:effectStyleLst>" + three("<a:effectStyle><a:effectLst/></a:effectStyle>") + "</a:effectStyleLst>"
                + "<a:bgFillStyleLst>" + three(fill) + "</a:bgFillStyleLst></a:fmtScheme>"
                + "</a:themeElements></a:theme>";
        }

        private static void Feed(OpenXmlPart part, string xml)
        {
            // Replaces the part's content with the UTF-8 bytes of the XML string.
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
            {
                part.FeedData(stream);
            }
        }
    }
}
