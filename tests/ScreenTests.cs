/*
 * Runs each job of the screen end to end through Page and Post and then checks the HTML and the
 * table rows. Each test starts from a page and posts its own fields back with a new ZZEventArgs,
 * often with a status in ZZEventStatus or ZZVIEW_STATUS_CODE. Post resends every hidden field, so
 * the view status and the record of one page carry into the next request.
 */
using System.Text.RegularExpressions;
using Dot.StreamObject;
using Xunit;

namespace UID02125A.Tests
{
    /// <summary>The jobs of the screen through its start, as the host calls it, and the rules they rest on.</summary>
    public class ScreenTests : ScreenTest
    {
        static string Code(string cPage) { return Value(cPage, "Txt_ZUTRNTPM_TRANS_TP_CODE"); }

        /// <summary>
        /// The names are chosen so that only Sales contains "ale", which the lookup test relies on.
        /// </summary>
        void AddThree()
        {
            Add("A", "Purchase");
            Add("B", "Sales");
            Add("C", "Costs");
        }

        [Fact]
        public void Opening_shows_form_toolbar_lookup_and_the_list_a_page_at_a_time()
        {
            // Sixteen rows fill one page of 15 with one row left over, so page index 1 shows only
            // T16.
            for (int i = 1; i <= 16; i++) Add("T" + i.ToString("00"), "Type " + i);
            string cPage = Page();
            Assert.Contains("<th>Type code *</th>", cPage);
            Assert.Contains("value=\"Next\"", cPage);
            Assert.Contains("name=\"Txt_Quick_Search\"", cPage);
            Assert.Equal("ZZLOOKUP_ANY_COLUMN", Value(cPage, "Txt_Quick_Field"));
            Assert.Equal("T01", Code(cPage));
            Assert.Equal(15, List(cPage).Split(',').Length);
            Assert.Equal("T16", List(Post(cPage, "Wxf_PAGE=1")));
        }

        [Fact]
        public void New_shows_the_defaults_and_Save_adds_the_transaction_type()
        {
            // DEFAULT under ADDNEW fills in the new record's defaults, which the test expects to
            // set the sign to '+'.
            string cPage = Post(Page(), "ZZEventArgs=DEFAULT", "ZZEventStatus=ADDNEW");
            Assert.Equal("ADDNEW|+", Value(cPage, "ZZVIEW_STATUS_CODE") + "|" + Value(cPage, "Txt_ZUTRNTPM_SIGN_CODE"));
            // The posted status becomes VIEW after the save; the test expects ADMIN, the user of
            // the default live block, as the add user both on the page and in the row.
            cPage = Post(cPage, "ZZEventArgs=SAVE", "ZZEventStatus=VIEW", "Txt_ZUTRNTPM_TRANS_TP_CODE=SALE", "Txt_ZUTRNTPM_TRANS_TP_NAME01=Sales");
            Assert.Equal("", Exceptions(cPage));
            Assert.Equal("VIEW", Value(cPage, "ZZVIEW_STATUS_CODE"));
            Assert.Contains("Txt_ZUTRNTPM_UZADD_USER\">ADMIN<", cPage);
            VContexts oRow = Rows("SELECT * FROM ZUTRNTPM")[0];
            Assert.Equal("SALE|Sales|+|ADMIN", oRow["TRANS_TP_CODE"] + "|" + oRow["TRANS_TP_NAME01"] + "|" + oRow["SIGN_CODE"] + "|" + oRow["ZADD_USER"]);
        }

        [Fact]
        public void Save_shows_the_rules_a_new_record_breaks_and_stays_in_ADDNEW()
        {
            Add("SALE", "Sales");
            // An empty name is reported as DataMiss and the page keeps ADDNEW. The next Post
            // resends that status, so saving the existing code SALE reports DataExist.
            string cPage = Post(Page(), "ZZEventArgs=SAVE", "ZZVIEW_STATUS_CODE=ADDNEW", "Txt_ZUTRNTPM_TRANS_TP_CODE=NEW", "Txt_ZUTRNTPM_TRANS_TP_NAME01=");
            Assert.Equal("<li>TRANS_TP_NAME01: DataMiss</li>", Exceptions(cPage));
            Assert.Equal("ADDNEW", Value(cPage, "ZZVIEW_STATUS_CODE"));
            cPage = Post(cPage, "ZZEventArgs=SAVE", "Txt_ZUTRNTPM_TRANS_TP_CODE=SALE", "Txt_ZUTRNTPM_TRANS_TP_NAME01=Again");
            Assert.Equal("<li>TRANS_TP_CODE: DataExist (SALE)</li>", Exceptions(cPage));
        }

        [Fact]
        public void Edit_then_Save_updates_name_and_sign_and_an_unknown_code_is_not_found()
        {
            Add("SALE", "Sales");
            // RETRIEVE; has no second part; under UPDATE it loads SALE, the record the page
            // carries, with the name field limited to 40 characters.
            string cPage = Post(Page(), "ZZEventArgs=RETRIEVE;", "ZZEventStatus=UPDATE");
            Assert.Contains("name=\"Txt_ZUTRNTPM_TRANS_TP_NAME01\" value=\"Sales\" maxlength=\"40\">", cPage);
            cPage = Post(cPage, "ZZEventArgs=SAVE", "ZZEventStatus=VIEW", "Txt_ZUTRNTPM_TRANS_TP_NAME01=Big sales", "Txt_ZUTRNTPM_SIGN_CODE=-");
            Assert.Equal("", Exceptions(cPage));
            VContexts oRow = Rows("SELECT * FROM ZUTRNTPM")[0];
            Assert.Equal("Big sales|-|ADMIN", oRow["TRANS_TP_NAME01"] + "|" + oRow["SIGN_CODE"] + "|" + oRow["ZCHG_USER"]);
            Assert.Contains("Txt_ZUTRNTPM_UZCHG_USER\">ADMIN<", cPage);
            // Under an update status, a code that no row has gives DataNotFd instead of adding a
            // row.
            cPage = Post(cPage, "ZZEventArgs=SAVE", "ZZVIEW_STATUS_CODE=UPDATE", "Txt_ZUTRNTPM_TRANS_TP_CODE=NONE");
            Assert.Equal("<li>TRANS_TP_CODE: DataNotFd</li>", Exceptions(cPage));
        }

        [Fact]
        public void Delete_removes_the_record_and_shows_the_next()
        {
            AddThree();
            // The link opens B on the first request; deleting B shows C, the record after it, and
            // the list loses B.
            string cPage = Post(Page("lnk_ZUTRNTPM_TRANS_TP_CODE=B"), "ZZEventArgs=DELETE", "ZZEventStatus=VIEW");
            Assert.Equal("C", Code(cPage));
            Assert.Equal("A,C", List(cPage));
            cPage = Post(cPage, "ZZEventArgs=DELETE", "Txt_ZUTRNTPM_TRANS_TP_CODE=B");
            Assert.Equal("<li>TRANS_TP_CODE: DataNotFd</li>", Exceptions(cPage));
        }

        [Fact]
        public void First_Last_Next_Previous_and_Cancel_move_through_the_records()
        {
            // On an empty table, navigation reports DataBlank.
            Assert.Equal("<li>TRANS_TP_CODE: DataBlank (DataBlank)</li>", Exceptions(Page("ZZEventArgs=RETRIEVE;LAST")));
            AddThree();
            string cPage = Post(Page(), "ZZEventArgs=RETRIEVE;NEXT");
            Assert.Equal("B", Code(cPage));
            // From C, the last row, NEXT keeps C and reports DataEOF; from A, PREV keeps A and
            // reports DataBOF.
            cPage = Post(Post(cPage, "ZZEventArgs=RETRIEVE;LAST"), "ZZEventArgs=RETRIEVE;NEXT");
            Assert.Equal("C|<li>TRANS_TP_CODE: DataEOF (DataEOF)</li>", Code(cPage) + "|" + Exceptions(cPage));
            cPage = Post(Post(cPage, "ZZEventArgs=RETRIEVE;FIRST"), "ZZEventArgs=RETRIEVE;PREV");
            Assert.Equal("A|<li>TRANS_TP_CODE: DataBOF (DataBOF)</li>", Code(cPage) + "|" + Exceptions(cPage));
            // CANCEL shows A, the page's record, and not the code C that was posted with it.
            Assert.Equal("A", Code(Post(cPage, "ZZEventArgs=RETRIEVE;CANCEL", "Txt_ZUTRNTPM_TRANS_TP_CODE=C")));
        }

        [Fact]
        public void A_record_opens_by_its_code_and_by_the_link_on_the_first_request_only()
        {
            AddThree();
            string cPage = Page("lnk_ZUTRNTPM_TRANS_TP_CODE=B");
            Assert.Equal("B", Code(cPage));
            // The link value is posted again together with code C, and C loads, so the link is
            // ignored once an event is posted.
            Assert.Equal("C", Code(Post(cPage, "ZZEventArgs=RETRIEVE;", "Txt_ZUTRNTPM_TRANS_TP_CODE=C", "lnk_ZUTRNTPM_TRANS_TP_CODE=B")));
        }

        /// <summary>
        /// With any column or with the name column, "ale" matches only Sales, so B loads and the
        /// list shrinks to B. With no column, code C loads but the list stays unfiltered as A,B,C.
        /// </summary>
        [Theory]
        [InlineData("ZZLOOKUP_ANY_COLUMN", "ale", "B", "B")]
        [InlineData("ZUTRNTPM.TRANS_TP_NAME01", "ale", "B", "B")]
        [InlineData("", "C", "C", "A,B,C")]
        public void Lookup_loads_the_first_match_and_filters_the_list(string cColumn, string cText, string cCode, string cList)
        {
            AddThree();
            string cPage = Post(Page(), "ZZEventArgs=RETRIEVE;LOOKUP", "ZZEventStatus=VIEW", "Txt_Quick_Search=" + cText, "Txt_Quick_Field=" + cColumn);
            Assert.Equal(cCode + "|" + cList, Code(cPage) + "|" + List(cPage));
            // ACTIVETAB with the search box blanked brings back the last lookup text, column and
            // filtered list.
            cPage = Post(cPage, "ZZEventArgs=RETRIEVE;ACTIVETAB", "Txt_Quick_Search=");
            Assert.Equal(cText + "|" + cColumn + "|" + cList, Value(cPage, "Txt_Quick_Search") + "|" + Value(cPage, "Txt_Quick_Field") + "|" + List(cPage));
        }

        [Fact]
        public void A_row_of_the_list_picks_its_record_up_and_is_marked()
        {
            AddThree();
            string cPage = Page();
            // The key data is taken from the third argument of the ZZEvent call in the onclick of
            // B's row, and is posted back as ZZEventOpts.
            string cPK_DATA = Regex.Match(cPage, "PICKUP','VIEW','([^']*)'\\)\"><td>B<").Groups[1].Value;
            cPage = Post(cPage, "ZZEventArgs=RETRIEVE;PICKUP", "ZZEventStatus=VIEW", "ZZEventOpts=" + cPK_DATA);
            Assert.Equal("B|Sales", Code(cPage) + "|" + Value(cPage, "Txt_ZUTRNTPM_TRANS_TP_NAME01"));
            Assert.Contains("<tr class=\"Pointer\" onclick=\"ZZEvent('RETRIEVE;PICKUP','VIEW','" + cPK_DATA + "')\"><td>B<", cPage);
        }

        [Fact]
        public void Returning_to_the_tab_brings_back_lookup_column_stage_list_page_and_record()
        {
            // All twenty rows match "Type", so page index 1 at 15 rows per page holds T16 to T20.
            for (int i = 1; i <= 20; i++) Add("T" + i.ToString("00"), "Type " + i);
            Rows("UPDATE ZZSETTING SET SETTING_VALUE = 'NO' WHERE SETTING_CODE = 'ZZLOOKUP_ANY_COLUMN'");
            string cPage = Post(Page(), "ZZEventArgs=RETRIEVE;LOOKUP", "ZZEventStatus=VIEW", "ZZEventStage=S1", "Txt_Quick_Search=Type",
                "Txt_Quick_Field=ZUTRNTPM.TRANS_TP_NAME01", "Wxf_PAGE=1");
            Assert.Contains("<option value=\"ZUTRNTPM.TRANS_TP_NAME01\" selected>", cPage);
            // Each value the tab should restore is posted blank or different. The asserts
            // therefore see the kept values: search Type, record T01, page 1, stage S1 and the
            // name column.
            cPage = Post(cPage, "ZZEventArgs=RETRIEVE;ACTIVETAB", "Txt_Quick_Search=", "Txt_Quick_Field=ZUTRNTPM.SIGN_CODE", "Wxf_PAGE=0",
                "ZZVIEW_STAGEU_CODE=", "Txt_ZUTRNTPM_TRANS_TP_CODE=");
            Assert.Equal("Type|T01|1|S1", Value(cPage, "Txt_Quick_Search") + "|" + Code(cPage) + "|" + Value(cPage, "Wxf_PAGE") + "|" + Value(cPage, "ZZVIEW_STAGEU_CODE"));
            Assert.Contains("<option value=\"ZUTRNTPM.TRANS_TP_NAME01\" selected>", cPage);
            Assert.Equal("T16,T17,T18,T19,T20", List(cPage));
        }

        [Fact]
        public void A_user_defined_event_keeps_the_record_and_takes_its_status()
        {
            AddThree();
            // A user-defined event keeps the record B, takes the posted status VIEW and shows no
            // error.
            string cPage = Post(Page("lnk_ZUTRNTPM_TRANS_TP_CODE=B"), "ZZEventArgs=REFRESH;SHOW", "ZZEventStatus=VIEW");
            Assert.Equal("B|VIEW|", Code(cPage) + "|" + Value(cPage, "ZZVIEW_STATUS_CODE") + "|" + Exceptions(cPage));
        }

        [Fact]
        public void Extra_fields_show_as_their_types_controls_and_keep_what_is_posted()
        {
            // Txt_CDF_ fields render by their type as text, date, checkbox and number with step
            // 0.01, and the Rate caption is marked required with *. The posted remark comes back
            // as the field's value.
            string cPage = Post(Page(), "ZZEventArgs=DEFAULT", "ZZEventStatus=ADDNEW", "Txt_CDF_REMARK=note");
            Assert.Contains("<th>Remark</th><td colspan=\"1\" rowspan=\"1\"><input type=\"text\" name=\"Txt_CDF_REMARK\" value=\"note\" maxlength=\"40\">", cPage);
            Assert.Contains("<input type=\"date\" name=\"Txt_CDF_VALID_FROM\"", cPage);
            Assert.Contains("<input type=\"checkbox\" name=\"Txt_CDF_ACTIVE\"", cPage);
            Assert.Contains("<th>Rate *</th><td colspan=\"1\" rowspan=\"1\"><input type=\"number\" name=\"Txt_CDF_RATE\" value=\"\" maxlength=\"12\" step=\"0.01\">", cPage);
        }

        [Fact]
        public void Controls_are_editable_read_only_or_hidden_by_the_view_status()
        {
            string cPage = Page();
            // Opening without an event shows the name as read-only and the code as editable; the
            // folder field is written only as a hidden input with no caption.
            Assert.Contains("name=\"Txt_ZUTRNTPM_TRANS_TP_NAME01\" value=\"\" maxlength=\"40\" readonly>", cPage);
            Assert.Contains("name=\"Txt_ZUTRNTPM_TRANS_TP_CODE\" value=\"\" maxlength=\"8\">", cPage);
            Assert.Contains("<input type=\"hidden\" name=\"Txt_DATA_VFS_UXDIR_CODE\"", cPage);
            Assert.DoesNotContain("<th>Folder</th>", cPage);
        }

        [Fact]
        public void Save_in_the_view_status_neither_adds_nor_updates()
        {
            Add("SALE", "Sales");
            // Both saves carry status VIEW, one for an existing code and one for a new code;
            // afterwards exactly one row remains, with its name unchanged.
            Post(Page(), "ZZEventArgs=SAVE", "ZZVIEW_STATUS_CODE=VIEW", "Txt_ZUTRNTPM_TRANS_TP_CODE=SALE", "Txt_ZUTRNTPM_TRANS_TP_NAME01=Changed");
            Post(Page(), "ZZEventArgs=SAVE", "ZZVIEW_STATUS_CODE=VIEW", "Txt_ZUTRNTPM_TRANS_TP_CODE=NEW", "Txt_ZUTRNTPM_TRANS_TP_NAME01=New");
            Assert.Equal("Sales", Assert.Single(Rows("SELECT * FROM ZUTRNTPM"))["TRANS_TP_NAME01"]);
        }

        [Fact]
        public void Rights_refuse_users_and_hide_the_security_captions()
        {
            Assert.Contains("<th>Security code 1</th>", Page());
            // VIEWER-BLOCK drops the security captions but still shows the Screen caption, and an
            // add under it is refused with NotAddnewRight.
            string cPage = Page("ZZLiveBlock=VIEWER-BLOCK");
            Assert.DoesNotContain("Security code 1", cPage);
            Assert.Contains("<th>Screen</th>", cPage);
            Assert.Equal("<li>UID02125A: NotAddnewRight</li>", Exceptions(Post(cPage, "ZZEventArgs=SAVE", "ZZVIEW_STATUS_CODE=ADDNEW", "Txt_ZUTRNTPM_TRANS_TP_CODE=X", "Txt_ZUTRNTPM_TRANS_TP_NAME01=X")));
            Add("A", "Open");
            // An unknown live block gets NotAccessRight and an empty list, although row A exists.
            cPage = Page("ZZLiveBlock=UNKNOWN");
            Assert.Equal("<li>UID02125A: NotAccessRight</li>|", Exceptions(cPage) + "|" + List(cPage));
        }

        [Fact]
        public void Data_permission_limits_the_list_and_stamps_what_a_user_adds()
        {
            Add("A", "Open");
            // N1 carries security code NORTH and right 10; NORTH-BLOCK sees only N1, not the open
            // row A.
            Add("N1", "North", "NORTH", 10);
            string cPage = Page("ZZLiveBlock=NORTH-BLOCK");
            Assert.Equal("N1|N1", Code(cPage) + "|" + List(cPage));
            cPage = Post(cPage, "ZZEventArgs=SAVE", "ZZVIEW_STATUS_CODE=ADDNEW", "Txt_ZUTRNTPM_TRANS_TP_CODE=N2", "Txt_ZUTRNTPM_TRANS_TP_NAME01=North two");
            Assert.Equal("N1,N2", List(cPage));
            // The row added under NORTH-BLOCK is stamped with security code NORTH.
            Assert.Equal("NORTH", Rows("SELECT ZSECURITY_CODE1 FROM ZUTRNTPM WHERE TRANS_TP_CODE = 'N2'")[0]["ZSECURITY_CODE1"]);
            // Opened again under the default ADMIN-BLOCK, N2 shows a right of 30.
            cPage = Page("lnk_ZUTRNTPM_TRANS_TP_CODE=N2");
            Assert.Equal("30", Regex.Match(cPage, "USECURITY_RIGHT\">([^<]*)<").Groups[1].Value);
        }
    }
}
