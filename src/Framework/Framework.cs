// Ixlelin.Framework: what every part of a screen shares.
using System;
using System.Configuration;
using System.IO;
using System.Text;
using System.Web;
using Dot.StreamObject;

namespace Ixlelin.Framework
{
    public static class ZZGeneral
    {
        /// <summary>The database file that the setting DbName names, from the application's folder; read once.</summary>
        private static readonly string _DbName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["DbName"] ?? "");

        public static string DbName()
        {
            return _DbName;
        }

        public static string Base64Encoder(string cText)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(cText ?? ""));
        }

        /// <summary>A value of the current request, "" when it has none.</summary>
        public static string XRequest(string cName)
        {
            return HttpContext.Current == null ? "" : HttpContext.Current.Request[cName] ?? "";
        }
    }

    /// <summary>Debug lines go to the trace listeners while IXLELIN_DEBUG_LOG is on; errors to standard error.</summary>
    public static class ZZTrace
    {
        public static bool IXLELIN_DEBUG_LOG = false;

        public static void Debug(string cFile, string cText)
        {
            if (IXLELIN_DEBUG_LOG) System.Diagnostics.Trace.WriteLine(cFile + ": " + cText);
        }

        public static void Error(string cFile, object oError)
        {
            Console.Error.WriteLine(cFile + ": " + oError);
        }
    }

    /// <summary>A rule that a record breaks: the field (Name), the rule (Logistic) and what broke it (Refx).</summary>
    public class LogisticException : Exception
    {
        public string Name;
        public string Logistic;
        public string Refx;

        public LogisticException(string cName, string cLogistic, string cRefx) : base(cLogistic)
        {
            Name = cName;
            Logistic = cLogistic;
            Refx = cRefx;
        }
    }

    /// <summary>What an event hands to the business object.</summary>
    public class XEventArgs
    {
        public string UDEF_CODE = "";
        public string Events = "";
        public string STATUS_CODE = "";
        public string Sender = "";
        public int Top;
        public VContexts Data = new VContexts();
    }
}
