/*
 * Checks how FTQueryTranslater turns a user's query into an Indexing Service select statement. A
 * quoted phrase becomes a CONTAINS phrase, and "and", "or" and "not" become &, | and &!. Brackets
 * and braces are kept as groups, and an unmatched one raises a ParseException carrying its offset.
 * A translater built with true also prints its statement to java.lang.System.out.
 */
using System.IO;
using System.Text;
using com.quavanex.plmfulltextserver.plmftsrvservlet;
using Xunit;

namespace PlmFullTextServer.Tests
{
    public class FTQueryTranslaterTests
    {
        [Fact]
        public void TranslatesAPhraseIntoAnIndexingServiceStatement()
        {
            Assert.Equal("select Path from scope() where CONTAINS(Contents, '\"hello world\"') order by rank desc",
                FTQueryTranslater.getTranslater(false).translateIncomingQuery("'hello world'"));
        }

        [Fact]
        public void UnmatchedBracketThrowsParseExceptionAtItsPosition()
        {
            // Offsets count from 0: in "a)" the ")" at index 1 has no opener, and in "(a]" the "]"
            // at index 2 does not close "(".
            var e = Assert.Throws<java.text.ParseException>(() => FTQueryTranslater.getTranslater(false).translateIncomingQuery("a)"));
            Assert.Equal("Unmatched brackets / braces at position 1", e.Message);
            Assert.Equal(1, e.getErrorOffset());
            e = Assert.Throws<java.text.ParseException>(() => FTQueryTranslater.getTranslater(false).translateIncomingQuery("(a]"));
            Assert.Equal("Unmatched brackets / braces at position 2", e.Message);
        }

        /// <summary>
        /// Words side by side, as in "hello world", come out as adjacent phrases with no operator,
        /// which ContentQuery reads as and.
        /// </summary>
        [Theory]
        [InlineData("(a or b) and c", "(\"a\"|\"b\")&\"c\"")]
        [InlineData("x and y or z", "\"x\"&\"y\"|\"z\"")]
        [InlineData("cat not dog", "\"cat\"&!\"dog\"")]
        [InlineData("{x} [y]", "{\"x\"}[\"y\"]")]
        [InlineData("a+(b)", "\"a\"+(\"b\")")]
        [InlineData("hello world", "\"hello\"\"world\"")]
        public void TranslatesOperatorsBracketsAndWords(string query, string contents)
        {
            string statement = FTQueryTranslater.sqlTemplQueryStart + contents + FTQueryTranslater.sqlTemplQueryEnd;
            // Spaces are stripped from both sides, so only the operators and quoting are compared,
            // not the spacing between them.
            Assert.Equal(statement.Replace(" ", ""), FTQueryTranslater.getTranslater(false).translateIncomingQuery(query).Replace(" ", ""));
        }

        [Fact]
        public void TestModePrintsTheStatementOnSystemOut()
        {
            var printed = new MemoryStream();
            java.io.PrintStream console = java.lang.System.@out;
            // java.lang.System.out is a shared static, so it is swapped for a MemoryStream here
            // and restored in finally to keep later output on the console.
            java.lang.System.@out = new java.io.PrintStream(printed, Encoding.UTF8);
            try
            {
                string statement = new FTQueryTranslater(true).translateIncomingQuery("fox");
                // println ends the statement with Environment.NewLine, and nothing else is
                // printed.
                Assert.Equal(statement + System.Environment.NewLine, Encoding.UTF8.GetString(printed.ToArray()));
            }
            finally
            {
                java.lang.System.@out = console;
            }
        }
    }
}
