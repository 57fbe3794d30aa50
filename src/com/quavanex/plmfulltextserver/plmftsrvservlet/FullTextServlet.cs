/*
 * Answers HTTP GET requests for a full-text search over one fixed catalog and writes the results
 * as plain UTF-8 text. doGet reads the query parameter. The value ping runs a fixed probe query
 * and echoes ping back, while any other value goes to search, which translates it with the shared
 * FTQueryTranslater and prints one matching Path per line. Both paths connect to the jdbc:mis: URL
 * for the catalog with empty credentials, then close the statement and the connection in a finally
 * block.
 */
using System;
using java.lang;
using com.ms.vjsharp.cor;
using com.ms.vjsharp.lang;
using com.ms.vjsharp.util;

namespace com.quavanex.plmfulltextserver.plmftsrvservlet
{
    public class FullTextServlet : com.quavanex.catjsystem.CATServlet
    {
        
        private string _japWords;
        
        private static com.quavanex.catjsystem.catjsymonitor.CATIMonitor _trace;
        
        [JavaThrownExceptions("1;java/lang/Exception;")]
        private void ping(string iCatalog)
        {
            com.quavanex.catjsystem.catjdbc.Connection connection = null;
            
            com.quavanex.catjsystem.catjdbc.Statement statement = null;
            
            try
            {
                StringBuffer url = new StringBuffer("jdbc:mis:");
                
                url.append(iCatalog);
                
                connection = com.quavanex.catjsystem.catjdbc.DriverManager.getConnection(url.ToString(), "", "");
                
                statement = connection.createStatement();
                
                string query = "select Path from scope() where FREETEXT(Contents, \'zorglub\')";
                
                statement.executeQuery(query);
            }
            finally
            {
                // The statement is closed before its connection; either may still be null if an
                // earlier step threw.
                if (null != statement)
                    statement.close();
                if (null != connection)
                    connection.close();
            }
        }
        
        [JavaThrownExceptions("1;java/lang/Exception;")]
        private void search(string iCatalog, string iQuery, java.io.PrintStream iOut)
        {
            com.quavanex.catjsystem.catjdbc.Connection connection = null;
            
            com.quavanex.catjsystem.catjdbc.Statement statement = null;
            
            try
            {
                // Translation runs before any connection is opened, so a ParseException leaves
                // both resources null.
                string sql = FTQueryTranslater.getTranslater(false).translateIncomingQuery(iQuery);
                
                connection = com.quavanex.catjsystem.catjdbc.DriverManager.getConnection(new StringBuffer("jdbc:mis:").append(iCatalog).ToString(), "", "");
                
                statement = connection.createStatement();
                
                com.quavanex.catjsystem.catjdbc.ResultSet results = statement.executeQuery(sql);
                
                // Prints one line per row, holding column 1, the Path that the template selects.
                while (results.next())
                    iOut.println(results.getString(1));
            }
            catch (java.text.ParseException e)
            {
                // A malformed query returns its error text in place of results; other exceptions
                // propagate out of doGet.
                iOut.println(e.Message);
            }
            finally
            {
                if (null != statement)
                    statement.close();
                if (null != connection)
                    connection.close();
            }
        }
        
        [JavaThrownExceptions("1;java/lang/Exception;")]
        public override void doGet(javax.servlet.http.HttpServletRequest request, javax.servlet.http.HttpServletResponse response)
        {
            string query = request.getParameter("query");
            
            // Content type and encoding are set before getWriter so that the writer uses UTF8.
            response.setContentType(FTConstants.txtplain);
            
            response.setCharacterEncoding(FTConstants.U8);
            
            java.io.PrintStream output = response.getWriter();
            
            // Only an exact, case-sensitive "ping" acts as a health check; every other value is
            // searched.
            if (FTConstants.ping.Equals(query))
            {
                try
                {
                    ping(FTConstants.catalogEV5);
                    
                    output.println(FTConstants.ping);
                }
                catch (System.Exception e)
                {
                    // A failed probe is reported as its message in the response body instead of
                    // being thrown.
                    output.println(e.Message);
                }
            }
            else
                search(FTConstants.catalogEV5, query, output);
        }
        
        public FullTextServlet()
        {
            this._japWords = null;
        }
        
        [JavaFlags(4227077)]
        [JavaThrownExceptions("1;java/lang/CloneNotSupportedException;")]
        public override object MemberwiseClone()
        {
            ObjectImpl.clone(this);
            return base.MemberwiseClone();
        }
        
        [JavaFlags(4227073)]
        public override string ToString()
        {
            return ObjectImpl.jloToString(this);
        }
    }
}
