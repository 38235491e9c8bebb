/*
 * A day and its employed flag. The time is dropped on construction, and ordering by day lets lists
 * of these sort chronologically.
 */
using System;

namespace VelvoVex.Core.DAO.EmploymentMap;

public class EmployMapDay : IComparable<EmployMapDay>
{
    public DateTime Day { get; private set; }
    public bool Employed { get; set; }

    public EmployMapDay(DateTime day, bool employed)
    {
        Day = day.Date;
        Employed = employed;
    }

    public override string ToString()
    {
        return string.Format("[TEmployMapDay t='{0}' employed='{1}']"
            , Day.MyDate(), Employed);
    }

    /// <summary>
    /// Only the day is compared; the employed flag does not affect order.
    /// </summary>
    public int CompareTo(EmployMapDay other)
    {
        if (other.Day > Day) return -1;
        if (other.Day < Day) return 1;
        return 0;
    }

    public EmployMapDay Clone()
    {
        var ret = new EmployMapDay(Day, Employed);
        return ret;
    }
}//cls
