// Stand-in for the app's server, on 127.0.0.1: the APK version, the app's error reports and the
// server-sent event stream of pushes. What it does is printed, each line "[server] ...".
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace AppServer
{
    public class AppServer
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly List<StreamWriter> _streams = new List<StreamWriter>();
        private readonly List<string> _printed = new List<string>();

        public AppServer(int port, string version)
        {
            Version = version;
            _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        }

        public string Version { get; }

        public string[] Printed
        {
            get { lock (_printed) return _printed.ToArray(); }
        }

        public static void Main(string[] args)
        {
            var server = new AppServer(int.Parse(args[0]), args[1]);
            server.Start();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim() != "") server.Push(line.Trim());
            }

            server.Stop();
        }

        public void Start()
        {
            _listener.Start();
            Print($"listening on {string.Join(" ", _listener.Prefixes)}, version {Version}");
            Task.Run(AcceptAsync);
        }

        /// <summary>
        /// Stops listening and drops every open event stream.
        /// </summary>
        public void Stop()
        {
            _listener.Close();
        }

        /// <summary>
        /// Sends one line (a PushMessage JSON) as one event to every open stream.
        /// </summary>
        public void Push(string line)
        {
            lock (_streams)
            {
                Print($"push to {_streams.Count} stream(s): {line}");
                foreach (var stream in _streams.ToArray())
                {
                    try
                    {
                        stream.Write("data: " + line + "\n\n");
                        stream.Flush();
                    }
                    catch (Exception)
                    {
                        _streams.Remove(stream);
                        Print("event stream closed");
                    }
                }
            }
        }

        private void Print(string line)
        {
            lock (_printed) _printed.Add(line);
            Console.WriteLine("[server] " + line);
        }

        private async Task AcceptAsync()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }

                try
                {
                    Answer(context);
                }
                catch (Exception e)
                {
                    Print("error: " + e.Message);
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            switch (request.HttpMethod + " " + request.Url.AbsolutePath)
            {
                case "GET /apk_version.txt":
                    Print("version asked");
                    Reply(response, Version);
                    break;
                case "POST /api/v1/ExceptionsCallbacks/AndroidAppPost":
                    using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    {
                        Print("report: " + HttpUtility.ParseQueryString(reader.ReadToEnd())["message"]);
                    }

                    Reply(response, "");
                    break;
                case "GET /events":
                    response.ContentType = "text/event-stream";
                    response.SendChunked = true;
                    var stream = new StreamWriter(response.OutputStream, new UTF8Encoding(false));
                    stream.Write(": open\n\n");
                    stream.Flush();
                    lock (_streams) _streams.Add(stream);
                    Print("event stream opened for sid=" + request.QueryString["sid"]);
                    break;
                default:
                    response.StatusCode = 404;
                    Reply(response, "");
                    break;
            }
        }

        private static void Reply(HttpListenerResponse response, string text)
        {
            var body = Encoding.UTF8.GetBytes(text);
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }
    }
}
