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
        public abstract void doGet(javax.servlet.http.HttpServletRequest request, javax.servlet.http.HttpServletResponse response);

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
        /// <summary>
        /// Only this one statement shape is accepted and any other SQL throws, whereas the Indexing
        /// Service's SQL also takes other columns and conditions.
        /// </summary>
        private static readonly Regex statement = new Regex(@"^select Path from scope\(\) where (FREETEXT|CONTAINS)\(Contents, '(.*)'\)( order by rank desc)?$");

        private readonly string _folder;

        internal Statement(string folder) { _folder = folder; }

        // The paths of the files under the catalog's folder that match, best rank first.
        public ResultSet executeQuery(string sql)
        {
            Match m = statement.Match(sql);
            if (!m.Success)
                throw new ArgumentException("Unsupported statement: " + sql);
            var query = new ContentQuery(m.Groups[2].Value, m.Groups[1].Value == "FREETEXT");
            query.Matches(new string[0]); // a malformed query throws, files or not
            var rows = new List<KeyValuePair<string, int>>();
            foreach (string file in Directory.GetFiles(_folder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                if (query.Matches(ContentQuery.Words(File.ReadAllText(file))))
                    rows.Add(new KeyValuePair<string, int>(file, query.Rank));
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

        // Column 1, Path, is the only column.
        public string getString(int column) { return _paths[_row]; }
    }

    // An Indexing Service content query, evaluated on a file's words: FREETEXT's words (any of them), or CONTAINS's
    // "phrases" joined by & or + (and), | (or), &! (and not), side by side (and), grouped in ( ), { } or [ ].
    internal class ContentQuery
    {
        private readonly string _text;

        private readonly bool _freeText;

        private string[] _words;

        private int _at;

        // How many times the query's words or phrases occur in the words last matched.
        public int Rank;

        public ContentQuery(string text, bool freeText)
        {
            _text = text;
            _freeText = freeText;
        }

        // A text's words, case aside: punctuation, quotes included, only separates them.
        public static string[] Words(string text)
        {
            return Regex.Split(text.ToLowerInvariant(), @"[^\p{L}\p{N}]+").Where(w => w.Length > 0).ToArray();
        }

        public bool Matches(string[] words)
        {
            _words = words;
            _at = 0;
            Rank = 0;
            if (_freeText)
                return Words(_text).Count(w => Occurs(new[] { w })) > 0;
            bool match = Or();
            if (Peek() != '\0')
                throw Error();
            return match;
        }

        private bool Occurs(string[] phrase)
        {
            int n = 0;
            for (int i = 0; phrase.Length > 0 && i + phrase.Length <= _words.Length; i++)
                if (_words.Skip(i).Take(phrase.Length).SequenceEqual(phrase))
                    n++;
            Rank += n;
            return n > 0;
        }

        // Every term is evaluated, for the rank: no short-circuit.
        private bool Or()
        {
            bool match = And();
            while (Take('|'))
                match |= And();
            return match;
        }

        private bool And()
        {
            bool match = Term();
            while (true)
            {
                if (Take('&') || Take('+'))
                    match &= Take('!') ? !Term() : Term();
                else if ("\"({[".IndexOf(Peek()) >= 0)
                    match &= Term();
                else
                    return match;
            }
        }

        private bool Term()
        {
            int group = "({[".IndexOf(Peek());
            if (group >= 0)
            {
                _at++;
                bool match = Or();
                if (!Take(")}]"[group]))
                    throw Error();
                return match;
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
            return Occurs(Words(_text.Substring(start, _at - 1 - start)));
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
