/*
 * Backs the tariff-credit screens, turning credit rows into dialogs and grid cells.
 * TarifsMain.GetParId turns a parameter text into an id. AllowedTarifIds builds a view of the
 * tariffs that have at least one credit name, and CreditAdd takes such a view to let the user pick
 * a tariff and, optionally, a sample object whose credit rows can be copied. CreditEdit shows one
 * AOCT_CREDITS row with second-based limits converted to minutes and hands the edited values back
 * through its properties. The grid items display the remaining minutes or SMS of a limit and edit
 * the reload day through a combo.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;
using AdminAPI.CC.Add;

namespace AdminAPI.Bill
{
	/// <summary>Helpers of the tariff screens.</summary>
	public static class TarifsMain
	{
		/// <summary>The id the parameter text ("Par(PortId)") stands for, or null when it is not provided.</summary>
		public static decimal? GetParId(DbAccessor accessor, string par)
		{
			// The formatted text is parsed with the invariant culture and NumberStyles.Number, so
			// "12" gives 12 on any locale; text that does not parse gives null rather than 0, so a
			// caller can tell "not provided" from id 0.
			string value = accessor.FormatParam(par);
			decimal id;
			if (value == null || !decimal.TryParse(value, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out id))
			{
				return null;
			}
			return id;
		}
	}

	/// <summary>
	/// The tariffs (AOCT_TARIF_NAMES: Id, Name) an object may get credits from: those that have
	/// credit names (AOCT_CREDIT_NAMES.TarifNameId), since credits are created per credit name.
	/// </summary>
	public class AllowedTarifIds : DbNeededPar
	{
		public AllowedTarifIds(DbBasicView view)
			: base(view)
		{
			AddTab("AOCT_TARIF_NAMES", new string[] { "Name" });
			AddTab("AOCT_CREDIT_NAMES", new string[] { "TarifNameId" });
		}

		protected override void CacheData()
		{
			Begin(new WrapperVoidDel(CacheDataDone));
			ReadRows("AOCT_TARIF_NAMES", "");
			ReadRows("AOCT_CREDIT_NAMES", "");
			End();
		}

		protected override void SetDataView()
		{
			DataTable names = GetTable("AOCT_TARIF_NAMES");
			DataTable credits = GetTable("AOCT_CREDIT_NAMES");
			// When either table has not been read, the view is cleared instead of showing every
			// tariff unfiltered.
			if (names == null || credits == null)
			{
				m_DataView = null;
				return;
			}
			List<string> ids = new List<string>();
			foreach (DataRow credit in credits.Select())
			{
				// The invariant culture keeps the id text usable in the filter expression whatever
				// the user's locale is.
				string id = Convert.ToString(credit["TarifNameId"], System.Globalization.CultureInfo.InvariantCulture);
				// Several credit names can share one tariff, so each TarifNameId is added only
				// once.
				if (!ids.Contains(id))
				{
					ids.Add(id);
				}
			}
			// An empty IN list is replaced by "Id IS NULL"; ids 3 and 7 give "Id IN (3,7)". The
			// resulting view is sorted by Name.
			string filter = ids.Count == 0 ? "Id IS NULL" : "Id IN (" + string.Join(",", ids.ToArray()) + ")";
			m_DataView = new DataView(names, filter, "Name", DataViewRowState.CurrentRows);
		}
	}

	/// <summary>
	/// Creating credits for an object: the tariff, and optionally another object of the same
	/// kind whose credits are copied as the sample (ExemplaryCredit, its AOCT_CREDITS rows).
	/// </summary>
	public class CreditAdd : Form
	{
		private ComboBox m_Tarif, m_Sample;
		private DbAccessor m_Accessor;
		private string m_ObjType;

		public CreditAdd(DbAccessor accessor, DataView tarifs, string obj_type)
		{
			m_Accessor = accessor;
			m_ObjType = obj_type;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = false;
			ClientSize = new Size(360, 110);
			Text = National.GetText("TF_CREDIT_CREATE");
			m_Tarif = new ComboBox();
			m_Tarif.DropDownStyle = ComboBoxStyle.DropDownList;
			m_Tarif.SetBounds(150, 12, 198, 21);
			foreach (DataRowView row in tarifs)
			{
				m_Tarif.Items.Add(new CCAddComboItem(row["Name"].ToString(), Convert.ToDecimal(row["Id"])));
			}
			// With no tariffs nothing is selected, SelectedTarif stays null and the OK button
			// below does nothing.
			if (m_Tarif.Items.Count != 0)
			{
				m_Tarif.SelectedIndex = 0;
			}
			m_Sample = new ComboBox();
			m_Sample.DropDownStyle = ComboBoxStyle.DropDownList;
			m_Sample.SetBounds(150, 42, 198, 21);
			// The sample combo is created before this handler and filled once right after it, so
			// its list always matches the selected tariff, including the initial one.
			m_Tarif.SelectedIndexChanged += delegate { FillSamples(); };
			FillSamples();
			Label tarif = new Label();
			tarif.Text = National.GetText("TF_CREDIT_TARIF");
			tarif.SetBounds(12, 15, 135, 18);
			Label sample = new Label();
			sample.Text = National.GetText("TF_CREDIT_SAMPLE");
			sample.SetBounds(12, 45, 135, 18);
			Button ok = new Button();
			ok.Text = National.GetText("COMMON_OK");
			ok.SetBounds(192, 76, 75, 24);
			// OK has no DialogResult of its own; it closes the form only when a tariff is chosen,
			// which also holds for Enter through AcceptButton.
			ok.Click += delegate
			{
				if (m_Tarif.SelectedItem != null)
				{
					DialogResult = DialogResult.OK;
				}
			};
			Button cancel = new Button();
			cancel.Text = National.GetText("COMMON_CANCEL");
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(273, 76, 75, 24);
			Controls.AddRange(new Control[] { tarif, m_Tarif, sample, m_Sample, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
		}

		/// <summary>The objects of the same kind that already have credits of the chosen tariff; the first entry is "none".</summary>
		private void FillSamples()
		{
			m_Sample.Items.Clear();
			// The "none" entry carries -1; ExemplaryCredit treats any negative value as "no
			// sample".
			m_Sample.Items.Add(new CCAddComboItem(National.GetText("COMMON_NONE"), decimal.MinusOne));
			DbDataTable credits = m_Accessor.GetTable("AOCT_CREDITS");
			CCAddComboItem tarif = SelectedTarif;
			if (credits != null && tarif != null)
			{
				List<decimal> objs = new List<decimal>();
				// Rows are sorted by ObjId, so each object appears once, at its first row, in
				// ascending id order.
				foreach (DataRow row in credits.Select("ObjType='" + m_ObjType + "' AND TarifNameId=" + tarif.m_Value, "ObjId"))
				{
					decimal obj = Convert.ToDecimal(row["ObjId"]);
					if (!objs.Contains(obj))
					{
						objs.Add(obj);
						m_Sample.Items.Add(new CCAddComboItem(ObjectName(obj), obj));
					}
				}
			}
			// Index 0 always exists because the "none" entry is added before any lookup.
			m_Sample.SelectedIndex = 0;
		}

		/// <summary>A port is shown by its name; other objects by their id.</summary>
		private string ObjectName(decimal obj)
		{
			// The port name is looked up only for PORT objects; an unknown port or an unloaded
			// CCT_PORTS table falls back to the numeric id.
			if (m_ObjType == "PORT")
			{
				DbDataTable ports = m_Accessor.GetTable("CCT_PORTS");
				DataRow[] port = ports == null ? new DataRow[0] : ports.Select("Id=" + obj);
				if (port.Length != 0)
				{
					return port[0]["Name"].ToString();
				}
			}
			return obj.ToString();
		}

		public CCAddComboItem SelectedTarif
		{
			get { return m_Tarif.SelectedItem as CCAddComboItem; }
		}

		/// <summary>The sample object's credit rows, or null when no sample is chosen.</summary>
		public DataRow[] ExemplaryCredit
		{
			get
			{
				CCAddComboItem sample = m_Sample.SelectedItem as CCAddComboItem;
				DbDataTable credits = m_Accessor.GetTable("AOCT_CREDITS");
				if (sample == null || sample.m_Value < 0 || credits == null || SelectedTarif == null)
				{
					return null;
				}
				// All of the sample object's credit rows for the chosen tariff are returned; the
				// array may be empty.
				return credits.Select("ObjType='" + m_ObjType + "' AND ObjId=" + sample.m_Value + " AND TarifNameId=" + SelectedTarif.m_Value);
			}
		}
	}

	/// <summary>
	/// Edits one credit: monthly and this month's limits (minutes / SMS; -1 = unlimited), the
	/// reload day, the mode, the reload maxima and the minimum left for a new call. Minute values
	/// are shown and returned in minutes (the row holds seconds).
	/// </summary>
	public class CreditEdit : Form
	{
		private NumericUpDown m_SecMon, m_SecThisMon, m_SmsMon, m_SmsThisMon, m_Reload, m_MaxSec, m_MaxSms, m_MinSec;
		private ComboBox m_Mode;
		/// <summary>
		/// Top of the next row; Row advances it by 26 pixels, so the controls stack in call order.
		/// </summary>
		private int m_Y = 12;

		public CreditEdit(DbAccessor accessor, DataRow row)
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = false;
			Text = National.GetText("TF_CREDIT_NAME");
			m_SecMon = Number("TF_CREDIT_LIMIT_SEC_MON", Minutes(row["LimitSecMon"]));
			m_SecThisMon = Number("TF_CREDIT_LIMIT_SEC_THIS_MON", Minutes(row["LimitSec"]));
			m_SmsMon = Number("TF_CREDIT_LIMIT_SMS_MON", Convert.ToDecimal(row["LimitSmsMon"]));
			m_SmsThisMon = Number("TF_CREDIT_LIMIT_SMS_THIS_MON", Convert.ToDecimal(row["LimitSms"]));
			m_Reload = Number("TF_CREDIT_LIMIT_JUDGMENT", Convert.ToDecimal(row["ReloadMonthDay"]));
			// Narrowing the range after Number has set the value makes NumericUpDown pull the
			// value inside 0 to 31, so a stored -1 shows as 0.
			m_Reload.Minimum = 0;
			m_Reload.Maximum = 31;
			m_MaxSec = Number("TF_CREDIT_MAX_SEC_RELOAD", Minutes(row["MaxSecReload"]));
			m_MaxSms = Number("TF_CREDIT_MAX_SMS_RELOAD", Convert.ToDecimal(row["MaxSmsReload"]));
			m_MinSec = Number("TF_CREDIT_MIN_SEC_NEW_CALL", Minutes(row["MinSecToNewCall"]));
			m_Mode = new ComboBox();
			m_Mode.DropDownStyle = ComboBoxStyle.DropDownList;
			// When the enum is missing or no item matches the row's Mode, nothing is selected and
			// Mode returns null.
			DbEnum modes = accessor.GetEnumByName("AOC_TARIF_CREDIT_MODE_ENUM");
			if (modes != null)
			{
				foreach (DbEnumItem item in modes.Items)
				{
					int index = m_Mode.Items.Add(new CCConstComboItem("AOC_TARIF_CREDIT_MODE_" + item.Name, item.Name));
					if (item.Name == row["Mode"].ToString())
					{
						m_Mode.SelectedIndex = index;
					}
				}
			}
			Row("TF_CREDIT_MODE", m_Mode);
			Button ok = new Button();
			ok.Text = National.GetText("COMMON_OK");
			ok.DialogResult = DialogResult.OK;
			// The buttons sit 8 pixels below the last row, and the client height of m_Y + 44
			// leaves room for their 24-pixel height plus a margin.
			ok.SetBounds(192, m_Y + 8, 75, 24);
			Button cancel = new Button();
			cancel.Text = National.GetText("COMMON_CANCEL");
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(273, m_Y + 8, 75, 24);
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;
			ClientSize = new Size(360, m_Y + 44);
		}

		/// <summary>Seconds to whole minutes; a negative value (unlimited) stays as it is.</summary>
		public static decimal Minutes(object seconds)
		{
			decimal value = Convert.ToDecimal(seconds);
			// Partial minutes are dropped: 150 seconds give 2, while -1 (unlimited) stays -1.
			return value < 0 ? value : Math.Floor(value / 60);
		}

		private NumericUpDown Number(string key, decimal value)
		{
			NumericUpDown number = new NumericUpDown();
			number.Minimum = -1;
			number.Maximum = 1000000;
			// NumericUpDown throws when Value is outside Minimum to Maximum, so the stored value
			// is clamped first; 2000000 shows as 1000000.
			number.Value = Math.Max(number.Minimum, Math.Min(number.Maximum, value));
			Row(key, number);
			return number;
		}

		private void Row(string key, Control control)
		{
			Label label = new Label();
			label.Text = National.GetText(key);
			label.SetBounds(12, m_Y + 3, 200, 18);
			control.SetBounds(215, m_Y, 133, 20);
			Controls.Add(label);
			Controls.Add(control);
			m_Y += 26;
		}

		/// <summary>
		/// The second-based limits are returned in minutes, as shown, so the caller has to convert
		/// them back before writing the row.
		/// </summary>
		public decimal LimitSecMon { get { return m_SecMon.Value; } }
		public decimal LimitSecThisMon { get { return m_SecThisMon.Value; } }
		public decimal LimitSmsMon { get { return m_SmsMon.Value; } }
		public decimal LimitSmsThisMon { get { return m_SmsThisMon.Value; } }
		public decimal ReloadMonthDay { get { return m_Reload.Value; } }
		public decimal MaxSecReload { get { return m_MaxSec.Value; } }
		public decimal MaxSmsReload { get { return m_MaxSms.Value; } }
		public decimal MinSecToNewCall { get { return m_MinSec.Value; } }
		/// <summary>The chosen mode's name, or null when none is chosen.</summary>
		public object Mode { get { return m_Mode.SelectedItem == null ? null : ((CCConstComboItem)m_Mode.SelectedItem).m_Value; } }
	}

	/// <summary>What is left of a minute limit: (limit - spent) in minutes; an unlimited (negative) limit shows as such.</summary>
	public class FastDataGridActualFreeMinutes : FastDataGridItem
	{
		protected string m_Limit, m_Spent;

		public FastDataGridActualFreeMinutes(string limit_column, string spent_column)
		{
			m_Limit = limit_column;
			m_Spent = spent_column;
		}

		public override string Get(DataRow row, bool edit)
		{
			// A negative limit means unlimited and skips the spent column.
			decimal limit = Convert.ToDecimal(row[m_Limit]);
			if (limit < 0)
			{
				return National.GetText("TF_CREDIT_ACT_UNLIMITED");
			}
			// Spending beyond the limit shows as 0 rather than a negative value.
			decimal left = Math.Max(0, limit - Convert.ToDecimal(row[m_Spent]));
			return Format(left);
		}

		public override bool BeginEdit(DataRow row)
		{
			return false;
		}

		protected virtual string Format(decimal left)
		{
			// The value is shown as minutes:seconds; limit 300 and spent 75 leave 225, shown as
			// "3:45".
			return Math.Floor(left / 60).ToString() + ":" + ((int)(left % 60)).ToString("00");
		}
	}

	/// <summary>What is left of an SMS limit.</summary>
	public class FastDataGridActualFreeSMS : FastDataGridActualFreeMinutes
	{
		public FastDataGridActualFreeSMS(string limit_column, string spent_column)
			: base(limit_column, spent_column)
		{
		}

		protected override string Format(decimal left)
		{
			// The count is shown unformatted: limit 10 and spent 3 give "7".
			return left.ToString();
		}
	}

	/// <summary>Day of the month the credit is reloaded: 1 to 31, 0 = never; edited in a combo.</summary>
	public class FastDataGridReloadMonthDay : FastDataGridItem
	{
		public override string Get(DataRow row, bool edit)
		{
			decimal day = Convert.ToDecimal(row[ColumnPos]);
			// Zero and negative days both read as "never".
			return day <= 0 ? National.GetText("TF_CREDIT_RELOAD_NEVER") : day.ToString();
		}

		public override bool BeginEdit(DataRow row)
		{
			if (ReadOnly || Grid == null)
			{
				return false;
			}
			ComboBox combo = Grid.GetComboBox();
			combo.Items.Clear();
			// The combo index equals the day, with index 0 as "never", so EndEdit can write
			// SelectedIndex straight back.
			combo.Items.Add(National.GetText("TF_CREDIT_RELOAD_NEVER"));
			for (int day = 1; day <= 31; day++)
			{
				combo.Items.Add(day.ToString());
			}
			// The stored day is clamped into 0 to 31 so that an out-of-range value does not throw
			// on selection; -1 selects "never".
			combo.SelectedIndex = Math.Max(0, Math.Min(31, (int)Convert.ToDecimal(row[ColumnPos])));
			Grid.SetComboBox();
			return true;
		}

		public override void EndEdit(DataRow row)
		{
			ComboBox combo = Grid.GetComboBox();
			// With nothing selected (index -1), the row keeps its old value.
			if (combo.SelectedIndex >= 0)
			{
				row[ColumnPos] = (decimal)combo.SelectedIndex;
			}
		}
	}
}
