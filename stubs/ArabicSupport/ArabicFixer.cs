// Stand-in for the ArabicSupport package's ArabicFixer (ArabicSupport, not available here): shapes Arabic letters into presentation forms and orders them for left-to-right display.
using System.Collections.Generic;
using System.Text;
using ArabicSupport.Enums;

namespace ArabicSupport
{
    public static class ArabicFixer
    {
        // Letter -> first presentation form (isolated); the others follow in the order isolated, final, initial, medial.
        // dual: joins on both sides (4 forms); otherwise joins only to the letter before it (2 forms).
        struct Letter { public char Isolated; public bool Dual; }

        static readonly Dictionary<char, Letter> letters = new Dictionary<char, Letter>();

        static ArabicFixer()
        {
            Add('\u0621', '\uFE80', false); Add('\u0622', '\uFE81', false); Add('\u0623', '\uFE83', false); Add('\u0624', '\uFE85', false);
            Add('\u0625', '\uFE87', false); Add('\u0626', '\uFE89', true); Add('\u0627', '\uFE8D', false); Add('\u0628', '\uFE8F', true);
            Add('\u0629', '\uFE93', false); Add('\u062A', '\uFE95', true); Add('\u062B', '\uFE99', true); Add('\u062C', '\uFE9D', true);
            Add('\u062D', '\uFEA1', true); Add('\u062E', '\uFEA5', true); Add('\u062F', '\uFEA9', false); Add('\u0630', '\uFEAB', false);
            Add('\u0631', '\uFEAD', false); Add('\u0632', '\uFEAF', false); Add('\u0633', '\uFEB1', true); Add('\u0634', '\uFEB5', true);
            Add('\u0635', '\uFEB9', true); Add('\u0636', '\uFEBD', true); Add('\u0637', '\uFEC1', true); Add('\u0638', '\uFEC5', true);
            Add('\u0639', '\uFEC9', true); Add('\u063A', '\uFECD', true); Add('\u0641', '\uFED1', true); Add('\u0642', '\uFED5', true);
            Add('\u0643', '\uFED9', true); Add('\u0644', '\uFEDD', true); Add('\u0645', '\uFEE1', true); Add('\u0646', '\uFEE5', true);
            Add('\u0647', '\uFEE9', true); Add('\u0648', '\uFEED', false); Add('\u0649', '\uFEEF', false); Add('\u064A', '\uFEF1', true);
            // Persian letters (Presentation Forms-A)
            Add('\u067E', '\uFB56', true); Add('\u0686', '\uFB7A', true); Add('\u0698', '\uFB8A', false); Add('\u06A9', '\uFB8E', true);
            Add('\u06AF', '\uFB92', true); Add('\u06CC', '\uFBFC', true);
        }

        static void Add(char c, char isolated, bool dual) { letters[c] = new Letter { Isolated = isolated, Dual = dual }; }

        const char Lam = '\u0644', Tatweel = '\u0640';

        // Lam followed by an alef: the ligature's isolated form (its final form is the next code point).
        static char LamAlef(char alef)
        {
            switch (alef)
            {
                case '\u0622': return '\uFEF5';
                case '\u0623': return '\uFEF7';
                case '\u0625': return '\uFEF9';
                case '\u0627': return '\uFEFB';
                default: return '\0';
            }
        }

        static bool IsTashkeel(char c) { return (c >= '\u064B' && c <= '\u0652') || c == '\u0670'; }
        static bool IsArabic(char c) { return letters.ContainsKey(c) || c == Tatweel; }
        static bool JoinsForward(char c) { Letter l; return c == Tatweel || (letters.TryGetValue(c, out l) && l.Dual); }
        static bool CanJoinBack(char c) { return c == Tatweel || (letters.ContainsKey(c) && c != '\u0621'); }

        /// <summary>Shapes and orders the text for display; text without Arabic letters comes back unchanged.</summary>
        public static string Fix(string str, bool showTashkeel = false, bool useHinduNumbers = true)
        {
            if (string.IsNullOrEmpty(str)) return str;
            bool any = false;
            foreach (char c in str) if (IsArabic(c)) { any = true; break; }
            if (!any) return str;
            string[] lines = str.Split('\n');
            for (int i = 0; i < lines.Length; i++) lines[i] = FixLine(lines[i], showTashkeel, useHinduNumbers);
            return string.Join("\n", lines);
        }

        static string FixLine(string line, bool showTashkeel, bool useHinduNumbers)
        {
            var chars = new List<char>();
            foreach (char c in line)
            {
                if (IsTashkeel(c) && !showTashkeel) continue;
                if (useHinduNumbers && c >= '0' && c <= '9') chars.Add((char)('\u0660' + (c - '0')));
                else chars.Add(c);
            }
            return Order(Shape(chars));
        }

        static int Neighbour(List<char> s, int i, int step)
        {
            for (int j = i + step; j >= 0 && j < s.Count; j += step) if (!IsTashkeel(s[j])) return j;
            return -1;
        }

        static List<char> Shape(List<char> s)
        {
            var o = new List<char>(s.Count);
            for (int i = 0; i < s.Count; i++)
            {
                char c = s[i];
                Letter l;
                if (!letters.TryGetValue(c, out l)) { o.Add(c); continue; }
                int p = Neighbour(s, i, -1), n = Neighbour(s, i, 1);
                bool joinPrev = p >= 0 && JoinsForward(s[p]) && CanJoinBack(c);
                if (c == Lam && n >= 0 && LamAlef(s[n]) != '\0')
                {
                    o.Add((char)(LamAlef(s[n]) + (joinPrev ? 1 : 0)));
                    for (int k = i + 1; k < n; k++) o.Add(s[k]);   // marks between lam and alef
                    i = n;
                    continue;
                }
                bool joinNext = l.Dual && n >= 0 && CanJoinBack(s[n]);
                LetterForm form = joinPrev ? (joinNext ? LetterForm.Medial : LetterForm.Final) : (joinNext ? LetterForm.Initial : LetterForm.Isolated);
                o.Add((char)(l.Isolated + (l.Dual ? (int)form : (form == LetterForm.Final ? 1 : 0))));
            }
            return o;
        }

        static bool IsLtr(char c)
        {
            return (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || (c >= '\u0660' && c <= '\u0669');
        }

        static bool IsRtl(char c) { return (c >= '\u0600' && c <= '\u06FF' && !(c >= '\u0660' && c <= '\u0669')) || (c >= '\uFB50' && c <= '\uFEFF'); }

        static char Mirror(char c)
        {
            switch (c) { case '(': return ')'; case ')': return '('; case '[': return ']'; case ']': return '['; case '{': return '}'; case '}': return '{'; case '<': return '>'; case '>': return '<'; }
            return c;
        }

        // Visual order: the line read right to left, left-to-right runs (Latin words, numbers) kept in their own order.
        static string Order(List<char> s)
        {
            // clusters: a base character with the marks that follow it
            var clusters = new List<string>();
            foreach (char c in s)
            {
                if (IsTashkeel(c) && clusters.Count > 0) clusters[clusters.Count - 1] += c;
                else clusters.Add(c.ToString());
            }
            int n = clusters.Count;
            var ltr = new bool[n];
            for (int i = 0; i < n; i++) ltr[i] = IsLtr(clusters[i][0]);
            for (int i = 0; i < n; i++)
            {
                char c = clusters[i][0];
                if (ltr[i] || IsRtl(c)) continue;
                int a = i - 1; while (a >= 0 && !ltr[a] && !IsRtl(clusters[a][0])) a--;
                int b = i + 1; while (b < n && !ltr[b] && !IsRtl(clusters[b][0])) b++;
                if (a >= 0 && b < n && ltr[a] && ltr[b]) ltr[i] = true;
            }
            var sb = new StringBuilder(s.Count);
            int end = n;
            while (end > 0)
            {
                int start = end - 1;
                if (ltr[start])
                {
                    while (start > 0 && ltr[start - 1]) start--;
                    for (int k = start; k < end; k++) sb.Append(clusters[k]);
                }
                else
                {
                    string cl = clusters[start];
                    sb.Append(Mirror(cl[0])).Append(cl, 1, cl.Length - 1);
                }
                end = start;
            }
            return sb.ToString();
        }
    }
}

namespace ArabicSupport.Enums
{
    /// <summary>Which presentation form a letter takes, by its joining with its neighbours (offset from the isolated form).</summary>
    public enum LetterForm { Isolated = 0, Final = 1, Initial = 2, Medial = 3 }
}
