// Dot.StreamObject: the framework's data layer, on SQLite through Mono.Data.Sqlite. Every value
// reaches SQL as a parameter; names of tables and columns are quoted.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Mono.Data.Sqlite;

namespace Dot.StreamObject
{
    /// <summary>
    /// Maps an entity property, or a query column, to its table and column. Name is the column's
    /// name in a row set, the column name unless given.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class AttributeMapping : Attribute
    {
        private string _Name;
        public string TableName { get; set; }
        public string ColumnName { get; set; }
        /// <summary>
        /// Name falls back to ColumnName while no name is set, and setting null restores that
        /// fallback; ZZQLite.Rows stores each value under Name and WebCellsPanel reads it back by
        /// Name.
        /// </summary>
        public string Name
        {
            get { return _Name ?? ColumnName; }
            set { _Name = value; }
        }
    }

    /// <summary>
    /// A row of one table, its properties mapped by AttributeMapping. Verified is set once the row
    /// is read from, or written to, the database.
    /// </summary>
    public class EntityObject
    {
        /// <summary>
        /// SaveChanges updates when this is set and inserts otherwise, so a new object whose key
        /// already exists in the table is inserted, not updated.
        /// </summary>
        public bool Verified { get; internal set; }

        /// <summary>
        /// Pairs each property carrying AttributeMapping with its mapping and skips the rest;
        /// callers take the table from the first pair, so a type with no mapped property makes
        /// their [0] throw.
        /// </summary>
        internal static List<KeyValuePair<AttributeMapping, PropertyInfo>> Mappings(Type oType)
        {
            List<KeyValuePair<AttributeMapping, PropertyInfo>> oMappings = new List<KeyValuePair<AttributeMapping, PropertyInfo>>();
            foreach (PropertyInfo oProperty in oType.GetProperties())
            {
                AttributeMapping oMapping = (AttributeMapping) Attribute.GetCustomAttribute(oProperty, typeof(AttributeMapping));
                if (oMapping != null) oMappings.Add(new KeyValuePair<AttributeMapping, PropertyInfo>(oMapping, oProperty));
            }
            return oMappings;
        }
    }

    /// <summary>
    /// A connection to the database file DbName. Writeable begins a transaction, which holds the
    /// connection until Commit, RollBack or Close; without one, each command opens and closes it.
    /// </summary>
    public class StreamContext
    {
        private string _DbName;
        private SqliteConnection _Connection;
        /// <summary>
        /// Non-null exactly while a transaction is open; Query hands it to each command and keeps
        /// the connection open while it is set.
        /// </summary>
        private SqliteTransaction _Transaction;

        /// <summary>Values that QueryRows binds by name to its command (set by ZZQLite.Make).</summary>
        public Dictionary<string, object> Parameters = new Dictionary<string, object>();

        public StreamContext(string cDbName)
        {
            _DbName = cDbName;
        }

        public bool Writeable
        {
            get { return _Transaction != null; }
            // Setting true begins a transaction only if none is open; setting false does nothing,
            // because a transaction ends only by Commit, RollBack or Close.
            set { if (value && _Transaction == null) _Transaction = Connection().BeginTransaction(); }
        }

        private SqliteConnection Connection()
        {
            if (_Connection == null)
            {
                _Connection = new SqliteConnection("Data Source=" + _DbName);
                _Connection.Open();
            }
            return _Connection;
        }

        public void Commit()
        {
            // Needs an open transaction, since _Transaction is used here without the null check
            // that RollBack makes; the connection stays open until Close or the next command run
            // outside a transaction.
            _Transaction.Commit();
            _Transaction = null;
        }

        public void RollBack()
        {
            if (_Transaction != null) _Transaction.Rollback();
            _Transaction = null;
        }

        public void Close()
        {
            if (_Transaction != null) _Transaction.Dispose();
            _Transaction = null;
            if (_Connection != null) _Connection.Dispose();
            _Connection = null;
        }

        /// <summary>Runs one statement with the named values; its rows, and their column names in oNames.</summary>
        public List<object[]> Query(string cSQL, IDictionary<string, object> oValues, List<string> oNames = null)
        {
            List<object[]> oRows = new List<object[]>();
            try
            {
                using (SqliteCommand oCommand = new SqliteCommand(cSQL, Connection(), _Transaction))
                {
                    foreach (KeyValuePair<string, object> oValue in oValues)
                    {
                        // A null value is bound as DBNull.Value so that it reaches SQLite as NULL;
                        // each key is the parameter name as it is written in the statement, such
                        // as @p0 or @c3.
                        oCommand.Parameters.AddWithValue(oValue.Key, oValue.Value ?? DBNull.Value);
                    }
                    using (SqliteDataReader oReader = oCommand.ExecuteReader())
                    {
                        // Column names are taken before any row is read, so a query that returns
                        // no rows still reports them.
                        for (int i = 0; oNames != null && i < oReader.FieldCount; i++) oNames.Add(oReader.GetName(i));
                        while (oReader.Read())
                        {
                            object[] oRow = new object[oReader.FieldCount];
                            oReader.GetValues(oRow);
                            oRows.Add(oRow);
                        }
                    }
                }
            }
            finally
            {
                // Runs on success and on error: outside a transaction every command opens and
                // closes its own connection, while inside one the connection stays open for the
                // next command.
                if (_Transaction == null) Close();
            }
            return oRows;
        }

        /// <summary>Runs one statement whose values are @p0, @p1...; each row by its column names.</summary>
        public List<VContexts> Contexts(string cSQL, params object[] oValues)
        {
            Dictionary<string, object> oNamed = new Dictionary<string, object>();
            // Values are named by position: Contexts(sql, "A", "B") binds @p0 to "A" and @p1 to
            // "B".
            for (int i = 0; i < oValues.Length; i++) oNamed["@p" + i] = oValues[i];
            List<string> oNames = new List<string>();
            List<VContexts> oContexts = new List<VContexts>();
            foreach (object[] oRow in Query(cSQL, oNamed, oNames))
            {
                VContexts oContext = new VContexts();
                // Every value becomes invariant-culture text, so 1.5 reads "1.5" whatever the
                // current culture, and NULL reads "".
                for (int i = 0; i < oNames.Count; i++) oContext[oNames[i]] = Convert.ToString(oRow[i], CultureInfo.InvariantCulture);
                oContexts.Add(oContext);
            }
            return oContexts;
        }

        /// <summary>The key columns of a table, from its schema.</summary>
        public List<string> KeyColumns(string cTable)
        {
            return Contexts("PRAGMA table_info(" + Quote(cTable) + ")").Where(o => o["pk"] != "0").Select(o => o["name"]).ToList();
        }

        /// <summary>Quotes a name such as TABLE.COLUMN part by part.</summary>
        public static string Quote(string cName)
        {
            // Each part is bracketed and any ']' removed, so "ZUTRNTPM.TRANS_TP_CODE" becomes
            // "[ZUTRNTPM].[TRANS_TP_CODE]" and no name can close its bracket early.
            return string.Join(".", cName.Split('.').Select(c => "[" + c.Replace("]", "") + "]"));
        }

        /// <summary>Reads the row with the entity's key into it; Verified when found.</summary>
        public void RetrieveEntity(EntityObject oEntity)
        {
            // The key condition is built from the entity's current key properties, so those must
            // be filled before the call.
            CriteriaRetrieve oCriteria = KeyCriteria(oEntity);
            oCriteria.Top = 1;
            List<EntityObject> oFound = Retrieve(oCriteria);
            // When no row is found the entity keeps its values and Verified stays as it was.
            if (oFound.Count == 0) return;
            foreach (KeyValuePair<AttributeMapping, PropertyInfo> o in EntityObject.Mappings(oEntity.GetType()))
            {
                // Copies every mapped property from the row that was read, the non-key ones too.
                o.Value.SetValue(oEntity, o.Value.GetValue(oFound[0]));
            }
            oEntity.Verified = true;
        }

        /// <summary>The first row that the criteria find, or null.</summary>
        public EntityObject RetrieveEntity(CriteriaRetrieve oCriteria)
        {
            // Top is set on the caller's criteria object and stays 1 afterwards.
            oCriteria.Top = 1;
            return Retrieve(oCriteria).FirstOrDefault();
        }

        public List<T> RetrieveEntitys<T>(CriteriaRetrieve oCriteria) where T : EntityObject
        {
            // Cast throws when the criteria's EntityType cannot be cast to T.
            return Retrieve(oCriteria).Cast<T>().ToList();
        }

        private List<EntityObject> Retrieve(CriteriaRetrieve oCriteria)
        {
            List<KeyValuePair<AttributeMapping, PropertyInfo>> oMappings = EntityObject.Mappings(oCriteria.EntityType);
            Dictionary<string, object> oValues = new Dictionary<string, object>();
            // Columns are listed unqualified in mapping order, the same order in which the loop
            // below reads them back by index.
            string cSQL = "SELECT " + string.Join(", ", oMappings.Select(o => Quote(o.Key.ColumnName)))
                + " FROM " + Quote(oMappings[0].Key.TableName);
            string cWhere = oCriteria.Where.Sql(oValues);
            if (cWhere != "") cSQL += " WHERE " + cWhere;
            if (oCriteria.Orders.Count > 0) cSQL += " ORDER BY " + string.Join(", ", oCriteria.Orders);
            if (oCriteria.Top > 0) cSQL += " LIMIT " + oCriteria.Top;
            List<EntityObject> oEntitys = new List<EntityObject>();
            foreach (object[] oRow in Query(cSQL, oValues))
            {
                EntityObject oEntity = (EntityObject) Activator.CreateInstance(oCriteria.EntityType);
                for (int i = 0; i < oMappings.Count; i++) oMappings[i].Value.SetValue(oEntity, FromDb(oRow[i], oMappings[i].Value.PropertyType));
                oEntity.Verified = true;
                oEntitys.Add(oEntity);
            }
            return oEntitys;
        }

        /// <summary>Inserts a new entity, or updates a verified one by its key.</summary>
        public void SaveChanges(EntityObject oEntity)
        {
            List<KeyValuePair<AttributeMapping, PropertyInfo>> oMappings = EntityObject.Mappings(oEntity.GetType());
            Dictionary<string, object> oValues = new Dictionary<string, object>();
            List<string> oNames = new List<string>();
            foreach (KeyValuePair<AttributeMapping, PropertyInfo> o in oMappings)
            {
                object oValue = o.Value.GetValue(oEntity);
                // A DateTime is written as text to whole seconds, its fractions dropped, and
                // DateTime.MinValue as NULL.
                if (oValue is DateTime) oValue = (DateTime) oValue == DateTime.MinValue ? null : ((DateTime) oValue).ToString("yyyy-MM-dd HH:mm:ss");
                // oNames.Count is read before the Add, so the values are @v0, @v1 and so on, in
                // mapping order.
                oValues["@v" + oNames.Count] = oValue;
                oNames.Add(Quote(o.Key.ColumnName));
            }
            string cTable = Quote(oMappings[0].Key.TableName);
            if (oEntity.Verified)
            {
                // The key values join the same dictionary as "@c" plus its count, after the @v
                // values: for ZUTRNTPMEntity's 14 mapped columns the key value is @c14. A key
                // changed since reading matches another row or none.
                string cWhere = KeyCriteria(oEntity).Where.Sql(oValues);
                Query("UPDATE " + cTable + " SET " + string.Join(", ", oNames.Select((c, i) => c + " = @v" + i)) + " WHERE " + cWhere, oValues);
            }
            else
            {
                Query("INSERT INTO " + cTable + " (" + string.Join(", ", oNames) + ") VALUES (" + string.Join(", ", oNames.Select((c, i) => "@v" + i)) + ")", oValues);
            }
            // After an insert the entity counts as stored, so a second SaveChanges updates it.
            oEntity.Verified = true;
        }

        public void DeleteEntity(EntityObject oEntity)
        {
            Dictionary<string, object> oValues = new Dictionary<string, object>();
            CriteriaRetrieve oCriteria = KeyCriteria(oEntity);
            Query("DELETE FROM " + Quote(EntityObject.Mappings(oEntity.GetType())[0].Key.TableName) + " WHERE " + oCriteria.Where.Sql(oValues), oValues);
            oEntity.Verified = false;
        }

        private CriteriaRetrieve KeyCriteria(EntityObject oEntity)
        {
            List<KeyValuePair<AttributeMapping, PropertyInfo>> oMappings = EntityObject.Mappings(oEntity.GetType());
            CriteriaRetrieve oCriteria = new CriteriaRetrieve(oEntity.GetType());
            Condition oCondition = oCriteria.NewCondition();
            // One "=" per key column of the schema; First throws when a key column has no property
            // mapped to it, and names are compared with case.
            foreach (string cKey in KeyColumns(oMappings[0].Key.TableName))
            {
                oCondition.Add(cKey, "=", oMappings.First(o => o.Key.ColumnName == cKey).Value.GetValue(oEntity));
            }
            return oCriteria;
        }

        private static object FromDb(object oValue, Type oType)
        {
            if (oValue == null || oValue is DBNull)
            {
                // NULL gives "" for a string, which has no constructor without parameters, and the
                // type's default for the other types: 0, false or DateTime.MinValue.
                return oType == typeof(string) ? "" : Activator.CreateInstance(oType);
            }
            // Dates are parsed from their text with the invariant culture, and "yyyy-MM-dd
            // HH:mm:ss" is the form that SaveChanges writes.
            if (oType == typeof(DateTime)) return DateTime.Parse(Convert.ToString(oValue, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            // Other types convert directly, so a SQLite integer 5, read as a long, becomes Int32 5
            // for ZSECURITY_RIGHT.
            return Convert.ChangeType(oValue, oType, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>What to read of one entity type: its condition, order and the most rows (0: all).</summary>
    public class CriteriaRetrieve
    {
        internal Type EntityType;
        internal Condition Where = new Condition();
        internal List<string> Orders = new List<string>();
        public int Top;

        public CriteriaRetrieve(Type oEntityType)
        {
            EntityType = oEntityType;
        }

        /// <summary>
        /// Replaces Where with a new empty condition and drops anything added before, unlike
        /// Condition.NewCondition, which adds a group.
        /// </summary>
        public Condition NewCondition()
        {
            Where = new Condition();
            return Where;
        }

        public void OrderBy(string cColumn, bool bAscending)
        {
            Orders.Add(StreamContext.Quote(cColumn) + (bAscending ? " ASC" : " DESC"));
        }
    }

    /// <summary>
    /// A condition: its own comparisons must all hold, and of its groups (NewCondition) any one;
    /// a group with nothing in it adds nothing.
    /// </summary>
    public class Condition
    {
        /// <summary>
        /// Each item holds a column, an operator and a value; the operator goes into the SQL text
        /// as given, and the value as a parameter.
        /// </summary>
        private List<object[]> _Items = new List<object[]>();
        private List<Condition> _Groups = new List<Condition>();

        public void Equals(string cColumn, string cValue) { Add(cColumn, "=", cValue); }
        public void GreaterThan(string cColumn, string cValue) { Add(cColumn, ">", cValue); }
        public void LessThan(string cColumn, string cValue) { Add(cColumn, "<", cValue); }

        /// <summary>The column holds the text anywhere in it; an empty column name adds nothing.</summary>
        public void Expression(string cColumn, string cText)
        {
            // The text is wrapped in '%', so "AB" matches "XABY"; any '%' or '_' inside the text
            // still works as a wildcard.
            if (cColumn != "") Add(cColumn, "LIKE", "%" + cText + "%");
        }

        public Condition NewCondition()
        {
            Condition oCondition = new Condition();
            _Groups.Add(oCondition);
            return oCondition;
        }

        public void Add(string cColumn, string cOperator, object oValue)
        {
            _Items.Add(new object[] { cColumn, cOperator, oValue });
        }

        internal string Sql(IDictionary<string, object> oValues)
        {
            List<string> oParts = new List<string>();
            foreach (object[] oItem in _Items)
            {
                string cName = "@c" + oValues.Count;
                oValues[cName] = oItem[2];
                oParts.Add(StreamContext.Quote((string) oItem[0]) + " " + oItem[1] + " " + cName);
            }
            List<string> oGroups = _Groups.Select(o => o.Sql(oValues)).Where(c => c != "").ToList();
            if (oGroups.Count > 0) oParts.Add("(" + string.Join(" OR ", oGroups) + ")");
            // An empty condition gives "", which callers test before writing WHERE.
            return oParts.Count == 0 ? "" : "(" + string.Join(" AND ", oParts) + ")";
        }
    }

    /// <summary>The rows of CommandText, read with the context's Parameters; at most Top of them (0: all).</summary>
    public class QueryRows
    {
        private StreamContext _Trans;
        private List<object[]> _Rows = new List<object[]>();
        private int _Row;
        public string CommandText = "";
        public int Top;

        public QueryRows(StreamContext oTrans)
        {
            _Trans = oTrans;
        }

        public void Open()
        {
            // Reads every row at once with the context's Parameters, which ZZQLite.Make sets for
            // this statement.
            _Rows = _Trans.Query(CommandText, _Trans.Parameters);
            // Top trims in memory: 25 rows with Top 10 remove the 15 rows from index 10 on.
            if (Top > 0 && _Rows.Count > Top) _Rows.RemoveRange(Top, _Rows.Count - Top);
            _Row = 0;
        }

        /// <summary>
        /// True at once for an empty result; the indexer below throws when read at EOF.
        /// </summary>
        public bool EOF { get { return _Row >= _Rows.Count; } }
        public object this[int iColumn] { get { return _Rows[_Row][iColumn]; } }
        public void MoveNext() { _Row++; }
        public void Close() { _Rows.Clear(); }
    }

    /// <summary>A row set: its declared columns, then rows added one by one, each with its PK_DATA.</summary>
    public class Wxf
    {
        /// <summary>
        /// The row being filled: AddNew starts a new one and Update adds this same object to Rows,
        /// so two Updates after one AddNew add it twice.
        /// </summary>
        private VContexts _Row = new VContexts();
        public List<AttributeMapping> Columns = new List<AttributeMapping>();
        public List<VContexts> Rows = new List<VContexts>();

        /// <summary>
        /// ZZQLite.Rows calls XDeclareStart, then XDeclare for each column, then XDeclareFinal,
        /// which empties Rows before new rows are added.
        /// </summary>
        public void XDeclareStart() { Columns.Clear(); }
        public void XDeclare(AttributeMapping oMapping) { Columns.Add(oMapping); }
        public void XDeclareFinal() { Rows.Clear(); }
        public void AddNew() { _Row = new VContexts(); }
        public void Update() { Rows.Add(_Row); }

        public object this[string cName]
        {
            get { return _Row[cName]; }
            set { _Row[cName] = Convert.ToString(value, CultureInfo.InvariantCulture); }
        }

        public string PK_DATA
        {
            get { return _Row["PK_DATA"]; }
            set { _Row["PK_DATA"] = value; }
        }
    }

    /// <summary>Named text values; a name not held reads as "".</summary>
    public class VContexts
    {
        private Dictionary<string, string> _Values = new Dictionary<string, string>();

        public string this[string cName]
        {
            // A name not held reads as "" instead of throwing; names are compared with case.
            get { string cValue; return _Values.TryGetValue(cName, out cValue) ? cValue : ""; }
            set { _Values[cName] = value ?? ""; }
        }

        /// <summary>
        /// The number of names held; UpdateCondition uses it to tell whether a permission row was
        /// found.
        /// </summary>
        public int Count { get { return _Values.Count; } }
        public IEnumerable<string> Keys { get { return _Values.Keys; } }
        public string getValue(string cName) { return this[cName]; }

        public int getInteger(string cName)
        {
            int iValue;
            // Text that is not an integer, "" included, leaves 0.
            int.TryParse(this[cName], out iValue);
            return iValue;
        }

        public bool getBoolean(string cName)
        {
            string cValue = this[cName].ToUpper();
            // Only these four spellings, in any case, are true; "" and "NO" are false.
            return cValue == "YES" || cValue == "Y" || cValue == "TRUE" || cValue == "1";
        }
    }
}
