/*
 * Holds the business rules for one maintenance screen over the ZUTRNTPM table, whose rows are
 * keyed by TRANS_TP_CODE and also carry TRANS_TP_NAME01 and SIGN_CODE. Initialize copies
 * ZZLiveBlock, Trans and ZZLOGON_ID into the helper objects, so it must run after those are set
 * and before any other method. Search, Retrieves, AddNew, Update and Delete first check screen
 * rights for "UID02125A" through _DocsPermission. They report problems by adding a
 * LogisticException to the entity's Exceptions list and returning it, rather than by throwing.
 * Search fills a Wxf grid from the SQL built for "QID02125A", Retrieves loads one record for
 * navigation, and AddNew, Update and Delete write through Trans under data-permission conditions.
 * Every method hands results back in the entity it was given, and success sets DATA_STATUS_CODE to
 * "Verified".
 */
using System;
using System.Collections.Generic;

using Dot.StreamObject;
using Ixlelin.Entity;
using Ixlelin.Framework.Util;
using Ixlelin.Framework;
using Ixlelin.Framework.Business;

namespace Ixlelin.UserPanel
{
    public class UID02125AM : BLogic
    {
        /// <summary>
        /// Source tag passed to every ZZTrace.Debug call in Retrieves.
        /// </summary>
        private const string ZFILE_NAME      = "UID02125AM";

        private const string IXLELIN_EDITION    = "MIN";

        /// <summary>
        /// Update and Delete overwrite this criteria and objCondition on each call, and Retrieves
        /// overwrites objCondition, so no value here should be carried from one call to the next.
        /// </summary>
        private CriteriaRetrieve objRetrieveEntity;
        private List<EntityObject> objEntityContainer;
        private Condition objCondition;

        /// <summary>
        /// Supplies the per-field defaults used by Default. Its UID_CODE is set in the constructor,
        /// and its connection fields are set in Initialize.
        /// </summary>
        private ZZDefault            objDefault            = new ZZDefault();

        /// <summary>
        /// Row-level rights on ZUTRNTPM. It narrows query conditions in Retrieves, Update and
        /// Delete, and supplies the security codes that AddNew stamps on new rows.
        /// </summary>
        private ZZDataPermission     _DataPermission       = new ZZDataPermission();
        /// <summary>
        /// Screen-level rights, checked at the top of each data operation with an action name such
        /// as "ACCESS", "ADDNEW", "UPDATE" or "DELETE".
        /// </summary>
        private ZZDocsPermission     _DocsPermission       = new ZZDocsPermission();
        /// <summary>
        /// Read in Retrieves for the ZZOrderByAsc flag, which decides the direction of navigation.
        /// </summary>
        private ZZSetting            _Setting              = new ZZSetting();

        /// <summary>
        /// Formats the stored date values into the string fields UZADD_DATE and UZCHG_DATE.
        /// </summary>
        private XConvert             _Convert              = new XConvert();

        public UID02125AM()
        {
            // Sets the same screen code that is passed to the permission checks and to the SQL
            // builder in Search.
            objDefault.UID_CODE = "UID02125A";
        }

        /// <summary>
        /// Sets TABLE_NAME on _DataPermission before calling DataAccessRight, because the rights it
        /// works out are for that table. AddNew repeats these two steps before it reads
        /// ACCESS_AUTH.
        /// </summary>
        public void Initialize()
        {
            objDefault.ZZLiveBlock= ZZLiveBlock;
            objDefault.Trans      = Trans;
            objDefault.ZZLOGON_ID = ZZLOGON_ID;

            _Convert.ZZLiveBlock = ZZLiveBlock;
            _Convert.Trans       = Trans;

            _DataPermission.ZZLiveBlock = ZZLiveBlock;
            _DataPermission.Trans       = Trans;        
            _DataPermission.TABLE_NAME  = "ZUTRNTPM";
            _DataPermission.ZZLOGON_ID  = ZZLOGON_ID;
            _DataPermission.DataAccessRight();

            _DocsPermission.ZZLiveBlock = ZZLiveBlock;        
            _DocsPermission.Trans       = Trans;   

            _Setting.ZZLOGON_ID= ZZLOGON_ID;   
            _Setting.Trans     = Trans; 
        }

        /// <summary>
        /// Checks the key and the name and adds a DataMiss exception for each one that is empty.
        /// Both checks always run, so a single call can add two exceptions. It changes the entity
        /// in place and returns the same instance.
        /// </summary>
        public UID02125AE Verify(UID02125AE _Entity)
        {    
            // Trimming comes first, so a code made only of spaces becomes "" and is then reported
            // missing by the check below. A null code stays null.
            _Entity.TRANS_TP_CODE = _Entity.TRANS_TP_CODE == null ? null : _Entity.TRANS_TP_CODE.Trim();
            
            if(Util.IsNullOrEmpty(_Entity.TRANS_TP_CODE))
            {
                _Entity.Exceptions.Add(new LogisticException("TRANS_TP_CODE", "DataMiss", ""));
            }

            if(Util.IsNullOrEmpty(_Entity.TRANS_TP_NAME01))
            {
                _Entity.Exceptions.Add(new LogisticException("TRANS_TP_NAME01", "DataMiss", ""));
            }

            return _Entity;
        }

        /// <summary>
        /// Returns a new list holding the same entity objects in the same order. Verify changes
        /// each one in place, so the caller's entities carry the exceptions too. An empty input
        /// gives an empty list.
        /// </summary>
        public List<UID02125AE> Verify(List<UID02125AE> _Entitys)
        {
            List<UID02125AE> newEntitys = new List<UID02125AE>();
            foreach (UID02125AE newEntity in _Entitys)
            {
                newEntitys.Add(Verify(newEntity));
            } 
            return newEntitys;
        }

        /// <summary>
        /// Replaces each of the three screen fields with what objDefault.getDefault returns for
        /// that field name, given the current value. SIGN_CODE gets a default here but is not
        /// checked by Verify.
        /// </summary>
        public UID02125AE Default(UID02125AE _Entity)
        {
            _Entity.TRANS_TP_CODE                 = objDefault.getDefault("TRANS_TP_CODE"                 ,  _Entity.TRANS_TP_CODE                 );
            _Entity.TRANS_TP_NAME01               = objDefault.getDefault("TRANS_TP_NAME01"               ,  _Entity.TRANS_TP_NAME01               );
            _Entity.SIGN_CODE                     = objDefault.getDefault("SIGN_CODE"                     ,  _Entity.SIGN_CODE                     );

            return _Entity;
        }

        public List<UID02125AE> Default(List<UID02125AE> _Entitys)
        {
            List<UID02125AE> newEntitys = new List<UID02125AE>();
            foreach (UID02125AE newEntity in _Entitys)
            {
                newEntitys.Add(Default(newEntity));
            } 
            return newEntitys;
        }

        /// <summary>
        /// Runs the query "QID02125A" with up to three filters from the event data and returns
        /// every row in _Entity.Wxf. Each row has a PK_DATA string built from its key columns.
        /// </summary>
        public UID02125AE Search(XEventArgs objEventArgs, UID02125AE _Entity)
        {
            if(!_DocsPermission.AccessRight("UID02125A", ZZLOGON_ID, "ACCESS"))
            {
                _Entity.Exceptions.Add(new LogisticException("UID02125A", "NotAccessRight", ""));
                return _Entity;
            }


            ZZSQLStatement            _ZZSQLStatement  = new ZZSQLStatement();
            _ZZSQLStatement.Trans                      = Trans;
            _ZZSQLStatement.UID_CODE                   = "UID02125A";
            _ZZSQLStatement.ZZLiveBlock                = ZZLiveBlock;
            // Asks for one row more than the page size, so a Top of 20 gives a limit of 21. The
            // same limit is set on QueryRows below.
            _ZZSQLStatement.Restrict                   = objEventArgs.Top + 1;
            _ZZSQLStatement.Process("QID02125A");

            ZZQLite          _ZZQLite         = _ZZSQLStatement.oZZQLite;

            // Each filter pairs a field taken from T1, T2 or T3 with a value from V1, V2 or V3.
            // All three are added before Make, which produces SQLStatement from them.
            _ZZQLite.AddXWhereClause("",objEventArgs.Data["T1"],objEventArgs.Data["V1"]);
            _ZZQLite.AddXWhereClause("",objEventArgs.Data["T2"],objEventArgs.Data["V2"]);
            _ZZQLite.AddXWhereClause("",objEventArgs.Data["T3"],objEventArgs.Data["V3"]);
            _ZZQLite.Make();

            QueryRows    _QueryRows       = new QueryRows(Trans);   
            _QueryRows.CommandText        = _ZZQLite.SQLStatement;
            _QueryRows.Top                = objEventArgs.Top + 1;
            _QueryRows.Open();

            // Columns must be declared, in mapping order, between XDeclareStart and XDeclareFinal
            // before any row is added with AddNew.
            Wxf _Wxf =   new Wxf();
            _Wxf.XDeclareStart();
            foreach(AttributeMapping oMapping in _ZZQLite.AttributeMappings)
            {
               _Wxf.XDeclare(oMapping);
            }
            _Wxf.XDeclareFinal();

            string             sPK_DATA    = null;
            ZZCOLUMN            _ZZCOLUMN  = new ZZCOLUMN();
            _ZZCOLUMN.Trans                = Trans;

            while(!_QueryRows.EOF)
            {
                sPK_DATA =  "";

                _Wxf.AddNew();

                int iCnt =  0;
                // iCnt reads QueryRows by position. This assumes the mappings come in the same
                // order as the columns in the SQL that Make built.
                foreach(AttributeMapping oMapping in _ZZQLite.AttributeMappings)
                {
                    object oVALUE                =  _QueryRows[iCnt];
                    _Wxf[oMapping.Name]          =  oVALUE;

                    // Looks up the column's metadata for every cell of every row. PK_COLUMN_BIT
                    // then tells whether the column is part of the key.
                    _ZZCOLUMN.getDefault(oMapping.TableName, oMapping.ColumnName);

                    if(_ZZCOLUMN.PK_COLUMN_BIT)
                    {
                        // The separator goes only between entries, never before the first one.
                        if(sPK_DATA != "") 
                        {
                            sPK_DATA += "|";
                        }
                       // Each key column adds the Base64 form of "COLUMN=value". A single key
                       // TRANS_TP_CODE with value A1 gives Base64("TRANS_TP_CODE=A1"), and two key
                       // columns give two encoded parts joined as "first|second".
                       sPK_DATA +=  ZZGeneral.Base64Encoder(oMapping.ColumnName+ "="+ oVALUE);
                    }
                    iCnt++;
                }

                _Wxf.PK_DATA = sPK_DATA;

                _Wxf.Update();

                _QueryRows.MoveNext();
            }

            _QueryRows.Close();

            _Entity.Wxf  = _Wxf;

            return _Entity;
        }

        /// <summary>
        /// Loads one record into the entity, based on the navigation command in UDEF_CODE. The
        /// query returns at most Top rows, sorted and filtered per command, and only the first row
        /// is copied.
        /// </summary>
        public UID02125AE Retrieves(XEventArgs objEventArgs, UID02125AE _Entity)
        {       
            if(!_DocsPermission.AccessRight("UID02125A", ZZLOGON_ID, "ACCESS"))
            {
                _Entity.Exceptions.Add(new LogisticException("UID02125A", "NotAccessRight", ""));
                return _Entity;
            }

            List<UID02125AE> newEntitys  = new List<UID02125AE>();
            CriteriaRetrieve objRetrieveEntity =  new CriteriaRetrieve(typeof(ZUTRNTPMEntity));    
            objRetrieveEntity.Top        = objEventArgs.Top;
            objCondition                 = objRetrieveEntity.NewCondition();     

            // When this flag is false, every case below swaps ascending and descending, so NEXT
            // and PREV still move in the direction the user sees.
            bool ZZOrderByAsc            =   _Setting.getBoolean("ZZOrderByAsc"        , "YES");

            switch (objEventArgs.UDEF_CODE)
            {
                case "FIRST":
                    objRetrieveEntity.OrderBy("TRANS_TP_CODE", ZZOrderByAsc);  
                    break;
                // Sorts in the opposite direction, so the first row returned is the last record.
                case "LAST":
                    objRetrieveEntity.OrderBy("TRANS_TP_CODE", !ZZOrderByAsc);  
                    break;
                // The anchor is P_DATA when it is not "", and the current code otherwise. With
                // ascending order and an anchor of "B", the filter is codes greater than "B"
                // sorted ascending, so the first row is the next code, for example "C".
                case "NEXT":
                    if(_Entity.P_DATA == "")
                    {
                        if(ZZOrderByAsc)
                        {
                            objCondition.GreaterThan("TRANS_TP_CODE",  _Entity.TRANS_TP_CODE);
                        }
                        else
                        {
                            objCondition.LessThan("TRANS_TP_CODE",  _Entity.TRANS_TP_CODE);
                        }
                    }
                    else
                    {
                        if(ZZOrderByAsc)
                        {
                            objCondition.GreaterThan("TRANS_TP_CODE",  _Entity.P_DATA); 
                        }
                        else
                        {
                            objCondition.LessThan("TRANS_TP_CODE",  _Entity.P_DATA); 
                        }
                    }
                    objRetrieveEntity.OrderBy("TRANS_TP_CODE", ZZOrderByAsc);  
                    break;
                // Filters codes on the far side of the current one and sorts toward it. With
                // ascending order and a current code of "C", the filter is codes less than "C"
                // sorted descending, so "B" comes first.
                case "PREV":
                    if(ZZOrderByAsc)
                    {
                        objCondition.LessThan("TRANS_TP_CODE",  _Entity.TRANS_TP_CODE);
                    }
                    else
                    {
                        objCondition.GreaterThan("TRANS_TP_CODE",  _Entity.TRANS_TP_CODE);
                    }
                    objRetrieveEntity.OrderBy("TRANS_TP_CODE", !ZZOrderByAsc);  
                    break;
                case "CANCEL":
                    objRetrieveEntity.OrderBy("TRANS_TP_CODE", ZZOrderByAsc);  
                    break;
                case "LOOKUP":
            ZZTrace.Debug(ZFILE_NAME, "...LOOKUP_COLUMN_NAME...["+objEventArgs.Data["LOOKUP_COLUMN_NAME"]);    
            ZZTrace.Debug(ZFILE_NAME, "...LOOKUP_DATA...["+objEventArgs.Data["LOOKUP_DATA"]    );  
                    string ColumnNames	 =	    objEventArgs.Data["LOOKUP_COLUMN_NAME"];
                    string LookupData    =      objEventArgs.Data["LOOKUP_DATA"]      ;
                    // The appended ";" makes Split always yield a trailing entry. For example,
                    // "A;B" becomes "A;B;" and splits into "A", "B" and "", so the loop runs once
                    // for each of these.
                    ColumnNames         +=	    ";";
                    string[] cNames		 =	    ColumnNames.Split(';');
                    foreach(string cName in cNames) 
                    {
                        // When the event data has more than one entry, each column goes into a
                        // nested condition made by NewCondition. Otherwise the expression is added
                        // straight onto objCondition.
                        if(objEventArgs.Data.Count > 1)
                        {
                            Condition objCondition2 = objCondition.NewCondition();
                            objCondition2.Expression(cName,LookupData);
                        }
                        else
                        {
                            objCondition.Expression(cName,LookupData);
                        }
                    }

                    objRetrieveEntity.OrderBy("TRANS_TP_CODE", ZZOrderByAsc);  
                    break;
                // Matches the current code exactly when it is not "". With "" there is no filter,
                // and the first record in sort order is loaded.
                case "ACTIVETAB":
                    if(_Entity.TRANS_TP_CODE != "")
                    {
                        objCondition.Equals("TRANS_TP_CODE", _Entity.TRANS_TP_CODE);
                    }
                    objRetrieveEntity.OrderBy("TRANS_TP_CODE", ZZOrderByAsc);  
                    break;
                default:
                    if(_Entity.TRANS_TP_CODE != "")
                    {
                        objCondition.Equals("TRANS_TP_CODE", _Entity.TRANS_TP_CODE);
                    }
                    objRetrieveEntity.OrderBy("TRANS_TP_CODE", ZZOrderByAsc);  
                    break;
            }

            // Narrows the navigation filter by the user's data rights just before the query runs.
            _DataPermission.AccessCondition(objCondition);
            List<ZUTRNTPMEntity> exsistEntitys = Trans.RetrieveEntitys<ZUTRNTPMEntity>(objRetrieveEntity);

            ZZTrace.Debug(ZFILE_NAME, "...123456...["+exsistEntitys.Count);  
            
            // An empty result gives DataEOF for NEXT, DataBOF for PREV and DataBlank for FIRST or
            // LAST, and each of these returns at once. LOOKUP and ACTIVETAB leave the entity
            // unchanged. Any other command also leaves it unchanged, except CANCEL, which sets
            // Verified.
            if(exsistEntitys.Count == 0 && objEventArgs.UDEF_CODE == "NEXT")
            {
                _Entity.Exceptions.Add(new LogisticException("TRANS_TP_CODE", "DataEOF" , "DataEOF"));
                return _Entity;
            }
            else if(exsistEntitys.Count == 0 && objEventArgs.UDEF_CODE == "PREV")
            {
                _Entity.Exceptions.Add(new LogisticException("TRANS_TP_CODE", "DataBOF" , "DataBOF"));
                return _Entity;
            }
            else if(exsistEntitys.Count == 0 && (objEventArgs.UDEF_CODE == "FIRST" || objEventArgs.UDEF_CODE == "LAST"))
            {
                _Entity.Exceptions.Add(new LogisticException("TRANS_TP_CODE", "DataBlank" , "DataBlank"));
                return _Entity;
            }
            else if(exsistEntitys.Count == 0 && objEventArgs.UDEF_CODE == "LOOKUP")
            {
            }
            else if(exsistEntitys.Count == 0 && objEventArgs.UDEF_CODE == "ACTIVETAB")
            {
            }
            else if(exsistEntitys.Count == 0)
            {
                if(objEventArgs.UDEF_CODE == "CANCEL")
                {
                    _Entity.DATA_STATUS_CODE = "Verified";
                }
            }
            else
            {
                // Only the first row is used. The sort order chosen above makes it the target
                // record.
                ZUTRNTPMEntity    exsistEntity = exsistEntitys[0];

                ZZTrace.IXLELIN_DEBUG_LOG  = true;

                _Entity.TRANS_TP_CODE                  = exsistEntity.TRANS_TP_CODE                 ;
               _Entity.TRANS_TP_NAME01                = exsistEntity.TRANS_TP_NAME01               ;
               _Entity.SIGN_CODE                      = exsistEntity.SIGN_CODE                     ;
                _Entity.UZADD_DATE                     = _Convert.ToDateTimeString(exsistEntity.ZADD_DATE );
                _Entity.UZADD_USER                     = exsistEntity.ZADD_USER                     ;
                _Entity.UZCHG_DATE                     = _Convert.ToDateTimeString(exsistEntity.ZCHG_DATE );
                _Entity.UZCHG_USER                     = exsistEntity.ZCHG_USER                     ;
                _Entity.USECURITY_CODE1                = exsistEntity.ZSECURITY_CODE1               ;        
                _Entity.USECURITY_CODE2                = exsistEntity.ZSECURITY_CODE2               ;    
                _Entity.USECURITY_CODE3                = exsistEntity.ZSECURITY_CODE3               ;    
                _Entity.USECURITY_CODE4                = exsistEntity.ZSECURITY_CODE4               ;    
                _Entity.USECURITY_CODE5                = exsistEntity.ZSECURITY_CODE5               ;    
                _Entity.USECURITY_CODE6                = exsistEntity.ZSECURITY_CODE6               ;    
                _Entity.USECURITY_RIGHT                = exsistEntity.ZSECURITY_RIGHT               ;

                 // Marks the entity as holding a record that was loaded from the table.
                 _Entity.DATA_STATUS_CODE              = "Verified";

            }
            
            return _Entity;
        }

        /// <summary>
        /// Inserts a new row after the right check, Verify and a duplicate-key check. It then
        /// stamps the row with the add date, the add user and the user's security codes.
        /// </summary>
        public UID02125AE AddNew(UID02125AE _Entity)
        {
            if(!_DocsPermission.AccessRight("UID02125A", ZZLOGON_ID, "ADDNEW"))
            {
                _Entity.Exceptions.Add(new LogisticException("UID02125A", "NotAddnewRight", ""));
                return _Entity;
            }

            _Entity.ATVT_CODE = "ADDNEW";
            // ATVT_CODE is set before Verify. Any exception, from Verify or already on the entity,
            // stops the insert before the database is touched.
            _Entity           = Verify(_Entity);
            if(_Entity.Exceptions.Count >0)
            {
                return _Entity;
            }

            ZUTRNTPMEntity _newEntity   = new ZUTRNTPMEntity();

            ZZHDKeyLib    _ZZHDKeyLib   = new ZZHDKeyLib();
            _ZZHDKeyLib.Trans           = Trans;

            _newEntity.TRANS_TP_CODE                  = _Entity.TRANS_TP_CODE                 ;
            // Only the key is filled before the lookup. If Verified then comes back true, a row
            // with this code exists, and DataExist is raised with the code as its detail.
            Trans.RetrieveEntity(_newEntity);
            if(_newEntity.Verified)
            {
                _Entity.Exceptions.Add(new LogisticException("TRANS_TP_CODE", "DataExist" , _Entity.TRANS_TP_CODE));
                return _Entity;
            }

            // Only the add stamp is set here. The UZCHG fields below are copied from whatever
            // ZCHG_DATE and ZCHG_USER the new entity holds.
            _newEntity.ZADD_DATE              = DateTime.Now;
            _newEntity.ZADD_USER              = ZZLOGON_ID;

            // Rights are worked out again for ZUTRNTPM before the six security codes and
            // SECURITY_RIGHT are read from ACCESS_AUTH.
            _DataPermission.TABLE_NAME     = "ZUTRNTPM";
            _DataPermission.DataAccessRight();

            _newEntity.ZSECURITY_CODE1        = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE1");
            _newEntity.ZSECURITY_CODE2        = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE2");
            _newEntity.ZSECURITY_CODE3        = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE3");
            _newEntity.ZSECURITY_CODE4        = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE4");
            _newEntity.ZSECURITY_CODE5        = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE5");
            _newEntity.ZSECURITY_CODE6        = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE6");
            _newEntity.ZSECURITY_RIGHT        = _DataPermission.ACCESS_AUTH.getInteger("SECURITY_RIGHT");

            _Entity.UZADD_DATE                = _Convert.ToDateTimeString(_newEntity.ZADD_DATE);
            _Entity.UZADD_USER                = _newEntity.ZADD_USER;
            _Entity.UZCHG_DATE                = _Convert.ToDateTimeString(_newEntity.ZCHG_DATE);
            _Entity.UZCHG_USER                = _newEntity.ZCHG_USER;
            _Entity.USECURITY_CODE1           = _newEntity.ZSECURITY_CODE1;        
            _Entity.USECURITY_CODE2           = _newEntity.ZSECURITY_CODE2;    
            _Entity.USECURITY_CODE3           = _newEntity.ZSECURITY_CODE3;    
            _Entity.USECURITY_CODE4           = _newEntity.ZSECURITY_CODE4;    
            _Entity.USECURITY_CODE5           = _newEntity.ZSECURITY_CODE5;    
            _Entity.USECURITY_CODE6           = _newEntity.ZSECURITY_CODE6;    
            _Entity.USECURITY_RIGHT           = _newEntity.ZSECURITY_RIGHT;

            // The screen fields are copied onto the row last, just before SaveChanges writes it.
            _newEntity.TRANS_TP_CODE                  = _Entity.TRANS_TP_CODE                 ;
            _newEntity.TRANS_TP_NAME01                = _Entity.TRANS_TP_NAME01               ;
            _newEntity.SIGN_CODE                      = _Entity.SIGN_CODE                     ;

            Trans.SaveChanges(_newEntity);

            _Entity.DATA_STATUS_CODE = "Verified";

            return _Entity;
        }

        /// <summary>
        /// Updates the name and SIGN_CODE of the row matching the key. The add stamp and security
        /// codes are kept, and the change stamp is refreshed.
        /// </summary>
        public UID02125AE Update(UID02125AE _Entity)
        {
            if(!_DocsPermission.AccessRight("UID02125A", ZZLOGON_ID, "UPDATE"))
            {
                _Entity.Exceptions.Add(new LogisticException("UID02125A", "NotUpdateRight", ""));
                return _Entity;
            }

            _Entity.ATVT_CODE = "UPDATE";

            if(_Entity.TRANS_TP_CODE == "")
            {
                _Entity.Exceptions.Add(new LogisticException("TRANS_TP_CODE", "DataMiss", ""));
            }
            _Entity = Verify(_Entity);
            if(_Entity.Exceptions.Count >0)
            {
                return _Entity;
            }
            objRetrieveEntity                            =  new CriteriaRetrieve(typeof(ZUTRNTPMEntity));    
            objCondition                                 = objRetrieveEntity.NewCondition();     

            objCondition.Equals("TRANS_TP_CODE",  _Entity.TRANS_TP_CODE);

            // A row excluded by the update rights is not returned. It therefore ends in DataNotFd,
            // just like a row that does not exist.
            _DataPermission.UpdateCondition(objCondition);

            EntityObject exsistEntity                    = Trans.RetrieveEntity(objRetrieveEntity);
            
            if(exsistEntity != null)
            {
                ZUTRNTPMEntity         _exsistEntity     = (ZUTRNTPMEntity) exsistEntity;
    
                // A null result and an object whose Verified is false both count as not found.
                if(_exsistEntity.Verified)
                {                
                    _exsistEntity.ZCHG_DATE                = DateTime.Now;
                    _exsistEntity.ZCHG_USER                = ZZLOGON_ID;

                    _exsistEntity.TRANS_TP_CODE                  = _Entity.TRANS_TP_CODE                 ;
                    _exsistEntity.TRANS_TP_NAME01                = _Entity.TRANS_TP_NAME01               ;
                    _exsistEntity.SIGN_CODE                      = _Entity.SIGN_CODE                     ;

                    Trans.SaveChanges(_exsistEntity);

                    // The stamps are echoed back from the saved row, so the caller sees the new
                    // ZCHG_DATE and ZCHG_USER.
                    _Entity.UZADD_DATE                = _Convert.ToDateTimeString(_exsistEntity.ZADD_DATE);
                    _Entity.UZADD_USER                = _exsistEntity.ZADD_USER;
                    _Entity.UZCHG_DATE                = _Convert.ToDateTimeString(_exsistEntity.ZCHG_DATE);
                    _Entity.UZCHG_USER                = _exsistEntity.ZCHG_USER;
                    _Entity.USECURITY_CODE1           = _exsistEntity.ZSECURITY_CODE1;        
                    _Entity.USECURITY_CODE2           = _exsistEntity.ZSECURITY_CODE2;    
                    _Entity.USECURITY_CODE3           = _exsistEntity.ZSECURITY_CODE3;    
                    _Entity.USECURITY_CODE4           = _exsistEntity.ZSECURITY_CODE4;    
                    _Entity.USECURITY_CODE5           = _exsistEntity.ZSECURITY_CODE5;    
                    _Entity.USECURITY_CODE6           = _exsistEntity.ZSECURITY_CODE6;  
                    _Entity.USECURITY_RIGHT           = _exsistEntity.ZSECURITY_RIGHT;

                    _Entity.DATA_STATUS_CODE = "Verified";
                }
                else
                {
                    _Entity.Exceptions.Add(new LogisticException("TRANS_TP_CODE", "DataNotFd", ""));
                }
            }
            else
            {
                _Entity.Exceptions.Add(new LogisticException("TRANS_TP_CODE", "DataNotFd", ""));
            }

            return _Entity;
        }

        /// <summary>
        /// Deletes the row matching the key. Verify is not called, so only the code is required. On
        /// success, neither DATA_STATUS_CODE nor Exceptions is changed.
        /// </summary>
        public UID02125AE Delete(UID02125AE _Entity)
        {
            if(!_DocsPermission.AccessRight("UID02125A", ZZLOGON_ID, "DELETE"))
            {
                _Entity.Exceptions.Add(new LogisticException("UID02125A", "NotDeleteRight", ""));
                return _Entity;
            }

            _Entity.ATVT_CODE = "DELETE";

            if(_Entity.TRANS_TP_CODE ==  "")
            {
                _Entity.Exceptions.Add(new LogisticException("TRANS_TP_CODE", "DataMiss", ""));
                return _Entity;
            }

            objRetrieveEntity                            =  new CriteriaRetrieve(typeof(ZUTRNTPMEntity));    
            objCondition                                 = objRetrieveEntity.NewCondition();     

            objCondition.Equals("TRANS_TP_CODE",  _Entity.TRANS_TP_CODE);

            // Rows outside the user's delete rights are not returned, so they end in DataNotFd.
            _DataPermission.DeleteCondition(objCondition);

            EntityObject exsistEntity                    = Trans.RetrieveEntity(objRetrieveEntity);
            
            if(exsistEntity!=null ) 
            {
                if(exsistEntity.Verified)
                {
                    Trans.DeleteEntity(exsistEntity);
                }
                else
                {
                    _Entity.Exceptions.Add(new LogisticException("TRANS_TP_CODE", "DataNotFd", ""));
                    return _Entity;
                }
            }
            else
            {
                _Entity.Exceptions.Add(new LogisticException("TRANS_TP_CODE", "DataNotFd", ""));
            }
            
            return _Entity;
        }

        /// <summary>
        /// Returns the entity unchanged for any event.
        /// </summary>
        public UID02125AE UserDefine(XEventArgs objEventArgs, UID02125AE _Entity)
        {
           return _Entity;
        }
    }
}
