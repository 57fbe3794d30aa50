using System;
using System.Collections;
using java.lang;
using java.util;
using com.ms.vjsharp.cor;
using com.ms.vjsharp.lang;
using com.ms.vjsharp.util;

namespace com.quavanex.plmfulltextserver.plmftsrvservlet
{
    public class FTQueryTranslater
    {
        
        public const string sqlTemplQueryStart = "select Path from scope() where CONTAINS(Contents, \'";
        
        public const string sqlTemplQueryEnd = "\') order by rank desc";
        
        public const string parseError = "Unmatched brackets / braces at position ";
        
        private bool _bTest = false;
        
        private static FTQueryTranslater _singleton = null;
        
        private const char _space = ' ';
        
        private const char _quote = '"';
        
        private const char _wordSep = '\'';
        
        private static readonly char[] _simpleTokens = new char[] { _space, _quote, _wordSep, '+', '|', '~', '(', '{', '[', ')', '}', ']' };
        
        private static readonly int[] _IndexesS = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };
        
        private string[] _complexTokens = new string[] { "and", "AND", "or", "OR", "not", "NOT" };
        
        private static readonly int[] _indexesC = new int[] { 12, 12, 4, 4, 13, 13 };
        
        private static string[] translatedTokens = new string[] { " ", "\"", "\'", "+", "|", "", "(", "{", "[", ")", "}", "]", "&", "&!" };
        
        public static FTQueryTranslater getTranslater(bool bTest)
        {
            if (null == _singleton)
                _singleton = new FTQueryTranslater(bTest);
            return _singleton;
        }
        
        public FTQueryTranslater()
        {
        }
        
        public FTQueryTranslater(bool test)
        {
            _bTest = test;
        }
        
        [JavaThrownExceptions("1;java/text/ParseException;")]
        public virtual string translateIncomingQuery(string iQuery)
        {
            int a = StringImpl.length(iQuery);
            
            StringBuffer c = new StringBuffer();
            
            StringBuffer d = new StringBuffer(Utilities.doubleToInt(1.5 * a) + 72);
            
            d.append(sqlTemplQueryStart);
            
            Vector e = new Vector();
            
            bool f = false;
            
            int h = -1;
            
            for (int i = 0; i < a; i++)
            {
                char j = StringImpl.charAt(iQuery, i);
                
                if (j == _wordSep)
                {
                    // Simple quotes counter : each pair of quote count for one wordsep
                    f = !f;
                }
                else
                {
                    h = isOpeningChar(j);
                    
                    if (h != -1)
                    {
                        // Stack les opening chars
                        e.addElement(new Integer(h));
                        h = -1;
                    }
                    else
                    {
                        h = isClosingChar(j);
                        
                        if (h != -1)
                        {
                            if (e.size() == 0)
                                throw new java.text.ParseException(new StringBuffer().append(parseError).append(Integer.toString(i)).ToString(), i);
                            
                            if (h == ((Integer) e.lastElement()).intValue() + 3)
                            {
                                // On depile
                                e.removeElementAt(e.size() - 1);
                            }
                            else
                            {
                                e.removeAllElements();
                                
                                throw new java.text.ParseException(new StringBuffer().append(parseError).append(Integer.toString(i)).ToString(), i);
                            }
                        }
                    }
                }
            }
            
            e.removeAllElements();
            
            if (f == true)
            {
                throw new java.text.ParseException(new StringBuffer().append(parseError).append(Integer.toString(a)).ToString(), a);
            }
            
            f = false;
            
            char l = _space; // ASCII 32 = ' ' char
            int m = -1;
            
            for (int o = 0; o < a; o++)
            {
                char p = StringImpl.charAt(iQuery, o);
                
                if (p == _wordSep)
                {
                    f = !f;
                    
                    if (!f)
                    {
                        d.append(_quote); // Append "
                        d.append(c.ToString());
                        d.append(_quote); // Append "
                        c = new StringBuffer();
                    }
                    else if (c.length() > 0)
                    {
                        d.append(c);
                        c = new StringBuffer();
                    }
                }
                else if (p == _space)
                {
                    if (f)
                    {
                        c.append(p);
                    }
                    else if (l != _space)
                    {
                        if (c.length() > 0)
                        {
                            m = isOperator(c.ToString());
                            
                            if (m != -1)
                            {
                                d.append(translatedTokens[_indexesC[m]]);
                            }
                            else
                            {
                                d.append(_quote); // Append "
                                d.append(c.ToString());
                                d.append(_quote); // Append "
                            }
                            
                            c = new StringBuffer();
                        }
                        else
                        {
                            d.append(_space); // Append ' ' ASCII 32
                        }
                    }
                }
                else
                {
                    m = isSimpleOperator(p);
                    
                    if (m != -1)
                    {
                        int s = _IndexesS[m];
                        
                        string t = translatedTokens[s];
                        
                        if ((s == 2) && (f != false))
                        {
                            c.append(p);
                        }
                        else if ((s == 5))
                        {
                            c.append(t);
                        }
                        else
                        {
                            if ((l != _space) && (c.length() > 0))
                            {
                                d.append(_quote); // Append "
                                d.append(c.ToString());
                                d.append(_quote); // Append "
                            }
                            
                            d.append(t);
                            
                            c = new StringBuffer();
                        }
                    }
                    else if (p != _wordSep)
                        c.append(p);
                }
                
                l = p;
            }
            
            if (c.length() > 0)
            {
                d.append(_quote); // Append "
                d.append(c);
                d.append(_quote); // Append "
            }
            
            d.append(sqlTemplQueryEnd);
            
            if (_bTest == true)
            {
                dumpTranslatedQuery(java.lang.System.@out, d.ToString());
            }
            
            return d.ToString();
        }
        
        private int isClosingChar(char car)
        {
            int a = -1;
            
            for (int b = 9; (b < 12) && (a == -1); b++)
            {
                
                if (car == _simpleTokens[b])
                {
                    a = b;
                }
            }
            
            return a;
        }
        
        private int isOpeningChar(char car)
        {
            int a = -1;
            
            for (int b = 6; (b < 9) && (a == -1); b++)
            {
                
                if (car == _simpleTokens[b])
                {
                    a = b;
                }
            }
            
            return a;
        }
        
        private void dumpTranslatedQuery(java.io.PrintStream @out, string iStatement)
        {
            @out.println(iStatement);
        }
        
        private int isOperator(string iString)
        {
            int a = -1;
            
            for (int b = 0; (b < _complexTokens.Length) && (a == -1); b++)
            {
                if (iString.Equals(_complexTokens[b]))
                    a = b;
            }
            
            return a;
        }
        
        private int isSimpleOperator(char car)
        {
            int a = -1;
            
            for (int b = 0; (b < _simpleTokens.Length) && (a == -1); b++)
            {
                
                if (car == _simpleTokens[b])
                {
                    a = b;
                }
            }
            
            return a;
        }
        
        [JavaThrownExceptions("1;java/lang/CloneNotSupportedException;")]
        [JavaFlags(4227077)]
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
