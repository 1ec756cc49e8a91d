/*
 * Edits the phone book source record with two combo boxes, one for the type and one for the
 * object. They are bound to SourceType and SourceId of the SIP_PB_SOURCE parameter. An
 * AssignSipPbError flags and repairs a wrong row count. Whenever the type value changes,
 * TypeValueChange rebuilds the object list from that type's destination definition. A user change
 * also runs TypeUserValueChange, which resets SourceId to -1.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Wrapper;

namespace AdminAPI.Net
   {
	/// <summary>
	/// Summary description for NetSipPbMain.
	/// </summary>
   public partial class NetSipPbMain:DbBasicView
      {
      int m_Par,m_DestPar;

      DbAssignComboBox m_PbSrcType;
      AssignDestIdComboBox m_PbSrcId;

      public NetSipPbMain()
         {
         // This call is required by the Windows.Forms Designer.
         InitializeComponent();
         }

      #region DbBasicView methods

      public override void Init()
         {
         m_Par = AddNeededPar("SIP_PB_SOURCE","0","");
			// The returned index serves as a base: TypeValueChange adds each destination
			// definition's Par to it to reach that type's parameter.
			m_DestPar = CCDest.AddParams(this);

         m_PbSrcType = new DbAssignComboBox(this,cbPbSrcType,lbPbSrcType,m_Par,"SourceType");
			m_PbSrcType.AddEnumFiller("SIP_PB_SOURCE_TYPE","SIPPB_SRC_TYPE_");
         m_PbSrcType.ValueChanged += this.TypeValueChange;
         m_PbSrcType.UserValueChanged += this.TypeUserValueChange;

         m_PbSrcId = new AssignDestIdComboBox(this,cbPbSrcId,lbPbSrcId,m_Par,"SourceId");

         // sada assignu, ktere je mozne v teto zalozce pouzit
         AddAssign(m_PbSrcType);
         AddAssign(m_PbSrcId);
         AddAssign(new AssignSipPbError(this,label1,button1,m_Par));
         }

      #endregion

      void TypeValueChange(object val)
         {
         string srcType = (string)val;

         // With no type, only the type box stays enabled.
         if(srcType == null)
            {
            m_PbSrcType.Enabled = true;
            m_PbSrcId.Enabled = false;
            return;
            }
         
         m_PbSrcType.Enabled = true;
         CCDestDef destDef = CCDest.GetDestDef(srcType);
			if(destDef != null)
				{
            CCDestType destType = destDef.Type;
            // Only StdPar types list real objects, showing Name and using IdName as the value,
            // after the constant none entry with value -1. Other types and unknown types get only
            // the none entry, and the box is disabled.
            if(destType == CCDestType.StdPar)
               {
               m_PbSrcId.Enabled = true;
               m_PbSrcId.ItemsClear();
               m_PbSrcId.AddConstFiller(-1m,"COMMON_NONE");
					m_PbSrcId.AddParFiller(m_DestPar + destDef.Par,"Name",destDef.IdName);
               m_PbSrcId.ItemsReset();
               }
				else
               {
               m_PbSrcId.Enabled = false;
               m_PbSrcId.ItemsClear();
               m_PbSrcId.AddConstFiller(-1m,"COMMON_NONE");
               m_PbSrcId.ItemsReset();
               }
				}
			else
				{
            m_PbSrcId.Enabled = false;
            m_PbSrcId.ItemsClear();
            m_PbSrcId.AddConstFiller(-1m,"COMMON_NONE");
            m_PbSrcId.ItemsReset();
				}
         }

      void TypeUserValueChange(object val)
			{
         if((string)val != null)
				{
            DataView pbSrcDat = GetNeededPar(null,m_Par);
            if(pbSrcDat == null) return;

            // The first row's SourceId is set to -1, the value of the none entry, so an object
            // picked for the previous type is dropped.
            pbSrcDat[0].Row["SourceId"] = -1m;
				}
			}		
      }
   }
