/*
 * Decides whether a window, identified by its title and window class, is on an exclusion list read
 * from ActiveWithoutTask.xml. The constructor finds the file under ENV\INI beside the assembly and
 * builds the Window table schema through Initialization. It then loads the XML into that table and
 * ignores any load error. IsWithoutWindow scans the rows and treats each non-empty Title and Class
 * value as a case-insensitive regular expression. CreateSampleData writes two example rows back to
 * the same file in the expected layout.
 */
using System;
using System.IO;
using System.Reflection;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Data;
using System.Collections.Generic;

namespace ActiveTaskManager
{
    class WithoutTaskClass
    {
        public WithoutTaskClass()
        {
            string strLocalLibrary = @"ENV\INI";

            string dllfolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
            string inifolder = Path.Combine(dllfolder, strLocalLibrary);
            strINIFileName = Path.Combine(inifolder, @"ActiveWithoutTask.xml");

            // The schema must exist before ReadXml so that Title and Class are read as attributes
            // of Window elements into string columns.
            Initialization();
            try
            {
                // If the file is missing or malformed, the exception is swallowed and the table
                // stays empty, so IsWithoutWindow returns false for every window.
                dataSetWithoutTask.ReadXml(strINIFileName);
            }
            catch
            { }
        }

        public bool IsWithoutWindow(string strTitle, string strClass)
        {
            bool bFlag;
            foreach (DataRow dataWindowData in dataSetWithoutTask.Tables["Window"].Rows)
            {
                bFlag = false;
                // Patterns are unanchored, so a row with Title "ActiveSync" matches any title that
                // contains that text, such as "Microsoft ActiveSync".
                if (dataWindowData["Title"].ToString() !="")
                {
                    if (dataWindowData["Class"].ToString() != "")
                    {
                        // When both columns are set, a window matches only if both its title and
                        // its class match; the class is tested only after the title matches.
                        Regex reTitle = new Regex(dataWindowData["Title"].ToString().ToLower(),
                                                    RegexOptions.IgnoreCase);
                        if (reTitle.IsMatch(strTitle.ToLower()))
                        {
                            Regex reClass = new Regex(dataWindowData["Class"].ToString().ToLower(),
                                                        RegexOptions.IgnoreCase);
                            bFlag = reClass.IsMatch(strClass.ToLower());
                        }
                    }
                    else
                    {
                        Regex reTitle = new Regex(dataWindowData["Title"].ToString().ToLower(),
                                                    RegexOptions.IgnoreCase);
                        bFlag = reTitle.IsMatch(strTitle.ToLower());
                    }
                }
                else
                {
                    // Reached when Title is empty. If Class is empty too, the empty pattern
                    // matches every class, so such a row excludes every window.
                    Regex reClass = new Regex(dataWindowData["Class"].ToString().ToLower(),
                                                RegexOptions.IgnoreCase);
                    bFlag = reClass.IsMatch(strClass.ToLower());
                }

                // The first matching row ends the scan, and rows are checked in table order.
                if (bFlag)
                {
                    return true;
                }
            }

            return false;
        }

        private string strINIFileName = "";

        // Fields
        private DataSet dataSetWithoutTask;
        private DataTable dataWindowTable;
        private DataColumn dataTitleColumn;
        private DataColumn dataClassColumn;

        // Methods
        private void Initialization()
        {
            this.dataSetWithoutTask = new DataSet();
            this.dataWindowTable = new DataTable();
            this.dataTitleColumn = new DataColumn();
            this.dataClassColumn = new DataColumn();
            ((ISupportInitialize) this.dataSetWithoutTask).BeginInit();
            ((ISupportInitialize) this.dataWindowTable).BeginInit();
            // The table name, column names and attribute mapping set the file shape: a WithoutTask
            // root holding Window elements with Title and Class attributes.
            this.dataSetWithoutTask.Tables.AddRange(new DataTable[] { this.dataWindowTable });
            this.dataSetWithoutTask.DataSetName = "WithoutTask";
            this.dataSetWithoutTask.Namespace = "";
            this.dataSetWithoutTask.Prefix = "";
            this.dataSetWithoutTask.SchemaSerializationMode = SchemaSerializationMode.IncludeSchema;
            this.dataWindowTable.Columns.AddRange(new DataColumn[] { this.dataTitleColumn, this.dataClassColumn });
            this.dataWindowTable.DisplayExpression = "";
            this.dataWindowTable.Prefix = "";
            this.dataWindowTable.TableName = "Window";
            this.dataTitleColumn.ColumnMapping = MappingType.Attribute;
            this.dataTitleColumn.ColumnName = "Title";
            this.dataTitleColumn.DataType = typeof(string);
            this.dataTitleColumn.DateTimeMode = DataSetDateTime.UnspecifiedLocal;
            // With an empty default, a Window element that lacks an attribute reads as having no
            // pattern for it.
            this.dataTitleColumn.DefaultValue = "";
            this.dataTitleColumn.Expression = "";
            this.dataTitleColumn.Prefix = "";
            this.dataClassColumn.ColumnMapping = MappingType.Attribute;
            this.dataClassColumn.ColumnName = "Class";
            this.dataClassColumn.DataType = typeof(string);
            this.dataClassColumn.DateTimeMode = DataSetDateTime.UnspecifiedLocal;
            this.dataClassColumn.DefaultValue = "";
            this.dataClassColumn.Expression = "";
            this.dataClassColumn.Prefix = "";
            ((ISupportInitialize) this.dataSetWithoutTask).EndInit();
            ((ISupportInitialize) this.dataWindowTable).EndInit();
        }

        private void CreateSampleData()
        {
            DataTable currentWindowTable = dataSetWithoutTask.Tables["Window"];

            DataRow dataWindowData;
            dataWindowData = currentWindowTable.NewRow();
            dataWindowData["Title"] = "ActiveSync";
            dataWindowData["Class"] = "";
            currentWindowTable.Rows.Add(dataWindowData);

            dataWindowData = currentWindowTable.NewRow();
            dataWindowData["Title"] = "aaaa";
            dataWindowData["Class"] = "bbbb";
            currentWindowTable.Rows.Add(dataWindowData);

            // Overwrites the file at strINIFileName with the whole current table.
            dataSetWithoutTask.WriteXml(strINIFileName);
        }

    }
}
