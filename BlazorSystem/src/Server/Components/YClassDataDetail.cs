/*
 * Gives data binding an editable view of one user class: coreRow holds its settings, and
 * dtFunctions and dtKeys hold copies of that class's function and key rows. The row constructor
 * either wraps an existing UserClass row or appends a new row with a unique name. It then adds to
 * ClassFunctions a row for each function in the full list that the class lacks, and finally takes
 * snapshots of the matching rows. Property setters write straight into coreRow and raise
 * PropertyChanged, and YClassData.SetDetail later copies dtFunctions and dtKeys back.
 */
using System.ComponentModel;
using System.Data;
using LANVONEX;

namespace BlazorSystem.Server.Components
{
    public class YClassDataDetail : INotifyPropertyChanged
    {
        /// <summary>
        /// True after the blank constructor and after a new row is appended to UserClass; false
        /// when an existing row is wrapped.
        /// </summary>
        public bool NewRow { get; private set; }
        /// <summary>
        /// Builds a blank detail whose coreRow belongs to a private table but is never added to it.
        /// Its function and key tables have no columns.
        /// </summary>
        public YClassDataDetail(bool Idle)
        {
            DataTable ctable = new DataTable();
            ctable.Columns.Add("ClassName", typeof(string));
            ctable.Columns.Add("ClassDescription", typeof(string));
            ctable.Columns.Add("IsStop", typeof(bool));
            ctable.Columns.Add("LimitString", typeof(string));
            ctable.Columns.Add("PayPlan", typeof(bool));
            ctable.Columns.Add("DefPlan", typeof(bool));
            coreRow = ctable.NewRow();
            NewRow = true;

            dtFunctions = new DataTable();
            dtKeys = new DataTable();
        }
        public YClassDataDetail(DataRow row, DataTable UserClass, DataTable ClassFunctions, DataTable ClassKeys, DataTable fullfunctionTable)
        {
            if (row != null)
            {
                this.coreRow = row;
                // The flags are converted with 工.转.ToBool and written into the caller's row
                // itself, not into a copy.
                coreRow["IsStop"] = 工.转.ToBool(coreRow["IsStop"]);
                coreRow["PayPlan"] = 工.转.ToBool(coreRow["PayPlan"]);
                coreRow["DefPlan"] = 工.转.ToBool(coreRow["DefPlan"]);
            }
            else
            {
                this.coreRow = UserClass.NewRow();
                NewRow = true;
                var count = 0;
                // Picks the first free name: the base string alone, then the base with 1, 2 and so
                // on appended. If the base and base1 already exist, i runs 0, 1, 2 and the loop
                // stops at base2. Each pass scans every UserClass row.
                var ClassName = "新档案";
                var i = 0;
                do
                {
                    if (i > 0)
                    {
                        ClassName = $"新档案{i}";
                    }
                    count = UserClass.AsEnumerable().Count(datarow =>
                    {
                        return 工.转.ToString(datarow["ClassName"]) == ClassName;
                    });
                    i++;
                } while (count > 0);

                coreRow["ClassName"] = ClassName;
                coreRow["IsStop"] = false;
                coreRow["PayPlan"] = false;
                coreRow["DefPlan"] = false;
                // The new row goes into the live UserClass table at once, so it stays there even
                // if the edit is never saved.
                UserClass.Rows.Add(coreRow);
            }
            // For each function in the full list that this class lacks, adds an accepted row to
            // the live ClassFunctions table, taking Allow from the full list's row. Existing rows
            // keep their Allow value, which is only passed through 工.转.ToBool.
            if (fullfunctionTable != null && ClassFunctions != null)
            {
                foreach (DataRow functionRow in fullfunctionTable.Rows)
                {
                    {
                        var rows = ClassFunctions.AsEnumerable().Where(datarow =>
                        {
                            // Both names are compared as strings on every ClassFunctions row, so
                            // each function in the full list costs a scan of the whole table.
                            return 工.转.ToString(datarow["ClassName"]) == 工.转.ToString(coreRow["ClassName"]) &&
                                    工.转.ToString(datarow["FunctionName"]) == 工.转.ToString(functionRow["FunctionName"])
                        ;
                        }).ToArray();
                        if (rows.Length == 0)
                        {
                            var newFunctionRow = ClassFunctions.NewRow();
                            newFunctionRow["ClassName"] = 工.转.ToString(coreRow["ClassName"]);
                            newFunctionRow["FunctionName"] = functionRow["FunctionName"];
                            newFunctionRow["Allow"] = 工.转.ToBool(functionRow["Allow"]);
                            ClassFunctions.Rows.Add(newFunctionRow);
                            newFunctionRow.AcceptChanges();
                        }
                        else
                        {
                            foreach (var existingRow in rows)
                            {
                                existingRow["Allow"] = 工.转.ToBool(existingRow["Allow"]);
                            }
                        }
                    }
                }
            }
            if (ClassFunctions == null)
            {
                dtFunctions = new DataTable();
            }
            else
            {
                // Setting the filter changes the shared table's DefaultView for everyone who reads
                // it. ToTable returns only this class's rows, and Copy then makes a second,
                // independent table.
                ClassFunctions.DefaultView.RowFilter = $"ClassName='{工.转.ToString(coreRow["ClassName"]).Replace("'", "''")}'";
                dtFunctions = ClassFunctions.DefaultView.ToTable().Copy();
            }

            if (ClassKeys == null)
            {
                dtKeys = new DataTable();
            }
            else
            {

                ClassKeys.DefaultView.RowFilter = $"ClassName='{工.转.ToString(coreRow["ClassName"]).Replace("'", "''")}'";
                dtKeys = ClassKeys.DefaultView.ToTable().Copy();
            }
        }

        /// <summary>
        /// The row that all settings properties read and write. For an existing class this is the
        /// caller's live row, so edits show in UserClass right away.
        /// </summary>
        public DataRow coreRow { get; private set; }
        /// <summary>
        /// SetDetail takes the class name from coreRow and stamps it on every copied function and
        /// key row.
        /// </summary>
        public string? ClassName
        {
            get
            {
                return coreRow["ClassName"]?.ToString() ?? "";
            }
            set
            {
                coreRow["ClassName"] = value;
                OnPropertyChanged("ClassName");
            }
        }

        public string? ClassDescription
        {
            get
            {
                return coreRow["ClassDescription"]?.ToString() ?? "";
            }
            set
            {
                coreRow["ClassDescription"] = value;
                OnPropertyChanged("ClassDescription");
            }
        }

        public bool IsStop
        {
            get
            {
                return 工.转.ToBool(coreRow["IsStop"]);
            }

            set
            {
                coreRow["IsStop"] = value;
                OnPropertyChanged("IsStop");
            }
        }
        public bool PayPlan
        {
            get
            {
                return 工.转.ToBool(coreRow["PayPlan"]);
            }

            set
            {
                coreRow["PayPlan"] = value;
                OnPropertyChanged("PayPlan");
            }
        }
        public bool DefPlan
        {
            get
            {
                return 工.转.ToBool(coreRow["DefPlan"]);
            }

            set
            {
                coreRow["DefPlan"] = value;
                OnPropertyChanged("DefPlan");
            }
        }

        public string? LimitString
        {
            get
            {
                return 工.转.ToString(coreRow["LimitString"]);
            }

            set
            {
                coreRow["LimitString"] = value;
                OnPropertyChanged("LimitString");
            }
        }



        public DataTable dtFunctions { get; private set; }
        public DataTable dtKeys { get; private set; }
        /// <summary>
        /// Functions and Keys are the DefaultViews of the copies, so filters or sorts set through
        /// binding never reach the shared tables.
        /// </summary>
        public DataView Functions
        {
            get
            {
                return dtFunctions.DefaultView;
            }
        }
        public DataView Keys
        {
            get
            {
                return dtKeys.DefaultView;
            }
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
