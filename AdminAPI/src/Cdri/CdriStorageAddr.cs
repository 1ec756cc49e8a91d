/*
 * Builds storage address objects for the administration UI, each a CdriAddr labelled and pictured
 * by a logical storage service or a physical location. The service constructor derives a localized
 * display name from the enum, records the service through SetLogStorageAddr and picks matching 16-
 * and 32-pixel icons. The string constructor parses a service name into the enum and then chains
 * to the service constructor. The location and Guid constructors assign no images here. A separate
 * static helper chooses a status icon for a storage type from its validity and fullness.
 */
using System;
using TracePrintGenerated;
using AdminAPI.Properties;
using System.Drawing;

namespace AdminAPI.Cdri
{
    public class CdriStorageAddr : Wrapper.CdriAddr
    {
        /// <summary>
        /// The display name is computed by a static call because it must be ready before the base
        /// constructor runs and before the body can record the service.
        /// </summary>
        public CdriStorageAddr(FS_E_LOG_STORAGE_SERVICE Service) : base(ToNationalString(Service))
        {
            SetLogStorageAddr(Service);
            SmallImage = GetServiceSmallImage(Service);
            LargeImage = GetServiceLargeImage(Service);
        }

        /// <summary>
        /// Parsing happens before chaining, so an unknown or null name throws from Enum.Parse and
        /// no object is built.
        /// </summary>
        public CdriStorageAddr(string Service):this(FromString(Service))
        {
        }

        public CdriStorageAddr(string Name, decimal Location) : base(Name)
        {
            // The explicit decimal-to-int cast truncates toward zero, so 3.7 becomes 3; values
            // outside the int range throw OverflowException.
            SetPhyStorageAddr((int) Location);
        }

        public CdriStorageAddr(string name, Guid value)
            : base(name,value)
        {
        }

        /// <summary>
        /// Matching is case-sensitive, and a numeric string parses even when it names no defined
        /// member.
        /// </summary>
        public static FS_E_LOG_STORAGE_SERVICE FromString(string ServiceName)
        {

            return (FS_E_LOG_STORAGE_SERVICE) Enum.Parse(typeof(FS_E_LOG_STORAGE_SERVICE), ServiceName);
        }

        public static string ToNationalString(FS_E_LOG_STORAGE_SERVICE Service)
        {

            // The lookup key is the prefix plus the enum member name; for example, TEMP gives
            // "FS_LOGICAL_STORAGE_SERVICE_TEMP".
            return CommonUtils.National.GetText("FS_LOGICAL_STORAGE_SERVICE_" + Service.ToString());
        }

        public static Image GetServiceSmallImage(FS_E_LOG_STORAGE_SERVICE Service)
        {

            // Any value without a case falls back to the TEMP icon, so even a numeric value from
            // FromString gets an image.
            switch (Service)
            {

                case FS_E_LOG_STORAGE_SERVICE.TEMP:
                    return Resources.uloztemp_16;

                case FS_E_LOG_STORAGE_SERVICE.FIRMWARE:
                    return Resources.ulozfirmware_16;

                case FS_E_LOG_STORAGE_SERVICE.CRYPTOLOG:
                    return Resources.ulozjazykbal_16;

                case FS_E_LOG_STORAGE_SERVICE.PROGRESSES:
                    return Resources.ulozprogresy_16;

                case FS_E_LOG_STORAGE_SERVICE.VOICEMAIL:
                    return Resources.ulozvoicemail_16;

                case FS_E_LOG_STORAGE_SERVICE.RECORDS:
                    return Resources.uloznahravanihovoru_16;

                case FS_E_LOG_STORAGE_SERVICE.LOADERVFS:
                    return Resources.ulozTFTP_16;

                case FS_E_LOG_STORAGE_SERVICE.LICENSEVFS:
                    return Resources.ulozlicence_16;

                case FS_E_LOG_STORAGE_SERVICE.LOGVFS:
                    return Resources.ulozlog_16;

                default:
                    return Resources.uloztemp_16;
            }
        }

        public static Image GetServiceLargeImage(FS_E_LOG_STORAGE_SERVICE Service)
        {

            // Mirrors the small-image switch case by case; a new service needs an entry in both.
            switch (Service)
            {

                case FS_E_LOG_STORAGE_SERVICE.TEMP:
                    return Resources.uloztemp_32;

                case FS_E_LOG_STORAGE_SERVICE.FIRMWARE:
                    return Resources.ulozfirmware_32;

                case FS_E_LOG_STORAGE_SERVICE.CRYPTOLOG:
                    return Resources.ulozjazykbal_32;

                case FS_E_LOG_STORAGE_SERVICE.PROGRESSES:
                    return Resources.ulozprogresy_32;

                case FS_E_LOG_STORAGE_SERVICE.VOICEMAIL:
                    return Resources.ulozvoicemail_32;

                case FS_E_LOG_STORAGE_SERVICE.RECORDS:
                    return Resources.uloznahravanihovoru_32;

                case FS_E_LOG_STORAGE_SERVICE.LOADERVFS:
                    return Resources.ulozTFTP_32;

                case FS_E_LOG_STORAGE_SERVICE.LICENSEVFS:
                    return Resources.ulozlicence_32;

                case FS_E_LOG_STORAGE_SERVICE.LOGVFS:
                    return Resources.ulozlog_32;

                default:
                    return Resources.uloztemp_32;
            }
        }

        public static Image GetTypeSmallImage(string Type, bool Valid, bool Full)
        {

            // Type names match exactly and case-sensitively; a null or unknown type returns null,
            // so callers must handle a missing image.
            switch (Type)
            {
                case "ONBOARD":
                    // Validity is checked first, so an invalid storage always gets the ko icon
                    // whatever Full says.
                    if (Valid)
                    {
                        if (!Full) return Resources.ulozvestavene_ok;

                        return Resources.ulozvestavene_full;

                    } else
                    {
                        return Resources.ulozvestavene_ko;
                    }
                    
                case "REMOVABLE":
                    if (Valid)
                    {
                        if (!Full) return Resources.ulozodebiraci_ok;

                        return Resources.ulozodebiraci_full;

                    } else
                    {
                        return Resources.ulozodebiraci_ko;
                    }

                case "NETWORK":
                    if (Valid)
                    {
                        if (!Full) return Resources.ulozsitove_ok;

                        return Resources.ulozsitove_full;

                    } else
                    {
                        return Resources.ulozsitove_ko;
                    }

                default:
                    return null;
            }
        }
    }
}
