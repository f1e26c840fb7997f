/*
 * Collects, for each column position, the distinct cell strings seen across every row passed to
 * RecordRow. MatchingColumns then flags each column whose distinct count is one less than a given
 * number.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Utilities
{
    public class DistinctColumns
    {
        public void RecordRow(CopyableStringList row)
        {
            // Rows may be wider than earlier ones. New columns start with empty sets, and a
            // narrower row leaves the extra columns untouched.
            bool needsColumns = columnValues.Count < row.Count;
            if (needsColumns)
            {
                for (int column = columnValues.Count; column < row.Count; column++)
                {
                    columnValues.Add(new Dictionary<string, string>());
                }
            }
            for (int column = 0; column < row.Count; column++)
            {
                bool isNew = !columnValues[column].ContainsKey(row[column]);
                if (isNew)
                {
                    columnValues[column].Add(row[column], row[column]);
                }
            }
        }

        public List<bool> MatchingColumns(int count)
        {
            List<bool> result = new List<bool>();
            foreach (Dictionary<string, string> values in columnValues)
            {
                // With count 5, a column that has seen exactly 4 distinct values yields true.
                bool matches = values.Count == count - 1;
                if (matches)
                {
                    result.Add(true);
                }
                else
                {
                    result.Add(false);
                }
            }
            return result;
        }
        List<Dictionary<string, string>> columnValues = new List<Dictionary<string, string>>();
    }
}
