// Stand-in for the servlet API's request and response (javax.servlet.http): the members FullTextServlet calls,
// and what its host needs to hand in the query's parameters and to send the answer.
using System.Collections.Specialized;
using System.IO;
using System.Text;

namespace javax.servlet.http
{
    public class HttpServletRequest
    {
        private readonly NameValueCollection _parameters;

        public HttpServletRequest(NameValueCollection parameters) { _parameters = parameters; }

        public string getParameter(string name) { return _parameters[name]; }
    }

    public class HttpServletResponse
    {
        public string ContentType { get; private set; }

        public Encoding Encoding { get; private set; }

        public MemoryStream Body { get; } = new MemoryStream();

        public void setContentType(string type) { ContentType = type; }

        // Java's charset name UTF8 is .NET's UTF-8.
        public void setCharacterEncoding(string charset)
        {
            Encoding = charset == "UTF8" ? new UTF8Encoding(false) : Encoding.GetEncoding(charset);
        }

        /// <summary>
        /// Each call makes a new stream, unlike the servlet API's one writer.
        /// </summary>
        public java.io.PrintStream getWriter() { return new java.io.PrintStream(Body, Encoding); }
    }
}
