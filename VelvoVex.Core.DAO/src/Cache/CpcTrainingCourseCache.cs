/*
 * Caches CpcTrainingCourse rows under a combined company and course key with no expiry, so entries
 * stay until Clear removes them. Clear(compCode) removes every key that begins with the given
 * text.
 */
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Core.DAO.Objects;

namespace VelvoVex.Core.DAO.Cache
{
  public class CpcTrainingCourseCache
  {
    private static Dictionary<string, CpcTrainingCourse> _ht = new Dictionary<string, CpcTrainingCourse>();

    public static void Clear(string compCode)
    {
      lock (_ht)
      {
        foreach (var x in _ht.Keys.Where(x => x.StartsWith(compCode)).ToList())
          _ht.Remove(x);
      }
    }

    public static CpcTrainingCourse Get(ISql sqlPar, string compCode, string courseCode)
    {
      lock (_ht)
      {
        // For example, compCode "AB" and courseCode "C1" give the key "AB_C1".
        var k = compCode + "_" + courseCode;
        if (_ht.ContainsKey(k))
          return _ht[k];

        var ctc = Get_Db(sqlPar, compCode, courseCode);
        // Null results are not stored, so a missing course is queried again on every call.
        if (ctc != null)
          _ht.Add(k, ctc);

        return ctc;
      }
    }

    private static CpcTrainingCourse Get_Db(ISql sqlPar, string compCode, string courseCode)
    {
      return CpcTrainingCourse.Select(sqlPar, compCode, courseCode);
    }
  }
}
