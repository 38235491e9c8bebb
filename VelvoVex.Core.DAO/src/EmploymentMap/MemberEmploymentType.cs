/*
 * Data holder for a member's employment type, optional default agency and optional time; the
 * parameterless constructor leaves every property at its default.
 */
using System;

namespace VelvoVex.Core.DAO.EmploymentMap;

public class MemberEmploymentType
{
    #region props

    public int MemCode { get; set; }
    public string EmpType { get; set; }
    public int? DefaultAgency { get; set; }
    public DateTime? T { get; set; }

    #endregion

    #region cns

    public MemberEmploymentType()
    {
    }

    public MemberEmploymentType(int memCode, string empType, int? defaultAgency, DateTime? t)
    {
        MemCode = memCode;
        EmpType = empType;
        DefaultAgency = defaultAgency;
        T = t;
    }

    #endregion
}//svr
