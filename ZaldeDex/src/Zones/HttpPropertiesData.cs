/*
 * Binds one HTTP destination row to the UI. It reads the name, start URL and stop URL from a
 * DataRow, writes each edit back into that same row, and checks both URLs through IDataErrorInfo.
 * InitHttpData loads the first row of a view and UpdateHttpData a single changed row; both set the
 * fields directly, so loading never writes back, and then raise PropertyChanged for all three
 * properties. The setters write to the stored row, so a load method must have found a row before
 * any edit.
 */
using System;
using System.ComponentModel;
using System.Data;
using CommonUtils;
using ZaldeDex.Constants;
using ZaldeDex.Entities;

namespace ZaldeDex.Zones
{
    public class HttpPropertiesData : INotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>
        /// Null until a load method finds a row; every setter writes into it.
        /// </summary>
        private DataRow _drvDest;
    
        private string _title = string.Empty;
        private string _startUrl = string.Empty;
        private string _stopUrl = string.Empty;

        public string Title
        {
            get { return _title; }
            set
            {
                // An unchanged value is ignored; otherwise the row is updated before the UI is
                // notified.
                if (Title != value)
                {
                    _title = value;
                    UpdateTitle();
                    NotifyPropertyChanged("Title");
                }
            }
        }

        /// <summary>
        /// Set or get start URL
        /// </summary>
        public string StartUrl
        {
            get { return _startUrl; }
            set
            {
                if (StartUrl != value)
                {
                    _startUrl = value;
                    UpdateStartUrl();
                    NotifyPropertyChanged("StartUrl");
                }

            }
        }

        /// <summary>
        /// Set or get stop URL
        /// </summary>
        public string StopUrl
        {
            get { return _stopUrl; }
            set
            {
                if (StopUrl != value)
                {
                    _stopUrl = value;
                    UpdateStopUrl();
                    NotifyPropertyChanged("StopUrl");
                }

            }
        }

        /// <summary>
        /// Only the first row is used. A null or empty view leaves the fields unchanged but still
        /// notifies the UI. A DBNull URL is shown as an empty string.
        /// </summary>
        internal void InitHttpData(DataView dvDest)
        {
            
            if (dvDest != null && dvDest.Count > 0)
            {
                var entDest = new ELLELIX_SRVT_HTTP_DESTS_Entity(dvDest[0].Row);
                _drvDest = dvDest[0].Row;

                // Unlike the URLs, the name is cast without a DBNull check, so a DBNull name
                // throws InvalidCastException.
                _title = (string)_drvDest[ELLELIX_SRVT_HTTP_DESTS.pName.ColumnName];

                // Fields are set directly, not through the properties, so loading does not write
                // the same values back into the row.
                if (_drvDest[ELLELIX_SRVT_HTTP_DESTS.Stop_pUrl.ColumnName] != DBNull.Value)
                    _stopUrl = (string)_drvDest[ELLELIX_SRVT_HTTP_DESTS.Stop_pUrl.ColumnName];
                else
                    _stopUrl = string.Empty;

                if (_drvDest[ELLELIX_SRVT_HTTP_DESTS.Start_pUrl.ColumnName] != DBNull.Value)
                    _startUrl = (string)_drvDest[ELLELIX_SRVT_HTTP_DESTS.Start_pUrl.ColumnName];
                else
                    _startUrl = string.Empty;

            }
            
            UpdateUI();
            
        }

        private void NotifyPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        private void UpdateUI()
        {
            NotifyPropertyChanged("Title");
            NotifyPropertyChanged("StartUrl");
            NotifyPropertyChanged("StopUrl");
        }

        internal void UpdateHttpData(DataRow dataRow)
        {
            // Rows from other tables leave the fields as they were, but UpdateUI still notifies.
            if (dataRow.Table.TableName.Equals(ELLELIX_SRVT_HTTP_DESTS.TableName))
            {
                var entDest = new ELLELIX_SRVT_HTTP_DESTS_Entity(dataRow);
                _drvDest = dataRow;

                _title = (string)_drvDest[ELLELIX_SRVT_HTTP_DESTS.pName.ColumnName];

                if (_drvDest[ELLELIX_SRVT_HTTP_DESTS.Stop_pUrl.ColumnName] != DBNull.Value)
                    _stopUrl = (string)_drvDest[ELLELIX_SRVT_HTTP_DESTS.Stop_pUrl.ColumnName];
                else
                    _stopUrl = string.Empty;

                if (_drvDest[ELLELIX_SRVT_HTTP_DESTS.Start_pUrl.ColumnName] != DBNull.Value)
                    _startUrl = (string)_drvDest[ELLELIX_SRVT_HTTP_DESTS.Start_pUrl.ColumnName];
                else
                    _startUrl = string.Empty;

            }
            UpdateUI();

        }

        private void UpdateTitle()
        {
            // Changes the value in the DataRow held in _drvDest, which must already be set.
            _drvDest[ELLELIX_SRVT_HTTP_DESTS.pName.ColumnName] = _title;

        }

        private void UpdateStopUrl()
        {
            _drvDest[ELLELIX_SRVT_HTTP_DESTS.Stop_pUrl.ColumnName] = _stopUrl;
        }

        private void UpdateStartUrl()
        {
            _drvDest[ELLELIX_SRVT_HTTP_DESTS.Start_pUrl.ColumnName] = _startUrl;
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion


        #region IDataErrorInfo Members

        public string Error
        {
            // No object-level error is reported; validation happens per property in the indexer.
            get { return null; }
        }

        public string this[string columnName]
        {
            get
            {
                if (columnName == "StartUrl")
                {
                    if (!System.Uri.IsWellFormedUriString(StartUrl, UriKind.RelativeOrAbsolute))
                    {
                        return National.GetText("DEST_INVALID_URI");
                    }
                }
                if (columnName == "StopUrl")
                {
                    if (!System.Uri.IsWellFormedUriString(StopUrl, UriKind.RelativeOrAbsolute))
                    {
                        return National.GetText("DEST_INVALID_URI");
                    }
                }

                return null;
            }
        }

        #endregion
    }
}
