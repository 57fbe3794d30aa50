// Stand-in for CATJSystem (com.quavanex.catjsystem), the maker's framework, which no package registry serves:
// the servlet base class, the monitor interface and the catjdbc layer, with only the members this project calls.
// catjdbc's driver jdbc:mis:CATALOG stands for Microsoft Indexing Service, which can't run here: it does that
// service's search over the files of the folder CATALOG inside the folder named by MIS_CATALOGS.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace com.quavanex.catjsystem
{
    public abstract class CATServlet
    {
        public virtual new object MemberwiseClone()
        {
            return base.MemberwiseClone();
        }
    }
}

namespace com.quavanex.catjsystem.catjsymonitor
{
    public interface CATIMonitor
    {
    }
}

namespace com.quavanex.catjsystem.catjdbc
{
    public static class DriverManager
    {
        private const string misDriver = "jdbc:mis:";

        // jdbc:mis:NAME is the folder NAME in the folder named by MIS_CATALOGS (the current folder when it is unset).
        public static Connection getConnection(string url, string user, string password)
        {
            if (!url.StartsWith(misDriver))
                throw new ArgumentException("No suitable driver for " + url);
            string catalog = url.Substring(misDriver.Length);
            string folder = Path.GetFullPath(Path.Combine(Environment.GetEnvironmentVariable("MIS_CATALOGS") ?? ".", catalog));
            if (!Directory.Exists(folder))
                throw new DirectoryNotFoundException("Catalog " + catalog + " not found: no folder " + folder);
            return new Connection(folder);
        }
    }

    // A connection to a catalog's folder: nothing is held open, so close has nothing to release.
    public class Connection
    {
        private readonly string _folder;

        internal Connection(string folder) { _folder = folder; }

        public Statement createStatement() { return new Statement(_folder); }

        public void close() { }
    }

    public class Statement
    {
        private static readonly Regex freeText = new Regex(@"^select Path from scope\(\) where FREETEXT\(Contents, '(.*)'\)$");

        private static readonly Regex contains = new Regex(@"^select Path from scope\(\) where CONTAINS\(Contents, '(.*)'\) order by rank desc$");

        private readonly string _folder;

        internal Statement(string folder) { _folder = folder; }

        // The paths of the files under the catalog's folder that match, best rank first.
        public ResultSet executeQuery(string sql)
        {
            Match m;
            ContentQuery query;
            if ((m = freeText.Match(sql)).Success)
                query = ContentQuery.FreeText(m.Groups[1].Value);
            else if ((m = contains.Match(sql)).Success)
                query = ContentQuery.Contains(m.Groups[1].Value);
            else
                throw new ArgumentException("Unsupported statement: " + sql);
            var rows = new List<KeyValuePair<string, int>>();
            foreach (string file in Directory.GetFiles(_folder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                string[] words = ContentQuery.Words(File.ReadAllText(file));
                if (query.Matches(words))
                    rows.Add(new KeyValuePair<string, int>(file, query.Rank(words)));
            }
            return new ResultSet(rows.OrderByDescending(r => r.Value).Select(r => r.Key).ToList());
        }

        public void close() { }
    }

    public class ResultSet
    {
        private readonly List<string> _paths;

        private int _row = -1;

        internal ResultSet(List<string> paths) { _paths = paths; }

        public bool next() { return ++_row < _paths.Count; }

        // Column 1 is Path, the only column selected.
        public string getString(int column)
        {
            if (column != 1)
                throw new ArgumentOutOfRangeException(nameof(column), "Path is the only column");
            return _paths[_row];
        }
    }

    // An Indexing Service content query over a file's words: FREETEXT's words (any of them), or CONTAINS's
    // "phrases" joined by & or + (and), | (or), &! (and not), side by side (and), grouped in ( ), { } or [ ].
    internal class ContentQuery
    {
        private readonly List<string[]> _terms = new List<string[]>();

        private Func<string[], bool> _matches;

        private string _text;

        private int _at;

        // A text's words, case aside: punctuation, quotes included, only separates them.
        public static string[] Words(string text)
        {
            return Regex.Split(text.ToLowerInvariant(), @"[^\p{L}\p{N}]+").Where(w => w.Length > 0).ToArray();
        }

        public static ContentQuery FreeText(string text)
        {
            var query = new ContentQuery();
            foreach (string word in Words(text))
                query._terms.Add(new[] { word });
            query._matches = words => query._terms.Any(t => Count(words, t) > 0);
            return query;
        }

        public static ContentQuery Contains(string text)
        {
            var query = new ContentQuery { _text = text };
            query._matches = query.Or();
            if (query.Peek() != '\0')
                throw query.Error();
            return query;
        }

        public bool Matches(string[] words) { return _matches(words); }

        // How many times the query's words or phrases occur in the file.
        public int Rank(string[] words) { return _terms.Sum(t => Count(words, t)); }

        private static int Count(string[] words, string[] phrase)
        {
            int n = 0;
            for (int i = 0; phrase.Length > 0 && i + phrase.Length <= words.Length; i++)
                if (words.Skip(i).Take(phrase.Length).SequenceEqual(phrase))
                    n++;
            return n;
        }

        private Func<string[], bool> Or()
        {
            Func<string[], bool> left = And();
            while (Take('|'))
            {
                Func<string[], bool> l = left, r = And();
                left = w => l(w) || r(w);
            }
            return left;
        }

        private Func<string[], bool> And()
        {
            Func<string[], bool> left = Term();
            while (true)
            {
                bool not = false;
                if (Take('&') || Take('+'))
                    not = Take('!');
                else if ("\"({[".IndexOf(Peek()) < 0)
                    return left;
                Func<string[], bool> l = left, r = Term();
                left = not ? w => l(w) && !r(w) : w => l(w) && r(w);
            }
        }

        private Func<string[], bool> Term()
        {
            int group = "({[".IndexOf(Peek());
            if (group >= 0)
            {
                _at++;
                Func<string[], bool> inner = Or();
                if (!Take(")}]"[group]))
                    throw Error();
                return inner;
            }
            if (!Take('"'))
                throw Error();
            int start = _at;
            while (true)
            {
                _at = _text.IndexOf('"', _at) + 1;
                if (_at == 0)
                    throw Error();
                if (_at == _text.Length || _text[_at] != '"')
                    break;
                _at++; // a doubled quote inside a phrase stands for one quote
            }
            string[] phrase = Words(_text.Substring(start, _at - 1 - start));
            _terms.Add(phrase);
            return w => Count(w, phrase) > 0;
        }

        // The next character that is not white space, '\0' at the end.
        private char Peek()
        {
            while (_at < _text.Length && char.IsWhiteSpace(_text[_at]))
                _at++;
            return _at < _text.Length ? _text[_at] : '\0';
        }

        private bool Take(char c)
        {
            if (Peek() != c)
                return false;
            _at++;
            return true;
        }

        private Exception Error()
        {
            return new ArgumentException("Syntax error in the content query at position " + _at + ": " + _text);
        }
    }
}
