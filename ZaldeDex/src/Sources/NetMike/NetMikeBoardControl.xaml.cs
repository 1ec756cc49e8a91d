/*
 * Code-behind for a board view of one mike: it binds its XAML to a NetMikeBoardData, registers the
 * key queries it needs and hands them to a NetMikeBoardSource that fills that data. Command
 * handlers enable the intro and outro file commands from the bound flags and open a modal settings
 * dialog per button.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using CommonUtils;
using NetSpeaker.DatabaseModel.Joins;
using ZaldeDex.Common;
using ZaldeDex.Dialogs;
using ZaldeDex.Dialogs.ChooseSource;
using ZaldeDex.Dialogs.ChooseSource.Sources;
using ZaldeDex.Entities;
using Wrapper;
using NetSpeaker;
using NetSpeaker.DatabaseModel.Entities;
using Telerik.Windows.Controls;
using NetSpeaker.DatabaseModel;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Forms;

namespace ZaldeDex.Sources.NetMike
{
    /// <summary>
    /// Interaction logic for NetMikeBoardControl.xaml
    /// </summary>
    public partial class NetMikeBoardControl : DbWpfView
    {
        /// <summary>
        /// Shared with the source in Init, so the bindings and the loaded data refer to this one
        /// instance.
        /// </summary>
        NetMikeBoardData m_data = new NetMikeBoardData();

        public NetMikeBoardControl()
        {
            InitializeComponent();

            DataContext = m_data;
        }

        public override void Init()
        {
            base.Init();

            // The format puts the MikeId column name on both sides of the Par(...) expression.
            AddNeededPar(ZaldeDex.Constants.ELLELIX_SRVT_MIKES.TableName, "", "", String.Format("{0}=Par({0})",
                   ZaldeDex.Constants.ELLELIX_SRVT_MIKES.MikeId.ColumnName), "");

            // Key rows are limited to the mike device type and a DeviceId compared with Par of the
            // MikeId column name; the returned index is what the source uses to register its data
            // view.
            int keysPar = AddNeededPar(ZaldeDex.Constants.ELLELIX_SRVT_KEYS.TableName, "", "", String.Format("{0}='{1}' AND {2}=Par({3})",
                ZaldeDex.Constants.ELLELIX_SRVT_KEYS.DeviceType.ColumnName, Constants.ELLELIX_SRV_DEVICE_TYPE.MIKE,
                ZaldeDex.Constants.ELLELIX_SRVT_KEYS.DeviceId.ColumnName, ZaldeDex.Constants.ELLELIX_SRVT_MIKES.MikeId.ColumnName), "");

            NetMikeBoardSource boardSource = new NetMikeBoardSource(this);
            // Assigned before the source is added, since its DbDataChanged writes through this
            // property.
            boardSource.Data = m_data;
            boardSource.Init(keysPar);
            AddSource(boardSource);
        }

        private void cbSelectIntroFile_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Choosing a file applies only when the intro is on and the default intro is not used.
            e.CanExecute = m_data.PlayIntro && !m_data.PlayIntroDefault;
            e.Handled = true;
        }

        private void cbSelectIntroFile_Executed(object sender, ExecutedRoutedEventArgs e)
        {

        }

        private void cbSelectOutroFile_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = m_data.PlayOutro && !m_data.PlayOutroDefault;
            e.Handled = true;
        }

        private void cbSelectOutroFile_Executed(object sender, ExecutedRoutedEventArgs e)
        {

        }

        private void cbButtonSettings_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void cbButtonSettings_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The command parameter must be a boxed ButtonKeyId, or the unboxing cast throws.
            int param = (int)(ButtonKeyId)e.Parameter;
            NetMikeButtonForm netMikeButtonForm = new NetMikeButtonForm();
            // NetMikedId stays 0 until the source's first full load sets it.
            netMikeButtonForm.Init(m_data.NetMikedId, param);
            netMikeButtonForm.ShowDialog();
        }

        private void NetMicLabel_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Return moves focus to the next element, as Tab would.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                TraversalRequest request = new TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next);
                System.Windows.UIElement element = Keyboard.FocusedElement as System.Windows.UIElement;

                if (element != null)
                {
                    element.MoveFocus(request);
                }
            }
        }
    }
}
