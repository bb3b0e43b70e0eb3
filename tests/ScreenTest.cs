/*
 * Builds a fresh SQLite database from schema.sql before each test and gives tests helpers that
 * drive the screen's handler as the host does. Page turns name=value pairs into a request and
 * returns the HTML the handler writes. Post replays a page's own inputs with overrides, and Value,
 * Exceptions and List read fields, errors and list rows back out of that HTML. Rows and Add reach
 * the table directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Dot.StreamObject;
using Ixlelin.Framework;
using Ixlelin.UserPanel;
using Mono.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UID02125A.Tests
{
    /// <summary>Each test on a fresh database made from the schema; the helpers drive the screen as the host does.</summary>
    public class ScreenTest : IDisposable
    {
        /// <summary>
        /// Every test uses this one file, and Page sets the static HttpContext.Current, so the
        /// assembly turns off parallel test runs.
        /// </summary>
        protected static readonly string Db = ZZGeneral.DbName();
        private UID02125AM _Logic;

        public ScreenTest()
        {
            // Deleting the file first keeps rows from an earlier test from carrying over; the
            // whole schema script then runs as one command.
            File.Delete(Db);
            using (SqliteConnection oConnection = new SqliteConnection("Data Source=" + Db))
            using (SqliteCommand oCommand = new SqliteCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql")), oConnection))
            {
                oConnection.Open();
                oCommand.ExecuteNonQuery();
            }
        }

        public void Dispose()
        {
            // Trans is only open once Logic has been called, and Logic calls this first, so at
            // most one transaction stays open.
            if (_Logic != null) _Logic.Trans.Close();
        }

        protected static void Add(string cCode, string cName, string cSecurity = "", int iRight = 0)
        {
            Rows("INSERT INTO ZUTRNTPM (TRANS_TP_CODE, TRANS_TP_NAME01, SIGN_CODE, ZSECURITY_CODE1, ZSECURITY_RIGHT) VALUES (@p0, @p1, '+', @p2, @p3)",
                cCode, cName, cSecurity, iRight);
        }

        protected static List<VContexts> Rows(string cSQL, params object[] oValues)
        {
            return new StreamContext(Db).Contexts(cSQL, oValues);
        }

        /// <summary>The business object as the screen action sets it up, on its own writeable transaction.</summary>
        protected UID02125AM Logic(string cLOGON_ID)
        {
            // Closes the previous object's transaction first; Trans and ZZLOGON_ID are set before
            // Initialize is called.
            Dispose();
            _Logic = new UID02125AM();
            _Logic.Trans = new StreamContext(Db);
            _Logic.Trans.Writeable = true;
            _Logic.ZZLOGON_ID = cLOGON_ID;
            _Logic.Initialize();
            return _Logic;
        }

        /// <summary>The page that the start writes for a request of "name=value" pairs (live block ADMIN-BLOCK unless given).</summary>
        protected static string Page(params string[] cValues)
        {
            Dictionary<string, string> oValues = new Dictionary<string, string> { { "ZZLiveBlock", "ADMIN-BLOCK" } };
            // Each pair splits at its first '=', so "a=b=c" gives key a and value "b=c". A later
            // pair with the same key replaces an earlier one, which is how Post's overrides win. A
            // pair with no '=' throws.
            foreach (string c in cValues) oValues[c.Substring(0, c.IndexOf('='))] = c.Substring(c.IndexOf('=') + 1);
            StringWriter oWriter = new StringWriter();
            HttpContext oContext = new HttpContext(new HttpRequest("", "http://127.0.0.1/",
                string.Join("&", oValues.Select(o => HttpUtility.UrlEncode(o.Key) + "=" + HttpUtility.UrlEncode(o.Value)))), new HttpResponse(oWriter));
            HttpContext.Current = oContext;
            new UID02125AH().ProcessRequest(oContext);
            return oWriter.ToString();
        }

        /// <summary>Posts a page's own fields back, with these values instead.</summary>
        protected static string Post(string cPage, params string[] cValues)
        {
            // Only inputs written as type hidden or text, then name, then value are matched, so
            // checkboxes, dates, numbers and selects are not resent. Values are HTML-decoded so
            // that Page's URL-encoding sends the original text. cValues come last so that they
            // override.
            return Page(Regex.Matches(cPage, "<input type=\"(?:hidden|text)\" name=\"([^\"]*)\" value=\"([^\"]*)\"").Cast<Match>()
                .Select(o => o.Groups[1].Value + "=" + HttpUtility.HtmlDecode(o.Groups[2].Value)).Concat(cValues).ToArray());
        }

        protected static string Value(string cPage, string cName)
        {
            return HttpUtility.HtmlDecode(Regex.Match(cPage, "name=\"" + cName + "\" value=\"([^\"]*)\"").Groups[1].Value);
        }

        protected static string Exceptions(string cPage)
        {
            // The dot does not cross line breaks, so the list must sit on one line; when there is
            // no list the result is an empty string, which the tests read as no errors.
            return Regex.Match(cPage, "<ul class=\"Exceptions\">(.*?)</ul>").Groups[1].Value;
        }

        /// <summary>The codes of the list's rows on a page.</summary>
        protected static string List(string cPage)
        {
            // Takes the first cell of each row whose tag holds PICKUP, in page order; with no rows
            // this gives an empty string, which still splits into one element.
            return string.Join(",", Regex.Matches(cPage, "PICKUP[^>]*><td>([^<]*)<").Cast<Match>().Select(o => o.Groups[1].Value));
        }
    }
}
