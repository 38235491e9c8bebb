/*
 * Immutable per-day map entry holding whether the day is set, its logic code and an optional
 * not-employed reason.
 */
using System;
using VelvoVex.Core.DAO.Objects;

namespace VelvoVex.Core.DAO.EmploymentMap;

/// <summary>Employment Map per day record</summary>
public class DayRecord
{
    public bool Set { get; private set; }
    public char Logic { get; private set; }
    public DateTime T { get; private set; }
    public TgNotEmployMap.EReason? NotReason { get; private set; }

    public DayRecord(DateTime t, bool bSet, char cLogic, TgNotEmployMap.EReason? notReason)
    {
        Set = bSet;
        Logic = cLogic;
        // The time part is dropped, so T is always midnight.
        T = t.Date;
        NotReason = notReason;
    }

    public override string ToString()
    {
        return string.Format("[Day t='{0}' set='{1}' logic='{2}' notReason='{3}']"
            , T.MyDate(), Set, Logic, NotReason == null ? "null" : NotReason.Value.ToString());
    }
}
