// The device's CTI end (part of the PBX stand-in, see Program.cs): answers the CTI documents the panels
// send on DeviceLink.ChannelCti (payload both ways: uint32 transaction id, then the XML as a BinaryWriter
// string; an answer carries the id of its request). Each answer is computed from the device's state:
//   CTI_GET/SET_DATETIME_REQ  this machine's clock plus the offset a set made, and the time zone id a set
//                             gave (both kept in Clock.txt of the data folder);
//   CTI_INSERT_LICENCE_REQ    always REJECTED: the device holds no licence key and accepts no licence;
//   CTI_DELETE_LICENCE_REQ    deletes the LIC_FILES row of that name (and its file), INVALID_OBJECT if none;
//   CTI_REBOOT_REQ            OK, then every link drops and the device takes none for a few seconds;
//   CTI_DB_BACKUP_REQ         copies the database file to Backup/<time> in the data folder;
//   CTI_PBX_KEEPALIVE_REQ     OK;
//   CTI_LDAP_SYNC_REQ, CTI_EXPORT_PROV_REQ, CTI_RESET_UMTS_REQ
//                             an error of the message broker (layer MSGB, which CtiWrapper passes over): the
//                             device has no LDAP client, provisioning export or UMTS modem to take them;
//   CTI_CREATE/DESTROY_HOOK_REQ  acknowledged (the device has no calls, so no hook ever reports);
//   CTI_GET_STATE_REQ, CTI_GLOBAL_STATE_REQ, CTI_MSG_GET_REQ  OK with nothing (no calls, no messages);
//   anything else             an error of the message broker (layer MSGB): nothing on the device takes it.
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using Wrapper;

namespace NetSpkDevice
{
    public static class DeviceCti
    {
        /// <summary>Time the device is away on a reboot.</summary>
        public static int RebootMilliseconds = 3000;

        public static void Init()
        {
            DeviceServer.Register(DeviceLink.ChannelCti, OnRequest);
        }

        private static void OnRequest(DeviceSession session, byte[] payload)
        {
            BinaryReader r = new BinaryReader(new MemoryStream(payload));
            uint tid = r.ReadUInt32();
            XmlDocument req = new XmlDocument();
            req.XmlResolver = null;
            try
            {
                req.LoadXml(r.ReadString());
            }
            catch (XmlException)
            {
                Send(session, tid, Error("MSGB", "", "Not a CTI document"));
                return;
            }
            XmlElement msg = req.DocumentElement;
            string id = msg.GetAttribute("Id");
            XmlDocument ans = null;
            switch (id)
            {
                case "CTI_GET_DATETIME_REQ":
                    ans = Answer(id, "OK");
                    DateTime now = DateTime.Now + Clock.Offset;
                    Ie(ans, "CTI_IE_TIME").SetAttribute("Time", now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
                    XmlElement tz = Ie(ans, "CTI_IE_TZ_ID");
                    tz.SetAttribute("Id", Clock.Zone.ToString(CultureInfo.InvariantCulture));
                    tz.SetAttribute("TZStatus", TimeZoneInfo.Local.IsDaylightSavingTime(now) ? "DAYLIGHT" : "STANDARD");
                    break;
                case "CTI_SET_DATETIME_REQ":
                    ans = Answer(id, SetClock(msg));
                    break;
                case "CTI_INSERT_LICENCE_REQ":
                    ans = Answer(id, msg["CTI_IE_LICENCE"] == null ? "MANDATORY_IE_MISSING" : "REJECTED");
                    break;
                case "CTI_DELETE_LICENCE_REQ":
                    ans = Answer(id, DeleteLicence(msg));
                    break;
                case "CTI_REBOOT_REQ":
                    Send(session, tid, Answer(id, "OK"));
                    Console.WriteLine("Reboot asked by '{0}'", session.User);
                    DeviceServer.After(200, () => DeviceServer.Reboot(RebootMilliseconds));
                    return;
                case "CTI_DB_BACKUP_REQ":
                    ans = Answer(id, Backup());
                    break;
                case "CTI_PBX_KEEPALIVE_REQ":
                    ans = Answer(id, "OK");
                    break;
                case "CTI_LDAP_SYNC_REQ":
                    ans = Error("MSGB", id, "No LDAP client on the device");
                    break;
                case "CTI_EXPORT_PROV_REQ":
                    ans = Error("MSGB", id, "No provisioning export on the device");
                    break;
                case "CTI_RESET_UMTS_REQ":
                    ans = Error("MSGB", id, "No UMTS modem on the device");
                    break;
                case "CTI_CREATE_HOOK_REQ":
                case "CTI_DESTROY_HOOK_REQ":
                    ans = Answer(id, msg["CTI_IE_OBJECT"] == null ? "MANDATORY_IE_MISSING" : "OK");
                    break;
                case "CTI_GET_STATE_REQ":
                case "CTI_GLOBAL_STATE_REQ":
                case "CTI_MSG_GET_REQ":
                    ans = Answer(id, "OK");
                    break;
                default:
                    ans = Error("MSGB", id, "No receiver of the message");
                    break;
            }
            Send(session, tid, ans);
        }

        private static void Send(DeviceSession session, uint tid, XmlDocument doc)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            w.Write(tid);
            w.Write(doc.OuterXml);
            session.Send(DeviceLink.ChannelCti, ms.ToArray());
        }

        /// <summary>The answer of a request (its name with _RESP for _REQ) with its result.</summary>
        private static XmlDocument Answer(string request, string result)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement msg = doc.CreateElement("msg");
            msg.SetAttribute("Id", request.EndsWith("_REQ") ? request.Substring(0, request.Length - 4) + "_RESP" : request);
            doc.AppendChild(msg);
            Ie(doc, "CTI_IE_RESULT").SetAttribute("Result", result);
            return doc;
        }

        private static XmlElement Ie(XmlDocument doc, string name)
        {
            return (XmlElement)doc.DocumentElement.AppendChild(doc.CreateElement(name));
        }

        private static XmlDocument Error(string layer, string request, string text)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement e = doc.CreateElement("error");
            e.SetAttribute("Layer", layer);
            e.SetAttribute("Id", request);
            e.InnerText = text;
            doc.AppendChild(e);
            return doc;
        }

        private static string SetClock(XmlElement msg)
        {
            XmlElement time = msg["CTI_IE_TIME"];
            XmlElement tz = msg["CTI_IE_TZ_ID"];
            if (time == null || tz == null)
                return "MANDATORY_IE_MISSING";
            DateTime t;
            int zone;
            // The panel writes the time in the date order the device showed (SetDateTime.DateFormatOf).
            if (!DateTime.TryParseExact(time.GetAttribute("Time"), new[] { "yyyy-MM-dd HH:mm:ss", "MM/dd/yyyy HH:mm:ss", "dd.MM.yyyy HH:mm:ss" },
                    CultureInfo.InvariantCulture, DateTimeStyles.None, out t)
                || !int.TryParse(tz.GetAttribute("Id"), NumberStyles.Integer, CultureInfo.InvariantCulture, out zone))
                return "REJECTED";
            Clock.Set(t - DateTime.Now, zone);
            return "OK";
        }

        private static string DeleteLicence(XmlElement msg)
        {
            XmlElement file = msg["CTI_IE_FILENAME"];
            if (file == null)
                return "MANDATORY_IE_MISSING";
            string name = file.GetAttribute("Name");
            if (!DeviceDb.Rows("LIC_FILES").Exists(row => (string)row["Name"] == name))
                return "INVALID_OBJECT";
            if (DeviceDb.Commit("LIC_FILES", DeviceDb.Op.Delete, new System.Collections.Generic.Dictionary<string, object> { { "Name", name } }) != null)
                return "DB_ERROR";
            string path = DeviceStorage.LocalPath(DeviceStorage.ServiceFolder(TracePrintGenerated.FS_E_LOG_STORAGE_SERVICE.FS_C_SVC_LL_CLM), Path.GetFileName(name));
            if (path != null && File.Exists(path))
                File.Delete(path);
            return "OK";
        }

        /// <summary>Copies the database file to Backup/&lt;time&gt; in the data folder.</summary>
        private static string Backup()
        {
            string to = Path.Combine(Path.Combine(DeviceServer.DataFolder, "Backup"), DateTime.Now.ToString("yyyyMMdd-HHmmss-fff", CultureInfo.InvariantCulture));
            try
            {
                Directory.CreateDirectory(to);
                File.Copy(Path.Combine(DeviceServer.DataFolder, DeviceDb.FileName), Path.Combine(to, DeviceDb.FileName));
            }
            catch (IOException e)
            {
                Console.Error.WriteLine("Backup failed: " + e.Message);
                return "DB_ERROR";
            }
            Console.WriteLine("Database backed up to " + to);
            return "OK";
        }

        /// <summary>The device's clock: an offset to this machine's clock and a time zone id, kept in Clock.txt.</summary>
        private static class Clock
        {
            public static TimeSpan Offset;
            /// <summary>Time zone id (the panel's default, 90 = GMT, until a set gives one).</summary>
            public static int Zone = 90;

            static Clock()
            {
                string[] v = File.Exists(FileName) ? File.ReadAllText(FileName).Split(' ') : new string[0];
                if (v.Length == 2)
                {
                    Offset = TimeSpan.FromTicks(long.Parse(v[0], CultureInfo.InvariantCulture));
                    Zone = int.Parse(v[1], CultureInfo.InvariantCulture);
                }
            }

            private static string FileName
            {
                get { return Path.Combine(DeviceServer.DataFolder, "Clock.txt"); }
            }

            public static void Set(TimeSpan offset, int zone)
            {
                Offset = offset;
                Zone = zone;
                File.WriteAllText(FileName, Offset.Ticks.ToString(CultureInfo.InvariantCulture) + " " + zone.ToString(CultureInfo.InvariantCulture));
            }
        }
    }
}
