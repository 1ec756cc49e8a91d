/*
 * Holds one node of a WPF-bound tree. Its identity values are fixed once constructed, while check
 * state, volume, mute, text and user state are dependency properties that bindings can set.
 * OnPropertyChanged forwards only check, volume and mute changes to the callback given to the
 * constructor. AddChild links a child both ways, and SetTag rewrites the check box hint from the
 * current check state.
 */
using System;
using System.Windows;
using CommonUtils;
using Wrapper;

namespace NetSpkUtils.Destinations
{
    /// <summary>
    /// A node of the destination tree (group, speaker or common destination) that a session can
    /// transmit to. Changes of IsChecked, Volume and Muted are reported to the changed callback.
    /// </summary>
    public class DestinationItem : DbWpfCollectionItem
    {
        public enum Type
        {
            GROUP,
            SPEAKER,
            COMMON_DST,
        }

        public enum State
        {
            Error,
            Logged,
            Transmitting,
        }

        /// <summary>
        /// The property is typed bool? with default false, so it can hold null as well as true and
        /// false.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register("IsChecked", typeof(bool?), typeof(DestinationItem), new PropertyMetadata(false));
        public static readonly DependencyProperty IsCheckedTagProperty =
            DependencyProperty.Register("IsCheckedTag", typeof(string), typeof(DestinationItem), new PropertyMetadata(""));
        public static readonly DependencyProperty VolumeProperty =
            DependencyProperty.Register("Volume", typeof(int), typeof(DestinationItem), new PropertyMetadata(0));
        public static readonly DependencyProperty MutedProperty =
            DependencyProperty.Register("Muted", typeof(bool), typeof(DestinationItem), new PropertyMetadata(false));
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(DestinationItem), new PropertyMetadata(""));
        /// <summary>
        /// New items report Logged until a caller sets another state.
        /// </summary>
        public static readonly DependencyProperty UserStateProperty =
            DependencyProperty.Register("UserState", typeof(State), typeof(DestinationItem), new PropertyMetadata(State.Logged));

        /// <summary>
        /// A null callback means that no change is ever reported.
        /// </summary>
        private readonly Action<DbWpfCollectionItem, DependencyPropertyChangedEventArgs> m_Changed;

        /// <param name="value">Key of the item in its source (group id, or the hash of a speaker or common destination under its parent).</param>
        public DestinationItem(DbWpfCommonSource source, Type type, decimal destId, string text, object value, int volume, bool muted,
            decimal parentGroupId, Action<DbWpfCollectionItem, DependencyPropertyChangedEventArgs> changed)
            : base(source)
        {
            Items = new DbWpfCollection();
            DestType = type;
            DestId = destId;
            Value = value;
            ParentGroupId = parentGroupId;
            Text = text;
            Volume = volume;
            Muted = muted;
            // Set last, so the values above are not reported as user changes.
            m_Changed = changed;
        }

        public DbWpfCollection Items { get; private set; }
        /// <summary>
        /// Parent stays null for a root item; only AddChild on another item sets it.
        /// </summary>
        public DestinationItem Parent { get; private set; }
        public Type DestType { get; private set; }
        public decimal DestId { get; private set; }
        public object Value { get; private set; }
        /// <summary>
        /// Unlike the other identity values, ParentGroupId can be reassigned after construction,
        /// and that change is not reported.
        /// </summary>
        public decimal ParentGroupId { get; set; }

        public bool? IsChecked
        {
            get { return (bool?)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        /// <summary>Text telling what a click on the check box does.</summary>
        public string IsCheckedTag
        {
            get { return (string)GetValue(IsCheckedTagProperty); }
            set { SetValue(IsCheckedTagProperty, value); }
        }

        public int Volume
        {
            get { return (int)GetValue(VolumeProperty); }
            set { SetValue(VolumeProperty, value); }
        }

        public bool Muted
        {
            get { return (bool)GetValue(MutedProperty); }
            set { SetValue(MutedProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public State UserState
        {
            get { return (State)GetValue(UserStateProperty); }
            set { SetValue(UserStateProperty, value); }
        }

        public void AddChild(DestinationItem item)
        {
            item.Parent = this;
            Items.Add(item);
        }

        /// <summary>Sets IsCheckedTag from the check state.</summary>
        public void SetTag()
        {
            // Only an explicit false gives the transmit text, while true and null both give the
            // not-transmit text. Nothing here calls SetTag when IsChecked changes, so callers must
            // run it again to keep the tag in step.
            IsCheckedTag = National.GetText(IsChecked == false ? "DESTINATION_TRANSMITT" : "DESTINATION_NOT_TRANSMITT");
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Changes of Text, UserState and IsCheckedTag never reach the callback. The callback
            // gets this item and the event args, which carry both the old and the new value.
            base.OnPropertyChanged(e);
            if (m_Changed != null && (e.Property == IsCheckedProperty || e.Property == VolumeProperty || e.Property == MutedProperty))
                m_Changed(this, e);
        }
    }
}
