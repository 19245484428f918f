/*
 * Carries one row of process information as a plain data contract. It holds short ids and counters
 * (spid, kpid, blocked, dbid, uid, ecid, open_tran), int counters and positions (cpu, memusage,
 * stmt_start, stmt_end, request_id), 64-bit waittime and physical_io, two DateTime stamps and a
 * set of text fields. It does not derive from ModelBase, so it has no ElementId, extended
 * parameters or diff tracking, and every property only stores and returns its field. Because no
 * DataMember gives a Name, the serialized member names are these lowercase property names, so
 * renaming a property changes the contract.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// Members never set keep their defaults when serialized: 0 for numbers, null for strings and
    /// DateTime.MinValue for the two stamps.
    /// </summary>
    [DataContract]
    public class CmdbProcess
    {

        /// <summary>
        /// A short holds only -32768 to 32767, so the caller has to narrow a wider number before
        /// assignment; the same holds for every short member.
        /// </summary>
        private short m_spid;
        [DataMember]
        public short spid
        {
            get
            {
                return this.m_spid;
            }
            set
            {
                this.m_spid = value;
            }
        }
        private short m_kpid;
        [DataMember]
        public short kpid
        {
            get
            {
                return this.m_kpid;
            }
            set
            {
                this.m_kpid = value;
            }
        }
        /// <summary>
        /// A plain number; nothing in this class relates it to spid or to any other row.
        /// </summary>
        private short m_blocked;
        [DataMember]
        public short blocked
        {
            get
            {
                return this.m_blocked;
            }
            set
            {
                this.m_blocked = value;
            }
        }
        /// <summary>
        /// 64-bit, so values above the int limit of 2,147,483,647 fit without overflow.
        /// </summary>
        private long m_waittime;
        [DataMember]
        public long waittime
        {
            get
            {
                return this.m_waittime;
            }
            set
            {
                this.m_waittime = value;
            }
        }
        private string m_lastwaittype;
        [DataMember]
        public string lastwaittype
        {
            get
            {
                return this.m_lastwaittype;
            }
            set
            {
                this.m_lastwaittype = value;
            }
        }
        private string m_waitresource;
        [DataMember]
        public string waitresource
        {
            get
            {
                return this.m_waitresource;
            }
            set
            {
                this.m_waitresource = value;
            }
        }
        /// <summary>
        /// dbid and uid are short like spid, with the same range.
        /// </summary>
        private short m_dbid;
        [DataMember]
        public short dbid
        {
            get
            {
                return this.m_dbid;
            }
            set
            {
                this.m_dbid = value;
            }
        }
        private short m_uid;
        [DataMember]
        public short uid
        {
            get
            {
                return this.m_uid;
            }
            set
            {
                this.m_uid = value;
            }
        }
        /// <summary>
        /// cpu and memusage are int, narrower than the long used for waittime and physical_io.
        /// </summary>
        private int m_cpu;
        [DataMember]
        public int cpu
        {
            get
            {
                return this.m_cpu;
            }
            set
            {
                this.m_cpu = value;
            }
        }
        private long m_physical_io;
        [DataMember]
        public long physical_io
        {
            get
            {
                return this.m_physical_io;
            }
            set
            {
                this.m_physical_io = value;
            }
        }
        private int m_memusage;
        [DataMember]
        public int memusage
        {
            get
            {
                return this.m_memusage;
            }
            set
            {
                this.m_memusage = value;
            }
        }
        /// <summary>
        /// Stored with whatever DateTimeKind the caller gives; this class does no time zone
        /// conversion.
        /// </summary>
        private DateTime m_login_time;
        [DataMember]
        public DateTime login_time
        {
            get
            {
                return this.m_login_time;
            }
            set
            {
                this.m_login_time = value;
            }
        }
        private DateTime m_last_batch;
        /// <summary>
        /// last_batch is separate from login_time; nothing checks which is later.
        /// </summary>
        [DataMember]
        public DateTime last_batch
        {
            get
            {
                return this.m_last_batch;
            }
            set
            {
                this.m_last_batch = value;
            }
        }
        private short m_ecid;
        [DataMember]
        public short ecid
        {
            get
            {
                return this.m_ecid;
            }
            set
            {
                this.m_ecid = value;
            }
        }
        private short m_open_tran;
        [DataMember]
        public short open_tran
        {
            get
            {
                return this.m_open_tran;
            }
            set
            {
                this.m_open_tran = value;
            }
        }
        /// <summary>
        /// Free text; no list of allowed values is enforced.
        /// </summary>
        private string m_status;
        [DataMember]
        public string status
        {
            get
            {
                return this.m_status;
            }
            set
            {
                this.m_status = value;
            }
        }
        /// <summary>
        /// hostname, program_name and hostprocess are independent strings; none is derived from
        /// another.
        /// </summary>
        private string m_hostname;
        [DataMember]
        public string hostname
        {
            get
            {
                return this.m_hostname;
            }
            set
            {
                this.m_hostname = value;
            }
        }
        private string m_program_name;
        [DataMember]
        public string program_name
        {
            get
            {
                return this.m_program_name;
            }
            set
            {
                this.m_program_name = value;
            }
        }
        private string m_hostprocess;
        [DataMember]
        public string hostprocess
        {
            get
            {
                return this.m_hostprocess;
            }
            set
            {
                this.m_hostprocess = value;
            }
        }
        private string m_cmd;
        [DataMember]
        public string cmd
        {
            get
            {
                return this.m_cmd;
            }
            set
            {
                this.m_cmd = value;
            }
        }
        /// <summary>
        /// Domain and user name are kept apart, and nothing here joins them into one login string.
        /// </summary>
        private string m_nt_domain;
        [DataMember]
        public string nt_domain
        {
            get
            {
                return this.m_nt_domain;
            }
            set
            {
                this.m_nt_domain = value;
            }
        }
        private string m_nt_username;
        [DataMember]
        public string nt_username
        {
            get
            {
                return this.m_nt_username;
            }
            set
            {
                this.m_nt_username = value;
            }
        }
        /// <summary>
        /// Kept as a string, not an IPAddress, so any text is accepted.
        /// </summary>
        private string m_net_address;
        [DataMember]
        public string net_address
        {
            get
            {
                return this.m_net_address;
            }
            set
            {
                this.m_net_address = value;
            }
        }
        private string m_net_library;
        [DataMember]
        public string net_library
        {
            get
            {
                return this.m_net_library;
            }
            set
            {
                this.m_net_library = value;
            }
        }
        /// <summary>
        /// Named loginame as it stands, which is also its serialized member name.
        /// </summary>
        private string m_loginame;
        [DataMember]
        public string loginame
        {
            get
            {
                return this.m_loginame;
            }
            set
            {
                this.m_loginame = value;
            }
        }
        /// <summary>
        /// stmt_start and stmt_end are stored independently, with no check that one is below the
        /// other.
        /// </summary>
        private int m_stmt_start;
        [DataMember]
        public int stmt_start
        {
            get
            {
                return this.m_stmt_start;
            }
            set
            {
                this.m_stmt_start = value;
            }
        }
        private int m_stmt_end;
        [DataMember]
        public int stmt_end
        {
            get
            {
                return this.m_stmt_end;
            }
            set
            {
                this.m_stmt_end = value;
            }
        }
        /// <summary>
        /// Like the rest, an int default of 0 is serialized when it was never set.
        /// </summary>
        private int m_request_id;
        [DataMember]
        public int request_id
        {
            get
            {
                return this.m_request_id;
            }
            set
            {
                this.m_request_id = value;
            }
        }
    }
}
