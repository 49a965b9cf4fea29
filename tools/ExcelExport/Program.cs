// ExcelExport: turns the table sources (Excel/<Class>.csv) into the game's table files (<Class>.bytes = gzip of protobuf List<Class>).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using ProtoBuf;

/// <summary>
/// Main works through each CSV in args[0]. It finds the class of the same name, fills one object
/// per data row, and writes the list as gzip-compressed protobuf to args[1].
/// </summary>
public static class ExcelExport
{
    // args: folder of the CSV files, folder of the .bytes files
    public static void Main(string[] args)
    {
        foreach (string csv in Directory.GetFiles(args[0], "*.csv"))
        {
            string name = Path.GetFileNameWithoutExtension(csv);
            // The file name must be a top-level class name in the assembly that holds ExcelData.
            Type type = typeof(ExcelData).Assembly.GetType(name);
            // The first parsed row is the header. The others are data rows, with cells in header
            // order.
            List<string[]> rows = Parse(File.ReadAllText(csv, Encoding.UTF8));
            //表头 = 字段名，子类的字段优先（ID）
            FieldInfo[] fields = Array.ConvertAll(rows[0], col =>
                type.GetField(col, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly) ?? type.GetField(col));
            IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(type));
            for (int r = 1; r < rows.Count; r++)
            {
                object item = Activator.CreateInstance(type);
                for (int c = 0; c < fields.Length; c++)
                {
                    //空的数字格取默认值
                    if (rows[r][c].Length > 0 || fields[c].FieldType == typeof(string))
                    {
                        // InvariantCulture makes "0.1" parse with a point on any machine, which
                        // TableTests relies on.
                        fields[c].SetValue(item, Convert.ChangeType(rows[r][c], fields[c].FieldType, CultureInfo.InvariantCulture));
                    }
                }
                list.Add(item);
            }
            using (FileStream file = File.Create(Path.Combine(args[1], name + ".bytes")))
            using (GZipStream gzip = new GZipStream(file, CompressionLevel.Optimal))
            {
                // The list is written through its runtime List<T> type, one .bytes file per CSV.
                Serializer.NonGeneric.Serialize(gzip, list);
            }
            Console.WriteLine(name + ": " + list.Count);
        }
    }

    // CSV: 逗号分隔，带逗号的格用双引号
    static List<string[]> Parse(string text)
    {
        List<string[]> rows = new List<string[]>();
        List<string> row = new List<string>();
        StringBuilder cell = new StringBuilder();
        bool quoted = false;
        // Dropping \r accepts CRLF files. The added \n flushes a last line that has no line break.
        foreach (char ch in text.Replace("\r", "") + "\n")
        {
            if (ch == '"')
            {
                // Quote characters are not stored. Between them, commas and line breaks stay part
                // of the cell.
                quoted = !quoted;
            }
            else if (quoted || (ch != ',' && ch != '\n'))
            {
                cell.Append(ch);
            }
            else
            {
                row.Add(cell.ToString());
                cell.Clear();
                if (ch == '\n')
                {
                    // A line that parsed to one empty cell is blank and is skipped.
                    if (row.Count > 1 || row[0] != "")
                    {
                        rows.Add(row.ToArray());
                    }
                    row.Clear();
                }
            }
        }
        return rows;
    }
}
