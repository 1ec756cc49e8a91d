/*
 * Base tree node for the speaker tree. Each node holds three DataRow slots, and subclasses derive
 * Id and display text from those slots by overriding Id, Type and UpdateText. Assigning Rows
 * copies the rows into the slots and then calls UpdateText, so the text follows the latest
 * assignment. Only IsExpanded, AssignedToSession and State raise PropertyChanged for a bound view.
 */
namespace ZaldeDex.Speakers.Source
{
    using System;
    using System.ComponentModel;
    using System.Data;

    public class BasicSpeakerTreeViewItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Subclasses return this Id when the row they read is null or detached. SpeakersTreeSource
        /// also treats this value in ParentGroupId as meaning the group has no parent.
        /// </summary>
        public static readonly decimal NoId = -1;
        protected const string ErrorText = "<ERROR>";
        protected DataRow[] m_dr;
        protected string m_text = String.Empty;
        protected string m_state = String.Empty;
        protected bool m_assignedToSession;
        protected bool m_isExpanded;

        public event PropertyChangedEventHandler PropertyChanged;

        protected BasicSpeakerTreeViewItem()
        {
            this.Id = NoId;
            // The array always has three slots. The Rows setter copies into this array instead of
            // replacing it, and the getter returns the array itself, so writing through Rows
            // changes this node.
            m_dr = new DataRow[3];
            m_text = ErrorText;
        }

        protected virtual void UpdateText()
        {
            return;
        }

        protected void OnPropertyChanged( string name )
        {
            if( PropertyChanged!=null )
            {
                PropertyChanged( this, new PropertyChangedEventArgs( name ) );
            }
        }

        #region Properties
        public bool IsGroup { get; protected set; }
        public virtual decimal Id { get; private set; }

        public virtual string Type
        {
            get { return IsGroup ? "GROUP" : "SPEAKER"; }
        }

        public bool IsExpanded
        {
            get
            {
                return m_isExpanded;
            }
            set
            {
                m_isExpanded = value;
                OnPropertyChanged( "IsExpanded" );
            }
        }

        public DataRow[] Rows
        {
            get { return m_dr; }
            // A non-null array needs at least three elements. A null array, as passed by new
            // GroupTreeViewItem(null), leaves the slots unchanged but still refreshes the text.
            set
            {
				if( value!=null )
				{
					m_dr[0] = value[0];
					m_dr[1] = value[1];
					m_dr[2] = value[2];
				}
				UpdateText();
            }
        }

        public string Text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public bool AssignedToSession
        {
            get
            {
                return m_assignedToSession;
            }
            set
            {
                m_assignedToSession = value;
                OnPropertyChanged( "AssignedToSession" );
            }
        }

        public string State
        {
            get
            {
                return m_state;
            }
            set
            {
                m_state = value;
                OnPropertyChanged( "State" );
            }
        }
        #endregion Properties
    }
}
