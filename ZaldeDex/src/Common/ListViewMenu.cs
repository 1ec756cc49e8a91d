/*
 * Ties four toolbar buttons to a ListView's View mode: Tile, LargeIcon, SmallIcon and List. Each
 * button's setter attaches its click handler. A click unchecks all four buttons, checks the
 * clicked one and switches the list view, so the buttons act as a radio group. An optional
 * ImageList supplies the buttons' icons by position.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace ZaldeDex.Common
{
    public partial class ListViewMenu : Component
    {
        #region Properties

        public ListView ListView
        {
            get { return listView1; }
            set { listView1 = value; }
        }

        public ToolStripButton ToolStripButtonTile
        {
            get { return toolStripButton1; }
            // Assigning a button also wires its Click to switch the view to Tile; the other three
            // setters do the same for their own modes.
            set { toolStripButton1 = value; toolStripButton1.Click += new EventHandler(toolStripButton1_Click); }
        }

        public ToolStripButton ToolStripButtonLargeIcon
        {
            get { return toolStripButton2; }
            set
            {
                toolStripButton2 = value;
                toolStripButton2.Click += new EventHandler(toolStripButton2_Click);
            }
        }

        public ToolStripButton ToolStripButtonSmallIcon
        {
            get { return toolStripButton3; }
            set
            {
                toolStripButton3 = value;
                toolStripButton3.Click += new EventHandler(toolStripButton3_Click);
            }
        }

        public ToolStripButton ToolStripButtonList
        {
            get
            {
                return toolStripButton4;
            }
            set
            {
                toolStripButton4 = value;
                toolStripButton4.Click += new EventHandler(toolStripButton4_Click);
            }
        }

        #endregion
        
        public ListViewMenu()
        {
            InitializeComponent();
        }

        public ListViewMenu(System.ComponentModel.IContainer container)
        {
            // Registering with the container lets the container dispose this component together
            // with its owner.
            container.Add(this);
            InitializeComponent();
        }

        [System.ComponentModel.Description("Added ImageList will automaticly assign Images to buttons 1:1. (meaning: first button will have first image in list.)")]
        [System.ComponentModel.Category("ToolStrip")]
        public ImageList ToolStripImageList
        {
            get { return imageList1; }
            set
            {
                // Assigning the same list again is ignored, so the images are not reassigned.
                if (imageList1 == value) return;
                imageList1 = value;
                // Needs at least four images, and all four buttons must be assigned first. Images
                // 0 to 3 go to the Tile, LargeIcon, SmallIcon and List buttons in that order. With
                // fewer images, the buttons keep their current images.
                if (imageList1 != null && imageList1.Images.Count >= 4)
                {
                    toolStripButton1.Image = imageList1.Images[0];
                    toolStripButton2.Image = imageList1.Images[1];
                    toolStripButton3.Image = imageList1.Images[2];
                    toolStripButton4.Image = imageList1.Images[3];
                }
            }
        }

        void UncheckViewFilterButtons()
        {
            toolStripButton1.Checked = false;
            toolStripButton2.Checked = false;
            toolStripButton3.Checked = false;
            toolStripButton4.Checked = false;
        }

        void SetViewFilter(ToolStripButton button, View viewFilter)
        {
            // All four buttons and the ListView must be assigned before any click reaches this
            // method.
            UncheckViewFilterButtons();
            button.Checked = true;
            listView1.View = viewFilter;
        }

        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            SetViewFilter(toolStripButton1, View.Tile);
        }

        private void toolStripButton2_Click(object sender, EventArgs e)
        {
            SetViewFilter(toolStripButton2, View.LargeIcon);
        }

        private void toolStripButton3_Click(object sender, EventArgs e)
        {
            SetViewFilter(toolStripButton3, View.SmallIcon);
        }
        
        private void toolStripButton4_Click(object sender, EventArgs e)
        {
            SetViewFilter(toolStripButton4, View.List);
        }
    }
}
