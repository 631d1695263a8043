/*
 * Serves a local HTTP endpoint. Registered paths return in-memory text or file bytes that are
 * loaded on first use. Other GET requests go to the OnGet callback and POST requests go to OnPost,
 * and every request first passes a CORS origin check. The constructor starts listening and the
 * accept loop at once, so responses, origins and callbacks registered afterwards apply only to
 * later requests. Each accepted request runs as its own task and ends with its response closed.
 */
using System;
using System.Net;
using System.Text;
using System.IO;
using System.Threading.Tasks;
using System.Collections.Generic;

public class WebServer: IDisposable
{
    /// <summary>
    /// Only html and javascript set a Content-Type header; none leaves the listener's default in
    /// place.
    /// </summary>
    public enum ContentType
    {
        html,
        none,
        javascript,
    }

    private class WebServerPreparedResponse
    {
        /// <summary>
        /// Null for file entries until first served; GetFile then fills it and later requests reuse
        /// those bytes.
        /// </summary>
        public byte[] buffer;
        public string fileName;
        public ContentType type;
        public void AddContentType(HttpListenerResponse response)
        {
            if (type == ContentType.html)
            {
                response.ContentType = "text/html; charset=UTF-8";
            }
            if (type == ContentType.javascript)
            {
                response.ContentType = "text/javascript; charset=UTF-8";
            }
        } 
    }
    
    /// <summary>
    /// The handler is given the live response headers, so it can set the reply's content type;
    /// returning a null stream makes the server fall back to the "/" entry.
    /// </summary>
    public delegate Task<Stream> GetAction(string path, WebHeaderCollection headers);
    public delegate Task<string> PostAction(string path, Stream body);

    public PostAction OnPost;
    public GetAction OnGet;

    private HttpListener server;
    /// <summary>
    /// Keys are exact URL local paths such as "/index.html"; Dictionary.Add throws on a duplicate,
    /// so each path can be registered once.
    /// </summary>
    private Dictionary<string, WebServerPreparedResponse> files = new Dictionary<string, WebServerPreparedResponse>();
    private HashSet<string> allowedOrigins = new HashSet<string>();

    public WebServer()
    {
        server = new HttpListener();
        server.Prefixes.Add("http://127.0.0.1:8018/");
        server.Start();
        HandleRequests();
    }

    public void AddResponse(string path, string content, ContentType type)
    {
        files.Add(path, new WebServerPreparedResponse{
            buffer = Encoding.UTF8.GetBytes(content),
            type = type,
        });
    }
    public void AddFile(string path, string fileName, ContentType type)
    {

        files.Add(path, new WebServerPreparedResponse{
            fileName = fileName,
            type = type,
        });
    }

    private async Task<WebServerPreparedResponse> GetFile(string path)
    {
        WebServerPreparedResponse ret;
        if(!files.TryGetValue(path, out ret))
        {
            return null;
        }
        // File contents are read on the first request and cached in the entry, so later changes on
        // disk are not seen while this server lives.
        if(ret.buffer == null)
        {
            byte[] buf;
            using(FileStream stream = File.Open(ret.fileName, FileMode.Open))
            {
                buf = new byte[stream.Length];
                await stream.ReadAsync(buf, 0, (int)stream.Length);
            }
            ret.buffer = buf;
        }
        return ret;
    }

    public void AddAllowedOrigin(string origin)
    {
        allowedOrigins.Add(origin);
    }

    private async Task HandleRequest(HttpListenerContext context)
    {
        HttpListenerResponse response = context.Response;
        HttpListenerRequest request = context.Request;


        try
        {
            string origin = request.Headers.Get("origin");
            // A request with no Origin header passes as well as a listed one; an unlisted origin
            // is logged and gets an empty response with no CORS headers.
            if(allowedOrigins.Contains(origin) || origin == null)
            {
                response.Headers.Add("Access-Control-Allow-Origin", origin);
                response.Headers.Add("Access-Control-Allow-Headers", "content-type");
                // 86400 seconds lets browsers cache the preflight result for one day.
                response.Headers.Add("Access-Control-Max-Age", "86400");
            }
            else
            {
                UnityEngine.Debug.Log("Origin mismatch " + origin);
                return;
            }

            // A preflight needs only the CORS headers above, so the finally block closes it with
            // an empty body.
            if(request.HttpMethod == "OPTIONS")
            {
                return;
            }

            if(request.HttpMethod == "GET")
            {
                WebServerPreparedResponse resp_file = await GetFile(request.Url.LocalPath);
                if(resp_file == null)
                {
                    // When OnGet returns a stream it is copied straight to the output and
                    // resp_file stays null, so the block below is skipped; a null stream falls
                    // back to the "/" entry, which is then served for any unknown GET path.
                    using (Stream resp = await OnGet?.Invoke(request.Url.LocalPath, response.Headers))
                    {
                        if(resp == null)
                        {
                            resp_file = await GetFile("/");
                        }
                        else
                        {
                            await resp.CopyToAsync(response.OutputStream);
                        }
                    }
                }
                if(resp_file != null)
                {
                    resp_file.AddContentType(response);
                    response.ContentLength64 = resp_file.buffer.Length;
                    await response.OutputStream.WriteAsync(resp_file.buffer, 0, resp_file.buffer.Length);
                    return;
                }
            }    
            
            if(request.HttpMethod == "POST")
            {
                // Stays the reply when OnPost throws.
                string responseJson = "{ \"error\": \"fail\" }";
                try
                {
                    responseJson = await OnPost?.Invoke(request.Url.LocalPath, request.InputStream);
                }
                catch(Exception e)
                {
                    UnityEngine.Debug.Log(e);
                }
                UnityEngine.Debug.Log(responseJson);
                response.Headers.Add("content-type", "application/json");
                byte[] buf = Encoding.UTF8.GetBytes(responseJson);
                response.ContentLength64 = buf.Length;
                await response.OutputStream.WriteAsync(buf, 0, buf.Length);
                return;
            }
        }
        finally
        {
            // Runs on every path, including the early returns for origin mismatch and OPTIONS, so
            // no request is left open.
            response.Close();
        }
    }

    private async Task HandleRequests()
    {
        while (true)
        {
            // Not awaited: the loop goes straight back to GetContextAsync, so several requests can
            // be handled at once.
            HandleRequest(await server.GetContextAsync());
        }
    }

    public void Dispose()
    {
        server.Stop();
        server.Close();
    }
}
