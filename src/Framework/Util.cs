// Ixlelin.Framework.Util: small helpers.
using System;
using System.Text;
using Dot.StreamObject;

namespace Ixlelin.Framework.Util
{
    public static class Util
    {
        public static bool IsNullOrEmpty(string cText)
        {
            return string.IsNullOrEmpty(cText);
        }
    }

    /// <summary>
    /// Reads name/value pairs: parts split on Separator, each Base64 when DecodeBase64, and name
    /// and value split on the first Separatorb.
    /// </summary>
    public class Spliter
    {
        private string _Text;
        internal VContexts Values = new VContexts();
        public char Separator = '|';
        public char Separatorb = '=';
        public bool DecodeBase64;

        public Spliter(string cText)
        {
            _Text = cText ?? "";
        }

        public void Split()
        {
            foreach (string cPart in _Text.Split(Separator))
            {
                string cPair = DecodeBase64 ? Encoding.UTF8.GetString(Convert.FromBase64String(cPart)) : cPart;
                int i = cPair.IndexOf(Separatorb);
                if (i > 0) Values[cPair.Substring(0, i)] = cPair.Substring(i + 1);
            }
        }

        public string this[string cName] { get { return Values[cName]; } }
    }

    public class XConvert
    {
        public string ZZLiveBlock = "";
        public StreamContext Trans;

        /// <summary>A date as shown on a screen; "" for none.</summary>
        public string ToDateTimeString(DateTime dValue)
        {
            return dValue == DateTime.MinValue ? "" : dValue.ToString("yyyy/MM/dd HH:mm:ss");
        }

        public string ToString(string cText)
        {
            return cText ?? "";
        }
    }
}
