// Stand-in for the Word editor of an Outlook inspector (part of the host program that can't be had
// here): a plain-text document with words, paragraphs, ranges and bookmarks, in memory. "\r" ends
// each paragraph, and the document always ends with its final paragraph mark, which no edit removes
// and no bookmark takes in. Ranges and bookmarks move with the text inserted or deleted before or
// inside them. Collections are 1-based.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Microsoft.Office.Interop.Word;

namespace OutlookStandIn
{
    public class WordDocument : Document
    {
        // A word is a run of other characters with the blanks after it, a run of blanks, or a
        // paragraph mark.
        private static readonly Regex WordPattern = new Regex(@"\r|[^\s]+[^\S\r]*|[^\S\r]+");

        private readonly List<WordRange> ranges = new List<WordRange>();
        private readonly List<WordBookmark> bookmarks = new List<WordBookmark>();
        private string text = "\r";

        // host side: the text, paragraphs separated by "\r\n", without the final paragraph mark
        public string Text
        {
            get
            {
                return text.Substring(0, text.Length - 1).Replace("\r", "\r\n");
            }

            set
            {
                text = Normalize(value) + "\r";
                ranges.Clear();
                bookmarks.Clear();
            }
        }

        public Bookmarks Bookmarks => new WordBookmarks(this, null);

        public Words Words => new WordWords(this, NewRange(0, text.Length));

        internal int Length => text.Length;

        internal List<WordBookmark> BookmarkList => bookmarks;

        // What Range.Copy copied, for Range.Paste.
        internal static string Clipboard { get; set; } = string.Empty;

        // Missing bounds are the document's start and end.
        public Range Range(ref object Start, ref object End)
        {
            return NewRange(Start is int start ? start : 0, End is int end ? end : text.Length);
        }

        internal static string Normalize(string value)
        {
            return (value ?? string.Empty).Replace("\r\n", "\r").Replace("\n", "\r");
        }

        internal WordRange NewRange(int start, int end)
        {
            end = Math.Max(0, Math.Min(end, text.Length));
            var range = new WordRange(this, Math.Max(0, Math.Min(start, end)), end);
            ranges.Add(range);
            return range;
        }

        internal string Slice(int start, int end)
        {
            return text.Substring(start, end - start);
        }

        // The spans of the words, or of the paragraphs, that meet [start, end) (for an empty span,
        // the one that holds start).
        internal List<int[]> Spans(bool paragraphs, int start, int end)
        {
            var spans = paragraphs
                ? Regex.Matches(text, @"[^\r]*\r").Cast<Match>()
                : WordPattern.Matches(text).Cast<Match>();
            return spans.Select(m => new[] { m.Index, m.Index + m.Length }).Where(s => s[0] < Math.Max(end, start + 1) && s[1] > start).ToList();
        }

        // Replaces [start, end) with value, keeping the final paragraph mark, and moves every range:
        // one inside the removed text shrinks to its start; the new text goes behind a range that
        // starts at the insertion point and after one that ends there. A bookmark whose whole text
        // is removed goes with it. Returns where value went.
        internal int Replace(int start, int end, string value)
        {
            end = Math.Min(end, text.Length - 1);
            start = Math.Min(start, end);
            bookmarks.RemoveAll(b => end > start && b.Start >= start && b.End <= end);
            text = text.Remove(start, end - start).Insert(start, value);
            foreach (var range in ranges)
            {
                var empty = range.Start == range.End;
                range.Start = Move(range.Start, start, end, value.Length, true);
                range.End = Math.Max(range.Start, Move(range.End, start, end, value.Length, empty));
            }

            return start;
        }

        internal WordBookmark AddBookmark(string name, int start, int end)
        {
            bookmarks.RemoveAll(b => string.Equals(b.Name, name, StringComparison.OrdinalIgnoreCase));
            var bookmark = new WordBookmark(this, name, NewRange(start, Math.Min(end, text.Length - 1)));
            bookmarks.Add(bookmark);
            return bookmark;
        }

        private static int Move(int position, int start, int end, int inserted, bool behindAtStart)
        {
            position = position >= end ? position - (end - start) : Math.Min(position, start);
            return position > start || (position == start && behindAtStart) ? position + inserted : position;
        }
    }

    public class WordRange : Range
    {
        private readonly WordDocument document;

        internal WordRange(WordDocument document, int start, int end)
        {
            this.document = document;
            Start = start;
            End = end;
        }

        public int Start { get; internal set; }

        public int End { get; internal set; }

        public Bookmarks Bookmarks => new WordBookmarks(document, this);

        public Words Words => new WordWords(document, this);

        public Paragraphs Paragraphs => new WordParagraphs(document, this);

        // host side: the range's text
        public string Text => document.Slice(Start, End);

        // The Count-th word (1 when missing) before the range; null when there is none.
        public Range Previous(ref object Unit, ref object Count)
        {
            var words = document.Spans(false, 0, document.Length).Where(w => w[1] <= Start).Reverse().ToList();
            return Pick(words, Count);
        }

        // The Count-th word (1 when missing) after the range; null when there is none.
        public Range Next(ref object Unit, ref object Count)
        {
            var words = document.Spans(false, 0, document.Length).Where(w => w[0] >= End).ToList();
            return Pick(words, Count);
        }

        // Deletes the range's text; the range is then empty. Returns 1, or 0 when nothing was
        // deleted.
        public int Delete(ref object Unit, ref object Count)
        {
            var deleted = End > Start && Start < document.Length - 1 ? 1 : 0;
            End = Start = document.Replace(Start, End, string.Empty);
            return deleted;
        }

        // The range grows to take in the text (which goes before the final paragraph mark when
        // the range ends behind it).
        public void InsertAfter(string Text)
        {
            var value = WordDocument.Normalize(Text);
            var start = Start;
            var end = End;
            var position = document.Replace(End, End, value);
            Start = Math.Min(start, position);
            End = end + value.Length;
        }

        // Replaces the range with a new paragraph mark, which the range then holds.
        public void InsertParagraph()
        {
            Start = document.Replace(Start, End, "\r");
            End = Start + 1;
        }

        // Replaces the range with the file's text, which ends with a paragraph mark as an
        // inserted file does; the range is then empty, at the start of the new text.
        public void InsertFile(string FileName, ref object Range, ref object ConfirmConversions, ref object Link, ref object Attachment)
        {
            var value = WordDocument.Normalize(File.ReadAllText(FileName));
            End = Start = document.Replace(Start, End, value.EndsWith("\r") ? value : value + "\r");
        }

        public void Copy()
        {
            WordDocument.Clipboard = Text;
        }

        // Replaces the range with the copied text; the range is then empty, behind it.
        public void Paste()
        {
            var value = WordDocument.Clipboard;
            End = Start = document.Replace(Start, End, value) + value.Length;
        }

        private Range Pick(List<int[]> words, object count)
        {
            var index = (count is int number ? number : 1) - 1;
            return index < words.Count ? document.NewRange(words[index][0], words[index][1]) : null;
        }
    }

    // The bookmarks of a document, or those reached through one of its ranges (the bookmarks of
    // the whole document here; a bookmark added without a range covers that range).
    public class WordBookmarks : Bookmarks
    {
        private readonly WordDocument document;
        private readonly WordRange owner;

        internal WordBookmarks(WordDocument document, WordRange owner)
        {
            this.document = document;
            this.owner = owner;
        }

        // By name or by position; Word answers a missing one with a COMException.
        public Bookmark Item(ref object Index)
        {
            var name = Index as string;
            var bookmark = name != null
                ? document.BookmarkList.FirstOrDefault(b => string.Equals(b.Name, name, StringComparison.OrdinalIgnoreCase))
                : document.BookmarkList.ElementAtOrDefault(Convert.ToInt32(Index) - 1);
            if (bookmark == null)
            {
                throw new COMException("The requested member of the collection does not exist.");
            }

            return bookmark;
        }

        public bool Exists(string Name)
        {
            return document.BookmarkList.Any(b => string.Equals(b.Name, Name, StringComparison.OrdinalIgnoreCase));
        }

        // A bookmark of the same name is replaced.
        public Bookmark Add(string Name, ref object Range)
        {
            var range = Range as WordRange ?? owner ?? document.NewRange(0, 0);
            return document.AddBookmark(Name, range.Start, range.End);
        }
    }

    public class WordBookmark : Bookmark
    {
        private readonly WordDocument document;
        private readonly WordRange span;

        internal WordBookmark(WordDocument document, string name, WordRange span)
        {
            this.document = document;
            Name = name;
            this.span = span;
        }

        public string Name { get; }

        public int Start => span.Start;

        // It stops before the final paragraph mark.
        public int End
        {
            get
            {
                return span.End;
            }

            set
            {
                span.End = Math.Max(span.Start, Math.Min(value, document.Length - 1));
            }
        }

        public Range Range => document.NewRange(span.Start, span.End);
    }

    public class WordWords : Words
    {
        private readonly WordDocument document;
        private readonly WordRange range;

        internal WordWords(WordDocument document, WordRange range)
        {
            this.document = document;
            this.range = range;
        }

        public Range Last
        {
            get
            {
                var span = document.Spans(false, range.Start, range.End).Last();
                return document.NewRange(span[0], span[1]);
            }
        }
    }

    public class WordParagraphs : Paragraphs
    {
        private readonly WordDocument document;
        private readonly WordRange range;

        internal WordParagraphs(WordDocument document, WordRange range)
        {
            this.document = document;
            this.range = range;
        }

        public Paragraph Last
        {
            get
            {
                var span = document.Spans(true, range.Start, range.End).Last();
                return new WordParagraph(document.NewRange(span[0], span[1]));
            }
        }
    }

    public class WordParagraph : Paragraph
    {
        internal WordParagraph(Range range)
        {
            Range = range;
        }

        public Range Range { get; }
    }
}
