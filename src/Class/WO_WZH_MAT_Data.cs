/*
 * Builds the work-order cost table with six columns, a primary key on ID and three seed rows, then
 * stores it in TORDAFENGlobal.tblWerkorderKosten. It does nothing when that global is already set.
 */
using System;
using System.Data;
using System.Data.Common;

namespace TORDAFEN.Class
{
    internal class WO_WZH_MAT_Data

    {
        /// <summary>
        /// After a build, this field and the global refer to the same DataTable object.
        /// </summary>
        DataTable tblWO_WZH_MAT;

        public void LoadDataTable() 
        { 
            if (TORDAFENGlobal.tblWerkorderKosten == null)
            {
                tblWO_WZH_MAT = new DataTable("WO_WZK_MAT");

                // ID is the primary key and auto-increments from 1 in steps of 1. WOID defaults to
                // 1.
                tblWO_WZH_MAT.Columns.Add(new DataColumn { ColumnName = "ID", DataType = Type.GetType("System.Int32"), AutoIncrement = true, AllowDBNull = false, AutoIncrementSeed = 1, AutoIncrementStep = 1 });
                tblWO_WZH_MAT.Columns.Add(new DataColumn { ColumnName = "WOID", DataType = Type.GetType("System.Int32"), AutoIncrement = false, DefaultValue = 1, AllowDBNull = true });
                tblWO_WZH_MAT.Columns.Add(new DataColumn { ColumnName = "Omschrijving", DataType = Type.GetType("System.String"), AllowDBNull = true, DefaultValue = DBNull.Value, MaxLength = 50 });
                tblWO_WZH_MAT.Columns.Add(new DataColumn { ColumnName = "Aantal", DataType = Type.GetType("System.Decimal"), AllowDBNull = true, DefaultValue = DBNull.Value });
                tblWO_WZH_MAT.Columns.Add(new DataColumn { ColumnName = "Bedrag", DataType = Type.GetType("System.Decimal"), AllowDBNull = true, DefaultValue = DBNull.Value });
                tblWO_WZH_MAT.Columns.Add(new DataColumn { ColumnName = "Totaal", DataType = Type.GetType("System.Decimal"), AllowDBNull = true, DefaultValue = DBNull.Value });

                // Zet primary key
                tblWO_WZH_MAT.PrimaryKey = new DataColumn[] { tblWO_WZH_MAT.Columns[0]! };

                // The table is brand new here, so it gets the three seed rows.
                if (tblWO_WZH_MAT.Rows.Count == 0)
                {
                    // Rows.Add fills columns in order. The strings convert to Int32 for ID and
                    // WOID, Omschrijving gets the text, and Aantal, Bedrag and Totaal take their
                    // DBNull defaults.
                    tblWO_WZH_MAT.Rows.Add("1", "1", "Arbeidsloon");
                    tblWO_WZH_MAT.Rows.Add("2", "1", "Expansievat");
                    tblWO_WZH_MAT.Rows.Add("3", "1", "Water");
                }

                TORDAFENGlobal.tblWerkorderKosten = tblWO_WZH_MAT;
            }
        }
    }
}
