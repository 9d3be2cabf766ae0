/*
 * Holds two static string-to-int tables shared within the assembly.
 */
using System.Windows.Forms;
using System.Collections.Generic;
using System.Web;

class SharedTables{
 /// <summary>
 /// Both stay null until assigned.
 /// </summary>
 internal static Dictionary<string,int>UTable,RTable;
}
