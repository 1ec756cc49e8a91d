/*
 * Fills a NetMikeBoardData from the key rows of one mike. Init registers the keys query under a
 * name, and DbDataChanged reads it back on a full load (null event) to rebuild the button labels,
 * or refreshes a single label when a key row is modified.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wrapper;
using ZaldeDex.Entities;
using NetSpeaker.DatabaseModel;
using NetSpeaker.DatabaseModel.Entities;
using Telerik.Windows.Controls;
using ZaldeDex.Common;

namespace ZaldeDex.Sources.NetMike
{
    public class NetMikeBoardSource : DbWpfCommonSource
    {
        const string MikeIdProvidedParameter = "MikeId";

        const string KeysParameter = "KeysParameter";

        public NetMikeBoardSource(DbWpfView view)
            : base(view)
        {
            
        }

        public void Init(int keysPar)
        {
            base.Init();

            AddDataView(keysPar, KeysParameter, true,
                new DbAssignColumn(ZaldeDex.Constants.ELLELIX_SRVT_KEYS.pName.ColumnName, ZaldeDex.Constants.ELLELIX_SRVT_KEYS.pName.ColumnType));
        }

        public override void DbDataChanged(SetDataEvent e)
        {
            // Without this parent parameter a full load does nothing.
            object mikeIdValue = m_View.GetProvidedParFromParent(MikeIdProvidedParameter);

            if (e == null && mikeIdValue != null)
            {
                decimal mikeId = (decimal)mikeIdValue;
                Data.NetMikedId = mikeId;

                List<ELLELIX_SRVT_KEYS_Entity> netMikeKeys = AEntity.CreateEntities<ELLELIX_SRVT_KEYS_Entity>(GetDataView(KeysParameter));

                Data.ButtonLabels.Clear();

                // One empty label per ButtonKeyId name, so labels with no stored key still occupy
                // their slot.
                for (int i = 0; i < Enum.GetNames(typeof(ButtonKeyId)).Length; i++)
                    Data.ButtonLabels.Add(new NetMikeLabelData());

                foreach (ELLELIX_SRVT_KEYS_Entity key in netMikeKeys)
                {
                    // Only nameplate keys map to labels: a key whose KeyId is NUMBER1_NAMEPLATE +
                    // 3 lands at index 3.
                    if (key.KeyId >= (decimal)ButtonKeyId.NUMBER1_NAMEPLATE && key.KeyId <= (decimal)ButtonKeyId.NUMBER12_NAMEPLATE)
                        Data.ButtonLabels[(int)key.KeyId - (int)ButtonKeyId.NUMBER1_NAMEPLATE].Key = key;
                }
            }

            // Added or deleted key rows are not handled here, only modified ones.
            if (e != null && e.m_Row.Table.TableName == ZaldeDex.Constants.ELLELIX_SRVT_KEYS.TableName && e.m_Row.RowState == System.Data.DataRowState.Modified)
            {
                ELLELIX_SRVT_KEYS_Entity labelKey = new ELLELIX_SRVT_KEYS_Entity(e.m_Row);
                // Matched by primary key; labels without a key, and keys not on this board, are
                // skipped.
                NetMikeLabelData label = Data.ButtonLabels.FirstOrDefault(label1 => label1.Key != null && label1.Key.Pk == labelKey.Pk);

                if (label != null)
                    label.Key = labelKey;
            }
        }

        protected override void Exit()
        {
            
        }

        public NetMikeBoardData Data
        {
            // Returns null if base.Data holds another type.
            get { return base.Data as NetMikeBoardData; }
            set { base.Data = value; }
        }
    }
}
