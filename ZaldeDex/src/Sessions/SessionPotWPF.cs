/*
 * Defines a settings record and a WPF control base for one source ("pot") shown in a session.
 * SessionPotWPFCfg carries the ids, type name, data row and view, and the control reads Cfg when
 * it deletes its source from the session and removes itself from its Prop container. Left mouse
 * presses become ChangeSelection events carrying this control, the requested selected state and a
 * multi-select flag; the handler itself never sets Selected. Template swaps raise a flag that code
 * can check, and Minimized forwards every assignment to an overridable hook.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Data;
using System.Windows.Input;
using Wrapper;
using ZaldeDex.Sessions.Pots;
using ZaldeDex.Sessions.EventArg;

namespace ZaldeDex.Sessions
{
    public class SessionPotWPFCfg {
        public decimal sessionId, id, sessionSourceId;
        public string typeName, sourceName;
        public DataRow dataRow;
        public DbWpfView basicView;
        public DbAssignSession.SessionSource source;

        public SessionPotWPFCfg(decimal sessionId, decimal id, decimal sessionSourceId, string typeName,
            DbAssignSession.SessionSource source, DataRow dataRow, DbWpfView basicView)
        {
            this.id = id;
            this.sessionId = sessionId;
            this.sessionSourceId = sessionSourceId;
            this.typeName = typeName;
            this.dataRow = dataRow;
            this.basicView = basicView;
            this.source = source;
            // sourceName stays null when no source is given.
            if (this.source != null) {
                this.sourceName = source.Name;
            }
        }
    }

    public class SessionPotWPF : DbChangeControlHandler {
        public delegate void ChangeSelectionDelegate(object sender, ChangeSelectionEventArgs args);
        public event ChangeSelectionDelegate ChangeSelection;

        bool m_minimized,
            m_templateChanging;

        Thickness m_borderThickness = new Thickness(2.0);
        SolidColorBrush m_borderBrush = new SolidColorBrush(Colors.Black);

        public SessionPotWPF() {
            // With opacity zero, the 2-pixel border takes up layout space without being visible.
            m_borderBrush.Opacity = 0.0;
            this.BorderThickness = this.m_borderThickness;
            this.BorderBrush = this.m_borderBrush;

            this.Focusable = true;

            this.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            // Preview events tunnel, so a press on an inner child control still reaches the
            // selection logic first.
            this.PreviewMouseDown += new MouseButtonEventHandler(SessionPotWPF_PreviewMouseDown);
        }

        public virtual void Init() {
        }

        public void RemovePotControl() {
            Prop.RemovePot(this);
        }

        /// <summary>
        /// Cfg must be set first. The task gets sessionId, id, typeName and false, and its callback
        /// calls DbMain.CheckSaved.
        /// </summary>
        public void Remove() {
            RemovePotControl();
            DbXmlExecutor.Execute("DeleteSourceFromSession", delegate(DbXmlTask task) {
                DbMain.CheckSaved(false, false, null);
            }, new object[]{Cfg.sessionId, Cfg.id, Cfg.typeName, false});
        }

        /// <summary>
        /// perc is half the range. With Minimum 0 and Maximum 100, perc is 50: a value from 25 to
        /// 75 snaps to 50, 80 goes to 100, and 10 goes to 0.
        /// </summary>
        public void SetAutomaticSliderValue(Slider slider) {
            double perc = (slider.Maximum - slider.Minimum) / 2;
            if ((perc / 2) + slider.Minimum <= slider.Value
                && slider.Maximum - (perc / 2) >= slider.Value)
            {
                slider.Value = perc + slider.Minimum;
            }
            else {
                slider.Value = slider.Value >= slider.Minimum + perc ? slider.Maximum : slider.Minimum;
            }
        }
        
        public new System.Windows.Controls.ControlTemplate Template {
            get { return base.Template; }
            // The flag is true only while the base setter runs, so code triggered by the swap can
            // see it through TemplateChanging.
            set { m_templateChanging = true; 
                base.Template = value;
                m_templateChanging = false;
            }
        }

        public bool TemplateChanging {
            get { return m_templateChanging; }
        }

        public SessionPropWPF Prop { get; set; }

        public SessionPotWPFCfg Cfg { get; set; }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public static readonly DependencyProperty SelectedProperty = DependencyProperty.Register(
            "Selected", typeof(bool), typeof(SessionPotWPF), new PropertyMetadata(false));
         
        public bool Selected {
            get { return (bool)GetValue(SelectedProperty); }
            set { SetValue(SelectedProperty, value); }
        }
        
        public bool Minimized {
            get { return m_minimized; }
            set {
                // The hook runs on every assignment, even when the value is unchanged.
                m_minimized = value;
                this.OnMinimized(this, m_minimized);
            }
        }

        public BasicPotDataContext PotDataContext {
            get { return (this.DataContext as BasicPotDataContext); }
        }

        void SessionPotWPF_PreviewMouseDown(object sender, MouseButtonEventArgs e) {
            if (e.LeftButton == MouseButtonState.Pressed) {
                bool doMulti = (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
                // A Ctrl-click on a selected pot asks for deselection in multi mode. A plain click
                // on a selected pot does nothing. A click on an unselected pot asks for selection,
                // in multi mode only when Ctrl is held.
                if (Selected && doMulti) {
                    ChangeSelectionEventArgs args = new ChangeSelectionEventArgs(this, false, true);
                    OnChangeSelection(args);
                    return;
                }

                if (!Selected) {
                    ChangeSelectionEventArgs args = new ChangeSelectionEventArgs(this, true, doMulti);
                    OnChangeSelection(args);
                }
            }
        }

        protected void OnChangeSelection(ChangeSelectionEventArgs args) {
            // With no subscribers, the request is dropped.
            if (this.ChangeSelection != null) {
                this.ChangeSelection(this, args);
            }
        }

        /// <summary>
        /// Empty by default; subclasses override it to react to minimizing.
        /// </summary>
        protected virtual void OnMinimized(object sender, bool minimized) {

        }
    }
}
