/*
 * Tests DbBasicView data binding after WrapperTestLogin.Use(false, 6993), with the sessions table
 * seeded with Morning and Evening. SessionView binds a text box and a label to pName of one
 * session row. SessionListView lists the sessions in a FastDataGrid and provides the selected
 * SessionId to child views. PartitionListView lists LDAP partitions filtered by a provided
 * ServerId. Each test logs out in its finally block, and the viewer test also clears
 * WrapperMain.DbViewer.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;
using Xunit;
using static Tests.TestUI;

namespace Tests.Wrapper
{
    [Collection("Wrapper")]
    public class ViewsTests
    {
        const string Table = "ELLELIX_SEST_SESSIONS";

        // The test views add their controls after base.Init(): the control walk there names WPF hosts,
        // and Mono has no WPF assemblies.

        /// <summary>Shows pName of the session row picked by pk through two binders.</summary>
        class SessionView : DbBasicView
        {
            /// <summary>
            /// Public so that tests can drive the controls and read them back.
            /// </summary>
            public TextBox m_Box = new TextBox();
            public Label m_Label = new Label();
            public string m_Pk;

            public override void Init()
            {
                base.Init();
                Controls.Add(m_Box);
                Controls.Add(m_Label);
                // m_Pk is either a literal key such as "2" or "Par(SessionId)", which takes the
                // key a parent view provides. The returned parameter index is what the binders
                // below refer to.
                int par = AddNeededPar(Table, m_Pk, "");
                // Edits in the box are written back to the row, as the first test shows; the label
                // only displays the value.
                Assign(m_Box, null, par, "pName", typeof(string), false, true);
                Assign(m_Label, null, par, "pName");
            }
        }

        /// <summary>Lists the sessions; the selected one is provided as SessionId.</summary>
        class SessionListView : DbBasicView
        {
            public FastDataGrid m_Grid = new FastDataGrid();
            public DbAssignFastDataGrid m_Assign;

            public override void Init()
            {
                base.Init();
                Controls.Add(m_Grid);
                m_Grid.Items.Add(new FastDataGridItem { ColumnName = "pName" });
                // The grid binds to the whole table because the key is empty.
                m_Assign = Assign(m_Grid, null, AddNeededPar(Table, "", ""));
                // Provides the selected row's SessionId under the same name, which a child view
                // reads as Par(SessionId).
                m_Assign.AddProvidedPar("SessionId", "SessionId");
            }
        }

        /// <summary>Lists the LDAP partitions of the server provided as ServerId.</summary>
        class PartitionListView : DbBasicView
        {
            public FastDataGrid m_Grid = new FastDataGrid();
            public DbAssignFastDataGrid m_Assign;

            public override void Init()
            {
                base.Init();
                Controls.Add(m_Grid);
                m_Grid.Items.Add(new FastDataGridItem { ColumnName = "Id" });
                // The filter takes ServerId from the parameter that the test sets with
                // SetProvidedPar.
                m_Assign = Assign(m_Grid, null, AddNeededPar("LDAP_PARTITIONS", "", "", "ServerId=Par(ServerId)", ""));
            }
        }

        /// <summary>
        /// The two inserts receive keys 1 and 2, which the tests rely on: SessionId 2 is Evening.
        /// </summary>
        static DataTable Login()
        {
            WrapperTestLogin.Use(false, 6993);
            WrapperMain.Login();
            DbAccessor acc = new DbAccessor();
            acc.Insert(Table, "", new DbColFill("pName", "Morning"));
            acc.Insert(Table, "", new DbColFill("pName", "Evening"));
            // Returns the wrapper's table so that tests can check the rows directly.
            return DbMain.GetTable(Table);
        }


        [Fact]
        public void BoundControlShowsRowAndWritesEditBack()
        {
            DataTable t = Login();
            try
            {
                SessionView view = new SessionView { m_Pk = "2" };
                DbBasicView.InitView(view, null);
                // Key 2 is the second inserted row.
                Assert.Equal("Evening", view.m_Box.Text);

                // Setting Text writes through to the row, and through the row to the label bound
                // to the same parameter.
                view.m_Box.Text = "Night";
                Assert.Equal("Night", t.Select("SessionId=2")[0]["pName"]);
                Assert.Equal("Night", view.m_Label.Text);

                DataRow row = t.Select("SessionId=2")[0];
                row["pName"] = "Dusk";
                // EndEdit commits the change, which is what refreshes the bound box.
                row.EndEdit();
                Assert.Equal("Dusk", view.m_Box.Text);
            }
            finally
            {
                WrapperMain.LogoutWithoutPrompts();
            }
        }

        [Fact]
        public void SelectionOfParentViewFiltersChildView()
        {
            Login();
            try
            {
                SessionListView list = new SessionListView();
                SessionView detail = new SessionView { m_Pk = "Par(SessionId)" };
                DbBasicView.InitView(list, null);
                list.AddChildView(detail);
                DbBasicView.InitView(detail, null);
                // With nothing selected in the list, the detail view has no row, so its box is
                // disabled.
                Assert.False(detail.m_Box.Enabled);

                list.m_Grid.SelectedRow = 1;
                // Compares against the grid's own row rather than a fixed name, because the grid's
                // order is not asserted.
                Assert.Equal(list.m_Grid.GetSelectedRow()["pName"], detail.m_Box.Text);
                Assert.True(detail.m_Box.Enabled);
                list.m_Grid.SelectedRow = 0;
                Assert.Equal(list.m_Grid.GetSelectedRow()["pName"], detail.m_Label.Text);
            }
            finally
            {
                WrapperMain.LogoutWithoutPrompts();
            }
        }

        [Fact]
        public void FastDataGridAddsAndRemovesRow()
        {
            DataTable t = Login();
            try
            {
                SessionListView list = new SessionListView();
                DbBasicView.InitView(list, null);
                Assert.Equal(2, list.m_Grid.DataView.Count);

                // With an empty key the new row is added and selected, and as the last of three
                // rows it sits at index 2.
                list.m_Assign.InsertRow("");
                Assert.Equal(3, list.m_Grid.DataView.Count);
                Assert.Equal(3, t.Select().Length);
                Assert.Equal(2, list.m_Grid.SelectedRow);

                // Removes the newly inserted row from both the grid and the table.
                list.m_Assign.RemoveSelectedRow();
                Assert.Equal(2, list.m_Grid.DataView.Count);
                Assert.Equal(2, t.Select().Length);
            }
            finally
            {
                WrapperMain.LogoutWithoutPrompts();
            }
        }
        [Fact]
        public void FastDataGridInsertsRowUnderProvidedKey()
        {
            Login();
            try
            {
                PartitionListView view = new PartitionListView();
                DbBasicView.InitView(view, null);
                // A decimal, matching the type the table stores, as the assert on ServerId below
                // shows.
                view.SetProvidedPar("ServerId", 7m);

                // Each insert under Par(ServerId) fills ServerId with 7, and Id takes the next
                // number, 1 and then 2.
                view.m_Assign.InsertRow("Par(ServerId)");
                view.m_Assign.InsertRow("Par(ServerId)");
                DataRow[] rows = DbMain.GetTable("LDAP_PARTITIONS").Select("", "Id");
                Assert.Equal(new object[] { 7m, 7m }, rows.Select(r => r["ServerId"]).ToArray());
                Assert.Equal(new object[] { 1m, 2m }, rows.Select(r => r["Id"]).ToArray());
                Assert.Equal(2, view.m_Grid.DataView.Count);
            }
            finally
            {
                WrapperMain.LogoutWithoutPrompts();
            }
        }

        [Fact]
        public void DbViewerListsTablesOfOpenedDatabase()
        {
            DbViewer viewer = new DbViewer();
            // The viewer is set before Login so that the opened database's tables appear. Each
            // entry shows the table name and its row count, so the two seeded sessions give "(2)".
            WrapperMain.DbViewer = viewer;
            try
            {
                Login();
                ListBox tables = Find<ListBox>(viewer);
                Assert.Contains(Table + " (2)", tables.Items.Cast<object>().Select(i => i.ToString()));
            }
            finally
            {
                WrapperMain.DbViewer = null;
                WrapperMain.LogoutWithoutPrompts();
            }
        }
    }
}
