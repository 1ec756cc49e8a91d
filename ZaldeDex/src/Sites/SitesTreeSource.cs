/*
 * Keeps a tree of sites and their devices in step with five database views, and runs the named
 * database commands that add or remove sites and devices. Init registers the views and binds the
 * tree. DbDataChanged then rebuilds each site and its devices from those views and raises
 * DeviceUpdated for every device row it matches. The command methods go through DbXmlExecutor and
 * usually wait on DbMain.CheckSaved before calling back. AddDevices keeps its progress in fields,
 * so a second batch started before the first ends replaces that progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonUtils;
using Wrapper;

namespace ZaldeDex.Sites
{
    public class SitesTreeSource : DbWpfCommonSource
    {
        /// <summary>
        /// The tree given to the base as Data. Its SiteData objects are updated in place, not
        /// rebuilt, so flags such as IsNodeExpanded last across refreshes.
        /// </summary>
        SitesTreeData _data;

        /// <summary>
        /// Raised for each device row of each site on every DbDataChanged call, whether or not the
        /// device changed.
        /// </summary>
        public event Action<DeviceData> DeviceUpdated;

        public SitesTreeSource(DbWpfView view) : base(view)
        {
            _data = new SitesTreeData();
        }

        /// <summary>
        /// Each view is registered under the name DbDataChanged looks up, with the columns listed
        /// for it. Data is bound only after all five views exist.
        /// </summary>
        public void Init(int sites, int disDevSites, int disDevs, int devs, int devDests)
        {
            Init();

            AddDataView(sites, "SITES", true, new DbAssignColumn("Name", typeof(string)), new DbAssignColumn("LeaderId", typeof(decimal)));
            AddDataView(disDevSites, "DIS_DEV_SITES", true, new DbAssignColumn("SiteId", typeof(decimal)), new DbAssignColumn("DisDevId", typeof(decimal)));
            AddDataView(disDevs, "DIS_DEVS", true, new DbAssignColumn("Type", typeof(string)), new DbAssignColumn("StringId", typeof(string)), new DbAssignColumn("IpAddr", typeof(string)), new DbAssignColumn("MacAddr", typeof(string)), new DbAssignColumn("Name", typeof(string)));
            AddDataView(devs, "DEVS", true, new DbAssignColumn("StringId", typeof(string)), new DbAssignColumn("Name", typeof(string)), new DbAssignColumn("IpAddr", typeof(string)), new DbAssignColumn("Result", typeof(string)), new DbAssignColumn("Flags_ADD", typeof(bool)));
            AddDataView(devDests, "DEV_DESTS", true, new DbAssignColumn("DevId", typeof(decimal)));

            Data = _data;
        }

        /// <summary>
        /// DataView.FindRows searches on the view's Sort key. So disDevs is sorted by StringId and
        /// devDests by DevId before the lookups below.
        /// </summary>
        public override void DbDataChanged(SetDataEvent e)
        {
            var devs = GetDataView("DEVS");
            var disDevs = GetDataView("DIS_DEVS");
            var devDests = GetDataView("DEV_DESTS");
            disDevs.Sort = "StringId";
            devDests.Sort = "DevId";

            // Here the sort only sets enumeration order. The removal pass below re-sorts devs by
            // Id, and every later site still scans all rows.
            devs.Sort = "SiteId";

            var sites = GetDataView("SITES");
            if (sites != null)
            {
                foreach (System.Data.DataRowView siteRow in sites)
                {
                    // Sites are matched by Id so existing objects are kept. A site not yet in the
                    // tree is created and starts expanded.
                    var site = _data.Sites.FirstOrDefault(x => x.Id == (decimal)siteRow["Id"]);
                    if (site == null)
                    {
                        site = new SiteData()
                        {
                            Id = (decimal)siteRow["Id"],
                            Name = siteRow["Name"].ToString(),
                            LeaderId = (decimal)siteRow["LeaderId"],
                        };
                        _data.Sites.Add(site);
                        site.IsNodeExpanded = true;
                    }
                    else
                    {
                        site.Name = siteRow["Name"].ToString();
                        site.LeaderId = (decimal)siteRow["LeaderId"];
                    }
                    if (devs != null)
                    {
                        foreach (System.Data.DataRowView devRow in devs)
                        {
                            // Every device row is checked against this site, so the work grows
                            // with sites times devices.
                            if ((decimal)devRow["SiteId"] == site.Id)
                            {
                                var disDevRows = disDevs.FindRows(devRow["StringId"].ToString());
                                var devDestRows = devDests.FindRows(devRow["Id"]);
                                // Takes the Id of the first DEV_DESTS row for this device, or -1
                                // when there is none.
                                decimal disDevId = devDestRows.Length > 0 ? (decimal)devDestRows[0]["Id"] : -1;
                                // Later tests override earlier ones. A StringId found in DIS_DEVS
                                // gives Added, otherwise Configured. A Result other than "OK"
                                // gives NotAuthorized, and a false Flags_ADD gives Adding above
                                // all. For example, Result "FAIL" with Flags_ADD false ends as
                                // Adding.
                                var state = disDevRows.Length > 0 ? DeviceDataState.Added : DeviceDataState.Configured;
                                if (devRow["Result"].ToString() != "OK")
                                    state = DeviceDataState.NotAuthorized;
                                if (!(bool)devRow["Flags_ADD"])
                                    state = DeviceDataState.Adding;
                                // The device is flagged as leader when its Id equals the site's
                                // LeaderId.
                                var dev = site.UpdateDevice((decimal)devRow["Id"], disDevId, devRow["StringId"].ToString(), devRow["IpAddr"].ToString(), devRow["Name"].ToString(), state, (decimal)devRow["Id"] == site.LeaderId, site.Id);
                                if (DeviceUpdated != null)
                                    DeviceUpdated(dev);
                            }
                        }
                        devs.Sort = "Id";
                        // Walks backwards so RemoveAt does not skip entries. A device is dropped
                        // when its Id has no row or its row now names another site.
                        for (int i = site.Devices.Count - 1; i >= 0; i--)
                        {
                            var rows = devs.FindRows(site.Devices[i].Id);
                            if (rows.Length == 0 || (decimal)rows[0]["SiteId"] != site.Id)
                            {
                                site.Devices.RemoveAt(i);
                            }
                        }
                    }
                }
                // The same backward pass drops tree sites whose Id is no longer in SITES.
                sites.Sort = "Id";
                for (int i = _data.Sites.Count - 1; i >= 0; i--)
                {
                    var rows = sites.FindRows(_data.Sites[i].Id);
                    if (rows.Length == 0)
                    {
                        _data.Sites.RemoveAt(i);
                    }
                }
            }
            else
                _data.Sites.Clear();
        }

        /// <summary>
        /// Inserts a site with a generated unique string as its last argument. The callback reads
        /// the new site and leader device ids. done runs only if a site with that id is already in
        /// the tree. With factoryReset, a DEV_ROOT_PWD command carrying the password is first sent
        /// to the leader device.
        /// </summary>
        public void AddSite(string name, string leaderIpAddress, string loginUser, string loginPwd, bool factoryReset, Action<SiteData> done)
        {
            DbXmlExecutor.Execute("InsertSite", (x) =>
            {
                if (x != null)
                {
                    decimal retId = (decimal)x.GetVar("siteRetId");
                    decimal leaderDevId = (decimal)x.GetVar("leaderDevId");
                    var site = _data.Sites.FirstOrDefault(s => s.Id == retId);
                    if (site != null)
                    {
                        if (factoryReset)
                        {
                            DbXmlExecutor.Execute("SitesSendCmd", (y) => DbMain.CheckSaved(done: (z) =>
                            {
                                if (done != null)
                                    done(site);
                            }), "DEV_ROOT_PWD", leaderDevId, 0m, 0m, loginPwd);
                        }
                        else
                        {
                            DbMain.CheckSaved(done: (z) =>
                            {
                                if (done != null)
                                    done(site);
                            });
                        }
                    }
                }
            }, name, leaderIpAddress, loginUser, loginPwd, "unknown - " + Guid.NewGuid());
        }

        /// <summary>
        /// A null site is ignored.
        /// </summary>
        public void RemoveSite(SiteData site)
        {
            if (site != null)
                DbXmlExecutor.Execute("RemoveSite", (x) => DbMain.CheckSaved(), site.Id);
        }

        /// <summary>
        /// These fields carry the batch across the asynchronous steps of AddDevices. They hold the
        /// first item, its site and the device ids collected so far.
        /// </summary>
        DiscoveredItem itemToSelect;
        decimal selectedSiteId;
        DbXmlArray deviceIds;
        /// <summary>
        /// A null or empty list does nothing, and done is never called. The first item is
        /// remembered so its device can be selected at the end. The caller's list is emptied as
        /// items are sent.
        /// </summary>
        public void AddDevices(List<DiscoveredItem> items, string user, string pwd, Action<SiteData, DeviceData, DbXmlArray> done)
        {
            if (items != null && items.Count > 0)
            {
                itemToSelect = items[0];
                selectedSiteId = items[0].SiteId;
                deviceIds = new DbXmlArray();
                AddDevices(items, user, pwd, done, true);
            }
        }

        /// <summary>
        /// Each step sends the first item, removes it in the callback, and recurses. For example,
        /// three items give three AddDeviceToConfigured calls in order, then one call to done. A
        /// null result still moves on but adds no id.
        /// </summary>
        void AddDevices(List<DiscoveredItem> items, string user, string pwd, Action<SiteData, DeviceData, DbXmlArray> done, bool selectFirstAdded)
        {
            if (items.Count > 0)
            {
                // recursion during adding selected devices - each step one device
                DbXmlExecutor.Execute("AddDeviceToConfigured", (x) =>
                {
                    items.RemoveAt(0);
                    if (x != null)
                        deviceIds.Add((decimal)x.GetVar("devId"));
                    AddDevices(items, user, pwd, done, true);
                }, items[0].SiteId, items[0].StringId, items[0].IpAddr, user, pwd);
            }
            else
            {
                DeviceData deviceToSelect = null;
                SiteData site = null;
                if (selectFirstAdded)
                {
                    // Looks in the tree for the first item's site and for a device with its
                    // StringId. Either may be null if the tree has not refreshed yet.
                    site = _data.Sites.FirstOrDefault(s => s.Id == selectedSiteId);
                    if (site != null)
                        deviceToSelect = site.Devices.FirstOrDefault(a => a.StringId == itemToSelect.StringId);
                }

                if (done != null)
                    done(site, deviceToSelect, deviceIds);
            }
        }

        public void SetDevicesLogin(DbXmlArray ids, string pwd)
        {
            DbXmlExecutor.Execute("SitesSetRootLoginToDevices", (x) => DbMain.CheckSaved(), ids, pwd);
        }

        /// <summary>
        /// Null or empty ids do nothing. The three source tables used in the callback are requested
        /// with ReadRows after Begin and before End.
        /// </summary>
        public void RemoveDevices(DbXmlArray ids, WrapperBoolDel removed)
        {
            if (ids != null && ids.Length > 0)
            {
                var acc = new DbAccessor();
                acc.Begin(() =>
                {
                    var devSources = acc.GetTable("ELLELIX_AXIS_DEV_SOURCES");
                    var propSources = acc.GetTable("ELLELIX_AXIS_PROP_SOURCES");
                    var props = acc.GetTable("ELLELIX_AXIS_PROPS");
                    var devDests = acc.GetTable("ELLELIX_AXIS_DEV_DESTS");

                    DbXmlArray sourceIds = new DbXmlArray();
                    DbXmlArray sourceSelectIds = new DbXmlArray();
                    // For every device it gathers the prop source ids of all its dev sources.
                    // Those whose prop has ObjectType SITE also go into sourceSelectIds, which
                    // decides which question is asked.
                    for (int i = 0; i < ids.Length; i++)
                    {
                        var devSourceRows = devSources.Select(string.Format("DevId={0}", ids.Get(i)));
                        foreach (var devSourceRow in devSourceRows)
                        {
                            var propSourceRows = propSources.Select(string.Format("SourceId={0}", devSourceRow["Id"]));
                            foreach (var propSourceRow in propSourceRows)
                            {
                                sourceIds.Add(propSourceRow["Id"]);
                                var propRows = props.Select(string.Format("Id={0}", propSourceRow["PropId"]));
                                if (propRows.Length > 0 && propRows[0]["ObjectType"].ToString() == "SITE")
                                {
                                    sourceSelectIds.Add(propSourceRow["Id"]);
                                }
                            }
                        }
                    }
                    if (sourceSelectIds.Length > 0)
                    {
                        // Answering No returns before any command runs, so nothing is deleted.
                        if (System.Windows.Forms.MessageBox.Show(WrapperMain.MainForm.m_Form, National.GetText("SITES_SOURCES_DEL_DEVICE_QUESTION"), National.GetText("COMMON_APP_NAME"), System.Windows.Forms.MessageBoxButtons.YesNo,System.Windows.Forms.MessageBoxIcon.Exclamation) == System.Windows.Forms.DialogResult.No)
                            return;
                    }
                    else
                    {
                        if (System.Windows.Forms.MessageBox.Show(WrapperMain.MainForm.m_Form, National.GetText("SITES_DEL_QUESTION_DEVICE"), National.GetText("COMMON_APP_NAME"), System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Exclamation) == System.Windows.Forms.DialogResult.No)
                            return;
                    }

                    // When sources exist, they are removed first. The devices are removed only if
                    // CheckSaved reports success, so removed is not called after a failed save.
                    if (sourceIds.Length > 0)
                        DbXmlExecutor.Execute("RemovePropSources", (x) =>
                        {
                            DbMain.CheckSaved(done:(s) =>
                            {
                                if (s)
                                {
                                    DbXmlExecutor.Execute("RemoveConfiguredDevicesFromSite", (y) => DbMain.CheckSaved(done: removed), ids);
                                }
                            });
                        }, sourceIds);
                    else
                        DbXmlExecutor.Execute("RemoveConfiguredDevicesFromSite", (x) => 
                        {
                            DbMain.CheckSaved(done: removed);
                        }, ids);
                });
                acc.ReadRows("ELLELIX_AXIS_DEV_SOURCES");
                acc.ReadRows("ELLELIX_AXIS_PROP_SOURCES");
                acc.ReadRows("ELLELIX_AXIS_PROPS");
                acc.End();
            }
        }

        /// <summary>
        /// Sends the new password for one device, then checks the save.
        /// </summary>
        public void ChangeLogin(decimal deviceId, string password)
        {
            DbXmlExecutor.Execute("SitesChangeLogin", (x) => DbMain.CheckSaved(), deviceId, password);
        }

        /// <summary>
        /// Disposes the tree data when the source exits.
        /// </summary>
        protected override void Exit()
        {
            _data.Dispose();
        }
    }
}
