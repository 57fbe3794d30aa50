/*
 * Turns a user's full-text search string into one SQL statement that runs a CONTAINS query on the
 * Contents column and returns Path ordered by rank. translateIncomingQuery makes two passes over
 * the input. The first only checks that single quotes pair up and that brackets match, and throws
 * ParseException with the failing position. The second builds the statement between the two SQL
 * templates: words are wrapped in double quotes, a single-quoted phrase becomes one double-quoted
 * term, and and/or/not plus + | ( ) { } [ ] are mapped through the token and index tables.
 * Instances come from getTranslater, which keeps one shared instance.
 */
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
        
        /// <summary>
        /// This part has 51 characters and sqlTemplQueryEnd has 21, making the 72 fixed characters
        /// added to the buffer's initial capacity in translateIncomingQuery.
        /// </summary>
        public const string sqlTemplQueryStart = "select Path from scope() where CONTAINS(Contents, \'";
        
        public const string sqlTemplQueryEnd = "\') order by rank desc";
        
        /// <summary>
        /// Prefix of every ParseException message; the zero-based position is appended, e.g.
        /// position 2 for "(a]".
        /// </summary>
        public const string parseError = "Unmatched brackets / braces at position ";
        
        /// <summary>
        /// When true, each translated statement is also printed to standard output.
        /// </summary>
        private bool _bTest = false;
        
        /// <summary>
        /// Built by the first getTranslater call and returned by every later one.
        /// </summary>
        private static FTQueryTranslater _singleton = null;
        
        private const char _space = ' ';
        
        private const char _quote = '"';
        
        private const char _wordSep = '\'';
        
        /// <summary>
        /// A token's position here is its index everywhere else: 0-2 are space and the two quote
        /// kinds, 3-5 are + | ~, 6-8 are the opening brackets and 9-11 are their closing partners,
        /// so a closer's index is its opener's plus 3.
        /// </summary>
        private static readonly char[] _simpleTokens = new char[] { _space, _quote, _wordSep, '+', '|', '~', '(', '{', '[', ')', '}', ']' };
        
        /// <summary>
        /// Maps a simple-token index to its slot in translatedTokens; the mapping is identity, so (
        /// at 6 uses translatedTokens[6].
        /// </summary>
        private static readonly int[] _IndexesS = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };
        
        /// <summary>
        /// Matched by exact, case-sensitive equality, so "And" is not an operator and is emitted as
        /// a quoted word.
        /// </summary>
        private string[] _complexTokens = new string[] { "and", "AND", "or", "OR", "not", "NOT" };
        
        /// <summary>
        /// Parallel to _complexTokens: and/AND go to slot 12 ("&amp;"), or/OR go to slot 4 ("|"),
        /// and not/NOT go to slot 13 ("&amp;!").
        /// </summary>
        private static readonly int[] _indexesC = new int[] { 12, 12, 4, 4, 13, 13 };
        
        /// <summary>
        /// Output text per slot; slot 5 (~) is empty, and only _indexesC reaches slots 12 and 13.
        /// </summary>
        private static string[] translatedTokens = new string[] { " ", "\"", "\'", "+", "|", "", "(", "{", "[", ")", "}", "]", "&", "&!" };
        
        /// <summary>
        /// bTest takes effect only on the first call, when the shared instance is built; later
        /// calls return that instance whatever they pass.
        /// </summary>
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
            int length = StringImpl.length(iQuery);
            
            StringBuffer word = new StringBuffer();
            
            // Initial capacity is 1.5 times the input length plus the 72 template characters, e.g.
            // 20 input characters give 30 + 72 = 102.
            StringBuffer statement = new StringBuffer(Utilities.doubleToInt(1.5 * length) + 72);
            
            statement.append(sqlTemplQueryStart);
            
            // Stack of opening-bracket indexes (6, 7 or 8), used only by the validation pass.
            Vector openings = new Vector();
            
            bool bInQuotes = false;
            
            int bracket = -1;
            
            // First pass: validation only; nothing is appended to the statement here.
            for (int i = 0; i < length; i++)
            {
                char car = StringImpl.charAt(iQuery, i);
                
                if (car == _wordSep)
                {
                    // Simple quotes counter : each pair of quote count for one wordsep
                    bInQuotes = !bInQuotes;
                }
                else
                {
                    // Brackets are checked whether or not they lie between single quotes, because
                    // bInQuotes is not consulted here.
                    bracket = isOpeningChar(car);
                    
                    if (bracket != -1)
                    {
                        // Stack les opening chars
                        openings.addElement(new Integer(bracket));
                        bracket = -1;
                    }
                    else
                    {
                        bracket = isClosingChar(car);
                        
                        if (bracket != -1)
                        {
                            // A closer with nothing open fails at once, e.g. ")a" throws at
                            // position 0.
                            if (openings.size() == 0)
                                throw new java.text.ParseException(new StringBuffer().append(parseError).append(Integer.toString(i)).ToString(), i);
                            
                            // A closer matches when its index is the stacked opener's plus 3; e.g.
                            // "(a]" pushes 6, then sees 11, which is not 9, so it throws at
                            // position 2.
                            if (bracket == ((Integer) openings.lastElement()).intValue() + 3)
                            {
                                // On depile
                                openings.removeElementAt(openings.size() - 1);
                            }
                            else
                            {
                                openings.removeAllElements();
                                
                                throw new java.text.ParseException(new StringBuffer().append(parseError).append(Integer.toString(i)).ToString(), i);
                            }
                        }
                    }
                }
            }
            
            // Openings still on the stack are cleared; the check below reports only an odd count
            // of single quotes, using the input length as the position.
            openings.removeAllElements();
            
            if (bInQuotes == true)
            {
                throw new java.text.ParseException(new StringBuffer().append(parseError).append(Integer.toString(length)).ToString(), length);
            }
            
            // Second pass: letters gather in word, which is flushed when a space, quote, bracket
            // or symbol ends it.
            bInQuotes = false;
            
            // Starting as a space means a leading run of spaces emits nothing.
            char previous = _space; // ASCII 32 = ' ' char
            int token = -1;
            
            for (int i = 0; i < length; i++)
            {
                char car = StringImpl.charAt(iQuery, i);
                
                if (car == _wordSep)
                {
                    bInQuotes = !bInQuotes;
                    
                    // Closing quote: the whole phrase, spaces included, is emitted as one
                    // double-quoted term, e.g. 'big cat' becomes "big cat".
                    if (!bInQuotes)
                    {
                        statement.append(_quote); // Append "
                        statement.append(word.ToString());
                        statement.append(_quote); // Append "
                        word = new StringBuffer();
                    }
                    else if (word.length() > 0)
                    {
                        statement.append(word);
                        word = new StringBuffer();
                    }
                }
                else if (car == _space)
                {
                    // Inside single quotes, a space is part of the phrase.
                    if (bInQuotes)
                    {
                        word.append(car);
                    }
                    else if (previous != _space)
                    {
                        if (word.length() > 0)
                        {
                            // A finished word becomes an operator or a term; e.g. "cat and dog"
                            // gives "cat", then & for and, then "dog" at the end, with no spaces
                            // between them.
                            token = isOperator(word.ToString());
                            
                            if (token != -1)
                            {
                                statement.append(translatedTokens[_indexesC[token]]);
                            }
                            else
                            {
                                statement.append(_quote); // Append "
                                statement.append(word.ToString());
                                statement.append(_quote); // Append "
                            }
                            
                            word = new StringBuffer();
                        }
                        else
                        {
                            // A space after a symbol, bracket or closing quote, with word empty,
                            // is kept as one space.
                            statement.append(_space); // Append ' ' ASCII 32
                        }
                    }
                }
                else
                {
                    // Spaces and single quotes are handled above, so the matches here are the
                    // double quote, + | ~ and the brackets.
                    token = isSimpleOperator(car);
                    
                    if (token != -1)
                    {
                        int translatedIndex = _IndexesS[token];
                        
                        string translated = translatedTokens[translatedIndex];
                        
                        if ((translatedIndex == 2) && (bInQuotes != false))
                        {
                            word.append(car);
                        }
                        else if ((translatedIndex == 5))
                        {
                            word.append(translated);
                        }
                        else
                        {
                            // The pending word is flushed as a quoted term before the symbol, e.g.
                            // "a|b" gives "a"|"b".
                            if ((previous != _space) && (word.length() > 0))
                            {
                                statement.append(_quote); // Append "
                                statement.append(word.ToString());
                                statement.append(_quote); // Append "
                            }
                            
                            statement.append(translated);
                            
                            word = new StringBuffer();
                        }
                    }
                    else if (car != _wordSep)
                        word.append(car);
                }
                
                previous = car;
            }
            
            // Flushes the last word, which has no following space or symbol to end it.
            if (word.length() > 0)
            {
                statement.append(_quote); // Append "
                statement.append(word);
                statement.append(_quote); // Append "
            }
            
            statement.append(sqlTemplQueryEnd);
            
            if (_bTest == true)
            {
                dumpTranslatedQuery(java.lang.System.@out, statement.ToString());
            }
            
            return statement.ToString();
        }
        
        /// <summary>
        /// Scans only slots 9-11 and returns 9, 10 or 11 for ) } ], or -1.
        /// </summary>
        private int isClosingChar(char car)
        {
            int index = -1;
            
            for (int i = 9; (i < 12) && (index == -1); i++)
            {
                
                if (car == _simpleTokens[i])
                {
                    index = i;
                }
            }
            
            return index;
        }
        
        /// <summary>
        /// Scans only slots 6-8 and returns 6, 7 or 8 for ( { [, or -1; the caller pushes this
        /// value.
        /// </summary>
        private int isOpeningChar(char car)
        {
            int index = -1;
            
            for (int i = 6; (i < 9) && (index == -1); i++)
            {
                
                if (car == _simpleTokens[i])
                {
                    index = i;
                }
            }
            
            return index;
        }
        
        private void dumpTranslatedQuery(java.io.PrintStream @out, string iStatement)
        {
            @out.println(iStatement);
        }
        
        /// <summary>
        /// Returns the first index in _complexTokens equal to the whole word, or -1; the caller
        /// maps it through _indexesC.
        /// </summary>
        private int isOperator(string iString)
        {
            int index = -1;
            
            for (int i = 0; (i < _complexTokens.Length) && (index == -1); i++)
            {
                if (iString.Equals(_complexTokens[i]))
                    index = i;
            }
            
            return index;
        }
        
        /// <summary>
        /// Scans all twelve simple tokens; the first match wins, and -1 means an ordinary
        /// character.
        /// </summary>
        private int isSimpleOperator(char car)
        {
            int index = -1;
            
            for (int i = 0; (i < _simpleTokens.Length) && (index == -1); i++)
            {
                
                if (car == _simpleTokens[i])
                {
                    index = i;
                }
            }
            
            return index;
        }
        
        [JavaThrownExceptions("1;java/lang/CloneNotSupportedException;")]
        [JavaFlags(4227077)]
        public virtual object MemberwiseClone()
        {
            // Runs ObjectImpl.clone on this object, then returns object's shallow MemberwiseClone
            // copy, which shares its arrays with the original.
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
