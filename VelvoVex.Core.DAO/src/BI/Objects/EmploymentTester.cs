/*
 * Loads one member's employment periods in start-date order and answers date questions against
 * them: whether a day falls before, inside, between or after the periods, when the period covering
 * a date started, and when the latest one finished. The constructor fetches the rows once and
 * derives the first start, first presentation start and last finish from that list; every later
 * query reads only this list. The presentation mode chosen at construction decides whether
 * IsEmployed lets a period begin at its presentation start or at its real start.
 */
using VelvoVex.Core.DAO.Interface;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace VelvoVex.Core.DAO.BI.Objects
{
	public class EmploymentTester : IEnumerable<EmploymentParsed>
	{
		public IEnumerable<EmploymentParsed> EmploymentItems { get { return _items; } }
		public DateTime? StartFirstEmploymentPresentation { get { return _startFirstEmploymentPresentation; } }
		public DateTime? StartFirstEmployment { get { return _startFirstEmployment; } }
		public DateTime? FinishLastEmployment { get { return _finishLastEmployment; } }

		public enum EEmployed
		{
			yes_Employed, no_Before, no_Between, no_After, no_NoEmployment
		}

		public enum EIncludePresentation : int
		{
			includePresentation, excludePresentation
		}


		private readonly List<EmploymentParsed> _items;
		private readonly int _memCode;
		private readonly DateTime? _startFirstEmploymentPresentation;
		private readonly DateTime? _startFirstEmployment;
		private readonly DateTime? _finishLastEmployment;
		private readonly EIncludePresentation _includePresentation;

		public EmploymentTester(ISql sqlMain, int memCode, EIncludePresentation includePresentation)
		{
			_memCode = memCode;
			_includePresentation = includePresentation;
			// The list must be loaded first, because the three derived dates below read it and
			// rely on its start-date order.
			_items = GetItems(sqlMain);
			_startFirstEmploymentPresentation = GetFirstEmploymentPresentation();
			_startFirstEmployment = GetFirstEmployment();
			_finishLastEmployment = GetFinishLastEmployment();
		}

		private DateTime? GetFinishLastEmployment()
		{
			if (_items == null || _items.Count() == 0)
			{
				return null;
			}
			// This is the finish of the period that starts last, not the latest finish overall,
			// and it is null while that period is open.
			return _items.Last().FinishDate;
		}

		private DateTime? GetFirstEmployment()
		{
			if (_items == null || _items.Count() == 0)
			{
				return null;
			}
			return _items.First().StartDate;
		}

		private DateTime? GetFirstEmploymentPresentation()
		{
			if (_items == null || _items.Count() == 0)
			{
				return null;
			}
			return _items.First().StartDatePresentation;
		}

		public DateTime? StartEmploymentBefore(DateTime date)
		{
			if (_items == null || _items.Count == 0)
			{
				return null;
			}
			date = date.Date;
			// Keeps the periods covering the date, with an inclusive finish. The list is in start
			// order, so the first match has the earliest start: with 1 Jan–30 Jun and 1 Jun–open,
			// 15 Jun gives 1 Jan.
			IEnumerable<EmploymentParsed> items = _items.Where(x => (x.StartDate <= date && (!x.FinishDate.HasValue || x.FinishDate.Value >= date)));
			if (items == null || items.Count() == 0)
			{
				return null;
			}
			return items.First().StartDate;
		}

		public int? DaysSinceStartEmploymentBefore(DateTime date)
		{
			DateTime? dt = StartEmploymentBefore(date);
			if (dt == null)
			{
				return null;
			}
			// Uses the caller's full date rather than the midnight value, and the cast drops
			// fractions: 15 Jun 18:00 minus 1 Jun is 14.75 days, reported as 14.
			TimeSpan ts = date - dt.Value;
			return (int)ts.TotalDays;
		}

		public DateTime? StartPresentationEmploymentBefore(DateTime date)
		{
			if (_items == null || _items.Count == 0)
			{
				return null;
			}
			date = date.Date;
			// A period without a presentation start never matches, since comparing with null is
			// false, so the Value read below holds.
			IEnumerable<EmploymentParsed> items = _items.Where(x => (x.StartDatePresentation <= date && (!x.FinishDate.HasValue || x.FinishDate.Value >= date)));
			if (items == null || items.Count() == 0)
			{
				return null;
			}
			return items.FirstOrDefault().StartDatePresentation.Value;
		}

		public int? DaysSinceStartPresentationEmploymentBefore(DateTime date)
		{
			DateTime? dt = StartPresentationEmploymentBefore(date);
			if (dt == null)
			{
				return null;
			}
			TimeSpan ts = date - dt.Value;
			return (int)ts.TotalDays;
		}

		public DateTime? FinishEmploymentBefore(DateTime date)
		{
			if (_items == null || _items.Count == 0)
			{
				return null;
			}
			date = date.Date;
			// Running here means open or finishing strictly after the date, so a period that ends
			// on the date itself does not block a result.
			int count = _items.Where(x => (x.StartDate <= date && (!x.FinishDate.HasValue || x.FinishDate.Value > date))).Count();
			// With any period still running past the date, no finish is reported.
			if (count >= 1)
			{
				return null;
			}
			IEnumerable<EmploymentParsed> items = _items.Where(x => x.FinishDate.HasValue && x.FinishDate <= date);
			if (items == null || items.Count() == 0)
			{
				return null;
			}
			// Latest finish on or before the date: finishes of 31 Mar and 31 Jul with a date of 15
			// Aug give 31 Jul.
			return items.Max(x => x.FinishDate).Value;
		}

		public int? DaysSinceFinishEmploymentBefore(DateTime date)
		{
			DateTime? dt = FinishEmploymentBefore(date);
			if (dt == null)
			{
				return null;
			}
			TimeSpan ts = date - dt.Value;
			return (int)ts.TotalDays;
		}

		private List<EmploymentParsed> GetItems(ISql sqlMain)
		{
			return EmploymentParsed.SelectList(sqlMain, "mem_code = " + _memCode + " ORDER BY start_date");
		}

		public EEmployed IsEmployed(DateTime day)
		{
			bool bogus;
			return IsEmployed(day, out bogus);
		}

		/// <summary>
		/// Checks in order: no periods, before the first start, after every period has closed,
		/// inside some period, and otherwise a gap. The first start is the presentation start when
		/// presentation is included and one exists.
		/// </summary>
		public EEmployed IsEmployed(DateTime day, out bool inStartPresentationPeriod)
		{
			inStartPresentationPeriod = false;
			if (_items == null || _items.Count() == 0)
			{
				return EEmployed.no_NoEmployment;
			}

			day = day.Date;

			switch (_includePresentation)
			{
				case EIncludePresentation.includePresentation:
					if (day < (_startFirstEmploymentPresentation ?? _startFirstEmployment.Value))
					{
						return EEmployed.no_Before;
					}
					break;

				case EIncludePresentation.excludePresentation:
					if (day < _startFirstEmployment.Value)
					{
						return EEmployed.no_Before;
					}
					break;

				default:
					throw new Exception("Unhanded emnumerator: " + _includePresentation);
			}

			// An open period anywhere stops a day after the last finish from counting as after
			// employment.
			if (_finishLastEmployment != null && day > _finishLastEmployment.Value && _items.All(x => x.FinishDate.HasValue && day > x.FinishDate.Value))
			{
				return EEmployed.no_After;
			}

			foreach (EmploymentParsed emp in _items)
			{
				switch (_includePresentation)
				{
					case EIncludePresentation.includePresentation:
						// Periods without a presentation start are skipped in this mode, because
						// comparing with null is false.
						if ((day >= emp.StartDatePresentation))
						{
							if (day < emp.StartDate)
							{
								inStartPresentationPeriod = true;
							}
							if (emp.FinishDate == null || (day <= emp.FinishDate.Value))
							{
								return EEmployed.yes_Employed;
							}
						}
						break;

					case EIncludePresentation.excludePresentation:
						if ((day >= emp.StartDate))
						{
							if (emp.FinishDate == null || (day <= emp.FinishDate.Value))
							{
								return EEmployed.yes_Employed;
							}
						}
						break;

					default:
						throw new Exception("Unhanded emnumerator: " + _includePresentation);
				}
			}

			// Reached when the day is past the first start but no period holds it.
			return EEmployed.no_Between;
		}


		public IEnumerator<EmploymentParsed> GetEnumerator()
		{
			return _items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _items.GetEnumerator();
		}
	}
}
