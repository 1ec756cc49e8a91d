/*
 * Turns a check box into an image button and groups such buttons into a radio set.
 * ThreeStateButton recomputes its background image in UpdateImage whenever an image property, the
 * check state, the hover flag or the size changes. ThreeStateButtonsManager listens to
 * CheckedChanged on each button and routes every selection change through Select. Select checks
 * the new button, lets BeforeSelectedButtonChanged veto the change, then unchecks the previous
 * one. Check changes the manager makes itself go through SetState, which sets m_Changing so the
 * CheckedChanged events they raise are ignored instead of re-entering Select.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CommonUtils
{
    /// <summary>
    /// Check box shown as an image button: the background image follows the check state
    /// (UncheckedImage, CheckedImage, IndeterminateImage) and, with UseHoverImage, shows
    /// HoverImage / HoverImageChecked while the mouse is over it. The small images are used when
    /// the button is smaller than the normal image.
    /// </summary>
    public class ThreeStateButton : CheckBox
    {
        private Image m_CheckedImage;
        private Image m_UncheckedImage;
        private Image m_IndeterminateImage;
        /// <summary>
        /// Alternates exist for checked and unchecked only, and are chosen when the control is
        /// smaller than the matching normal image; there is no small indeterminate or hover image.
        /// </summary>
        private Image m_CheckedSmallImage;
        private Image m_UncheckedSmallImage;
        private Image m_HoverImage;
        private Image m_HoverImageChecked;
        private bool m_UseHoverImage;
        /// <summary>
        /// Set by OnMouseEnter and cleared by OnMouseLeave; it only changes the image when
        /// UseHoverImage is on and the hover image for the current state is set.
        /// </summary>
        private bool m_Hover;

        public ThreeStateButton()
        {
            // Button look without a frame, so the stretched background image is all that shows.
            Appearance = Appearance.Button;
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
            BackgroundImageLayout = ImageLayout.Stretch;
        }

        [DefaultValue(null)]
        public Image CheckedImage
        {
            get { return m_CheckedImage; }
            set { m_CheckedImage = value; UpdateImage(); }
        }

        [DefaultValue(null)]
        public Image UncheckedImage
        {
            get { return m_UncheckedImage; }
            set { m_UncheckedImage = value; UpdateImage(); }
        }

        [DefaultValue(null)]
        public Image IndeterminateImage
        {
            get { return m_IndeterminateImage; }
            set { m_IndeterminateImage = value; UpdateImage(); }
        }

        [DefaultValue(null)]
        public Image CheckedSmallImage
        {
            get { return m_CheckedSmallImage; }
            set { m_CheckedSmallImage = value; UpdateImage(); }
        }

        [DefaultValue(null)]
        public Image UncheckedSmallImage
        {
            get { return m_UncheckedSmallImage; }
            set { m_UncheckedSmallImage = value; UpdateImage(); }
        }

        [DefaultValue(null)]
        public Image HoverImage
        {
            get { return m_HoverImage; }
            set { m_HoverImage = value; UpdateImage(); }
        }

        [DefaultValue(null)]
        public Image HoverImageChecked
        {
            get { return m_HoverImageChecked; }
            set { m_HoverImageChecked = value; UpdateImage(); }
        }

        [DefaultValue(false)]
        public bool UseHoverImage
        {
            get { return m_UseHoverImage; }
            set { m_UseHoverImage = value; UpdateImage(); }
        }

        private bool UseSmall(Image normal)
        {
            // Example: a 24x40 button with a 32x32 normal image gives true because 24 < 32; a null
            // normal image never selects the small one.
            return normal != null && (Width < normal.Width || Height < normal.Height);
        }

        /// <summary>Image for the current state; null keeps the background image as it is.</summary>
        private Image GetStateImage()
        {
            switch (CheckState)
            {
                case CheckState.Checked:
                    // The hover image wins over the small image; if it is missing, the choice
                    // falls through to the size check.
                    if (m_Hover && m_UseHoverImage && m_HoverImageChecked != null)
                        return m_HoverImageChecked;
                    if (m_CheckedSmallImage != null && UseSmall(m_CheckedImage))
                        return m_CheckedSmallImage;
                    return m_CheckedImage;
                case CheckState.Indeterminate:
                    // Indeterminate has no hover or small variant and falls back to the unchecked
                    // image.
                    return m_IndeterminateImage ?? m_UncheckedImage;
                default:
                    if (m_Hover && m_UseHoverImage && m_HoverImage != null)
                        return m_HoverImage;
                    if (m_UncheckedSmallImage != null && UseSmall(m_UncheckedImage))
                        return m_UncheckedSmallImage;
                    return m_UncheckedImage;
            }
        }

        private void UpdateImage()
        {
            Image image = GetStateImage();
            // A null image leaves the previous background in place, so clearing all images does
            // not blank the button; the comparison avoids reassigning the same image.
            if (image != null && BackgroundImage != image)
                BackgroundImage = image;
        }

        protected override void OnCheckStateChanged(EventArgs e)
        {
            // The image is updated before the base raises the event, so handlers already see the
            // new background.
            UpdateImage();
            base.OnCheckStateChanged(e);
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            UpdateImage();
            base.OnCheckedChanged(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            m_Hover = true;
            UpdateImage();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            m_Hover = false;
            UpdateImage();
            base.OnMouseLeave(e);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // The base runs first, then the image is chosen against the new Width and Height.
            base.OnSizeChanged(e);
            UpdateImage();
        }
    }

    /// <summary>
    /// Makes a group of ThreeStateButtons act as radio buttons: checking one (by a click,
    /// SelectedButton or InvokeButtonClickByTag) unchecks the previous one, unless a
    /// BeforeSelectedButtonChanged handler aborts the change; the selected button can't be
    /// unchecked. Buttons are found by their Tag (a string).
    /// </summary>
    public class ThreeStateButtonsManager
    {
        public delegate void BeforeSelectedButtonChangedDel(ref bool abort, Control beforeButton, Control afterButton);
        public delegate void SelectedButtonChangedDel(Control button);

        public event BeforeSelectedButtonChangedDel BeforeSelectedButtonChanged;
        public event SelectedButtonChangedDel SelectedButtonChanged;

        private List<ThreeStateButton> m_Buttons = new List<ThreeStateButton>();
        private ThreeStateButton m_SelectedButton;
        /// <summary>
        /// True while the manager itself changes a check state; Button_CheckedChanged returns early
        /// then.
        /// </summary>
        private bool m_Changing;

        public ThreeStateButtonsManager(ThreeStateButton[] buttons)
        {
            // Null entries are skipped and the first checked button becomes the selection; further
            // checked buttons are left as they are.
            foreach (ThreeStateButton button in buttons)
            {
                if (button == null)
                    continue;
                m_Buttons.Add(button);
                button.CheckedChanged += new EventHandler(Button_CheckedChanged);
                if (button.Checked && m_SelectedButton == null)
                    m_SelectedButton = button;
            }
        }

        /// <summary>
        /// Indexes count only the non-null buttons: for {A, null, B}, this[1] is B.
        /// </summary>
        public ThreeStateButton this[int index]
        {
            get { return m_Buttons[index]; }
        }

        /// <summary>Selects a button as if it was clicked; null unchecks the selected one.</summary>
        public ThreeStateButton SelectedButton
        {
            get { return m_SelectedButton; }
            // Passes ask as false, so setting the property never raises
            // BeforeSelectedButtonChanged.
            set { Select(value, false); }
        }

        /// <summary>The button whose Tag is the given text, null if none.</summary>
        public ThreeStateButton GetButton(string tag)
        {
            foreach (ThreeStateButton button in m_Buttons)
            {
                // Only string tags match, compared ordinally; the first match in constructor order
                // wins.
                if (button.Tag is string && (string)button.Tag == tag)
                    return button;
            }
            return null;
        }

        /// <summary>Selects the button with the tag as a click on it would; false if there is none.</summary>
        public bool InvokeButtonClickByTag(string tag)
        {
            ThreeStateButton button = GetButton(tag);
            if (button == null)
                return false;
            Select(button, true);
            return true;
        }

        /// <summary>
        /// Hook for how a state is applied; the manager calls it through SetState, so an override
        /// runs with m_Changing set.
        /// </summary>
        public virtual void SetCheckState(ThreeStateButton button, bool state)
        {
            button.Checked = state;
        }

        private void SetState(ThreeStateButton button, bool state)
        {
            // The previous flag is restored rather than cleared, so a nested call does not end the
            // guard of an outer one.
            bool changing = m_Changing;
            m_Changing = true;
            try
            {
                SetCheckState(button, state);
            }
            finally
            {
                m_Changing = changing;
            }
        }

        /// <summary>
        /// Moves the selection to button. With ask, BeforeSelectedButtonChanged may abort it; the
        /// button is checked first so that handlers see its new state.
        /// </summary>
        private void Select(ThreeStateButton button, bool ask)
        {
            // Reselecting the current button only re-checks it if needed; no events are raised.
            if (button == m_SelectedButton)
            {
                if (button != null && !button.Checked)
                    SetState(button, true);
                return;
            }
            // The button is checked before asking so handlers see its new state; on abort it is
            // unchecked again and the old selection stays.
            if (button != null && !button.Checked)
                SetState(button, true);
            if (ask && BeforeSelectedButtonChanged != null)
            {
                bool abort = false;
                BeforeSelectedButtonChanged(ref abort, m_SelectedButton, button);
                if (abort)
                {
                    if (button != null)
                        SetState(button, false);
                    return;
                }
            }
            // Trace: A is selected and the user clicks B; B is already checked, the handler does
            // not abort, m_SelectedButton becomes B, A is unchecked under the guard, then
            // SelectedButtonChanged(B) runs. With a null button only the previous one is
            // unchecked.
            ThreeStateButton previous = m_SelectedButton;
            m_SelectedButton = button;
            if (previous != null)
                SetState(previous, false);
            if (SelectedButtonChanged != null)
                SelectedButtonChanged(button);
        }

        private void Button_CheckedChanged(object sender, EventArgs e)
        {
            if (m_Changing)
                return;
            ThreeStateButton button = (ThreeStateButton)sender;
            // A click that checks a button selects it, with the veto. A click that unchecks the
            // selected button is undone, so the user can't leave the group empty. Unchecking any
            // other button is ignored.
            if (button.Checked)
                Select(button, true);
            else if (button == m_SelectedButton)
                SetState(button, true);
        }
    }
}
