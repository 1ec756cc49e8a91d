/*
 * Feeds the speaker properties view. Init registers nine database parameters as named data views,
 * and DbDataChanged hands them to MultiSpeakerPropertiesData. Each call rereads the selected
 * speakers from the parent view. A null event is a full reload that passes every view plus the
 * selected Ids and turns on multi-select mode when more than one speaker is selected; row events
 * are routed by table name only in single-select mode. IsChangingFromDB is set true at the start
 * of every call and false at its end.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using CommonUtils;
using ZaldeDex.Constants;
using ZaldeDex.Entities;
using Wrapper;

namespace ZaldeDex.Zones
{
    public class MultiSpeakerPropertiesSource : DbWpfCommonSource
    {
        /// <summary>
        /// These names tie each registration in Init to its GetDataView lookup; SpeakersDvName is
        /// also the name of the parameter read from the parent view.
        /// </summary>
        private const string SpeakersDvName = "Speakers";
        private const string SpeakersInfoDvName = "SpeakersInfo";
        private const string DetectedSpeakersDvName = "DetectedSpeakers";
        private const string ChannelDvName = "Channels";
        private const string KeysDvName = "Keys";
        private const string ProxiesParameter = "ProxiesParameter";
        private const string AppParameter = "AppParameter";
        private const string SessionsDvName = "Sessions";
        private const string HttpDestsDvName = "HttpDests";

        private MultiSpeakerPropertiesData _data;
        /// <summary>
        /// Reread from the parent on every DbDataChanged; the row handlers compare against its
        /// first entry.
        /// </summary>
        private List<DestinationParameter> selectedSpeakers;
        
        #region Constructor, CubeInit
        public MultiSpeakerPropertiesSource(DbWpfView view) : base(view)
        {
            _data = new MultiSpeakerPropertiesData();
    
            view.DataContext = _data;
        }

        /// <summary>
        /// Must run before DbDataChanged so every lookup finds its view. Each integer is a
        /// parameter handle; the first five views get typed column assignments, while the channel,
        /// keys, proxies and app views are added without a column list.
        /// </summary>
        public void Init(int speakersPar, int speakersInfoPar, int detectedSpeakersPar, int channelPar, int keysPar, int proxiesPar, int appPar, int sessionsPar, int httpDestsPar)
        {
            Init();
    
            //speakers
            AddDataView(speakersPar, SpeakersDvName, true, new[]
                                                               {
                                                                   new DbAssignColumn(ELLELIX_SRVT_SPEAKERS.pName.ColumnName, typeof(string)),
                                                                   new DbAssignColumn(ELLELIX_SRVT_SPEAKERS.Volume.ColumnName, typeof(decimal)),
                                                                   new DbAssignColumn(ELLELIX_SRVT_SPEAKERS.Delay.ColumnName, typeof(decimal)),
                                                                   new DbAssignColumn(ELLELIX_SRVT_SPEAKERS.Channel.ColumnName, typeof(decimal)),
                                                                   new DbAssignColumn(ELLELIX_SRVT_SPEAKERS.Flags_MUTE.ColumnName, typeof(bool)),
                                                                   new DbAssignColumn(ELLELIX_SRVT_SPEAKERS.RtpStream_Priority.ColumnName, typeof(decimal)),
                                                                   new DbAssignColumn(ELLELIX_SRVT_SPEAKERS.SdOffline_Priority.ColumnName, typeof(decimal)),
                                                                   new DbAssignColumn(ELLELIX_SRVT_SPEAKERS.Flags_AUDIO_SOURCE.ColumnName, typeof(bool))
                                                               });
            //speakers information
            AddDataView(speakersInfoPar, SpeakersInfoDvName, true, new[]
                                                                 {
                                                                      new DbAssignColumn(ELLELIX_SRVT_SPEAKERS_INFO.SdCardState.ColumnName, typeof(string)),
                                                                      new DbAssignColumn(ELLELIX_SRVT_SPEAKERS_INFO.SdSyncState.ColumnName, typeof(string)),
                                                                      new DbAssignColumn(ELLELIX_SRVT_SPEAKERS_INFO.SdSyncBytesSent.ColumnName, typeof(decimal)),
                                                                      new DbAssignColumn(ELLELIX_SRVT_SPEAKERS_INFO.SdSyncBytesTotal.ColumnName, typeof(decimal)),
                                                                      new DbAssignColumn(ELLELIX_SRVT_SPEAKERS_INFO.PowerSupply.ColumnName, typeof(string)),
                                                                      new DbAssignColumn(ELLELIX_SRVT_SPEAKERS_INFO.ImpedLeft.ColumnName, typeof(decimal)),
                                                                      new DbAssignColumn(ELLELIX_SRVT_SPEAKERS_INFO.ImpedRight.ColumnName, typeof(decimal)),
                                                                      new DbAssignColumn(ELLELIX_SRVT_SPEAKERS_INFO.MaxAvailGain.ColumnName, typeof(decimal))                                                                      
                                                                  });
            //detected speakers
            AddDataView(detectedSpeakersPar, DetectedSpeakersDvName, true, new[]
                                                                               {
                                                                                   new DbAssignColumn("SpeakerId", typeof(decimal))
                                                                               });
            //sessions
            AddDataView(sessionsPar, SessionsDvName, true, new[]
                                                               {
                                                                                  new DbAssignColumn("pName", typeof(string))
                                                               });
            //http dests
            AddDataView(httpDestsPar, HttpDestsDvName, true, new[]
                                                               {
                                                                                  new DbAssignColumn("pName", typeof(string))
                                                               });
    
            //channel EnumPar
            AddDataView(channelPar, ChannelDvName, true);
            //keys EnumPar
            AddDataView(keysPar, KeysDvName, true);
            //proxies
            AddDataView(proxiesPar, ProxiesParameter, true);
            //app
            AddDataView(appPar, AppParameter, true);
        }

        #endregion

        #region Overrides
        public override void DbDataChanged(SetDataEvent e)
        {
            _data.IsChangingFromDB = true;
            // The parent must provide a List<DestinationParameter> or null; any other type makes
            // the cast throw InvalidCastException.
            selectedSpeakers = (List<DestinationParameter>)m_View.GetProvidedParFromParent(SpeakersDvName);
            
            // A full reload happens only when a selection exists; with none, the data object keeps
            // what it had.
            if (e == null && selectedSpeakers != null)
            {
                _data.SpeakersDV = GetDataView(SpeakersDvName);
                _data.SpeakersInfoDv = GetDataView(SpeakersInfoDvName);
                _data.DetectedSpeakersDv = GetDataView(DetectedSpeakersDvName);
                 _data.ChannelsDv = GetDataView(ChannelDvName);
                 _data.KeysDv = GetDataView(KeysDvName);
                 _data.ProxiesView = GetDataView(ProxiesParameter);
                 _data.HttpDestsView = GetDataView(HttpDestsDvName);
                 _data.SessionsView = GetDataView(SessionsDvName);

                 // Selecting three speakers gives three Ids and MultiSelectMode true; selecting
                 // one gives false, which enables the per-row updates below.
                 _data.SelectedSpeakerIds = new List<decimal>(selectedSpeakers.Select(x => x.Id));
                 _data.MultiSelectMode = selectedSpeakers.Count > 1;
                 _data.InitSpeakerData();
            }
            else if (e != null && !_data.MultiSelectMode && selectedSpeakers != null)
            {
                // Only inserted rows and updated rows still attached to a table are handled;
                // deletions and column events change nothing.
                if (e.m_Type == SetDataEventType.NewRow ||
                    (e.m_Type == SetDataEventType.UpdateRow && e.m_Row.RowState != DataRowState.Detached))
                {
                    string tableName = e.m_Row.Table.TableName;
            
                    // Speaker and speaker info rows apply only when their SpeakerId matches the
                    // single selected speaker.
                    if (tableName.Equals(ELLELIX_SRVT_SPEAKERS.TableName))
                    {
                        var spk = new ELLELIX_SRVT_SPEAKERS_Entity(e.m_Row);
                        if (selectedSpeakers[0].Id == spk.SpeakerId) // update just single selected speaker
                        {
                            _data.UpdateSpeaker(spk);
                        }
                    }
                    else if (tableName.Equals(ELLELIX_SRVT_SPEAKERS_INFO.TableName))
                    {
                        var spkInfo = new ELLELIX_SRVT_SPEAKERS_INFO_Entity(e.m_Row);
                        if (selectedSpeakers[0].Id == spkInfo.SpeakerId) // update just single selected speaker info
                        {
                            _data.UpdateSpeakerInformation(spkInfo);
                        }
                    }
                    else if (tableName.Equals(ELLELIX_SRVT_DETECTED_SPEAKERS.TableName))
                    {
                        // Detected speaker rows are matched to the selection by SerialNumber and
                        // MAC, taken from the selected speaker's row in the Speakers view; if that
                        // row is missing, spk is null and nothing is updated.
                        var spk = AEntity.CreateEntities<ELLELIX_SRVT_SPEAKERS_Entity>(GetDataView(SpeakersDvName))
                            .FirstOrDefault(s => s.SpeakerId == selectedSpeakers[0].Id);                    
                        var info = new ELLELIX_SRVT_DETECTED_SPEAKERS_Entity(e.m_Row);
                        if (spk != null && spk.SerialNumber == info.SerialNumber && spk.MAC == info.MAC) // update just adequate detected speaker info
                        {
                            _data.UpdateDetectedSpeaker();
                        }
                    }
                    else if (tableName.Equals(ELLELIX_SRVT_HTTP_DESTS.TableName))
                    {
                        // HTTP destination, session and key rows each trigger a refresh of a whole
                        // list, whichever row changed.
                        _data.UpdateHttpDestinations();
                    }
                    else if (tableName.Equals(ELLELIX_SEST_SESSIONS.TableName))
                    {
                        _data.UpdateSessions();
                    }
                    else if (tableName.Equals(ELLELIX_SRVT_KEYS.TableName))
                    {
                        _data.UpdateKeys();
                    }
                }
            }
            // Reset at the end of every call, including calls that updated nothing.
            _data.IsChangingFromDB = false;
        }
        
        protected override void Exit()
        {
        }
        #endregion
    }
}
