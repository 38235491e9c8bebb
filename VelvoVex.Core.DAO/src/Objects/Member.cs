/*
 * Loads members from the member table, along with a card number from tg_card_comp and agency,
 * employee type and member state from wtd_worker. Each finder reads member columns into the
 * private full constructor with agencyCode null, employeeType permanent and memberState null.
 * SetWtdWorkerFields then overwrites those three fields, or clears them all when there is no
 * wtd_worker row. The card number comes from a join in the list finders, from the caller in the
 * company-and-card lookup, and from a separate SetCardNo query in Get by code. ValidDate turns
 * zero dates into null, and nothing here writes to the database.
 */
using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared;

namespace VelvoVex.Core.DAO.Objects
{
    public class Member
    {
        //  FO mem_code INTEGER NOT NULL auto_increment comment '[NULL=N, COL=string, STR=string]',
        public int MemCode { get; private set; }


        //  FO comp_code CHAR(5) NOT NULL comment '[NULL=N, COL=string, STR=string]',
        public string CompCode { get; private set; }


        //  FO card_no CHAR(16) comment '[NULL=Y, COL=string, STR=string]',
        public string? CardNoShort { get; private set; }

        //  FO site_no INTEGER NOT NULL comment '[NULL=N, COL=string, STR=string]',
        public int SiteNo { get; private set; }

        //  FO s_name CHAR(20) NOT NULL comment '[NULL=N, COL=string, STR=string]',
        //  FO c_name CHAR(20) NOT NULL comment '[NULL=N, COL=string, STR=string]',
        public string Name { get; private set; }


        //  FO max_driver_data CHAR(14) comment '[NULL=N, COL=string, STR=string]',
        public DateTime? MaxDriverData { get; private set; }

        //  FO creation_date TIMESTAMP default CURRENT_TIMESTAMP comment '[NULL=N, COL=datetime, STR=string]',
        public DateTime CreationDate { get; private set; }

        //  FO deleted BOOLEAN NOT NULL comment '[NULL=N, COL=bool, STR=int: 0=false, 1=true]',
        public bool Deleted { get; private set; }

        //  FO start_date DATE comment '[NULL=Y, COL=string, STR=string]',
        public DateTime? StartDate { get; private set; }

        //  FO finish_date DATE NULL default NULL comment '[NULL=Y, COL=string, STR=string]',
        public DateTime? FinishDate { get; private set; }

        //  UI 
        public string? CName { get; private set; }
        /// <summary>
        /// SName and CName keep the raw name columns; the full constructor also joins them into
        /// Name.
        /// </summary>
        public string? SName { get; private set; }


        //  UI
        public int? AgencyCode { get; private set; }

        //  UI
        public EEmployeeType? EmployeeType { get; private set; }

        //  UI
        public DateTime? StartDatePresentation { get; private set; }

        //  UI
        public int? TgCustomerContract { get; private set; }

        //  wtd_worker
        public NationNumericCode? MemberState { get; internal set; }

        /// <summary>
        /// DOB and MemberState have internal setters, so code in the same assembly can change them
        /// after loading; SetWtdWorkerFields writes MemberState this way.
        /// </summary>
        public DateTime? DOB { get; internal set; }


        public override string ToString()
        {
            return $"[Member code='{MemCode}' comp='{CompCode ?? "null"}' card='{CardNoShort ?? "null"}' site='{SiteNo}' name='{Name ?? "null"}' maxData='{MaxDriverData.MyDt()}' creatioNDate='{CreationDate.MyDate()}' memberState='{MemberState}']";
        }



        // denne constructor skal bruges når den skal instantieres før indsættelse

        public Member(int memCode, string compCode, DateTime? startDate)
        {
            // Only these three fields are set. Name stays null, CreationDate stays
            // DateTime.MinValue and Deleted stays false, so ToString prints name='null'.
            MemCode = memCode;
            CompCode = compCode;
            StartDate = startDate;
        }


        // denne her skal kun bruges til intern HENTNING af hele Member objektet. 

        private Member(int memCode, string compCode, string? cardNoShort, int siteNo, string? cName, string? sName,
        DateTime? maxDriverData, DateTime creationDate, bool deleted, DateTime? startDate, DateTime? finishDate,
        int? agencyCode, EEmployeeType? employeeType,
        DateTime? startDatePresentation, int? tgCustomerContract,
        NationNumericCode? memberState, DateTime? dob)
        {
            MemCode = memCode;
            CompCode = compCode;
            CardNoShort = cardNoShort;
            SiteNo = siteNo;
            SName = sName;
            CName = cName;
            // The name is always in the form "sName, cName": s_name "X" and c_name "Y" give "X,
            // Y", and two empty columns give ", ".
            Name = $"{sName}, {cName}";
            MaxDriverData = maxDriverData;
            CreationDate = creationDate;
            Deleted = deleted;
            StartDate = startDate;
            FinishDate = finishDate;
            AgencyCode = agencyCode;
            EmployeeType = employeeType;
            StartDatePresentation = startDatePresentation;
            TgCustomerContract = tgCustomerContract;
            MemberState = memberState;
            DOB = dob;
        }


        // ======== FINDERS =========

        public static Member Get(ISql sqlMain, int memCode, bool throwExceptionIfNotFound = true)
        {
            Member? mem;
            // Every read below depends on this select list, from comp_code at index 0 to dob at
            // index 11.
            string query = $"SELECT comp_code, site_no, c_name, s_name, CAST(max_driver_data AS CHAR), member.creation_date, deleted, start_date, finish_date, start_date_presentation, tg_customer_contract, dob FROM member WHERE mem_code = {memCode}";

            using (IRtMySqlDataReader rdr = sqlMain.Exec(query))
            {
                // With no member row, throwExceptionIfNotFound decides between throwing and
                // returning null.
                if (!rdr.Read())
                {
                    if (throwExceptionIfNotFound)
                        throw new Exception("Member not found: " + memCode);
                    else
                        return null;
                }
                // A zero max_driver_data becomes null here.
                DateTime? maxDriverData = ValidDate(rdr.GetMySqlDateTime(4));



                // A zero creation_date falls back to DateTime.MinValue. cardNoShort starts as null
                // and is filled by SetCardNo, and the agency, employee type and member state
                // values are placeholders for SetWtdWorkerFields.
                mem = new Member(memCode, compCode: rdr.GetString(0), cardNoShort: null, siteNo: rdr.GetInt32(1), cName: rdr.GetString(2), sName: rdr.GetString(3),
                maxDriverData: maxDriverData, creationDate: ValidDate(rdr.GetMySqlDateTime(5)) ?? DateTime.MinValue, deleted: rdr.GetBoolean(6), startDate: rdr.GetDateTimeN(7), finishDate: rdr.GetDateTimeN(8),

                agencyCode: null, employeeType: EEmployeeType.permanent,

                startDatePresentation: rdr.GetDateTimeN(9), tgCustomerContract: rdr.GetInt32N(10), memberState: null,
                dob: rdr.GetDateTimeN(11)); ;

            }
            // Both follow-up queries run only after the using block has disposed the member
            // reader.
            SetWtdWorkerFields(sqlMain, mem);
            // Only this finder calls SetCardNo. With no tg_card_comp row, CardNoShort stays null.
            SetCardNo(sqlMain, mem);

            return mem;
        }

        private static void SetWtdWorkerFields(ISql sqlMain, Member mem)
        {
            // Only the first wtd_worker row for the member is read, even if there are several.
            string query = $"SELECT agency_default, employee_type, member_state FROM wtd_worker WHERE mem_code = {mem.MemCode}";

            using (IRtMySqlDataReader rdr = sqlMain.Exec(query))
            {
                if (rdr.Read())
                {
                    mem.AgencyCode = rdr.GetInt32N(0);
                    // employee_type is read as text and parsed by enum name, so a value that
                    // matches no EEmployeeType name makes Enum.Parse throw.
                    mem.EmployeeType = (EEmployeeType)Enum.Parse(typeof(EEmployeeType), rdr.GetString(1));
                    int? memberState = rdr.GetInt32N(2);
                    // A NULL member_state leaves MemberState null; any other number is cast
                    // straight to NationNumericCode.
                    mem.MemberState = memberState == null ? null : (NationNumericCode)memberState.Value;
                }
                else
                {
                    // Without a wtd_worker row all three fields become null, which also replaces
                    // the permanent placeholder set by the finders.
                    mem.AgencyCode = null;
                    mem.EmployeeType = null;
                    mem.MemberState = null;
                }
            }
        }

        private static void SetCardNo(ISql sqlMain, Member mem)
        {
            string query = $"SELECT card_no FROM tg_card_comp WHERE mem_code = {mem.MemCode}";

            using (IRtMySqlDataReader rdr = sqlMain.Exec(query))
            {
                // Only the first matching card is taken. With no row, CardNoShort keeps whatever
                // it held.
                if (rdr.Read())
                {
                    mem.CardNoShort = rdr.GetString(0);
                }
            }
        }

        public static Member? Get(ISql sqlMain, string compCode, string cardNoShort)
        {
            int memCode;
            // The card lookup runs first and returns null when no tg_card_comp row matches both
            // the company and the card.
            var query = $"SELECT mem_code FROM tg_card_comp WHERE comp_code = " + sqlMain.Esc(compCode) + " AND card_no = " + sqlMain.Esc(cardNoShort);

            using (IRtMySqlDataReader rdr = sqlMain.Exec(query))
            {
                if (!rdr.Read())
                    return null;

                memCode = rdr.GetInt32(0);
            }

            Member? mem;
            query = $"SELECT comp_code, site_no, c_name, s_name, CAST(max_driver_data AS CHAR), member.creation_date, deleted, start_date, finish_date, start_date_presentation, tg_customer_contract, dob FROM member WHERE mem_code = {memCode}";

            using (IRtMySqlDataReader rdr = sqlMain.Exec(query))
            {
                if (!rdr.Read())
                {
                    // Unlike a missing card, a card row whose mem_code has no member row throws.
                    throw new Exception("Member not found: " + memCode);
                }
                DateTime? maxDriverData = ValidDate(rdr.GetMySqlDateTime(4));


                // The card number comes from the caller's argument, so this finder skips
                // SetCardNo.
                mem = new Member(memCode, compCode: rdr.GetString(0), cardNoShort: cardNoShort, siteNo: rdr.GetInt32(1), cName: rdr.GetString(2), sName: rdr.GetString(3),
                maxDriverData: maxDriverData, creationDate: ValidDate(rdr.GetMySqlDateTime(5)) ?? DateTime.MinValue, deleted: rdr.GetBoolean(6), startDate: rdr.GetDateTimeN(7), finishDate: rdr.GetDateTimeN(8),
                agencyCode: null, employeeType: EEmployeeType.permanent,
                startDatePresentation: rdr.GetDateTimeN(9), tgCustomerContract: rdr.GetInt32N(10), memberState: null,
                dob: rdr.GetDateTimeN(11)); ;

            }

            SetWtdWorkerFields(sqlMain, mem);
            return mem;
        }

        public static List<Member> GetList(ISql sqlMain, string compCode, bool includeNullCards = true)
        {
            var list = new List<Member>();
            // The LEFT OUTER JOIN keeps members without a card row, and they get a null card
            // number. A member with several card rows appears once per row.
            string query = $"SELECT member.mem_code, member.comp_code, site_no, c_name, s_name, card_no, CAST(max_driver_data AS CHAR), member.creation_date, deleted, start_date, finish_date, start_date_presentation, tg_customer_contract, member.dob FROM member LEFT OUTER JOIN tg_card_comp ON member.mem_code = tg_card_comp.mem_code WHERE member.comp_code = {sqlMain.Esc(compCode)}";

            // With includeNullCards false, only members that have a card row remain.
            if (!includeNullCards)
                query += $" AND card_no IS NOT NULL";
            using (IRtMySqlDataReader rdr = sqlMain.Exec(query))
            {
                while (rdr.Read())
                {

                    DateTime? maxDriverData = ValidDate(rdr.GetMySqlDateTime(6));
                    // These indexes differ from Get's: mem_code is at 0, card_no at 5,
                    // max_driver_data at 6 and creation_date at 7.
                    var mem = new Member(memCode: rdr.GetInt32(0), compCode: rdr.GetString(1), cardNoShort: rdr.IsDBNull(5) ? null : rdr.GetString(5), siteNo: rdr.GetInt32(2), cName: rdr.GetString(3), sName: rdr.GetString(4),
                    maxDriverData: maxDriverData, creationDate: ValidDate(rdr.GetMySqlDateTime(7)) ?? DateTime.MinValue, deleted: rdr.GetBoolean(8), startDate: rdr.GetDateTimeN(9), finishDate: rdr.GetDateTimeN(10),
                    agencyCode: null, employeeType: EEmployeeType.permanent,

                    startDatePresentation: rdr.GetDateTimeN(11), tgCustomerContract: rdr.GetInt32N(12), memberState: null,
                    dob: rdr.GetDateTimeN(13)); ;

                    list.Add(mem);
                }
            }

            // wtd_worker fields are filled in a second pass once the reader is closed, one query
            // per member in the list.
            foreach (Member mem in list)
            {
                SetWtdWorkerFields(sqlMain, mem);

            }

            return list;
        }

        public static List<Member> GetList(ISql sqlMain, string? where = null)
        {
            var list = new List<Member>();
            // The inner JOIN on company drops members whose comp_code has no company row. The
            // where text goes after WHERE and can use columns of member, tg_card_comp or company,
            // qualified where a name is ambiguous, such as member.comp_code.
            string query = $"SELECT member.mem_code, member.comp_code, site_no, c_name, s_name, card_no, CAST(max_driver_data AS CHAR), member.creation_date, deleted, start_date, finish_date, start_date_presentation, tg_customer_contract, member.dob FROM member LEFT OUTER JOIN tg_card_comp ON member.mem_code = tg_card_comp.mem_code JOIN company ON company.comp_code = member.comp_code";
            if (!string.IsNullOrEmpty(where))
                query += $" WHERE {where}";
            using (IRtMySqlDataReader rdr = sqlMain.Exec(query))
            {
                while (rdr.Read())
                {
                    DateTime? maxDriverData = ValidDate(rdr.GetMySqlDateTime(6));

                    var mem = new Member(memCode: rdr.GetInt32(0), compCode: rdr.GetString(1), cardNoShort: rdr.IsDBNull(5) ? null : rdr.GetString(5), siteNo: rdr.GetInt32(2), cName: rdr.GetString(3), sName: rdr.GetString(4),
                    maxDriverData: maxDriverData, creationDate: ValidDate(rdr.GetMySqlDateTime(7)) ?? DateTime.MinValue, deleted: rdr.GetBoolean(8), startDate: rdr.GetDateTimeN(9), finishDate: rdr.GetDateTimeN(10),
                    agencyCode: null, employeeType: EEmployeeType.permanent,
                    startDatePresentation: rdr.GetDateTimeN(11), tgCustomerContract: rdr.GetInt32N(12), memberState: null, dob: rdr.GetDateTimeN(13)); ;
                    list.Add(mem);
                }
            }

            foreach (Member mem in list)
            {
                // The same second pass as in the company overload, one wtd_worker query per
                // member.
                SetWtdWorkerFields(sqlMain, mem);
            }
            return list;
        }

        /// <summary>
        /// A date column as read, or null for a zero date, which DateTime cannot hold.
        /// </summary>
        private static DateTime? ValidDate(IRtMySqlDateTime d) => d.IsValidDateTime ? d.GetDateTime() : null;
    }
}
