/*
 * Turns the integer return codes of the storage interface into message strings taken from
 * Resources. The constructor fills a per-instance dictionary once, and GetMessage looks codes up
 * in it. Any code the table does not hold falls back to the iSMSM_INTERFACE_ERR text. Most
 * registered codes are negative: a contiguous run from -1 to -79, plus -85, -86 and -99. The only
 * positive ones are 97, 98 and 99.
 */
using System.Collections.Generic;

namespace ZenvoNor.Provider.SeldaTor
{
    /// <summary>
    ///  Storageの戻り値を工程に対するメッセージリストとして保持する
    /// </summary>
    public class SeldaTorProviderIBError
    {
        /// <summary>
        /// Storage/SDS互換I/Fエラー番号テーブル
        /// </summary>
        Dictionary<int, string> messageTable = new Dictionary<int, string>();

        /// <summary>
        /// Each instance builds its own table. The strings are read from Resources here, once, so
        /// later lookups return whatever text Resources gave at construction time.
        /// </summary>
        public SeldaTorProviderIBError()
        {
            // Dictionary.Add throws ArgumentException on a repeated key, so each code may be
            // registered only once in this constructor. Adding a code that is already listed would
            // make construction itself fail.
            this.messageTable.Add(-1, Resources.iSMSM_ARG_ERR);
            this.messageTable.Add(-2, Resources.iSMSM_TRV_ERR);
            this.messageTable.Add(-3, Resources.iSMSM_NOTREADY);
            this.messageTable.Add(-4, Resources.iSMSM_TBL_NOTREADY);
            this.messageTable.Add(-5, Resources.iSMSM_DSIZE_ERR);
            this.messageTable.Add(-6, Resources.iSMSM_NOENTRY);
            this.messageTable.Add(-7, Resources.iSMSM_RUNNING);
            this.messageTable.Add(-8, Resources.iSMSM_NOTRUNNING);
            this.messageTable.Add(-9, Resources.iSMSM_CFG_RUNNING);
            this.messageTable.Add(-10, Resources.iSMSM_TIMEOUT);
            this.messageTable.Add(-11, Resources.iSMSM_SVR_NOTREADY);
            this.messageTable.Add(-12, Resources.iSMSM_SOCK_ERR);
            this.messageTable.Add(-13, Resources.iSMSM_SYS_ERR);
            this.messageTable.Add(-14, Resources.iSMSM_SVR_ETC_ERR);
            this.messageTable.Add(-15, Resources.iSMSM_ENTRY_OVER);
            this.messageTable.Add(-16, Resources.iSMSM_CFG_DBLRUN);
            this.messageTable.Add(-17, Resources.iSMSM_CFG_NOTSTART);
            this.messageTable.Add(-18, Resources.iSMSM_ALREADY);
            this.messageTable.Add(-19, Resources.iSMSM_NOCHANGE);
            this.messageTable.Add(-20, Resources.iSMSM_MON_STARTRUN);
            this.messageTable.Add(-21, Resources.iSMSM_MON_STOPRUN);
            this.messageTable.Add(-22, Resources.iSMSM_MON_RECOVERY);
            this.messageTable.Add(-23, Resources.iSMSM_TBL_NOENTRY);
            this.messageTable.Add(-24, Resources.iSMSM_FUNCNAV);
            this.messageTable.Add(-25, Resources.iSMSM_NOLICENSE);
            this.messageTable.Add(-26, Resources.iSMSM_RPL_SETTING);
            this.messageTable.Add(-27, Resources.iSMSM_MISMATCH);
            this.messageTable.Add(-28, Resources.iSMSM_RESERVE_SETTING);
            this.messageTable.Add(-29, Resources.iSMSM_DVR_SETTING);
            this.messageTable.Add(-30, Resources.iSMSM_INVALID_VAL);
            this.messageTable.Add(-31, Resources.iSMSM_EXIST);
            this.messageTable.Add(-32, Resources.iSMSM_NOSUPPORT_COMMAND);
            this.messageTable.Add(-33, Resources.iSMSM_LDSET_FORBIDDEN);
            this.messageTable.Add(-34, Resources.iSMSM_ACMODE_ERR);
            this.messageTable.Add(-35, Resources.iSMSM_INVALID_ARRAY);
            this.messageTable.Add(-36, Resources.iSMSM_TBL_UPDATE);
            this.messageTable.Add(-37, Resources.iSMSM_CONTROL_PATH);
            this.messageTable.Add(-38, Resources.iSMSM_SHUTDOWN);
            this.messageTable.Add(-39, Resources.iSMSM_ALMOST);
            this.messageTable.Add(-40, Resources.iSMSM_WARNING);
            this.messageTable.Add(-41, Resources.iSMSM_PORT_FORBIDDEN);
            this.messageTable.Add(-42, Resources.iSMSM_ERR_PORT);
            this.messageTable.Add(-43, Resources.iSMSM_ASSIGN_LDSET);
            this.messageTable.Add(-44, Resources.iSMSM_PRESERVE_GROUP);
            this.messageTable.Add(-45, Resources.iSMSM_REPLICATION);
            this.messageTable.Add(-46, Resources.iSMSM_ASSIGN_PORT);
            this.messageTable.Add(-47, Resources.iSMSM_OPTIMIZATION);
            this.messageTable.Add(-48, Resources.iSMSM_INITIALIZATION);
            this.messageTable.Add(-49, Resources.iSMSM_MULTI_RANK);
            this.messageTable.Add(-50, Resources.iSMSM_CZ_NOTSTART);
            this.messageTable.Add(-51, Resources.iSMSM_CSG_DEFAULT);
            this.messageTable.Add(-52, Resources.iSMSM_MAXCAP_OVER);
            this.messageTable.Add(-53, Resources.iSMSM_MINCAP_OVER);
            this.messageTable.Add(-54, Resources.iSMSM_ILLEGAL_CSGID);
            this.messageTable.Add(-55, Resources.iSMSM_ILLEGAL_CSGCAP);
            this.messageTable.Add(-56, Resources.iSMSM_INSUFFICIENT);
            this.messageTable.Add(-57, Resources.iSMSM_ACCNOLICENSE);
            this.messageTable.Add(-58, Resources.iSMSM_RESIDENT_CACHE);
            this.messageTable.Add(-59, Resources.iSMSM_SNAPSHOT_SETTING);
            this.messageTable.Add(-60, Resources.iSMSM_LD_LOCK);
            this.messageTable.Add(-61, Resources.iSMSM_PORT_LOCK);
            this.messageTable.Add(-62, Resources.iSMSM_LDSET_LOCK);
            this.messageTable.Add(-63, Resources.iSMSM_USERNAME_ERR);
            this.messageTable.Add(-64, Resources.iSMSM_PASSWORD_ERR);
            this.messageTable.Add(-65, Resources.iSMSM_NOTLOGGING);
            this.messageTable.Add(-66, Resources.iSMSM_STARTUP_WAIT);
            this.messageTable.Add(-67, Resources.iSMSM_ARY_LOCK);
            this.messageTable.Add(-68, Resources.iSMSM_SYV_ERR);
            this.messageTable.Add(-69, Resources.iSMSM_LDSTATE_FL);
            this.messageTable.Add(-70, Resources.iSMSM_LDATTRI_FL);
            this.messageTable.Add(-71, Resources.iSMSM_PAIRST_FL);
            this.messageTable.Add(-72, Resources.iSMSM_PRTCTST_FL);
            this.messageTable.Add(-73, Resources.iSMSM_LOGOVER_FL);
            this.messageTable.Add(-74, Resources.iSMSM_LD_ROTATIONSTOP);
            this.messageTable.Add(-75, Resources.iSMSM_LD_OVERCAPACITY);
            this.messageTable.Add(-76, Resources.iSMSM_CV_LD);
            this.messageTable.Add(-77, Resources.iSMSM_QUICKFORMAT_LD);
            this.messageTable.Add(-78, Resources.iSMSM_VSPAR_FORBIDDEN);
            this.messageTable.Add(-79, Resources.iSMSM_VSPAR_ERR);
            // -99 sits apart from the contiguous run. Codes between -80 and -98 other than -85 and
            // -86 are not registered and fall through to the default text in GetMessage.
            this.messageTable.Add(-99, Resources.iSMSM_ETC_ERR);
            // Code 97 maps to the same iSMSM_INTERFACE_ERR text that GetMessage returns for
            // unknown codes, so a caller cannot tell a real 97 from an unregistered code by the
            // message alone.
            this.messageTable.Add(97,  Resources.iSMSM_INTERFACE_ERR);
            this.messageTable.Add(98,  Resources.iSMSM_ALLOC_FAILED);
            this.messageTable.Add(99,  Resources.iSMSM_NOT_SUPPORT);
            
            // These two entries come after the positive codes, but insertion order has no effect
            // on lookup, since the dictionary is keyed by code.
            this.messageTable.Add(-85, Resources.iSMSM_ALREADY_CONNECT);
            this.messageTable.Add(-86, Resources.iSMSM_ALREADY_CLOSE);

        }

        /// <summary>
        /// A missing code does not throw. For example, GetMessage(-5) yields
        /// Resources.iSMSM_DSIZE_ERR, while GetMessage(0) or GetMessage(-80) yields
        /// Resources.iSMSM_INTERFACE_ERR because neither is a key.
        /// </summary>
        public string GetMessage(int ErrorCode)
        {
            // Checking ContainsKey first keeps the indexer from throwing KeyNotFoundException on
            // unregistered codes.
            if (this.messageTable.ContainsKey(ErrorCode))
            {
                // Returns the string captured at construction for this code.
                return this.messageTable[ErrorCode];
            }
            // Fallback for any code absent from the table, including 0 and all positive values
            // other than 97, 98 and 99.
            return Resources.iSMSM_INTERFACE_ERR;
        }
    }
}
