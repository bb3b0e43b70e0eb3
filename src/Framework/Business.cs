// Ixlelin.Framework.Business: rights, settings, defaults and queries that the business objects read
// from the framework's tables (src/schema.sql).
using System;
using System.Collections.Generic;
using System.Linq;
using Dot.StreamObject;

namespace Ixlelin.Framework.Business
{
    /// <summary>A business object: it works on the transaction Trans for the logon user.</summary>
    public class BLogic
    {
        public StreamContext Trans;
        public string ZZLiveBlock = "";
        public string ZZLOGON_ID = "";
    }

    /// <summary>The rights of a user on a screen (ZZDOCSPERM): ACCESS, ADDNEW, UPDATE, DELETE, SECURITY_CODE.</summary>
    public class ZZDocsPermission
    {
        public StreamContext Trans;
        public string ZZLiveBlock = "";

        public bool AccessRight(string cUID_CODE, string cLOGON_ID, string cRIGHT_CODE)
        {
            return Trans.Contexts("SELECT 1 FROM ZZDOCSPERM WHERE UID_CODE = @p0 AND LOGON_ID = @p1 AND RIGHT_CODE = @p2",
                cUID_CODE, cLOGON_ID, cRIGHT_CODE).Count > 0;
        }
    }

    /// <summary>
    /// The data permission of a user on a table (ZZDATAPERM): the rows read must carry the user's
    /// security codes, and the rows updated or deleted a security right no higher than the user's.
    /// A user without a row for the table is not restricted.
    /// </summary>
    public class ZZDataPermission
    {
        public StreamContext Trans;
        public string ZZLiveBlock = "";
        public string TABLE_NAME = "";
        public string ZZLOGON_ID = "";
        public VContexts ACCESS_AUTH = new VContexts();

        public void DataAccessRight()
        {
            ACCESS_AUTH = Trans.Contexts("SELECT * FROM ZZDATAPERM WHERE LOGON_ID = @p0 AND TABLE_NAME = @p1", ZZLOGON_ID, TABLE_NAME)
                .FirstOrDefault() ?? new VContexts();
        }

        public void AccessCondition(Condition oCondition)
        {
            for (int i = 1; i <= 6; i++)
            {
                string cCode = ACCESS_AUTH.getValue("SECURITY_CODE" + i);
                if (cCode != "") oCondition.Equals("ZSECURITY_CODE" + i, cCode);
            }
        }

        public void UpdateCondition(Condition oCondition)
        {
            AccessCondition(oCondition);
            if (ACCESS_AUTH.Count > 0) oCondition.Add("ZSECURITY_RIGHT", "<=", ACCESS_AUTH.getInteger("SECURITY_RIGHT"));
        }

        public void DeleteCondition(Condition oCondition)
        {
            UpdateCondition(oCondition);
        }
    }

    /// <summary>Settings (ZZSETTING): the user's own value, else the one for everyone ('').</summary>
    public class ZZSetting
    {
        public StreamContext Trans;
        public string ZZLOGON_ID = "";

        public bool getBoolean(string cSETTING_CODE, string cDefault)
        {
            VContexts oRow = Trans.Contexts("SELECT SETTING_VALUE FROM ZZSETTING WHERE SETTING_CODE = @p0 AND LOGON_ID IN (@p1, '') ORDER BY LOGON_ID DESC",
                cSETTING_CODE, ZZLOGON_ID).FirstOrDefault();
            return (oRow == null ? cDefault : oRow["SETTING_VALUE"]).ToUpper() == "YES";
        }
    }

    /// <summary>The default values of a screen's columns (ZZDEFAULT); a column without one keeps its value.</summary>
    public class ZZDefault
    {
        public StreamContext Trans;
        public string UID_CODE = "";
        public string ZZLiveBlock = "";
        public string ZZLOGON_ID = "";

        public string getDefault(string cCOLUMN_NAME, string cValue)
        {
            VContexts oRow = Trans.Contexts("SELECT DEFAULT_VALUE FROM ZZDEFAULT WHERE UID_CODE = @p0 AND COLUMN_NAME = @p1",
                UID_CODE, cCOLUMN_NAME).FirstOrDefault();
            return oRow == null ? cValue : oRow["DEFAULT_VALUE"];
        }
    }

    /// <summary>
    /// Builds a seeded query (ZZUSQL: its columns in order) as oZZQLite, at most Restrict rows
    /// (0: all), restricted to the rows that the data permission of the live block's user allows.
    /// </summary>
    public class ZZSQLStatement
    {
        public StreamContext Trans;
        public string UID_CODE = "";
        public string ZZLiveBlock = "";
        public int Restrict;
        public ZZQLite oZZQLite;
        internal string ZZLOGON_ID;

        public void Process(string cUSQL_CODE)
        {
            oZZQLite = new ZZQLite();
            oZZQLite.Trans = Trans;
            oZZQLite.Restrict = Restrict;
            foreach (VContexts oRow in Trans.Contexts("SELECT TABLE_NAME, COLUMN_NAME FROM ZZUSQL WHERE USQL_CODE = @p0 ORDER BY ORDINAL", cUSQL_CODE))
            {
                AttributeMapping oMapping = new AttributeMapping();
                oMapping.TableName = oRow["TABLE_NAME"];
                oMapping.ColumnName = oRow["COLUMN_NAME"];
                oZZQLite.AttributeMappings.Add(oMapping);
            }
            ZZDataPermission oPermission = new ZZDataPermission();
            oPermission.Trans = Trans;
            oPermission.TABLE_NAME = oZZQLite.AttributeMappings[0].TableName;
            oPermission.ZZLOGON_ID = ZZLOGON_ID = Trans.Contexts("SELECT LOGON_ID FROM ZZLIVE WHERE LIVE_BLOCK = @p0", ZZLiveBlock).Select(o => o["LOGON_ID"]).FirstOrDefault();
            oPermission.DataAccessRight();
            Condition oCondition = new Condition();
            oPermission.AccessCondition(oCondition);
            oZZQLite.Wheres.Add(oCondition);
        }
    }

    /// <summary>
    /// One query on the first column's table, ordered by its first column. Make writes the
    /// statement and puts its values into the transaction's Parameters.
    /// </summary>
    public class ZZQLite
    {
        internal List<Condition> Wheres = new List<Condition>();
        public StreamContext Trans;
        public int Restrict;
        public string SQLStatement = "";
        public List<AttributeMapping> AttributeMappings = new List<AttributeMapping>();

        /// <summary>
        /// Rows whose columns hold the text: one column, or for ZZLOOKUP_ANY_COLUMN a ';' list of
        /// which any one may. No column or no text adds nothing.
        /// </summary>
        public void AddXWhereClause(string cKind, string cColumns, string cText)
        {
            if (string.IsNullOrEmpty(cColumns) || string.IsNullOrEmpty(cText)) return;
            Condition oCondition = new Condition();
            foreach (string cColumn in cColumns.Split(';'))
            {
                oCondition.NewCondition().Expression(cColumn, cText);
            }
            Wheres.Add(oCondition);
        }

        public void Make()
        {
            Dictionary<string, object> oValues = new Dictionary<string, object>();
            List<string> oWheres = Wheres.Select(o => o.Sql(oValues)).Where(c => c != "").ToList();
            SQLStatement = "SELECT " + string.Join(", ", AttributeMappings.Select(o => StreamContext.Quote(o.TableName + "." + o.ColumnName)))
                + " FROM " + StreamContext.Quote(AttributeMappings[0].TableName)
                + (oWheres.Count > 0 ? " WHERE " + string.Join(" AND ", oWheres) : "")
                + " ORDER BY " + StreamContext.Quote(AttributeMappings[0].ColumnName)
                + (Restrict > 0 ? " LIMIT " + Restrict : "");
            Trans.Parameters = oValues;
        }

        /// <summary>The rows of the query, each with PK_DATA: its key columns as Base64 "COLUMN=value", joined by '|'.</summary>
        public Wxf Rows()
        {
            QueryRows oRows = new QueryRows(Trans);
            oRows.CommandText = SQLStatement;
            oRows.Open();
            Wxf oWxf = new Wxf();
            oWxf.XDeclareStart();
            AttributeMappings.ForEach(oWxf.XDeclare);
            oWxf.XDeclareFinal();
            ZZCOLUMN oColumn = new ZZCOLUMN();
            oColumn.Trans = Trans;
            List<bool> oIsKey = AttributeMappings.Select(o => { oColumn.getDefault(o.TableName, o.ColumnName); return oColumn.PK_COLUMN_BIT; }).ToList();
            for (; !oRows.EOF; oRows.MoveNext())
            {
                oWxf.AddNew();
                List<string> oKeys = new List<string>();
                for (int i = 0; i < AttributeMappings.Count; i++)
                {
                    oWxf[AttributeMappings[i].Name] = oRows[i];
                    if (oIsKey[i]) oKeys.Add(ZZGeneral.Base64Encoder(AttributeMappings[i].ColumnName + "=" + oRows[i]));
                }
                oWxf.PK_DATA = string.Join("|", oKeys);
                oWxf.Update();
            }
            return oWxf;
        }
    }

    /// <summary>A column's definition from the schema: PK_COLUMN_BIT when it is part of its table's key.</summary>
    public class ZZCOLUMN
    {
        public StreamContext Trans;
        public bool PK_COLUMN_BIT;

        public void getDefault(string cTABLE_NAME, string cCOLUMN_NAME)
        {
            PK_COLUMN_BIT = Trans.KeyColumns(cTABLE_NAME).Contains(cCOLUMN_NAME);
        }
    }

    /// <summary>The key library of document headers; this screen only hands it the transaction.</summary>
    public class ZZHDKeyLib
    {
        public StreamContext Trans;
    }
}
