using System.Collections;
using TMClientWPF.Service;

namespace TMClientWPF.Models;

/// <summary>
/// The static tables live for the whole process, are shared by all callers and are never cleared.
/// </summary>
public class Cache
{
    // hash table of vehicle registrations, with respective date that vehicle is active until (blank = nothing
    // on file)
    private static readonly Hashtable htVehExists;
    private static readonly Hashtable htMember;

	static Cache()
	{
		htVehExists = new Hashtable();
		htMember = new Hashtable();
	}

	/// <summary>
	/// An empty code returns false without a server call. A cached code returns true unless
	/// activeDate is given and the stored date is not after it. Any other code is checked on the
	/// server and cached when it exists.
	/// </summary>
	public static bool VehicleExists(string vehCode, IRestService restService, DateTime? activeDate = null)
    {
        DateTime? dteRetVehActive = null;
        if(vehCode == string.Empty)
        {
            return false;
        }
        
        if(htVehExists != null && htVehExists.Contains(vehCode))
        {
            if (activeDate != null)
            {
                dteRetVehActive = (DateTime?)htVehExists[vehCode];

                if (dteRetVehActive is not null) return dteRetVehActive.Value > activeDate.Value;
            }
            
            // vehicle doesn't have an end-date yet, or activeDate is null, so return true.
            return true;
        }

        if (CheckVehicleExistsAPI(vehCode: vehCode, activeDate: activeDate, restService: restService))
        {
            // Caches no end date for the vehicle, as none is known. Add throws if the key is
            // already present.
            htVehExists.Add(vehCode, null);
		    return dteRetVehActive is null || dteRetVehActive.Value > activeDate.Value;
        }

        return false;
    }

    /// <summary>
    /// A null activeDate checks against today's date. The call blocks the current
    /// thread on the request.
    /// </summary>
    private static bool CheckVehicleExistsAPI(string vehCode, DateTime? activeDate, IRestService restService)
    {
        bool exists = false;
        string EndPointURL =
            $"Vehicle/CheckIfVehicleExists?VehCode={vehCode}&DtCheck={(activeDate ?? DateTime.Today).ToString("yyyy-MM-dd")}";

        var result = restService.GetRequest( EndPointURL, "GET", null, true).Result;


            // Any status other than OK yields false. bool.Parse throws on a body that is not true
            // or false.
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                exists = bool.Parse(result.Content.ReadAsStringAsync().Result.ToString());
            }
    

        return exists;
    }


}
