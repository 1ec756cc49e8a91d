using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using CommonUtils;

namespace Wrapper
{
    /// <summary>One way to reach a device (address, port, user) and how to log in there.</summary>
    [Serializable]
    public class DeviceConnection
    {
        [XmlAttribute]
        public string m_Name;
        [XmlAttribute]
        public string m_Address;
        [XmlAttribute]
        public int m_Port;
        [XmlAttribute]
        public string m_Username;
        /// <summary>Password as EncryptString made it.</summary>
        [XmlAttribute]
        public string m_Password;
        [XmlAttribute]
        public bool m_UsePassw;
        /// <summary>DbMode.True: log in at start without asking.</summary>
        [XmlAttribute]
        public DbMode m_AutoLogin = DbMode.False;
        [XmlAttribute]
        public DeviceTrace m_Trace = DeviceTrace.Disabled;
    }

    /// <summary>A device: its connections and the folder that holds its offline database (db.xml).</summary>
    [Serializable]
    public class DevicePref
    {
        [XmlAttribute]
        public string m_Name;
        [XmlAttribute]
        public string m_Storage;
        /// <summary>Keep a dated copy of db.xml when it is older than m_AutoSavePeriod hours.</summary>
        [XmlAttribute]
        public bool m_AutoSave;
        [XmlAttribute]
        public int m_AutoSavePeriod = 24;
        /// <summary>Dated copies older than this many days are deleted.</summary>
        [XmlAttribute]
        public int m_AutoSaveDeletePeriod = 30;
        /// <summary>Synchronize without asking when the way is clear.</summary>
        [XmlAttribute]
        public bool m_AutoSync;
        public List<DeviceConnection> m_Connections = new List<DeviceConnection>();
    }

    [Serializable]
    public class DeviceGroup
    {
        public List<DevicePref> m_Devices = new List<DevicePref>();
    }

    /// <summary>The devices known to the application, kept in Devices.xml of the configuration folder.</summary>
    public static class DeviceStorage
    {
        public const string FileName = "Devices.xml";

        public static DeviceGroup m_MainDeviceGroup = new DeviceGroup();

        public static bool LoadSettings(AppStorage appStorage)
        {
            object group = new DeviceGroup();
            bool ok = Serializer.Deserialize(typeof(DeviceGroup), appStorage.GetConfigFilePath(FileName), ref group);
            m_MainDeviceGroup = ok && group is DeviceGroup ? (DeviceGroup)group : new DeviceGroup();
            return ok;
        }

        public static bool SaveSettings(AppStorage appStorage)
        {
            return Serializer.Serialize(typeof(DeviceGroup), appStorage.GetConfigFilePath(FileName), m_MainDeviceGroup);
        }

        public static DevicePref GetDefaultDevice(string name, string storage)
        {
            DevicePref pref = new DevicePref();
            pref.m_Name = name;
            pref.m_Storage = storage;
            return pref;
        }

        public static DeviceConnection GetDefaultConnection(string name, int port, string address)
        {
            DeviceConnection con = new DeviceConnection();
            con.m_Name = name;
            con.m_Port = port;
            con.m_Address = address;
            con.m_Username = "";
            con.m_Password = EncryptString("");
            return con;
        }

        /// <summary>First folder basePath\name, basePath\name1, ... that no known device uses and that holds no database.</summary>
        public static string GetFirstPossibleDeviceStorage(string basePath, string name)
        {
            for (int i = 0; ; i++)
            {
                string path = Path.Combine(basePath, i == 0 ? name : name + i);
                bool used = File.Exists(Path.Combine(path, AppConsts.DbFileName));
                foreach (DevicePref dev in m_MainDeviceGroup.m_Devices)
                {
                    if (dev.m_Storage != null && String.Equals(Path.GetFullPath(dev.m_Storage), Path.GetFullPath(path), StringComparison.OrdinalIgnoreCase))
                        used = true;
                }
                if (!used)
                    return path;
            }
        }

        public static string EncryptString(string text)
        {
            return Convert.ToBase64String(WrapperExternal.DataEncode(Encoding.UTF8.GetBytes(text ?? "")));
        }

        /// <summary>Reverses EncryptString; an empty text for a value it did not make.</summary>
        public static string DecryptString(string text)
        {
            try
            {
                byte[] b = WrapperExternal.DataDecode(Convert.FromBase64String(text ?? ""));
                return b == null ? "" : Encoding.UTF8.GetString(b);
            }
            catch (FormatException)
            {
                return "";
            }
        }
    }
}
