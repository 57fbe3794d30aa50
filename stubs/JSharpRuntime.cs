// Stand-in for the Visual J# runtime (vjslib), which no package registry serves: only the members of
// com.ms.vjsharp.*, java.lang, java.util, java.io and java.text that this project calls, each doing what
// the real member does for these callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace com.ms.vjsharp.cor
{
    // The Java throws clause that the J# compiler keeps on a method.
    public class JavaThrownExceptionsAttribute : Attribute
    {
        public JavaThrownExceptionsAttribute(string exceptions) { }
    }

    // The Java access flags that the J# compiler keeps on a member.
    public class JavaFlagsAttribute : Attribute
    {
        public JavaFlagsAttribute(int flags) { }
    }
}

namespace com.ms.vjsharp.lang
{
    // java.lang.String's methods, on .NET strings.
    public static class StringImpl
    {
        public static int length(string s) { return s.Length; }

        public static char charAt(string s, int index) { return s[index]; }
    }

    // java.lang.Object's methods, on .NET objects.
    public static class ObjectImpl
    {
        // Object.clone of a class that is not Cloneable, as no class of this project is.
        public static object clone(object o)
        {
            throw new java.lang.CloneNotSupportedException(o.GetType().FullName);
        }

        // Object.toString: the class name, '@', the identity hash in hex.
        public static string jloToString(object o)
        {
            return o.GetType().FullName + "@" + o.GetHashCode().ToString("x");
        }
    }
}

namespace com.ms.vjsharp.util
{
    public static class Utilities
    {
        // Java's (int) cast of a double; since .NET 9 C#'s cast is the same: NaN gives 0, out of range saturates.
        public static int doubleToInt(double d) { return (int)d; }
    }
}

namespace java.lang
{
    public class StringBuffer
    {
        private readonly StringBuilder _chars;

        public StringBuffer() { _chars = new StringBuilder(); }

        public StringBuffer(int capacity) { _chars = new StringBuilder(capacity); }

        public StringBuffer(string s) { _chars = new StringBuilder(s); }

        /// <summary>
        /// A null string appends nothing here, unlike Java, which appends "null".
        /// </summary>
        public StringBuffer append(string s) { _chars.Append(s); return this; }

        public StringBuffer append(char c) { _chars.Append(c); return this; }

        public StringBuffer append(StringBuffer sb) { _chars.Append(sb._chars); return this; }

        public int length() { return _chars.Length; }

        public override string ToString() { return _chars.ToString(); }
    }

    public class Integer
    {
        private readonly int _value;

        public Integer(int value) { _value = value; }

        public int intValue() { return _value; }

        public static string toString(int i) { return i.ToString(CultureInfo.InvariantCulture); }
    }

    public static class System
    {
        public static java.io.PrintStream @out = new java.io.PrintStream(Console.OpenStandardOutput(), Console.OutputEncoding);
    }

    // java.lang.Exception, the base of the Java exceptions below.
    public class Exception : global::System.Exception
    {
        public Exception(string message) : base(message) { }
    }

    public class CloneNotSupportedException : Exception
    {
        public CloneNotSupportedException(string message) : base(message) { }
    }
}

namespace java.util
{
    public class Vector
    {
        private readonly List<object> _elements = new List<object>();

        public void addElement(object o) { _elements.Add(o); }

        public int size() { return _elements.Count; }

        /// <summary>
        /// An empty vector throws ArgumentOutOfRangeException here, unlike Java, which throws
        /// NoSuchElementException.
        /// </summary>
        public object lastElement() { return _elements[_elements.Count - 1]; }

        public void removeElementAt(int index) { _elements.RemoveAt(index); }

        public void removeAllElements() { _elements.Clear(); }
    }
}

namespace java.io
{
    // A PrintStream over a byte stream, in the given encoding, flushed at each line.
    public class PrintStream
    {
        private readonly Stream _stream;

        private readonly Encoding _encoding;

        public PrintStream(Stream stream, Encoding encoding)
        {
            _stream = stream;
            _encoding = encoding;
        }

        /// <summary>
        /// A null line prints an empty line here, unlike Java, which prints "null".
        /// </summary>
        public void println(string s)
        {
            byte[] line = _encoding.GetBytes(s + Environment.NewLine);
            _stream.Write(line, 0, line.Length);
            _stream.Flush();
        }
    }
}

namespace java.text
{
    public class ParseException : java.lang.Exception
    {
        private readonly int _errorOffset;

        public ParseException(string message, int errorOffset) : base(message)
        {
            _errorOffset = errorOffset;
        }

        public int getErrorOffset() { return _errorOffset; }
    }
}
