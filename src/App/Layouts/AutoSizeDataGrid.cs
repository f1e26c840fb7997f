/*
 * Auto-generates grid columns from a bound source, gives up to four leading columns recognised by
 * resource-string names narrow fixed settings, and spreads the other columns across the width.
 * OnGridColumnAdded configures recognised columns as they arrive. The protected LayoutColumns
 * marshals to the UI thread, chooses Fill or manual sizing, reapplies the fixed settings by name
 * and sets ColumnsConfigured. TryRenameColumns uses FindMissingColumnName to rename one column, in
 * both the grid and the DataTable, when exactly one expected name is missing. The layout treats
 * the first four grid columns as the fixed ones.
 */
using App.Designers;
using App.Xml;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
namespace App.Layouts
{

    public class AutoSizeDataGrid : ThemedDataGrid
    {
        #region Member Fields

        /// <summary>
        /// Pixels of width allowed per data column when counting how many fit; for example, a Width
        /// of 800 leaves 600, and 600 / 150 lets 4 fit.
        /// </summary>
        protected const int ColumnWidthDivisor = 150;
        /// <summary>
        /// Set by LayoutColumns once at least one data column exists.
        /// </summary>
        protected bool ColumnsConfigured = false;

        #endregion

        #region Public Constants

        public const string AutoIdColumnName = "geckoAutoId";
        public const string DateTimeColumnName = "_mozDateTime";
        public const string DeltaColumnName = "_mozDelta";
        public const string ElapsedColumnName = "_mozElapsed";

        #endregion

        #region Construction

        public AutoSizeDataGrid() : base()
        {
            DoubleBuffered = false;
            // Binding creates the columns, and each one raises ColumnAdded, where the fixed
            // columns are recognised.
            AutoGenerateColumns = true;

            AllowUserToDeleteRows = false;
            MultiSelect = false;
            SelectionMode = DataGridViewSelectionMode.CellSelect;

            DefaultCellStyle.SelectionBackColor = Color.FromArgb(253, 223, 154);
            DefaultCellStyle.SelectionForeColor = Color.FromArgb(51, 51, 51);

            // Alternating rows get the same selection colours so a selection looks the same on
            // every row.
            AlternatingRowsDefaultCellStyle.SelectionBackColor = Color.FromArgb(253, 223, 154);
            AlternatingRowsDefaultCellStyle.SelectionForeColor = Color.FromArgb(51, 51, 51);

            ColumnAdded += new DataGridViewColumnEventHandler(OnGridColumnAdded);
        }

        #endregion

        #region Column Handling

        private void OnGridColumnAdded(object sender, DataGridViewColumnEventArgs e)
        {
            // Only columns at index 0 to 3 are matched against the fixed names; a match configures
            // the column and returns before the general minimum below.
            if (e.Column.Index <= 3)
            {
                var columnName = e.Column.Name;

                if (columnName == App2.ResourceStrings.aolz())
                {
                    ConfigureFixedColumn(e.Column, App2.ResourceStrings.aomc(), App2.ResourceStrings.aomd());
                    return;
                }

                if (columnName == App2.ResourceStrings.aoma())
                {
                    ConfigureFixedColumn(e.Column, App2.ResourceStrings.ampn(), App2.ResourceStrings.aome());
                    return;
                }

                if (columnName == App2.ResourceStrings.aomb())
                {
                    ConfigureFixedColumn(e.Column, App2.ResourceStrings.agcs(), App2.ResourceStrings.aomf());
                    return;
                }

                if (columnName == App2.ResourceStrings.ajpt())
                {
                    ConfigureIdColumn(e.Column);
                    return;
                }
            }

            // Unrecognised columns get a 100-pixel minimum, which LayoutColumns later lowers to 25
            // for data columns.
            e.Column.MinimumWidth = 100;
        }

        /// <summary>
        /// Calls from other threads are re-run synchronously on the UI thread. Example: a Width of
        /// 800 with 10 columns gives 6 data columns, 600 pixels and 4 fitting; 6 &gt; 4, so sizing
        /// is manual at 600/6 = 100 each. With 3 data columns, Fill is used at 600/4 = 150 each.
        /// </summary>
        protected void LayoutColumns(bool resizeColumns)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<bool>(LayoutColumns), resizeColumns);
            }
            else
            {
                // Standard columns
                var firstDataColumn = 4;
                var dataColumnCount = (Columns.Count - 4);
                var availableWidth = (Width - 200);

                // Auto sizing columns
                var fittingColumns = (availableWidth / ColumnWidthDivisor);
                if (dataColumnCount <= fittingColumns)
                {
                    AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;

                    // The guard avoids dividing by zero when fewer than 150 pixels are available;
                    // for example, a Width of 300 gives 100 / 150 = 0.
                    if (resizeColumns && fittingColumns > 0)
                    {
                        var columnWidth = (availableWidth / fittingColumns);

                        for (var index = firstDataColumn; index < Columns.Count; index++)
                        {
                            Columns[index].Width = columnWidth;
                        }
                    }
                }
                // Manual sizing columns
                else
                {
                    AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;

                    // Avoids dividing by zero and skips resizing when there are no data columns;
                    // the count is negative with fewer than four columns.
                    if (resizeColumns && dataColumnCount > 0)
                    {
                        var columnWidth = (availableWidth / dataColumnCount);

                        for (var index = firstDataColumn; index < Columns.Count; index++)
                        {
                            Columns[index].Width = columnWidth;
                        }
                    }
                }

                // Runs after sizing and replaces the 100-pixel minimum from OnGridColumnAdded.
                for (var index = firstDataColumn; index < Columns.Count; index++)
                {
                    Columns[index].MinimumWidth = 25;
                }

                // Make so user can see it.
                if (dataColumnCount > 0)
                {
                    ColumnHeadersVisible = true;

                    // The name indexer yields null for an absent column, and both configure
                    // methods ignore null.
                    ConfigureIdColumn(Columns[App2.ResourceStrings.ajpt()]);
                    ConfigureFixedColumn(Columns[App2.ResourceStrings.aomb()], App2.ResourceStrings.afav(), App2.ResourceStrings.afav());
                    ConfigureFixedColumn(Columns[App2.ResourceStrings.aoma()], App2.ResourceStrings.afav(), App2.ResourceStrings.afav());
                    ConfigureFixedColumn(Columns[App2.ResourceStrings.aolz()], App2.ResourceStrings.afav(), App2.ResourceStrings.afav());

                    ColumnsConfigured = true;
                }
            }
        }

        /// <summary>
        /// Frozen, headerless and fixed at 40 pixels; unlike the other fixed columns, the user
        /// cannot resize it.
        /// </summary>
        private void ConfigureIdColumn(DataGridViewColumn column)
        {
            if (column != null)
            {
                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
                column.Frozen = true;
                column.HeaderText = string.Empty;
                column.MinimumWidth = 40;
                column.Resizable = DataGridViewTriState.False;
                column.Width = 40;
            }
        }

        /// <summary>
        /// An empty header or tooltip leaves the column's existing text in place.
        /// </summary>
        private void ConfigureFixedColumn(DataGridViewColumn column, string headerText = "", string toolTipText = "")
        {
            if (column != null)
            {
                if (headerText != string.Empty)
                {
                    column.HeaderText = headerText;
                }

                if (toolTipText != string.Empty)
                {
                    column.ToolTipText = toolTipText;
                }

                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
                column.MinimumWidth = 20;
                column.Width = 40;
                column.Resizable = DataGridViewTriState.True;
            }
        }

        /// <summary>
        /// Calls from other threads are marshalled here too. The method returns false for a null
        /// table or when the expected names don't match the non-fixed column count. Example: fixed
        /// columns plus A, B and X with names A, B and C; C is the single missing name, 3 equals 3,
        /// and X, found scanning from the end, becomes C.
        /// </summary>
        protected bool TryRenameColumns(DataTable table, List<string> columnNames)
        {
            if (InvokeRequired)
            {
                return (bool)Invoke(new TryRenameColumnsHandler(TryRenameColumns), table, columnNames);
            }
            else
            {
                if (table == null)
                {
                    return default;
                }
                else
                {
                    // Get count of fixed columns
                    var fixedCount = 0;

                    if (table.Columns.Contains(App2.ResourceStrings.ajpt()))
                    {
                        fixedCount++;
                    }

                    if (table.Columns.Contains(App2.ResourceStrings.aomb()))
                    {
                        fixedCount++;
                    }

                    if (table.Columns.Contains(App2.ResourceStrings.aoma()))
                    {
                        fixedCount++;
                    }

                    if (table.Columns.Contains(App2.ResourceStrings.aolz()))
                    {
                        fixedCount++;
                    }

                    // Check this table matches the columns given
                    if (!(columnNames.Count == (table.Columns.Count - fixedCount)))
                    {
                        return default;
                    }
                    else
                    {
                        // Get name of extra added column
                        var newName = FindMissingColumnName(table, columnNames);

                        if (TextHelper.IsNullOrBlank(newName))
                        {
                            // No single new column
                            return false;
                        }
                        else
                        {
                            // Iterate over columns in reverse
                            for (var index = table.Columns.Count - 1; true; index--)
                            {
                                // Reaching the fixed-column region without finding an unexpected
                                // column ends with false; this assumes the fixed columns come
                                // first.
                                if (index >= fixedCount)
                                {
                                    var dataColumn = table.Columns[index];

                                    if (!columnNames.Contains(dataColumn.ColumnName))
                                    {
                                        // Get Column
                                        var gridColumn = Columns[dataColumn.ColumnName];

                                        if (gridColumn == null)
                                        {
                                            return false;
                                        }
                                        else
                                        {
                                            // Rename column
                                            gridColumn.Name = newName;
                                            gridColumn.HeaderText = newName;

                                            // Resets this header's colour to the grid's default
                                            // header colour.
                                            gridColumn.HeaderCell.Style.BackColor = ColumnHeadersDefaultCellStyle.BackColor;

                                            // Update dataset
                                            table.Columns[index].ColumnName = newName;
                                            // The DataTable column is renamed too, so the table
                                            // and the grid keep matching names.
                                            return true;
                                        }
                                    }
                                }
                                else
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the one name in columnNames that the table lacks, or an empty string when none
        /// or more than one is missing; for example, a table lacking C gives "C", and one lacking B
        /// and C gives "".
        /// </summary>
        protected string FindMissingColumnName(DataTable table, List<string> columnNames)
        {
            var missingName = string.Empty;

            foreach (var name in columnNames)
            {
                if (!table.Columns.Contains(name))
                {
                    if (!TextHelper.IsNullOrBlank(missingName))
                    {
                        return string.Empty;
                    }
                    else
                    {
                        missingName = name;
                    }
                }
            }

            // Return column name or string.Empty
            return missingName;
        }

        #endregion

        /// <summary>
        /// Lets Invoke call TryRenameColumns; the boxed bool it returns is cast back by the caller.
        /// </summary>
        private delegate bool TryRenameColumnsHandler(DataTable table, List<string> columnNames);
    }
}
