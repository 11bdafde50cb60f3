using System.Data;
using System.IO;

namespace fenvania
{
    /// <summary>
    /// The skin table the "Rows[r][c]" image bindings read. A skin folder under the data path holds
    /// skintable.csv: line r is row r, its comma-separated cells are image file names in that folder,
    /// and an empty cell has no image. Each cell becomes the file's full path.
    /// </summary>
    public class GetSkin
    {
        private const string SkinTableFile = "skintable.csv";

        public static DataTable GetDefaultSkin()
        {
            return GetSpecialSkin("skin\\default\\");
        }

        /// <summary>
        /// A folder without a table gives a table with no columns, which the callers skip.
        /// </summary>
        public static DataTable GetSpecialSkin(string folder)
        {
            DataTable table = new DataTable();
            string skinpath = Path.Combine(CommonStringPath.commonpath, folder);
            string tablepath = Path.Combine(skinpath, SkinTableFile);
            if (!File.Exists(tablepath))
            {
                return table;
            }
            foreach (string line in File.ReadAllLines(tablepath))
            {
                string[] cells = line.Split(',');
                while (table.Columns.Count < cells.Length)
                {
                    table.Columns.Add();
                }
                DataRow row = table.NewRow();
                for (int i = 0; i < cells.Length; i++)
                {
                    string name = cells[i].Trim();
                    row[i] = name == "" ? "" : Path.Combine(skinpath, name);
                }
                table.Rows.Add(row);
            }
            return table;
        }
    }
}
