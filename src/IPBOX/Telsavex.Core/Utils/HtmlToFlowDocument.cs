/*
 * Converts an HTML fragment into a WPF FlowDocument by walking the HtmlAgilityPack node tree.
 * AddBlocks maps p, div, heading and list tags to Paragraph and List blocks. It gathers every
 * other node into a running paragraph. AddInline maps text, br and inline tags to Run, LineBreak
 * and Span subclasses, then recurses into their children. Unknown tags keep their content inside a
 * plain Span, and HTML comments are dropped.
 */
using HtmlAgilityPack;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Telsavex.Core.Utils
{
    /// <summary>
    /// 공지사항 HTML 본문을 RichTextBox용 FlowDocument로 바꿉니다.
    /// </summary>
    public static class HtmlToFlowDocument
    {
        public static FlowDocument ParseHtml(string html, FontFamily fontFamily, double fontSize, double width)
        {
            var document = new FlowDocument { FontFamily = fontFamily, FontSize = fontSize, PageWidth = width };
            var htmlDocument = new HtmlDocument();
            // A null html string gives an empty document instead of an error.
            htmlDocument.LoadHtml(html ?? string.Empty);
            AddBlocks(document.Blocks, htmlDocument.DocumentNode.ChildNodes, fontSize);
            return document;
        }

        private static void AddBlocks(BlockCollection blocks, IEnumerable<HtmlNode> nodes, double fontSize)
        {
            // Reset at every block tag, so text after a block starts a new paragraph instead of
            // joining one opened above it.
            Paragraph? loose = null; // 블록 밖의 글자와 인라인 태그를 모으는 문단
            foreach (var node in nodes)
            {
                switch (node.Name)
                {
                    case "p":
                    case "div":
                        loose = null;
                        // p and div add no block of their own. Their children are laid out at this
                        // same level, so nested divs flatten into sibling paragraphs.
                        AddBlocks(blocks, node.ChildNodes, fontSize);
                        break;
                    case "h1":
                    case "h2":
                    case "h3":
                    case "h4":
                    case "h5":
                    case "h6":
                        loose = null;
                        // The size shrinks by 0.15 per level, starting at 1.75 times the base
                        // size. With fontSize 12, h1 gives 12 × 1.75 = 21 and h6 gives 12 × 1.0 =
                        // 12.
                        var heading = new Paragraph { FontWeight = FontWeights.Bold, FontSize = fontSize * (1.9 - 0.15 * (node.Name[1] - '0')) };
                        AddInlines(heading.Inlines, node.ChildNodes);
                        blocks.Add(heading);
                        break;
                    case "ul":
                    case "ol":
                        loose = null;
                        var list = new List { MarkerStyle = node.Name == "ol" ? TextMarkerStyle.Decimal : TextMarkerStyle.Disc };
                        // Only direct li children become items, and other children of the list are
                        // skipped. Each item's content is laid out as blocks, so a nested list
                        // becomes a List inside the ListItem.
                        foreach (var li in node.Elements("li"))
                        {
                            var item = new ListItem();
                            AddBlocks(item.Blocks, li.ChildNodes, fontSize);
                            list.ListItems.Add(item);
                        }
                        blocks.Add(list);
                        break;
                    case "#comment":
                        break;
                    default:
                        // Whitespace-only text between blocks is skipped. Once a paragraph is
                        // open, such text is kept, so spaces between inline tags survive.
                        if (node.Name == "#text" && string.IsNullOrWhiteSpace(node.InnerText) && loose == null)
                            break;
                        if (loose == null)
                        {
                            loose = new Paragraph();
                            blocks.Add(loose);
                        }
                        AddInline(loose.Inlines, node);
                        break;
                }
            }
        }

        private static void AddInlines(InlineCollection inlines, IEnumerable<HtmlNode> nodes)
        {
            foreach (var node in nodes)
                AddInline(inlines, node);
        }

        private static void AddInline(InlineCollection inlines, HtmlNode node)
        {
            Span span;
            switch (node.Name)
            {
                case "#text":
                    // A text node's InnerText still holds entities such as &amp;, so they are
                    // decoded here.
                    inlines.Add(new Run(HtmlEntity.DeEntitize(node.InnerText)));
                    return;
                case "br":
                    inlines.Add(new LineBreak());
                    return;
                case "b":
                case "strong":
                    span = new Bold();
                    break;
                case "i":
                case "em":
                    span = new Italic();
                    break;
                case "u":
                    span = new Underline();
                    break;
                case "a":
                    var link = new Hyperlink();
                    // Only absolute URIs become clickable. A relative or missing href still yields
                    // a Hyperlink, but one with no target and no navigate handler.
                    if (Uri.TryCreate(node.GetAttributeValue("href", string.Empty), UriKind.Absolute, out var uri))
                    {
                        link.NavigateUri = uri;
                        // UseShellExecute hands the URI to the system's default handler rather
                        // than trying to run it as a program.
                        link.RequestNavigate += (_, e) => Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
                    }
                    span = link;
                    break;
                default:
                    span = new Span();
                    break;
            }
            // Children are converted recursively, so nested tags such as b inside i stack their
            // styles.
            AddInlines(span.Inlines, node.ChildNodes);
            inlines.Add(span);
        }
    }
}
