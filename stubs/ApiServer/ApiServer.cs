// Replacement for PriteTo's backend, which cannot be had here: the four calls ApiServices makes,
// answered on 127.0.0.1 from data.json beside it, each refused without the right token header.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace PriteTo.Stubs
{
    public static class ApiServer
    {
        /// <summary>Each device's settings from savedevicetoken, by device token.</summary>
        public static readonly Dictionary<string, string> Devices = new Dictionary<string, string>();
        /// <summary>The token a request must carry; data.json's unless set otherwise.</summary>
        public static string Token;

        public static void Main(string[] args)
        {
            Console.WriteLine("PriteTo API listening on " + Start(args.Length > 0 ? int.Parse(args[0]) : 0));
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Starts the server on the port (0: a free one) and returns its base address.</summary>
        public static string Start(int port)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            string url = "http://127.0.0.1:" + port + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            var data = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json"))).RootElement;
            Token = data.GetProperty("token").GetString();
            new Thread(() =>
            {
                while (true)
                    Answer(listener.GetContext(), data);
            }) { IsBackground = true }.Start();
            return url;
        }

        static void Answer(HttpListenerContext context, JsonElement data)
        {
            var request = context.Request;
            int status = 200;
            string body;
            if (request.Headers["token"] != Token)
            {
                status = 401;
                body = "\"Unauthorized\"";
            }
            else
            {
                switch (request.Url.AbsolutePath)
                {
                    case "/api/mobilemenu/gethomeurl": body = data.GetProperty("home").GetRawText(); break;
                    case "/api/mobilemenu/getmenulist": body = data.GetProperty("menus").GetRawText(); break;
                    case "/api/mobilemenu/playstoreurl": body = data.GetProperty("playStoreUrl").GetRawText(); break;
                    case "/api/mobilemenu/savedevicetoken": body = SaveDevice(request.Headers) ? "true" : "false"; break;
                    default: status = 404; body = "\"Not found\""; break;
                }
            }
            var bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>Stores the settings when each is one the app sends.</summary>
        static bool SaveDevice(NameValueCollection headers)
        {
            string device = headers["devicetoken"], notification = headers["isnotification"], sound = headers["issound"];
            if (string.IsNullOrEmpty(device) || notification != "0" && notification != "1" || sound != "True" && sound != "False"
                || !int.TryParse(headers["timer"], out int timer) || timer < 0)
                return false;
            string settings = "isnotification=" + notification + " issound=" + sound + " timer=" + timer;
            lock (Devices)
                Devices[device] = settings;
            Console.WriteLine("stored device " + device + ": " + settings);
            return true;
        }
    }
}
