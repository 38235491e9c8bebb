/*
 * Maps rows of member_card to MemberCard objects that can be created, read and written back. A new
 * card is built with the public constructor, which leaves Id, Created and Updated unset. Insert
 * writes the card and then copies the database's last insert id into Id, after which SetCardId can
 * derive a card id from that Id. Rows read by SelectList go through the private constructor, which
 * parses the card_type and clocking_card text into EMemberCardType and EClockingCard. Update and
 * Insert build their SQL from the SqlName attributes through SqlAtt and return the executed text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("member_card", false, true, false, false /* deny_insert */, false /* deny_update */)]
    public class MemberCard
    {
        /// <summary>
        /// Stays 0 on a card built with the public constructor until Insert assigns it from
        /// LastInsertID.
        /// </summary>
        [SqlName("id", true, true, false, false, false)]
        public int Id { get; private set; }
        [SqlName("mem_code", false, true, false, false, false)]
        public int MemCode { get; set; }
        [SqlName("card_id", false, true, false, false, false)]
        public string CardId { get; private set; }
        [SqlName("card_issue", false, true, false, false, false)]
        public string CardIssue { get; private set; }
        [SqlName("comp_code", false, true, false, false, false)]
        public string CompCode { get; set; }
        /// <summary>
        /// The card_type column's text view of CardType. Reading gives the enum's Description, and
        /// assigning parses the text into CardType.
        /// </summary>
        [SqlName("card_type", false, true, false, false, false)]
        public string _cardType { get { return CardType.GetEnumDescription(); } set { CardType = (EMemberCardType)EnumExtension.Parse(typeof(EMemberCardType), value); } }
        public EMemberCardType CardType { get; set; }
        [SqlName("rrid", false, true, false, false, false)]
        public int? Rrid { get; set; }
        [SqlName("f_name", false, true, false, false, false)]
        public string FName { get; set; }
        [SqlName("s_name", false, true, false, false, false)]
        public string SName { get; set; }
        [SqlName("date_issue", false, true, false, false, false)]
        public DateTime? DateIssue { get; set; }
        [SqlName("date_start", false, true, false, false, false)]
        public DateTime? DateStart { get; set; }
        [SqlName("date_expiry", false, true, false, false, false)]
        public DateTime? DateExpiry { get; set; }
        [SqlName("issuing_authority", false, true, false, false, false)]
        public string IssuingAuthority { get; set; }
        /// <summary>
        /// Same text-to-enum bridge for the clocking_card column and ClockingCard.
        /// </summary>
        [SqlName("clocking_card", false, true, false, false, false)]
        public string _clockingCard { get { return ClockingCard.GetEnumDescription(); } set { ClockingCard = (EClockingCard)EnumExtension.Parse(typeof(EClockingCard), value); } }
        public EClockingCard ClockingCard { get; set; }
        [SqlName("extra_detail", false, true, false, false, false)]
        public string ExtraDetail { get; set; }
        [SqlName("deleted", false, true, false, false, false)]
        public bool Deleted { get; set; }
        /// <summary>
        /// Created and Updated are only set from a read row; a card built with the public
        /// constructor keeps DateTime's default until it is reloaded.
        /// </summary>
        [SqlName("created", false, true, false, true, false)]
        public DateTime Created { get; private set; }
        [SqlName("updated", false, true, false, true, false)]
        public DateTime Updated { get; private set; }

        /// <summary>
        /// Omits Created and Updated, and formats the three nullable dates with MyDate.
        /// </summary>
        [DebuggerStepThrough]
        public override string ToString()
        {
            return new($"[{nameof(MemberCard)} {nameof(Id)}='{Id}' {nameof(MemCode)}='{MemCode}' {nameof(CardId)}='{CardId}' {nameof(CompCode)}='{CompCode}' {nameof(CardType)}='{CardType}' {nameof(Rrid)}='{Rrid}' {nameof(FName)}='{FName}' {nameof(SName)}='{SName}' {nameof(DateIssue)}='{DateIssue.MyDate()}' {nameof(DateStart)}='{DateStart.MyDate()}' {nameof(DateExpiry)}='{DateExpiry.MyDate()}' {nameof(IssuingAuthority)}='{IssuingAuthority}' {nameof(ClockingCard)}='{ClockingCard}' {nameof(ExtraDetail)}='{ExtraDetail}' {nameof(CardIssue)}='{CardIssue}' {nameof(Deleted)}='{Deleted}']");
        }

        /// <summary>
        /// Sets CardId to the prefix followed by Id padded to eight digits; for example, prefix
        /// "MC" and Id 42 give "MC00000042". An Id longer than eight digits is written in full. On
        /// a card not yet inserted or read, Id is 0, giving the prefix followed by "00000000". Only
        /// the property changes here; nothing is written to the database.
        /// </summary>
        public void SetCardId(string prefix)
        {
            CardId = $"{prefix}{Id:00000000}";
        }

        /// <summary>
        /// For cards not yet stored: it takes the enums directly and sets no Id, so Insert is the
        /// step that assigns one.
        /// </summary>
        public MemberCard(int memCode, string cardId, string cardIssue, string compCode, EMemberCardType cardType, int? rrid, string? fName, string? sName, DateTime? dateIssue, DateTime? dateStart, DateTime? dateExpiry, string? issuingAuthority, EClockingCard clockingCard, string? extraDetail, bool deleted)
        {
            MemCode = memCode;
            CardId = cardId;
            CardIssue = cardIssue;
            CompCode = compCode;
            CardType = cardType;
            Rrid = rrid;
            FName = fName;
            SName = sName;
            DateIssue = dateIssue;
            DateStart = dateStart;
            DateExpiry = dateExpiry;
            IssuingAuthority = issuingAuthority;
            ClockingCard = clockingCard;
            ExtraDetail = extraDetail;
            Deleted = deleted;
        }

        /// <summary>
        /// Used by SelectList with values in column order. The card type and clocking card arrive
        /// as text and are parsed through _cardType and _clockingCard.
        /// </summary>
        private MemberCard(int id, int memCode, string cardId, string cardIssue, string compCode, string cardType, int? rrid, string? fName, string? sName, DateTime? dateIssue, DateTime? dateStart, DateTime? dateExpiry, string? issuingAuthority, string clockingCard, string? extraDetail, DateTime created, DateTime updated, bool deleted)
        {
            Id = id;
            MemCode = memCode;
            CardId = cardId;
            CardIssue = cardIssue;
            CompCode = compCode;
            _cardType = cardType;
            Rrid = rrid;
            FName = fName;
            SName = sName;
            DateIssue = dateIssue;
            DateStart = dateStart;
            DateExpiry = dateExpiry;
            IssuingAuthority = issuingAuthority;
            _clockingCard = clockingCard;
            ExtraDetail = extraDetail;
            Created = created;
            Updated = updated;
            Deleted = deleted;
        }

        /// <summary>
        /// Executes the UPDATE that SqlAtt builds from this object's attributes and returns the SQL
        /// text that ran.
        /// </summary>
        public string Update(ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        /// <summary>
        /// After the INSERT runs, reads LastInsertID from the same sql object and stores it as Id,
        /// so no other statement may run on sql between the two. Returns the executed INSERT text.
        /// </summary>
        public string Insert(ISql sql)
        {
            var query = SqlAtt.GetInsertQuery(this);
            sql.ExecNon(query);
            Id = (int)sql.LastInsertID;
            return query;
        }

        /// <summary>
        /// Looks a card up by id, which is written straight into the WHERE text as an int. Returns
        /// null when no row matches.
        /// </summary>
        public static MemberCard? Select(ISql sql, int id)
        {
            string where = $"id = {id}";
            List<MemberCard> list = SelectList(sql, where);
            if (list.Count == 0) { return null; }
            return list[0];
        }

        /// <summary>
        /// Finds a card by the pair card_id and card_issue, both escaped through sql.Esc. If
        /// several rows share the pair, the first one read is returned.
        /// </summary>
        public static MemberCard? Select(ISql sql, string cardId, string cardIssue)
        {
            string where = $"card_id = {sql.Esc(cardId)} AND card_issue = {sql.Esc(cardIssue)}";
            List<MemberCard> list = SelectList(sql, where);
            if (list.Count == 0) { return null; }
            return list[0];
        }

        /// <summary>
        /// Returns all rows, or those matching where, which is appended as given after WHERE. A
        /// null or empty where reads the whole table, and no match gives an empty list.
        /// </summary>
        public static List<MemberCard> SelectList(ISql sql, string? where = null)
        {
            var list = new List<MemberCard>();
            // Column order must match the reads below and the private constructor. Note that
            // created and updated come before deleted here, as they do in the constructor's
            // parameters.
            string query = $"SELECT id, mem_code, card_id, card_issue, comp_code, card_type, rrid, f_name, s_name, date_issue, date_start, date_expiry, issuing_authority, clocking_card, extra_detail, created, updated, deleted FROM member_card";
            if (!string.IsNullOrEmpty(where)) { query += $" WHERE {where}"; }
            int i = 0;
            using (IRtMySqlDataReader reader = sql.Exec(query))
            {
                while (reader.Read())
                {
                    // Reset for each row; ordinals run from 0 for id to 17 for deleted.
                    i = 0;
                    var item = new MemberCard(
                        reader.GetInt32(i++),  //id
                        reader.GetInt32(i++),  //memCode
                        reader.GetString(i++),  //cardId
                        reader.GetString(i++),  //cardIssue
                        reader.GetString(i++),  //compCode
                        reader.GetString(i++),  //cardType
                        reader.GetInt32N(i++),  //rrid
                        reader.GetStringN(i++),  //fName
                        reader.GetStringN(i++),  //sName
                        reader.GetDateTimeN(i++),  //dateIssue
                        reader.GetDateTimeN(i++),  //dateStart
                        reader.GetDateTimeN(i++),  //dateExpiry
                        reader.GetStringN(i++),  //issuingAuthority
                        reader.GetString(i++),  //clockingCard
                        reader.GetStringN(i++),  //extraDetail
                        reader.GetDateTime(i++),  //created
                        reader.GetDateTime(i++),  //updated
                        reader.GetBoolean(i++)  //deleted
                        );
                    list.Add(item);
                }
            }
            return list;
        }
    }
}
