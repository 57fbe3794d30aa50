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
            com.quavanex.catjsystem.catjdbc.Connection a = null;
            
            com.quavanex.catjsystem.catjdbc.Statement b = null;
            
            try
            {
                StringBuffer c = new StringBuffer("jdbc:mis:");
                
                c.append(iCatalog);
                
                a = com.quavanex.catjsystem.catjdbc.DriverManager.getConnection(c.ToString(), "", "");
                
                b = a.createStatement();
                
                string d = "select Path from scope() where FREETEXT(Contents, \'zorglub\')";
                
                b.executeQuery(StringImpl.toString(d));
            }
            finally
            {
                if (null != b)
                    b.close();
                if (null != a)
                    a.close();
            }
        }
        
        [JavaThrownExceptions("1;java/lang/Exception;")]
        private void search(string iCatalog, string iQuery, java.io.PrintStream iOut)
        {
            com.quavanex.catjsystem.catjdbc.Connection a = null;
            
            com.quavanex.catjsystem.catjdbc.Statement b = null;
            
            try
            {
                string d = FTQueryTranslater.getTranslater(false).translateIncomingQuery(iQuery);
                
                a = com.quavanex.catjsystem.catjdbc.DriverManager.getConnection(new StringBuffer("jdbc:mis:").append(iCatalog).ToString(), "", "");
                
                b = a.createStatement();
                
                com.quavanex.catjsystem.catjdbc.ResultSet e = b.executeQuery(d);
                
                while (e.next())
                    iOut.println(e.getString(1));
            }
            catch (java.text.ParseException f)
            {
                iOut.println(f.Message);
            }
            finally
            {
                if (null != b)
                    b.close();
                if (null != a)
                    a.close();
            }
        }
        
        [JavaThrownExceptions("1;java/lang/Exception;")]
        public override void doGet(javax.servlet.http.HttpServletRequest request, javax.servlet.http.HttpServletResponse response)
        {
            string a = request.getParameter("query");
            
            response.setContentType(FTConstants.txtplain);
            
            response.setCharacterEncoding(FTConstants.U8);
            
            java.io.PrintStream b = response.getWriter();
            
            if (FTConstants.ping.Equals(a))
            {
                try
                {
                    ping(FTConstants.catalogEV5);
                    
                    b.println(FTConstants.ping);
                }
                catch (System.Exception c)
                {
                    b.println(c.Message);
                }
            }
            else
                search(FTConstants.catalogEV5, a, b);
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
