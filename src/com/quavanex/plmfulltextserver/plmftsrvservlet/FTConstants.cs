/*
 * Holds the string literals FullTextServlet uses: the query value that triggers a ping, the
 * plain-text content type, the UTF8 encoding name and the catalog that every request searches.
 */
using com.ms.vjsharp.cor;
using com.ms.vjsharp.lang;
using com.ms.vjsharp.util;

namespace com.quavanex.plmfulltextserver.plmftsrvservlet
{
    public class FTConstants
    {
        public const string ping = "ping";
        
        public const string txtplain = "text/plain";
        
        public const string U8 = "UTF8";
        
        /// <summary>
        /// The servlet appends this to "jdbc:mis:" to build the connection URL for both ping and
        /// search.
        /// </summary>
        public const string catalogEV5 = "ev5vault";
        
        [JavaFlags(4227077)]
        [JavaThrownExceptions("1;java/lang/CloneNotSupportedException;")]
        public virtual object MemberwiseClone()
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
