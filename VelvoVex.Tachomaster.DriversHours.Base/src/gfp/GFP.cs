/*
 * Holds a GFP classification made of a type, a band, and optional points and value. It converts to
 * and from the comma-separated C7 story text and builds SQL insert fragments. SetPointsAndValue
 * fills points and value from database lookups through GFPPoints and GFPValueCache, and
 * Message.AddGfpPointsValue calls it. Equality compares all four fields, while the hash uses only
 * type and band.
 */
using System;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Foundation.BaseException;

namespace VelvoVex.Tachomaster.DriversHours.Base.src.gfp
{
    public class GFP
    {
        public string Type { get; set; }

        /// <summary>
        /// 1-8
        /// </summary>
        public byte Band { get; set; }

        public decimal? Points { get; set; }

        public decimal? Value { get; set; }

        public GFP(string type, byte band, decimal? points, decimal? value)
        {
            this.Type = type;
            this.Band = band;
            this.Points = points;
            this.Value = value;
        }

        public GFP()
        {
        }

        /// <summary>
        /// Parses C7 text of the form "type[,points[,value]]", with the band passed separately.
        /// "34,5" gives Type 34, Points 5 and a null Value; empty text throws, and numbers are
        /// parsed by Convert.ToDecimal.
        /// </summary>
        public GFP(string c7, byte c2)
        {
            if (c7.Length == 0)
            {
                throw new Exception("This record contains no GFP details: c7 = '" + c7 + "'");
            }

            string[] split = c7.Split(',');

            //34,5

            this.Type = split[0];

            if (split.Length >= 2)
            {
                this.Points = Convert.ToDecimal(split[1]);
            }
            else
            {
                this.Points = null;
            }

            if (split.Length >= 3)
            {
                this.Value = Convert.ToDecimal(split[2]);
            }
            else
            {
                this.Value = null;
            }

            this.Band = c2;
        }

        /// <summary>
        /// Copies the four fields of the message's GFP into a new instance, and throws when the
        /// message has none.
        /// </summary>
        public GFP(Message message)
        {
            if (message.Gfp == null)
                throw new Exception("message.gfp is null.");

            this.Type = message.Gfp.Type;
            this.Band = message.Gfp.Band;
            this.Points = message.Gfp.Points;
            this.Value = message.Gfp.Value;
        }

        /// <summary>
        /// If finds no results (eg: band unknown) will set PTS and FIN to null for gfp.
        /// </summary>
        public void SetPointsAndValue(ISql sqlMain, Message message, string compCode)
        {
            // Points are assigned before the value lookup runs, so if only the value lookup fails,
            // Points is updated and Value keeps its old contents. Any failure is recorded through
            // RTException instead of being thrown.
            try
            {
                this.Points = GFPPoints.Get(sqlMain, compCode, message.Code, Type, Band).Points;
                this.Value = GFPValueCache.Get(sqlMain, this.Band, message.T).GfpValue;
            }
            catch (Exception ex)
            {
                RTException.AddException(string.Format("compCode='{0}' type='{1}' band='{2}' message.Code='{3}'\r\nmessage: {4}\r\n{5}",
                    (compCode == null) ? "null" : compCode,
                    (Type == null) ? "null" : Type, Band, message.Code, (message == null) ? "null" : message.ToString(), ex));
            }
        }

        /// <summary>
        /// Type and band joined by a dash: type 34 with band 5 gives "34-5", and a null Type gives
        /// "-5".
        /// </summary>
        public string Key { get { return this.Type + "-" + this.Band.ToString(); } }

        // Custom equals()
        public override int GetHashCode()
        {
            // The hash uses Key only, so instances that IsTheSame treats as equal always share a
            // hash.
            return this.Key.GetHashCode();
        }

        public static bool operator ==(GFP a, GFP b)
        {
            return IsTheSame(a, b);
        }

        public static bool operator !=(GFP a, GFP b)
        {
            return !IsTheSame(a, b);
        }

        public override bool Equals(object obj)
        {
            return IsTheSame(this, (GFP)obj);
        }

        /// <summary>
        /// Null proof.
        /// </summary>
        public static bool IsTheSame(GFP g0, GFP g1)
        {
            // References are cast to object so these checks do not call the overloaded == and
            // recurse.
            if ((object)g0 == null && (object)g1 != null)
                return false;

            if ((object)g0 != null && (object)g1 == null)
                return false;

            if ((object)g0 == null && (object)g1 == null)
                return true;

            if (g0.Type != g1.Type)
                return false;

            if (g0.Band != g1.Band)
                return false;

            // GetValueOrDefault makes a null points or value count as 0, so null and 0 compare
            // equal.
            if (g0.Points.GetValueOrDefault() != g1.Points.GetValueOrDefault())
                return false;

            if (g0.Value.GetValueOrDefault() != g1.Value.GetValueOrDefault())
                return false;

            return true;
        }

        /// <summary>
        /// For writing to TG story C7 field: "45" OR "45,10,250"
        /// Excludes the band number
        /// </summary>
        public string GetTgStory_C7()
        {
            // Points and value are written only when both are present, as in "45,10,250". With
            // either one missing, only the type is written, which the C7 constructor reads back
            // with null points and value.
            if (this.Points.HasValue && this.Value.HasValue)
            {
                return String.Format("{0},{1},{2}", Type, Points, Value);
            }

            return Type;
        }

        public override string ToString()
        {
            return String.Format("[GFP type='{0}' band='{1}' points='{2}' value='{3}']", 
                Type, Band, Points == null ? "null" : Points.Value.ToString(), 
                Value == null ? "null" : Value.Value.ToString());
        }

        /// <summary>
        /// Returns matching fields (comma delim) for the fields values GetTgInfringe_Values().
        /// </summary>
        public static string GetTgInfringe_Fields()
        {
            return "gfp_type, gfp_band, gfp_points, gfp_value";
        }

        /// <summary>
        /// Returns matching fields (comma delim) for the fields names GetTgInfringe_Fields().
        /// </summary>
        public string GetTgInfringe_Values()
        {
            // The type is wrapped in single quotes with any inner quotes doubled for SQL, and a
            // null Type gives an empty quoted string. A null points or value becomes NULL.
            return String.Format("'{0}',{1},{2},{3}", Type?.Replace("'", "''"), Band, 
                Points==null ? "NULL" : Points.Value.ToString(), 
                Value==null ? "NULL" : Value.Value.ToString());
        }

        /// <summary>
        /// For TG activity tables.
        /// </summary>
        public static GFP Get(string c7, byte c2)
        {
            // Unlike the constructor, empty C7 text gives null instead of throwing.
            if (c7.Length == 0)
                return null;

            return new GFP(c7, c2);
        }

        public static GFP Get(string gfpType, byte? gfpBand, decimal? gfpPoints, decimal? gfpValue)
        {
            // A missing type or band gives null; missing points or value are kept as null.
            if (gfpBand == null || gfpType == null)
                return null;

            return new GFP(gfpType, gfpBand.Value, gfpPoints, gfpValue);
        }
    }
}
