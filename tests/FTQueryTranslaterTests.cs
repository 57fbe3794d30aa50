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
            var e = Assert.Throws<java.text.ParseException>(() => FTQueryTranslater.getTranslater(false).translateIncomingQuery("a)"));
            Assert.Equal("Unmatched brackets / braces at position 1", e.Message);
            Assert.Equal(1, e.getErrorOffset());
        }
    }
}
