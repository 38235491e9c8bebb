/*
 * Carries optional string identifiers for where an image or request came from (device, entity,
 * audit id, API details, kiosk flag). It converts them to and from compact JSON and copies the
 * non-empty ones onto a TgImgMeta. Factory methods fill one group of fields and leave the rest
 * null, and ToJson then omits those nulls. Get_FromJson reverses this and treats any input it
 * cannot recognise as a bare audit id.
 */
using System;

namespace VelvoVex.Core.DAO.BI
{
    public class ApiReference
    {
        public string device;
        public string serial;
        public string entity;
        public string audit_id;
        public string company;
        public string serialNumber;

        public string api_name;
        public string api_account;
        public string api_vendor;
        public string api_reference;

        public string kiosk;

        /// <summary>
        /// Built once in the static constructor and shared by every ToJson call; ignoring nulls
        /// keeps output to the fields actually set, e.g. Get_FromAuditId("42").ToJson() gives
        /// {"audit_id":"42"}.
        /// </summary>
        private static readonly Newtonsoft.Json.JsonSerializerSettings settings;

        static ApiReference()
        {
            settings = new Newtonsoft.Json.JsonSerializerSettings();
            settings.NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore;
        }

        public ApiReference(string device, string serial, string entity, string audit_id, string api_name, string api_account, string api_vendor, string api_reference, string company, string serialNumber, string kiosk)
        {
            this.device = device;
            this.serial = serial;
            this.entity = entity;
            this.audit_id = audit_id;
            this.company = company;
            this.serialNumber = serialNumber;

            this.api_name = api_name;
            this.api_account = api_account;
            this.api_vendor = api_vendor;
            this.api_reference = api_reference;

            this.kiosk = kiosk;
        }

        /// <summary>
        /// Leaves every field null; Get_FromJson returns this for null or empty input.
        /// </summary>
        public ApiReference()
        {
        }

        public override string ToString()
        {
            string result = "[ApiReference " +
                        $"device='{device}' " +
                        $"serial='{serial}' " +
                        $"entity='{entity}' " +
                        $"audit_id='{audit_id}' " +
                        $"company='{company}' " +
                        $"serialNumber='{serialNumber}' " +
                        $"api_name='{api_name}' " +
                        $"api_acount='{api_account}' " +
                        $"api_vendor='{api_vendor}' " +
                        $"api_reference='{api_reference}' " +
                        $"kiosk='{kiosk}']"
                        ;
            return result;
        }

        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.None, settings);
        }

        /// <summary>
        /// Copies only non-empty fields, so values already on meta are kept where this object has
        /// none. Where two fields share a target, serialNumber is applied after serial and
        /// api_reference after audit_id, so when both are set the later one wins on DeviceSerial
        /// and ApiReference. A null meta throws.
        /// </summary>
        public void PopulateTgImgMeta(VelvoVex.Core.DAO.Objects.TgImgMeta meta)
        {
            if (meta == null)
                throw new Exception("Meta is null?");

            if (!string.IsNullOrEmpty(device))
                meta.DeviceName = device;
            if (!string.IsNullOrEmpty(serial))
                meta.DeviceSerial = serial;
            if (!string.IsNullOrEmpty(entity))
                meta.ImgEntityCode = entity;
            if (!string.IsNullOrEmpty(audit_id))
                meta.ApiReference = audit_id;
            if (!string.IsNullOrEmpty(serialNumber))
                meta.DeviceSerial = serialNumber;

            if (!string.IsNullOrEmpty(api_name))
                meta.ApiName = api_name;
            if (!string.IsNullOrEmpty(api_account))
                meta.ApiAccount = api_account;
            if (!string.IsNullOrEmpty(api_vendor))
                meta.ApiVendor = api_vendor;
            if (!string.IsNullOrEmpty(api_reference))
                meta.ApiReference = api_reference;

            // Only the first character is read: "1", as written by Get_FromRTWSAnonymous(true),
            // sets KioskMode true, and any other non-empty value sets it false.
            if (!string.IsNullOrEmpty(kiosk))
                meta.KioskMode = kiosk[0] == '1';
        }

        public static ApiReference Get_FromAuditId(string auditId)
        {
            return new ApiReference(null, null, null, auditId, null, null, null, null, null, null, null);
        }

        public static ApiReference Get_FromAPI(string api_name, string api_account, string api_vendor, string api_reference)
        {
            return new ApiReference(null, null, null, null, api_name, api_account, api_vendor, api_reference, null, null, null);
        }

        /// <summary>
        /// Stores the flag as "1" or "0" so it fits the string-only fields and JSON form, and
        /// PopulateTgImgMeta reads it back as KioskMode.
        /// </summary>
        public static ApiReference Get_FromRTWSAnonymous(bool kiosk)
        {
            return new ApiReference(null, null, null, null, null, null, null, null, null, null, kiosk ? "1" : "0");
        }

        /// <summary>
        /// Resolution order: null or empty input gives an empty object. A "Parent_" prefix (7
        /// characters) is cut off, so "Parent_123" becomes audit id "123". Otherwise JSON is tried.
        /// </summary>
        public static ApiReference Get_FromJson(string json)
        {
            if (String.IsNullOrEmpty(json))
            {
                return new ApiReference();
            }

            if (json.StartsWith("Parent_"))
            {
                return Get_FromAuditId(json.Substring(7));
            }

            try
            {
                var result = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiReference>(json);
                if (result != null)
                {
                    // A parse that yields only empty fields is rejected here, and company is not
                    // among the checked fields. So JSON carrying nothing but company falls through
                    // to the audit-id default, as a parse error or null result does, with the
                    // whole input string as audit_id.
                    if (!String.IsNullOrEmpty(result.device) || 
                        !String.IsNullOrEmpty(result.serial) ||
                        !String.IsNullOrEmpty(result.entity) ||
                        !String.IsNullOrEmpty(result.audit_id) ||
                        !String.IsNullOrEmpty(result.serialNumber) ||

                        !String.IsNullOrEmpty(result.api_account) ||
                        !String.IsNullOrEmpty(result.api_name) ||
                        !String.IsNullOrEmpty(result.api_reference) ||
                        !String.IsNullOrEmpty(result.api_vendor) ||

                        !String.IsNullOrEmpty(result.kiosk))
                    {
                        return result;
                    }
                }
            }
            catch
            {

            }

            // Default: treat the value as an audit id.
            return Get_FromAuditId(json);
        }
    }
}
