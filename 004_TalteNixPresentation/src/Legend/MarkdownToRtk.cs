using System.Collections.Generic;
using Markdig.Syntax;
using Markdig.Syntax.Inlines;
using SkiaSharp;
using Topten.RichTextKit;

namespace TalteNix.Presentation.Legend
{
    /// <summary>
    /// Turns a parsed Markdown title into RichTextKit runs: plain text keeps the base style, *x* is
    /// italic, **x** bold, ~~x~~ struck through, ~x~ subscript, ^x^ superscript, ++x++ underlined and
    /// ==x== marked; line breaks and paragraph ends become "\n".
    /// </summary>
    public class MarkdownToRtk
    {
        /// <summary>
        /// Background for ==x== runs.
        /// </summary>
        private static readonly SKColor MarkColor = SKColors.Yellow;

        private readonly MarkdownDocument document;
        private readonly Style baseStyle;

        public MarkdownToRtk(MarkdownDocument document, Style baseStyle)
        {
            this.document = document;
            this.baseStyle = baseStyle;
        }

        /// <summary>
        /// Each call builds a new list; an empty document gives no runs.
        /// </summary>
        public IEnumerable<(string, IStyle)> Build()
        {
            var runs = new List<(string, IStyle)>();
            AddBlocks(document, runs);
            return runs;
        }

        /// <summary>
        /// "\n" goes only between sibling blocks, never before the first or after the last, so no
        /// trailing newline appears; nested containers are joined the same way.
        /// </summary>
        private void AddBlocks(ContainerBlock container, List<(string, IStyle)> runs)
        {
            for (var i = 0; i < container.Count; i++)
            {
                if (i > 0)
                {
                    runs.Add(("\n", baseStyle));
                }

                switch (container[i])
                {
                    // This case must stay above the bare LeafBlock one; a leaf without inlines
                    // contributes its raw lines in the base style.
                    case LeafBlock { Inline: not null } leaf:
                        AddInlines(leaf.Inline, baseStyle, runs);
                        break;
                    case LeafBlock leaf:
                        runs.Add((leaf.Lines.ToString(), baseStyle));
                        break;
                    case ContainerBlock inner:
                        AddBlocks(inner, runs);
                        break;
                }
            }
        }

        private static void AddInlines(ContainerInline container, Style style, List<(string, IStyle)> runs)
        {
            foreach (var inline in container)
            {
                switch (inline)
                {
                    // Inline kinds not listed add no text. EmphasisInline must come before
                    // ContainerInline, which it derives from, or its style would be lost.
                    case LiteralInline literal:
                        runs.Add((literal.Content.ToString(), style));
                        break;
                    case LineBreakInline:
                        runs.Add(("\n", style));
                        break;
                    case CodeInline code:
                        runs.Add((code.Content, style));
                        break;
                    case HtmlEntityInline entity:
                        runs.Add((entity.Transcoded.ToString(), style));
                        break;
                    case EmphasisInline emphasis:
                        AddInlines(emphasis, StyleFor(emphasis, style), runs);
                        break;
                    case ContainerInline inner:
                        AddInlines(inner, style, runs);
                        break;
                }
            }
        }

        /// <summary>
        /// Each emphasis modifies the style it sits in, so nested markers combine: **_x_** is bold
        /// italic. '^', '+' and '=' ignore the delimiter count.
        /// </summary>
        private static Style StyleFor(EmphasisInline emphasis, Style style)
        {
            var doubled = emphasis.DelimiterCount >= 2;
            return emphasis.DelimiterChar switch
            {
                '*' or '_' => doubled ? style.Modify(fontWeight: 700) : style.Modify(fontItalic: true),
                '~' => doubled ? style.Modify(strikeThrough: StrikeThroughStyle.Solid) : style.Modify(fontVariant: FontVariant.SubScript),
                '^' => style.Modify(fontVariant: FontVariant.SuperScript),
                '+' => style.Modify(underline: UnderlineStyle.Solid),
                '=' => style.Modify(backgroundColor: MarkColor),
                _ => style,
            };
        }
    }
}
