/*
 * Runs FullTextServlet end to end on files written into a temporary folder named by MIS_CATALOGS,
 * where the servlet's catalog ev5vault resolves to the subfolder ev5vault. xUnit builds a new
 * instance for each test, so each test gets a fresh folder, and Dispose deletes it.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using com.quavanex.plmfulltextserver.plmftsrvservlet;
using javax.servlet.http;
using Xunit;

namespace PlmFullTextServer.Tests
{
    // Each test runs the servlet on a catalog folder of its own, named through MIS_CATALOGS.
    public class FullTextServletTests : IDisposable
    {
        private readonly string _catalogs = Directory.CreateTempSubdirectory().FullName;

        private readonly string _vault;

        public FullTextServletTests()
        {
            // DriverManager reads MIS_CATALOGS on each connection, so this points the servlet at
            // this test's folder; the variable is process-wide.
            Environment.SetEnvironmentVariable("MIS_CATALOGS", _catalogs);
            _vault = Path.Combine(_catalogs, "ev5vault");
        }

        public void Dispose()
        {
            Directory.Delete(_catalogs, true);
        }

        private static HttpServletResponse Get(string query)
        {
            var response = new HttpServletResponse();
            new FullTextServlet().doGet(new HttpServletRequest(new NameValueCollection { { "query", query } }), response);
            return response;
        }

        private static string Text(HttpServletResponse response)
        {
            // Decodes with the encoding the servlet chose, so the text is read back the way it was
            // written.
            return response.Encoding.GetString(response.Body.ToArray());
        }

        private string AddFile(string name, string text)
        {
            string path = Path.Combine(_vault, name);
            // Also creates the vault and any subfolder such as docs; getConnection throws when the
            // catalog folder is missing.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void SearchAnswersTheMatchingPathsBestRankFirst()
        {
            string once = AddFile("once.txt", "Foo only");
            string twice = AddFile("twice.txt", "Hello, world! And foo.");
            string thrice = AddFile("docs/thrice.txt", "hello world; HELLO WORLD; hello\nworld");
            AddFile("apart.txt", "world hello");
            string nl = Environment.NewLine;
            // Words split on any non-letter, so thrice holds "hello world" 3 times (rank 3), twice
            // holds it once plus foo (rank 2), and once holds only foo (rank 1). In apart the
            // words are out of order and it has no foo, so it does not match.
            Assert.Equal(thrice + nl + twice + nl + once + nl, Text(Get("'hello world' or foo")));
        }

        [Fact]
        public void PingAnswersPingAsPlainUtf8Text()
        {
            // An empty vault is enough: ping answers without any files.
            Directory.CreateDirectory(_vault);
            HttpServletResponse response = Get("ping");
            Assert.Equal("ping" + Environment.NewLine, Text(response));
            Assert.Equal("text/plain", response.ContentType);
            Assert.Equal("utf-8", response.Encoding.WebName);
        }

        [Fact]
        public void PingAnswersTheErrorWhereTheCatalogIsMissing()
        {
            // With no vault folder, getConnection's DirectoryNotFoundException message becomes the
            // body.
            Assert.StartsWith("Catalog ev5vault not found", Text(Get("ping")));
        }

        [Fact]
        public void MalformedQueryAnswersTheParseError()
        {
            // The ")" at index 3 has no opener, and the ParseException message is answered as a
            // line.
            Assert.Equal("Unmatched brackets / braces at position 3" + Environment.NewLine, Text(Get("a b)")));
        }
    }
}
