/*
 * Talks to a remote high-score service through HTTP form posts: postScore submits a signed score,
 * getPlace asks where a score ranks, and getScore fetches a list of entries. Each public method
 * builds a URL-encoded body and sends it through webPost. postScore returns the trimmed reply
 * text; the other two hand the reply to the shared HighscoreParser and return what it exposes. The
 * parser lives as long as this object, so each getScore call replaces the table from the previous
 * one.
 */
namespace RecycleGame.Scores.Highscore
{
    using System;
    using System.IO;
    using System.Net;
    using System.Security.Cryptography;
    using System.Text;
    using System.Web;

    public class Highscore
    {
        /// <summary>
        /// Shared by getScore and getPlace; its Place keeps its last value between calls.
        /// </summary>
        private HighscoreParser highscoreParser;
        private string response;
        private string testHash;

        public Highscore()
        {
            this.highscoreParser = new HighscoreParser();
            this.response = "";
        }

        public string postScore(string modeId, string name, string info, string score)
        {
            this.testHash = this.hashString("ola");
            // The hash covers mode, info and score plus a fixed suffix; the name is not among the
            // hashed fields.
            string hashInput = modeId + info + score + "SuperSecretPasswordString";
            // Each value is URL-encoded so that characters such as & or = in player text cannot
            // split or add form fields.
            string postString = "Mode=" + HttpUtility.UrlEncode(modeId) +
                "&Name=" + HttpUtility.UrlEncode(name) + "&Info=" + HttpUtility.UrlEncode(info) +
                "&Score=" + HttpUtility.UrlEncode(score) + "&Hash=" +
                HttpUtility.UrlEncode(this.hashString(hashInput));
            string responseString = this.webPost("http://localhost/xna_highscores/newScore.php", postString);
            // Trim drops surrounding whitespace such as a trailing newline, so callers can compare
            // the reply text directly.
            return responseString.Trim();
        }

        /// <summary>
        /// Returns the MD5 digest as 32 lowercase hex characters, two per byte; Encoding.ASCII
        /// turns any non-ASCII character into '?' before hashing.
        /// </summary>
        private string hashString(string str)
        {
            MD5CryptoServiceProvider provider = new MD5CryptoServiceProvider();
            byte[] bytes = Encoding.ASCII.GetBytes(str);
            bytes = provider.ComputeHash(bytes);
            string hash = "";
            for (int i = 0; i < bytes.Length; i++)
            {
                // "x2" pads to two digits, so byte 10 becomes "0a" rather than "a", keeping every
                // hash the same length.
                hash = hash + bytes[i].ToString("x2").ToLower();
            }
            return hash;
        }

        public HighscoreTable getScore()
        {
            // Mode and format are fixed, so every call requests the same top-ten list for mode 1.
            int modeID = 1;
            string format = "TOP10";
            string postString = "ModeID=" + modeID + "&Format=" + format;
            this.response = this.webPost("http://localhost/xna_highscores/requestScores.php", postString);
            // XElement.Parse throws if the reply is not well-formed XML, so a server error page
            // surfaces here as an exception.
            this.highscoreParser.parseHighscore(this.response);
            return this.highscoreParser.HighscoreTable;
        }

        public int getPlace(string score)
        {
            this.testHash = this.hashString("ola");
            string postString = "Score=" + HttpUtility.UrlEncode(score);
            string responseString = this.webPost("http://localhost/xna_highscores/requestPlace.php", postString);
            // If the reply holds no entry element, Place keeps the value from an earlier call, or
            // 0 before any.
            this.highscoreParser.parsePlace(responseString);
            return this.highscoreParser.Place;
        }

        /// <summary>
        /// Sends postString as a UTF-8 form body and returns the whole response body as text; any
        /// exception propagates after the finally block closes whatever had been opened.
        /// </summary>
        private string webPost(string uri, string postString)
        {
            Stream resStream = null;
            StreamReader sr = null;
            WebResponse webResponse = null;
            string s = null;
            WebRequest request = WebRequest.Create(uri);
            request.Method = "POST";
            byte[] postBytes = Encoding.UTF8.GetBytes(postString);
            request.ContentType = "application/x-www-form-urlencoded";
            // ContentLength must be the byte count, not the character count, e.g. "é" is one
            // character but two UTF-8 bytes.
            request.ContentLength = postBytes.Length;
            try
            {
                resStream = request.GetRequestStream();
                resStream.Write(postBytes, 0, postBytes.Length);
                // The request stream is closed before GetResponse so the body is complete when the
                // request is sent.
                resStream.Close();
                webResponse = request.GetResponse();
                // The cast assumes an HTTP response; the status description is written to the
                // console.
                Console.WriteLine(((HttpWebResponse)webResponse).StatusDescription);
                resStream = webResponse.GetResponseStream();
                sr = new StreamReader(resStream);
                s = sr.ReadToEnd();
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                }
                if (resStream != null)
                {
                    resStream.Close();
                }
                if (webResponse != null)
                {
                    webResponse.Close();
                }
            }
            return s;
        }
    }
}
