/*
 * Checks the jobs of the business object UID02125AM, each test seeding rows through Add, getting
 * the object for a named user through Logic, calling one job and comparing either the flattened
 * exception codes or the rows read back. The users differ by right: ADMIN may do everything,
 * VIEWER may not add, update or delete, NOBODY may not even read, and NORTH only reaches rows
 * under its security code. Tests that read the table after a write commit the object's Trans
 * first.
 */
using System.Linq;
using Dot.StreamObject;
using Ixlelin.Framework;
using Ixlelin.UserPanel;
using Xunit;

namespace UID02125A.Tests
{
    /// <summary>The jobs of the business object UID02125AM as the screen action calls them, and their rules.</summary>
    public class BusinessTests : ScreenTest
    {
        /// <summary>
        /// Only code, name and sign are set; each left out defaults to "", which the jobs treat as
        /// a missing value.
        /// </summary>
        static UID02125AE Entity(string cCode, string cName = "", string cSign = "")
        {
            return new UID02125AE { TRANS_TP_CODE = cCode, TRANS_TP_NAME01 = cName, SIGN_CODE = cSign };
        }

        static string Codes(UID02125AE oEntity)
        {
            // Joins exceptions as "Name:Logistic" in their order, so "" means the job raised none
            // and two misses read "TRANS_TP_CODE:DataMiss,TRANS_TP_NAME01:DataMiss".
            return string.Join(",", oEntity.Exceptions.Select(o => o.Name + ":" + o.Logistic));
        }

        static XEventArgs Args(string cUDEF_CODE, string cColumns = "", string cText = "")
        {
            XEventArgs oArgs = new XEventArgs { UDEF_CODE = cUDEF_CODE };
            // Only LOOKUP carries the search text and column list; for any other code both
            // arguments are dropped.
            if (cUDEF_CODE == "LOOKUP")
            {
                oArgs.Data["LOOKUP_DATA"] = cText;
                oArgs.Data["LOOKUP_COLUMN_NAME"] = cColumns;
            }
            return oArgs;
        }

        [Fact]
        public void AddNew_stores_the_row_stamped_with_the_user_and_its_security_codes()
        {
            UID02125AM oLogic = Logic("NORTH");
            // The padded code " T1 " is stored as "T1", as the row check below shows.
            UID02125AE oEntity = oLogic.AddNew(Entity(" T1 ", "Sales", "+"));
            oLogic.Trans.Commit();
            // The user's right comes back on the entity: 30 for NORTH here, 0 for ADMIN after an
            // update.
            Assert.Equal("Verified|30", oEntity.DATA_STATUS_CODE + "|" + oEntity.USECURITY_RIGHT);
            VContexts oRow = Assert.Single(Rows("SELECT * FROM ZUTRNTPM"));
            Assert.Equal("T1|Sales|+|NORTH|NORTH|30", string.Join("|", new[] { "TRANS_TP_CODE", "TRANS_TP_NAME01", "SIGN_CODE", "ZADD_USER", "ZSECURITY_CODE1", "ZSECURITY_RIGHT" }.Select(c => oRow[c])));
            Assert.NotEqual("", oRow["ZADD_DATE"]);
        }

        [Fact]
        public void AddNew_refuses_missing_fields_an_existing_code_and_a_user_without_the_right()
        {
            Add("T1", "Sales");
            // A code of only spaces counts as missing, and every missing field is reported, code
            // before name.
            Assert.Equal("TRANS_TP_CODE:DataMiss,TRANS_TP_NAME01:DataMiss", Codes(Logic("ADMIN").AddNew(Entity("  "))));
            Assert.Equal("TRANS_TP_CODE:DataExist", Codes(Logic("ADMIN").AddNew(Entity("T1", "Again"))));
            // A refused right is named after the screen, not a field.
            Assert.Equal("UID02125A:NotAddnewRight", Codes(Logic("VIEWER").AddNew(Entity("T2", "New"))));
        }

        [Fact]
        public void Update_changes_name_and_sign_and_stamps_the_change()
        {
            Add("T1", "Sales");
            UID02125AM oLogic = Logic("ADMIN");
            UID02125AE oEntity = oLogic.Update(Entity("T1", "Returns", "-"));
            oLogic.Trans.Commit();
            Assert.Equal("Verified|ADMIN|0", oEntity.DATA_STATUS_CODE + "|" + oEntity.UZCHG_USER + "|" + oEntity.USECURITY_RIGHT);
            VContexts oRow = Rows("SELECT * FROM ZUTRNTPM")[0];
            Assert.Equal("Returns|-|ADMIN", oRow["TRANS_TP_NAME01"] + "|" + oRow["SIGN_CODE"] + "|" + oRow["ZCHG_USER"]);
            Assert.NotEqual("", oRow["ZCHG_DATE"]);
        }

        [Fact]
        public void Delete_removes_the_row()
        {
            Add("T1", "Sales");
            UID02125AM oLogic = Logic("ADMIN");
            Assert.Equal("", Codes(oLogic.Delete(Entity("T1"))));
            oLogic.Trans.Commit();
            Assert.Empty(Rows("SELECT * FROM ZUTRNTPM"));
        }

        [Fact]
        public void Update_and_Delete_refuse_unknown_codes_and_users_without_the_right()
        {
            Add("T1", "Sales");
            Assert.Equal("TRANS_TP_CODE:DataNotFd", Codes(Logic("ADMIN").Update(Entity("NONE", "x"))));
            Assert.Equal("TRANS_TP_CODE:DataNotFd", Codes(Logic("ADMIN").Delete(Entity("NONE"))));
            Assert.Equal("TRANS_TP_CODE:DataMiss", Codes(Logic("ADMIN").Delete(Entity(""))));
            Assert.Equal("UID02125A:NotUpdateRight", Codes(Logic("VIEWER").Update(Entity("T1", "x"))));
            Assert.Equal("UID02125A:NotDeleteRight", Codes(Logic("VIEWER").Delete(Entity("T1"))));
            // NOBODY is refused even a read with NotAccessRight.
            Assert.Equal("UID02125A:NotAccessRight", Codes(Logic("NOBODY").Retrieves(Args("FIRST"), Entity(""))));
        }

        /// <summary>
        /// With A, B and C seeded, cCurrent is the code on screen: CANCEL goes back to the first
        /// row whatever is current, "" re-reads the current row, and moving past either end keeps
        /// the current row and adds DataEOF or DataBOF.
        /// </summary>
        [Theory]
        [InlineData("FIRST", "", "A", "")]
        [InlineData("LAST", "", "C", "")]
        [InlineData("NEXT", "A", "B", "")]
        [InlineData("PREV", "C", "B", "")]
        [InlineData("CANCEL", "C", "A", "")]
        [InlineData("", "B", "B", "")]
        [InlineData("NEXT", "C", "C", "TRANS_TP_CODE:DataEOF")]
        [InlineData("PREV", "A", "A", "TRANS_TP_CODE:DataBOF")]
        public void Retrieves_moves_through_the_records(string cUDEF_CODE, string cCurrent, string cExpected, string cExceptions)
        {
            Add("A", "Purchase");
            Add("B", "Sales");
            Add("C", "Costs");
            UID02125AE oEntity = Logic("ADMIN").Retrieves(Args(cUDEF_CODE), Entity(cCurrent));
            Assert.Equal(cExpected + "|" + cExceptions, oEntity.TRANS_TP_CODE + "|" + Codes(oEntity));
        }

        [Fact]
        public void Retrieves_on_an_empty_table_is_blank_and_in_descending_order_starts_at_the_end()
        {
            // An empty table yields DataBlank on FIRST, while CANCEL still leaves the entity
            // Verified.
            Assert.Equal("TRANS_TP_CODE:DataBlank", Codes(Logic("ADMIN").Retrieves(Args("FIRST"), Entity(""))));
            Assert.Equal("Verified", Logic("ADMIN").Retrieves(Args("CANCEL"), Entity("")).DATA_STATUS_CODE);
            Dispose();
            Add("A", "Purchase");
            Add("B", "Sales");
            // Turning ZZOrderByAsc off reverses the walk: FIRST lands on B and NEXT from B moves
            // to A.
            Rows("UPDATE ZZSETTING SET SETTING_VALUE = 'NO' WHERE SETTING_CODE = 'ZZOrderByAsc'");
            Assert.Equal("B", Logic("ADMIN").Retrieves(Args("FIRST"), Entity("")).TRANS_TP_CODE);
            Assert.Equal("A", Logic("ADMIN").Retrieves(Args("NEXT"), Entity("B")).TRANS_TP_CODE);
        }

        [Theory]
        [InlineData("ZUTRNTPM.TRANS_TP_NAME01;", "ale", "B")]
        [InlineData(";ZUTRNTPM.TRANS_TP_CODE;ZUTRNTPM.TRANS_TP_NAME01;ZUTRNTPM.SIGN_CODE", "ale", "B")]
        [InlineData("TRANS_TP_CODE", "C", "C")]
        [InlineData("TRANS_TP_CODE", "none", "")]
        public void Retrieves_LOOKUP_finds_the_first_row_where_any_listed_column_holds_the_text(string cColumns, string cText, string cExpected)
        {
            Add("A", "Purchase");
            Add("B", "Sales");
            Add("C", "Costs");
            Assert.Equal(cExpected, Logic("ADMIN").Retrieves(Args("LOOKUP", cColumns, cText), Entity("")).TRANS_TP_CODE);
        }

        [Fact]
        public void Default_takes_the_seeded_defaults_and_UserDefine_passes_the_entity_through()
        {
            // Default discards what the entity held: code and name become blank and sign "+".
            UID02125AE oEntity = Logic("ADMIN").Default(Entity("OLD", "Old", "x"));
            Assert.Equal("||+", oEntity.TRANS_TP_CODE + "|" + oEntity.TRANS_TP_NAME01 + "|" + oEntity.SIGN_CODE);
            // UserDefine hands back the very same instance.
            Assert.Same(oEntity, Logic("ADMIN").UserDefine(new XEventArgs(), oEntity));
        }

        [Fact]
        public void Search_returns_the_rows_of_the_query_with_their_keys()
        {
            Add("A", "Purchase");
            Add("B", "Sales");
            XEventArgs oArgs = new XEventArgs { Top = 10 };
            // T1 names the column and V1 the text to find; "ale" matches only B's "Sales".
            oArgs.Data["T1"] = "ZUTRNTPM.TRANS_TP_NAME01";
            oArgs.Data["V1"] = "ale";
            VContexts oRow = Assert.Single(Logic("ADMIN").Search(oArgs, Entity("")).Wxf.Rows);
            Assert.Equal("B|Sales", oRow["TRANS_TP_CODE"] + "|" + oRow["TRANS_TP_NAME01"]);
            // The row's PK_DATA equals the key of an entity built from the code alone.
            Assert.Equal(Entity("B").PK_DATA, oRow["PK_DATA"]);
            Assert.Equal(2, Logic("ADMIN").Search(new XEventArgs { Top = 10 }, Entity("")).Wxf.Rows.Count);
            Dispose();
            for (int i = 1; i <= 10; i++) Add("C" + i.ToString("00"), "Other " + i);
            // Eleven rows come back with Top at 10, so the table now holds at least eleven rows.
            Assert.Equal(11, Logic("ADMIN").Search(new XEventArgs { Top = 10 }, Entity("")).Wxf.Rows.Count);
        }

        [Fact]
        public void Data_permission_restricts_the_rows_read_updated_and_deleted()
        {
            Add("A", "Open");
            // These rows carry NORTH's security code with a stored right of 10 and 50; A carries
            // none.
            Add("N1", "North", "NORTH", 10);
            Add("N2", "North head office", "NORTH", 50);
            // NORTH skips A, which lacks its code, so FIRST lands on N1 and updating A is
            // DataNotFd.
            Assert.Equal("N1", Logic("NORTH").Retrieves(Args("FIRST"), Entity("")).TRANS_TP_CODE);
            Assert.Equal("TRANS_TP_CODE:DataNotFd", Codes(Logic("NORTH").Update(Entity("A", "x"))));
            // N2 has NORTH's code yet cannot be deleted while N1 can be updated, so the stored
            // right also limits the rows reached.
            Assert.Equal("TRANS_TP_CODE:DataNotFd", Codes(Logic("NORTH").Delete(Entity("N2"))));
            Assert.Equal("", Codes(Logic("NORTH").Update(Entity("N1", "y"))));
            // ADMIN is not restricted and still sees A first.
            Assert.Equal("A", Logic("ADMIN").Retrieves(Args("FIRST"), Entity("")).TRANS_TP_CODE);
        }
    }
}
