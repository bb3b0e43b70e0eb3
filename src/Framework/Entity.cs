// Ixlelin.Entity: the entities of the framework's tables.
using System;
using Dot.StreamObject;

namespace Ixlelin.Entity
{
    /// <summary>One row of ZUTRNTPM, the transaction types, keyed by TRANS_TP_CODE.</summary>
    public class ZUTRNTPMEntity : EntityObject
    {
        /// <summary>
        /// The table's key comes from its schema, and StreamContext.KeyCriteria matches each key
        /// column to the property with the same ColumnName; a key column with no mapped property
        /// makes that lookup throw.
        /// </summary>
        [AttributeMapping(TableName = "ZUTRNTPM", ColumnName = "TRANS_TP_CODE")]
        public String TRANS_TP_CODE { get; set; } = "";
        [AttributeMapping(TableName = "ZUTRNTPM", ColumnName = "TRANS_TP_NAME01")]
        public String TRANS_TP_NAME01 { get; set; } = "";
        [AttributeMapping(TableName = "ZUTRNTPM", ColumnName = "SIGN_CODE")]
        public String SIGN_CODE { get; set; } = "";
        /// <summary>
        /// SaveChanges writes DateTime.MinValue, the value of a date never set, as NULL and any
        /// other date as text to whole seconds; FromDb reads NULL back as DateTime.MinValue.
        /// </summary>
        [AttributeMapping(TableName = "ZUTRNTPM", ColumnName = "ZADD_DATE")]
        public DateTime ZADD_DATE { get; set; }
        [AttributeMapping(TableName = "ZUTRNTPM", ColumnName = "ZADD_USER")]
        public String ZADD_USER { get; set; } = "";
        [AttributeMapping(TableName = "ZUTRNTPM", ColumnName = "ZCHG_DATE")]
        public DateTime ZCHG_DATE { get; set; }
        [AttributeMapping(TableName = "ZUTRNTPM", ColumnName = "ZCHG_USER")]
        public String ZCHG_USER { get; set; } = "";
        /// <summary>
        /// ZZDataPermission.AccessCondition compares ZSECURITY_CODE1 to ZSECURITY_CODE6 with the
        /// user's SECURITY_CODE1 to SECURITY_CODE6, one condition for each code the user has.
        /// </summary>
        [AttributeMapping(TableName = "ZUTRNTPM", ColumnName = "ZSECURITY_CODE1")]
        public String ZSECURITY_CODE1 { get; set; } = "";
        [AttributeMapping(TableName = "ZUTRNTPM", ColumnName = "ZSECURITY_CODE2")]
        public String ZSECURITY_CODE2 { get; set; } = "";
        [AttributeMapping(TableName = "ZUTRNTPM", ColumnName = "ZSECURITY_CODE3")]
        public String ZSECURITY_CODE3 { get; set; } = "";
        [AttributeMapping(TableName = "ZUTRNTPM", ColumnName = "ZSECURITY_CODE4")]
        public String ZSECURITY_CODE4 { get; set; } = "";
        [AttributeMapping(TableName = "ZUTRNTPM", ColumnName = "ZSECURITY_CODE5")]
        public String ZSECURITY_CODE5 { get; set; } = "";
        [AttributeMapping(TableName = "ZUTRNTPM", ColumnName = "ZSECURITY_CODE6")]
        public String ZSECURITY_CODE6 { get; set; } = "";
        /// <summary>
        /// Once the user has a permission row, UpdateCondition and DeleteCondition allow only rows
        /// whose ZSECURITY_RIGHT is at most the user's SECURITY_RIGHT.
        /// </summary>
        [AttributeMapping(TableName = "ZUTRNTPM", ColumnName = "ZSECURITY_RIGHT")]
        public Int32 ZSECURITY_RIGHT { get; set; }
    }
}
