// Ixlelin.Framework.Workflow: the button sets that move a record through its statuses.
using System.Collections.Generic;
using System.Linq;
using Dot.StreamObject;

namespace Ixlelin.Framework.Workflow
{
    /// <summary>
    /// The buttons of the ';'-listed sets in BTNS_CODE (ZZBTNS), in order: those of the class
    /// BTN_CLASS_CODE whose data status is DATA_STATUS_CODE or any ('').
    /// </summary>
    public class ZZBTNS
    {
        public string BTNS_CODE = "";
        public string UID_CODE = "";
        public string BTN_CLASS_CODE = "";
        public string VIEW_STAGEU_CODE = "";
        public string DATA_STATUS_CODE = "";
        public StreamContext Trans;
        public List<VContexts> BTNS = new List<VContexts>();

        public void Process()
        {
            BTNS = BTNS_CODE.Split(';').Where(c => c != "").SelectMany(c => Trans.Contexts(
                "SELECT CAPTION, EVENT_ARGS, EVENT_STATUS FROM ZZBTNS WHERE BTNS_CODE = @p0 AND BTN_CLASS_CODE = @p1"
                + " AND DATA_STATUS_CODE IN ('', @p2) ORDER BY ORDINAL", c, BTN_CLASS_CODE, DATA_STATUS_CODE)).ToList();
        }
    }
}
