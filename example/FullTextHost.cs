// Stand-in for the servlet container that hosts FullTextServlet: it serves the servlet over HTTP on
// http://127.0.0.1:PORT/ (PORT the first argument, 8080 when none), handing each GET to doGet.
using System;
using System.Net;
using System.Text;
using com.quavanex.plmfulltextserver.plmftsrvservlet;
using javax.servlet.http;

string port = args.Length > 0 ? args[0] : "8080";
var servlet = new FullTextServlet();
var listener = new HttpListener();
listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
listener.Start();
Console.WriteLine("FullTextServlet on http://127.0.0.1:" + port + "/");
while (true)
{
    // Requests are served one at a time: GetContext blocks until the next one arrives, and the
    // loop takes no other until this one is answered.
    HttpListenerContext context = listener.GetContext();
    if (context.Request.HttpMethod != "GET")
    {
        // The servlet serves GET only. HttpListener may have answered the request itself already (411).
        try { context.Response.StatusCode = 405; context.Response.Close(); } catch (ObjectDisposedException) { }
        continue;
    }
    byte[] body;
    try
    {
        var response = new HttpServletResponse();
        servlet.doGet(new HttpServletRequest(context.Request.QueryString), response);
        // Encoding stays null unless the servlet sets a character encoding, so WebName then throws
        // here and the catch answers 500 instead.
        context.Response.ContentType = response.ContentType + "; charset=" + response.Encoding.WebName;
        body = response.Body.ToArray();
    }
    catch (Exception e)
    {
        // As a container does, an exception out of the servlet answers 500 with its message.
        context.Response.StatusCode = 500;
        context.Response.ContentType = "text/plain; charset=utf-8";
        body = Encoding.UTF8.GetBytes(e.Message);
    }
    // Writing the body sends the headers, so the status code and content type must be set before
    // this line.
    context.Response.OutputStream.Write(body);
    context.Response.Close();
}
