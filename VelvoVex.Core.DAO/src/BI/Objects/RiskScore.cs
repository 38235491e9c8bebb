/*
 * A risk score from 0 to 100, rounded to one decimal, with an illegal flag that ranks above every
 * legal score and makes the score read as 100. The comparison operators, Equals, GetHashCode and
 * CompareTo all treat any two illegal scores as equal and order legal ones by score.
 */
using System;

namespace VelvoVex.Core.DAO.BI.Objects
{
	public class RiskScore : IComparable<RiskScore>
	{
		public static RiskScore ScoreZero { get { return _scoreZero; } }
		public static RiskScore ScoreMax { get { return _scoreMax; } }
		public static RiskScore ScoreIllegal { get { return _scoreIllegal; } }

		/// <summary>
		/// Four bands split the range into 0–25, 26–50, 51–75 and 76–100, each with a middle value.
		/// </summary>
		public const decimal Max = 100;
		public const decimal Min = 0;
		public const decimal AlwaysMin = 0;
		public const decimal Always = 12;
		public const decimal AlwaysMax = 25;
		public const decimal SparinglyMin = 26;
		public const decimal Sparingly = 38;
		public const decimal SparinglyMax = 50;
		public const decimal AvoidMin = 51;
		public const decimal Avoid = 63;
		public const decimal AvoidMax = 75;
		public const decimal NeverMin = 76;
		public const decimal Never = 88;
		public const decimal NeverMax = 100;

		private static readonly RiskScore _scoreZero = new RiskScore(RiskScore.Min, false);
		private static readonly RiskScore _scoreMax = new RiskScore(RiskScore.Max, false);
		private static readonly RiskScore _scoreIllegal = new RiskScore(RiskScore.Max, true);
		
		private decimal _score;
		private bool _illegal;
		private bool _boundUpper;

		/// <summary>
		/// Handles nulls first so that Equals is called only on a non-null left side.
		/// </summary>
		public static bool operator ==(RiskScore r0, RiskScore r1)
		{
			if (ReferenceEquals(r0, null) && ReferenceEquals(r1, null))
			{
				return true;
			}
			if (!ReferenceEquals(r0, null) && ReferenceEquals(r1, null))
			{
				return false;
			}
			if (ReferenceEquals(r0, null) && !ReferenceEquals(r1, null))
			{
				return false;
			}
			return r0.Equals(r1);
		}

		public static bool operator !=(RiskScore r0, RiskScore r1)
		{
			if (ReferenceEquals(r0, null) && ReferenceEquals(r1, null))
			{
				return false;
			}
			if (!ReferenceEquals(r0, null) && ReferenceEquals(r1, null))
			{
				return true;
			}
			if (ReferenceEquals(r0, null) && !ReferenceEquals(r1, null))
			{
				return true;
			}
			return !(r0.Equals(r1));
		}

		/// <summary>
		/// Illegal outranks legal, and two illegal scores are neither greater nor less than each
		/// other but do satisfy &gt;= and &lt;=.
		/// </summary>
		public static bool operator >(RiskScore r0, RiskScore r1)
		{
			if (r0.Illegal && r1.Illegal)
			{
				return false;
			}
			if (r0.Illegal && r1.Illegal == false)
			{
				return true;
			}
			if (r0.Illegal == false && r1.Illegal)
			{
				return false;
			}
			return r0.Score > r1.Score;
		}

		public static bool operator <(RiskScore r0, RiskScore r1)
		{
			if (r0.Illegal && r1.Illegal)
			{
				return false;
			}
			if (r0.Illegal && r1.Illegal == false)
			{
				return false;
			}
			if (r0.Illegal == false && r1.Illegal)
			{
				return true;
			}
			return r0.Score < r1.Score;
		}

		public static bool operator >=(RiskScore r0, RiskScore r1)
		{
			if (r0.Illegal && r1.Illegal)
			{
				return true;
			}
			if (r0.Illegal && r1.Illegal == false)
			{
				return true;
			}
			if (r0.Illegal == false && r1.Illegal)
			{
				return false;
			}
			return r0.Score >= r1.Score;
		}

		public static bool operator <=(RiskScore r0, RiskScore r1)
		{
			if (r0.Illegal && r1.Illegal)
			{
				return true;
			}
			if (r0.Illegal && r1.Illegal == false)
			{
				return false;
			}
			if (r0.Illegal == false && r1.Illegal)
			{
				return true;
			}
			return r0.Score <= r1.Score;
		}

		public static decimal Bound(decimal score, bool boundUpper = true)
		{
			// Rounds first, then clamps: 42.25 becomes 42.3, 130.04 becomes 100 (or 130.0 with
			// boundUpper false), and -5 becomes 0.
			score = Math.Round(score, 1, MidpointRounding.AwayFromZero);
			if (boundUpper)
			{
				if (score > RiskScore.Max)
				{
					score = RiskScore.Max;
				}
			}
			if (score < RiskScore.Min)
			{
				score = RiskScore.Min;
			}

			return score;
		}

		public decimal Score
		{
			get
			{
				// An illegal score always reads as Max, whatever was stored.
				if (_illegal)
				{
					return RiskScore.Max;
				}
				return _score;
			}
			set
			{
				_score = Bound(value, _boundUpper);
			}

		}

		public bool Illegal
		{
			get
			{
				return _illegal;
			}
			set
			{
				// Setting true also stores Max, so clearing the flag later leaves that stored Max
				// in place rather than the earlier score.
				_illegal = value;
				if (_illegal)
				{
					Score = RiskScore.Max;
				}
			}
		}

		public RiskScore(decimal score, bool illegal, bool boundUpper = true)
		{
			// The bound flag is set before Score so the setter clamps with it, and Illegal is set
			// last so an illegal score ends at Max.
			_boundUpper = boundUpper;
			Score = score;
			Illegal = illegal;
		}

		public override string ToString()
		{
			return string.Format("[RiskScore Score='{0:0.0}' Illegal='{1}']", Score, Illegal);
		}

		public override int GetHashCode()
		{
			// All illegal scores share one hash, matching Equals, which treats them as equal.
			if (_illegal)
			{
				return _illegal.GetHashCode();
			}
			return Score.GetHashCode();
		}
		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			// The exact runtime type must match, so a subclass instance never equals a base one.
			if (obj.GetType() != this.GetType())
			{
				return false;
			}
			RiskScore rs = (RiskScore)obj;
			if (rs._illegal && _illegal)
			{
				return true;
			}
			if (rs._illegal == false && _illegal)
			{
				return false;
			}
			if (rs._illegal && _illegal == false)
			{
				return false;
			}
			return rs.Score == Score;
		}

		public int CompareTo(RiskScore other)
		{
			// Ascending order puts every legal score before every illegal one and then orders by
			// score.
			if (_illegal == false && other._illegal)
			{
				return -1;
			}
			else if (_illegal && other._illegal == false)
			{
				return 1;
			}
			else if (Score > other.Score)
			{
				return 1;
			}
			else if (Score < other.Score)
			{
				return -1;
			}
			return 0;
		}
	}
}
