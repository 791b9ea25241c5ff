// Stand-in for the game's high-score web server (the original server is not part
// of this repository and is not rebuilt here). It is a small HttpListener program
// that keeps all scores in memory only (they are lost when it stops) and answers
// exactly what the client in RecycleGame.Scores.Highscore/src expects:
//
//   newScore.php      Mode, Name, Info, Score, Hash  -> "OK", or "ERROR: ..." text.
//                     Hash must be lower-case hex MD5 of the ASCII bytes of
//                     Mode + Info + Score + "SuperSecretPasswordString".
//   requestScores.php ModeID, Format (TOP10)         -> <highscores><entry><name/>
//                     <score/><info/><time/></entry>...</highscores>, the ten highest
//                     scores of that mode (all modes if ModeID is absent), best first.
//   requestPlace.php  Score                          -> <highscores><entry><score/>
//                     <place/></entry></highscores>, place = 1 + number of stored
//                     scores higher than Score.
//
// Parameters are read from an application/x-www-form-urlencoded POST body (what the
// client sends) and/or from the query string. Default prefix:
// http://localhost:80/xna_highscores/ (port 80 needs root); an optional first
// command-line argument overrides it. Runs until killed or Ctrl+C.

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml.Linq;

internal static class Program
{
    private const string Secret = "SuperSecretPasswordString";
    private static readonly List<Entry> Scores = new List<Entry>();
    private static readonly object ScoresLock = new object();
    private static long nextId;

    private sealed record Entry(long Id, string Mode, string Name, string Info, int Score, DateTime Time);

    private static void Main(string[] args)
    {
        string prefix = args.Length > 0 ? args[0] : "http://localhost:80/xna_highscores/";
        if (!prefix.EndsWith("/")) prefix += "/";

        var listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        Console.WriteLine("Highscore stand-in listening on " + prefix);

        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            ThreadPool.QueueUserWorkItem(_ => Handle(context));
        }
    }

    private static void Handle(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        int status = 200;
        string contentType = "text/plain; charset=utf-8";
        string body;
        try
        {
            NameValueCollection p = ReadParameters(request);
            string page = request.Url.AbsolutePath.Split('/').Last().ToLowerInvariant();
            switch (page)
            {
                case "newscore.php":
                    body = NewScore(p);
                    break;
                case "requestscores.php":
                    body = RequestScores(p);
                    contentType = "text/xml; charset=utf-8";
                    break;
                case "requestplace.php":
                    if (!int.TryParse(p["Score"], out int score))
                    {
                        status = 400;
                        body = "ERROR: Score must be an integer";
                        break;
                    }
                    body = RequestPlace(score, p["ModeID"] ?? p["Mode"]);
                    contentType = "text/xml; charset=utf-8";
                    break;
                default:
                    status = 404;
                    body = "ERROR: unknown page";
                    break;
            }
        }
        catch (Exception e)
        {
            status = 500;
            body = "ERROR: " + e.Message;
        }

        Console.WriteLine($"{DateTime.Now:HH:mm:ss} {request.HttpMethod} {request.Url.PathAndQuery} -> {status}");
        try
        {
            byte[] bytes = new UTF8Encoding(false).GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
        catch (Exception e)
        {
            Console.WriteLine("Could not send response: " + e.Message);
        }
    }

    // Query string first, then form fields from the body (body wins on duplicates).
    private static NameValueCollection ReadParameters(HttpListenerRequest request)
    {
        var p = HttpUtility.ParseQueryString(request.Url.Query, Encoding.UTF8);
        if (request.HasEntityBody)
        {
            string form;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                form = reader.ReadToEnd();
            NameValueCollection posted = HttpUtility.ParseQueryString(form, Encoding.UTF8);
            foreach (string key in posted.AllKeys)
                if (key != null) p[key] = posted[key];
        }
        return p;
    }

    private static string NewScore(NameValueCollection p)
    {
        string mode = p["Mode"] ?? "";
        string name = p["Name"] ?? "";
        string info = p["Info"] ?? "";
        string scoreText = p["Score"] ?? "";
        string hash = p["Hash"] ?? "";

        // Same computation as the client: ASCII bytes, MD5, lower-case hex.
        string expected = Convert.ToHexStringLower(
            MD5.HashData(Encoding.ASCII.GetBytes(mode + info + scoreText + Secret)));
        if (!string.Equals(hash, expected, StringComparison.OrdinalIgnoreCase))
            return "ERROR: wrong hash";
        if (!int.TryParse(scoreText, out int score))
            return "ERROR: Score must be an integer";

        lock (ScoresLock)
            Scores.Add(new Entry(++nextId, mode, name, info, score, DateTime.Now));
        return "OK";
    }

    private static string RequestScores(NameValueCollection p)
    {
        string mode = p["ModeID"] ?? p["Mode"];
        List<Entry> top;
        lock (ScoresLock)
            top = Scores.Where(e => mode == null || e.Mode == mode)
                        .OrderByDescending(e => e.Score).ThenBy(e => e.Id)
                        .Take(10).ToList();

        return new XElement("highscores",
            top.Select(e => new XElement("entry",
                new XElement("name", e.Name),
                new XElement("score", e.Score),
                new XElement("info", e.Info),
                new XElement("time", e.Time.ToString("yyyy-MM-dd HH:mm:ss"))))).ToString();
    }

    private static string RequestPlace(int score, string mode)
    {
        int above;
        lock (ScoresLock)
            above = Scores.Count(e => e.Score > score && (mode == null || e.Mode == mode));

        return new XElement("highscores",
            new XElement("entry",
                new XElement("score", score),
                new XElement("place", above + 1))).ToString();
    }
}
