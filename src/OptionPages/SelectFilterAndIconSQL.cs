using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Quest.JobManagement.UI.OptionPages
{
    /// <summary>
    /// Editable list of job-name filters for SQL Server Agent jobs: each row a name mask and the
    /// icon that matching jobs get, picked from a small image list. Starts from Options.
    /// </summary>
    public class SelectFilterAndIconSQL : UserControl
    {
        private static readonly Color[] s_colors = { Color.SteelBlue, Color.SeaGreen, Color.Goldenrod, Color.Firebrick, Color.MediumPurple, Color.Gray };

        private readonly ImageList m_images = new ImageList();
        private readonly DataGridView m_grid = new DataGridView();
        private readonly string[] m_iconNames = new string[s_colors.Length];

        public SelectFilterAndIconSQL()
        {
            for (int i = 0; i < s_colors.Length; i++)
            {
                Bitmap bmp = new Bitmap(16, 16);
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(s_colors[i]);
                }
                m_images.Images.Add(bmp);
                m_iconNames[i] = s_colors[i].Name;
            }

            m_grid.Dock = DockStyle.Fill;
            m_grid.AllowUserToAddRows = false;
            m_grid.AllowUserToResizeRows = false;
            m_grid.MultiSelect = false;
            m_grid.RowHeadersVisible = false;
            m_grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            m_grid.BackgroundColor = SystemColors.Window;

            DataGridViewImageColumn image = new DataGridViewImageColumn();
            image.ReadOnly = true;
            image.Width = 24;
            image.HeaderText = "";
            DataGridViewTextBoxColumn mask = new DataGridViewTextBoxColumn();
            mask.HeaderText = "Mask";
            mask.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            DataGridViewComboBoxColumn icon = new DataGridViewComboBoxColumn();
            icon.HeaderText = "Icon";
            icon.Width = 100;
            icon.Items.AddRange(m_iconNames);
            m_grid.Columns.AddRange(new DataGridViewColumn[] { image, mask, icon });
            m_grid.CellValueChanged += m_grid_CellValueChanged;
            m_grid.CurrentCellDirtyStateChanged += m_grid_CurrentCellDirtyStateChanged;
            Controls.Add(m_grid);

            foreach (TypeJob tj in Source ?? new List<TypeJob>())
            {
                AddRow(tj.Mask, tj.ImageIndex);
            }
        }

        /// <summary>
        /// The filters the view starts from.
        /// </summary>
        protected virtual List<TypeJob> Source
        {
            get { return Options.Instance.TypeJobsSql; }
        }

        /// <summary>
        /// The filters as the list holds them now.
        /// </summary>
        public List<TypeJob> TypeJobs
        {
            get
            {
                m_grid.EndEdit();
                List<TypeJob> list = new List<TypeJob>();
                foreach (DataGridViewRow row in m_grid.Rows)
                {
                    TypeJob tj = new TypeJob();
                    tj.Mask = (string)row.Cells[1].Value ?? "";
                    tj.ImageIndex = Math.Max(0, Array.IndexOf(m_iconNames, row.Cells[2].Value));
                    list.Add(tj);
                }
                return list;
            }
        }

        /// <summary>
        /// Adds a row with an empty mask and the first icon and starts editing its mask.
        /// </summary>
        public void AddMask()
        {
            int index = AddRow("", 0);
            m_grid.CurrentCell = m_grid.Rows[index].Cells[1];
            m_grid.Focus();
            m_grid.BeginEdit(true);
        }

        /// <summary>
        /// Removes the selected row; nothing when no row is selected.
        /// </summary>
        public void DeleteMask()
        {
            if (m_grid.SelectedRows.Count == 0) return;
            m_grid.EndEdit();
            m_grid.Rows.Remove(m_grid.SelectedRows[0]);
        }

        private int AddRow(string mask, int imageIndex)
        {
            if (imageIndex < 0 || imageIndex >= m_iconNames.Length) imageIndex = 0;
            return m_grid.Rows.Add(m_images.Images[imageIndex], mask, m_iconNames[imageIndex]);
        }

        // Commits a combo choice at once, so the icon shown follows it.
        private void m_grid_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (m_grid.IsCurrentCellDirty && m_grid.CurrentCell.ColumnIndex == 2)
            {
                m_grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        private void m_grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex != 2) return;
            int index = Array.IndexOf(m_iconNames, m_grid.Rows[e.RowIndex].Cells[2].Value);
            m_grid.Rows[e.RowIndex].Cells[0].Value = m_images.Images[Math.Max(0, index)];
        }
    }
}
