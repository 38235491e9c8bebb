/*
 * Reads card-type settings from the member_card_type table into immutable MemberCardType objects.
 * Each row becomes one object, and rows are fetched by an optional WHERE clause or by a single
 * card type. Two columns hold text that the string-typed _cardType and _cardFormat properties turn
 * into enum values on the way in and back into text on the way out. The constructor is private, so
 * objects come only from SelectList, which Select also uses.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Objects {
    /// <summary>
    /// The table name given here matches the FROM clause that SelectList writes out by hand.
    /// </summary>
    [SqlNameAttribute("member_card_type", false, true, false, false, false)]
    public class MemberCardType
    {
        /// <summary>
        /// Each member's Description text is the same as its name, for example basic is "basic". So
        /// the card_format column text and the enum name agree.
        /// </summary>
        public enum ECardFormat {
            [Description("basic")]
            basic,
			[Description("smart")]
            smart,
			[Description("data")]
            data
        }
        
        /// <summary>
        /// This is the bridge between the card_type text and CardType. Setting it parses the text
        /// through EnumExtension.Parse, and reading it gives the enum description back through
        /// GetEnumDescription.
        /// </summary>
        [SqlNameAttribute("card_type", true, true, false, false, false)]
        public string _cardType { get { return CardType.GetEnumDescription(); } set { CardType = (EMemberCardType) EnumExtension.Parse(typeof(EMemberCardType), value); } }
        public EMemberCardType CardType { get; private set; }

        [SqlNameAttribute("clocking_card", false, true, false, false, false)]
        public bool ClockingCard { get; private set; }

        [SqlNameAttribute("card_id_prefix", false, true, false, false, false)]
        public string CardIdPrefix { get; private set; }

        [SqlNameAttribute("card_format", false, true, false, false, false)]
        public string _cardFormat { get { return CardFormat.GetEnumDescription(); } set { CardFormat = (ECardFormat) EnumExtension.Parse(typeof(ECardFormat), value); } }
        public ECardFormat CardFormat { get; private set; }

        [SqlNameAttribute("card_issue_link", false, true, false, false, false)]
        public bool CardIssueLink { get; private set; }

        [SqlNameAttribute("created", false, true, false, true, false)]
        public DateTime Created { get; private set; }

        [SqlNameAttribute("updated", false, true, false, true, false)]
        public DateTime Updated { get; private set; }




        [DebuggerStepThrough]
        public override string ToString() {
            return string.Format("[MemberCardType CardType='{0}' ClockingCard='{1}' CardIdPrefix='{2}' CardFormat='{3}' CardIssueLink='{4}' ]", CardType, ClockingCard, CardIdPrefix, CardFormat, CardIssueLink);
        }

        /// <summary>
        /// The constructor is private, so the only way to get instances is from rows read by
        /// SelectList. It goes through _cardType and _cardFormat, so the text columns are parsed
        /// into enums during construction.
        /// </summary>
        MemberCardType(
            string cardType, bool clockingCard, string cardIdPrefix, string cardFormat,
            bool cardIssueLink, DateTime created, DateTime updated)
        {
            this._cardType = cardType;
            this.ClockingCard = clockingCard;
            this.CardIdPrefix = cardIdPrefix;
            this._cardFormat = cardFormat;
            this.CardIssueLink = cardIssueLink;
            this.Created = created;
            this.Updated = updated;
        }
        
        /// <summary>
        /// Turns the enum back into its description, escapes it with sql.Esc and filters on
        /// card_type. If nothing matches it returns null, and if several rows match it returns the
        /// first one read.
        /// </summary>
        public static MemberCardType Select(ISql sql, EMemberCardType cardType) {
            string qrycardType = sql.Esc(cardType.GetEnumDescription());
            string where = $"card_type = {qrycardType}";
            List<MemberCardType> items = SelectList(sql, where);
            if (items.Count == 0)
                return null;
            return items[0];
        }
        
        /// <summary>
        /// A null or empty where gives an unfiltered SELECT. Any other value is added after " WHERE
        /// " exactly as given.
        /// </summary>
        public static List<MemberCardType> SelectList(ISql sql, string where = null) {
            List<MemberCardType> ret = new List<MemberCardType>();
            string qry = "SELECT card_type, clocking_card, card_id_prefix, card_format, card_issue_link, created, updated FROM member_card_type";
            if(!string.IsNullOrEmpty(where)) {
				qry += " WHERE " + where;
			}
            int i = 0;
            using (IRtMySqlDataReader rdr = sql.Exec (qry)) {
                while (rdr.Read()) {
                    // The index goes back to zero for each row. Each i++ moves one column along,
                    // so the argument order has to match the SELECT column order exactly.
                    // card_id_prefix alone is read with GetStringN.
                    i = 0;
                    MemberCardType rec = new MemberCardType(
                        rdr.GetString(i++), rdr.GetBoolean(i++), rdr.GetStringN(i++), rdr.GetString(i++),
                        rdr.GetBoolean(i++), rdr.GetDateTime(i++), rdr.GetDateTime(i++)
                        );
                    ret.Add(rec);
                }
            }
            return ret;
        }
    }
}
