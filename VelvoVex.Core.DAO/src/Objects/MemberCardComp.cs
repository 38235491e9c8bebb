/*
 * Maps member_card_comp rows to MemberCardComp objects, which Select finds by the pair of
 * comp_code and card_type. The public constructor builds a new entry from enums. SelectList reads
 * rows into the private constructor, which parses the card_type and new_card_clocking_default text
 * through the underscore-prefixed string properties. Insert and Update execute SQL built by SqlAtt
 * and return its text. Unlike MemberCard, Insert reads back no generated id, since the caller
 * supplies the lookup values.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("member_card_comp", false, true, false, false /* deny_insert */, false /* deny_update */)]
    public class MemberCardComp
    {
        /// <summary>
        /// CompCode and CardType have private setters, so the pair that Select matches on cannot
        /// change after construction.
        /// </summary>
        [SqlName("comp_code", true, true, false, false, false)]
        public string CompCode { get; private set; }
        /// <summary>
        /// The card_type column's text view of CardType, converted through the enum's Description
        /// in both directions.
        /// </summary>
        [SqlName("card_type", true, true, false, false, false)]
        public string _cardType { get { return CardType.GetEnumDescription(); } set { CardType = (EMemberCardType)EnumExtension.Parse(typeof(EMemberCardType), value); } }
        public EMemberCardType CardType { get; private set; }
        /// <summary>
        /// A plain bool here, unlike MemberCard.ClockingCard, which is an EClockingCard.
        /// </summary>
        [SqlName("clocking_card", false, true, false, false, false)]
        public bool ClockingCard { get; set; }
        /// <summary>
        /// The text view of NewCardClockingDefault for its column, converted through the enum's
        /// Description in both directions.
        /// </summary>
        [SqlName("new_card_clocking_default", false, true, false, false, false)]
        public string _newCardClockingDefault { get { return NewCardClockingDefault.GetEnumDescription(); } set { NewCardClockingDefault = (EClockingCard)EnumExtension.Parse(typeof(EClockingCard), value); } }
        public EClockingCard NewCardClockingDefault { get; private set; }
        [SqlName("created", false, true, false, true, false)]
        public DateTime Created { get; private set; }
        [SqlName("updated", false, true, false, true, false)]
        public DateTime Updated { get; private set; }

        [DebuggerStepThrough]
        public override string ToString()
        {
            // Created and Updated are not included.
            return new($"[{nameof(MemberCardComp)} {nameof(CompCode)}='{CompCode}' {nameof(CardType)}='{CardType}' {nameof(ClockingCard)}='{ClockingCard}' {nameof(NewCardClockingDefault)}='{NewCardClockingDefault}' ]");
        }

        /// <summary>
        /// Leaves Created and Updated at their defaults until the row is read back.
        /// </summary>
        public MemberCardComp(string compCode, EMemberCardType cardType, bool clockingCard, EClockingCard newCardClockingDefault)
        {
            CompCode = compCode;
            CardType = cardType;
            ClockingCard = clockingCard;
            NewCardClockingDefault = newCardClockingDefault;
        }

        /// <summary>
        /// Called only by SelectList; the two enum columns arrive as text and are parsed by the
        /// assignments to _cardType and _newCardClockingDefault.
        /// </summary>
        private MemberCardComp(string compCode, string cardType, bool clockingCard, string newCardClockingDefault, DateTime created, DateTime updated)
        {
            CompCode = compCode;
            _cardType = cardType;
            ClockingCard = clockingCard;
            _newCardClockingDefault = newCardClockingDefault;
            Created = created;
            Updated = updated;
        }

        public string Update(ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        public string Insert(ISql sql)
        {
            // Passes true as the second argument to GetInsertQuery, which MemberCard.Insert does
            // not do, and never reads LastInsertID.
            var query = SqlAtt.GetInsertQuery(this, true);
            sql.ExecNon(query);
            return query;
        }

        public static MemberCardComp? Select(ISql sql, string compCode, EMemberCardType cardType)
        {
            // The card type is turned into its Description before escaping so that it matches the
            // text stored in card_type, the same form _cardType produces.
            string where = $"comp_code = {sql.Esc(compCode)} AND card_type = {sql.Esc(cardType.GetEnumDescription())}";
            List<MemberCardComp> list = SelectList(sql, where);
            if (list.Count == 0) { return null; }
            return list[0];
        }

        /// <summary>
        /// Returns all rows, or those matching the where text, which is appended unchanged; an
        /// empty result gives an empty list.
        /// </summary>
        public static List<MemberCardComp> SelectList(ISql sql, string? where = null)
        {
            var list = new List<MemberCardComp>();
            string query = $"SELECT comp_code, card_type, clocking_card, new_card_clocking_default, created, updated FROM member_card_comp";
            if (!string.IsNullOrEmpty(where)) { query += $" WHERE {where}"; }
            int i = 0;
            using (IRtMySqlDataReader reader = sql.Exec(query))
            {
                while (reader.Read())
                {
                    // Reset for each row; ordinals 0 to 5 follow the SELECT list and the private
                    // constructor's parameter order.
                    i = 0;
                    var item = new MemberCardComp(
                        reader.GetString(i++),  //compCode
                        reader.GetString(i++),  //cardType
                        reader.GetBoolean(i++),  //clockingCard
                        reader.GetString(i++),  //newCardClockingDefault
                        reader.GetDateTime(i++),  //created
                        reader.GetDateTime(i++)  //updated
                        );
                    list.Add(item);
                }
            }
            return list;
        }
    }
}
