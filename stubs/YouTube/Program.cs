// Stand-in for YouTube's get_video_info (not reachable here): it answers on 127.0.0.1 at the port
// given on its command line, for the clips in its own table.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace YouTube
{
    public static class Program
    {
        static readonly Dictionary<string, string[]> Clips = new Dictionary<string, string[]>
        {
            ["kids01"] = new[] { "https://streams.invalid/kids01/360.mp4", "https://streams.invalid/kids01/720.mp4" },
            ["kids02"] = new[] { "https://streams.invalid/kids02/360.mp4" },
        };

        public static void Main(string[] args)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{args[0]}/");
            listener.Start();
            while (true)
            {
                var context = listener.GetContext();
                var id = context.Request.QueryString["video_id"] ?? "";
                // Any other path gets an empty 404, and the player_response carries only
                // streamingData.formats urls, far less than YouTube's real get_video_info answer.
                if (context.Request.Url.AbsolutePath != "/get_video_info") context.Response.StatusCode = 404;
                else context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(!Clips.TryGetValue(id, out var streams)
                    ? "status=fail&reason=" + Uri.EscapeDataString($"unknown video_id {id}")
                    : "status=ok&player_response=" + Uri.EscapeDataString(new JObject
                    {
                        ["streamingData"] = new JObject { ["formats"] = new JArray(streams.Select(url => new JObject { ["url"] = url })) }
                    }.ToString())));
                context.Response.Close();
            }
        }
    }
}
