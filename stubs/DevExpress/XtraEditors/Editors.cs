// Stand-in for the DevExpress WinForms controls, which no package registry serves: plain editors on
// System.Windows.Forms controls, written from Quest.JobManagement.UI's callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    /// <summary>A UserControl whose Appearance.BackColor (with Options.UseBackColor) colours it.</summary>
    public class XtraUserControl : UserControl
    {
        private readonly AppearanceObject m_appearance = new AppearanceObject();
        private readonly UserLookAndFeel m_lookAndFeel = new UserLookAndFeel();

        public AppearanceObject Appearance { get { return m_appearance; } }
        public UserLookAndFeel LookAndFeel { get { return m_lookAndFeel; } }

        public override Color BackColor
        {
            get { return m_appearance.Options.UseBackColor ? m_appearance.BackColor : base.BackColor; }
            set { base.BackColor = value; }
        }
    }

    /// <summary>A numeric up-down whose Value is also its EditValue.</summary>
    public class SpinEdit : NumericUpDown
    {
        private readonly RepositoryItemSpinEdit m_properties;

        public SpinEdit()
        {
            m_properties = new RepositoryItemSpinEdit(this);
        }

        public RepositoryItemSpinEdit Properties { get { return m_properties; } }

        public object EditValue
        {
            get { return Value; }
            set { Value = Convert.ToDecimal(value); }
        }

        public event EventHandler EditValueChanged;

        protected override void OnValueChanged(EventArgs e)
        {
            base.OnValueChanged(e);
            if (EditValueChanged != null) EditValueChanged(this, e);
        }
    }

    /// <summary>A check box whose Properties.Caption is its text.</summary>
    public class CheckEdit : CheckBox
    {
        private readonly RepositoryItemCheckEdit m_properties;

        public CheckEdit()
        {
            m_properties = new RepositoryItemCheckEdit(this);
        }

        public RepositoryItemCheckEdit Properties { get { return m_properties; } }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    /// <summary>A button of a button edit; the spin editor's buttons are its own arrows.</summary>
    public class EditorButton
    {
    }
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>An editor's settings; initializing them holds the editor's layout.</summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        internal Control OwnerEdit { get; set; }

        public virtual void BeginInit()
        {
            if (OwnerEdit != null) OwnerEdit.SuspendLayout();
        }

        public virtual void EndInit()
        {
            if (OwnerEdit != null) OwnerEdit.ResumeLayout();
        }
    }

    public class MaskProperties
    {
        /// <summary>
        /// EditMask is only stored: nothing in this stub reads it, whereas DevExpress formats and
        /// checks the editor's text by this mask.
        /// </summary>
        public string EditMask { get; set; }
    }

    public class RepositoryItemSpinEdit : RepositoryItem
    {
        private readonly List<EditorButton> m_buttons = new List<EditorButton>();
        private readonly MaskProperties m_mask = new MaskProperties();

        internal RepositoryItemSpinEdit(NumericUpDown edit)
        {
            OwnerEdit = edit;
        }

        private NumericUpDown Edit { get { return (NumericUpDown)OwnerEdit; } }
        public List<EditorButton> Buttons { get { return m_buttons; } }
        public MaskProperties Mask { get { return m_mask; } }

        public bool IsFloatValue
        {
            get { return Edit.DecimalPlaces > 0; }
            // True fixes two decimal places and false allows none, so the NumericUpDown rounds the
            // shown value to that many places. In DevExpress the digits shown come from the
            // display format or mask rather than from this flag.
            set { Edit.DecimalPlaces = value ? 2 : 0; }
        }

        public decimal MaxValue
        {
            get { return Edit.Maximum; }
            set { Edit.Maximum = value; }
        }

        public decimal MinValue
        {
            get { return Edit.Minimum; }
            set { Edit.Minimum = value; }
        }

        public override void BeginInit()
        {
            Edit.BeginInit();
        }

        public override void EndInit()
        {
            Edit.EndInit();
        }
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        internal RepositoryItemCheckEdit(Control edit)
        {
            OwnerEdit = edit;
        }

        public string Caption
        {
            get { return OwnerEdit.Text; }
            set { OwnerEdit.Text = value; }
        }
    }
}
