/*
 * Fills an object's mapped public fields and properties from SQL Server by reflection. An
 * attribute on the class gives a default connection string and table. An attribute on each member
 * gives its column, may override the table and connection, and can mark it as a key that supplies
 * a WHERE value. Load builds one SELECT text per connection and table, filling in placeholders
 * member by member. It then sends each connection's statements as one batch, gathers the first row
 * of every result set by column alias, and writes those values back to the members whose alias
 * matches.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Collections.Generic;
using System.Reflection;

namespace CalvoZo.Database.MSSQL.ORMapper
{
    public static class DataAccessInterface
    {
        #region "  Constants  "

        /// <summary>
        /// Placeholders are filled in member by member. {Fields} and {Where_Field} are kept at the
        /// end of each insertion so that later members can append to them, and whatever is left
        /// over is stripped before execution.
        /// </summary>
        private const string BASIC_SELECT_COMMAND = "SELECT {Fields} FROM {Table} {Where_Clause}";

        #endregion

        /// <summary>
        /// orMappedClass must not be null. Its runtime type, not T, supplies the attributes and
        /// members.
        /// </summary>
        public static void Load<T>(T orMappedClass) where T : class
        {
            Type t = orMappedClass.GetType();

            object[] refClassAttribs = t.GetCustomAttributes(typeof(ORMappingClassAttribute), false);
            // Maps each connection string to a map of table name to that table's SQL being built.
            // Connection strings are compared as exact text, so two spellings of one server give
            // two connections.
            Dictionary<string, Dictionary<string, string>> sqlCommandByTableAndCon = new Dictionary<string, Dictionary<string, string>>();

            string classCon = String.Empty;
            string classTable = String.Empty;

            // Only the first class attribute is read. Without one, or without its connection
            // string, classCon stays empty, and each mapped member must then name its own
            // connection or the lookup below throws KeyNotFoundException.
            if (refClassAttribs != null && refClassAttribs.Length > 0)
            {
                ORMappingClassAttribute ca = (ORMappingClassAttribute)refClassAttribs[0];
                if (!String.IsNullOrEmpty(ca.ConnectionString))
                {
                    classCon = ca.ConnectionString;
                    sqlCommandByTableAndCon.Add(ca.ConnectionString, new Dictionary<string, string>());

                    if (!String.IsNullOrEmpty(ca.Table))
                    {
                        classTable = ca.Table;
                        sqlCommandByTableAndCon[ca.ConnectionString].Add(ca.Table, BASIC_SELECT_COMMAND);
                    }
                }
            }

            List<SqlParameter> oSqlParameters = new List<SqlParameter>();
            // Only public instance fields are mapped. The same array is reused at the end to write
            // the values back.
            FieldInfo[] fields = t.GetFields(BindingFlags.Public | BindingFlags.Instance);

            // Maps member name to the result alias "Table#Column", using the class table when the
            // member names none. For example, a field on column CustId in class table Customer
            // maps to "Customer#CustId".
            Dictionary<string, string> member2FieldAndTablePairs = new Dictionary<string, string>();

            foreach (FieldInfo field in fields)
            {
                object[] att = field.GetCustomAttributes(typeof(ORMappingFieldAttribute), false);
                if (att != null && att.Length > 0)
                {
                    ORMappingFieldAttribute fieldAttrib = (ORMappingFieldAttribute)att[0];
                    member2FieldAndTablePairs.Add(field.Name, ((String.IsNullOrEmpty(fieldAttrib.Table)) ? classTable : fieldAttrib.Table) + "#" + fieldAttrib.Field);

                    if (!String.IsNullOrEmpty(fieldAttrib.ConnectionString) && !sqlCommandByTableAndCon.ContainsKey(fieldAttrib.ConnectionString))
                    {
                        sqlCommandByTableAndCon.Add(fieldAttrib.ConnectionString, new Dictionary<string, string>());
                    }

                    // A member with no connection string of its own joins the class connection's
                    // batch.
                    Dictionary<string, string> sqlCommandByTableDict = sqlCommandByTableAndCon[String.IsNullOrEmpty(fieldAttrib.ConnectionString) ? classCon : fieldAttrib.ConnectionString];

                    // A member's own table wins over the class table. With neither, the member
                    // joins no query and keeps its value.
                    if (!String.IsNullOrEmpty(fieldAttrib.Table))
                    {
                        if (!sqlCommandByTableDict.ContainsKey(fieldAttrib.Table))
                        {
                            sqlCommandByTableDict.Add(fieldAttrib.Table, BASIC_SELECT_COMMAND);
                        }

                        StringBuilder strSB = new StringBuilder(sqlCommandByTableDict[fieldAttrib.Table]);
                        strSB = strSB.Replace("{Table}", fieldAttrib.Table);

                        // The {Where_Field} replacement must come first. For the first key the
                        // text holds only {Where_Clause}, which becomes " WHERE Id = @Customer#Id
                        // {Where_Field}". A second key, Region, then fills that {Where_Field} with
                        // " AND Region = @Customer#Region {Where_Field}". Swapping the two lines
                        // would give the first key both a WHERE and an AND on itself.
                        if (fieldAttrib.IsKey)
                        {
                            strSB = strSB.Replace("{Where_Field}", " AND " + fieldAttrib.Field + " = @" + fieldAttrib.Table + "#" + fieldAttrib.Field + " {Where_Field}");
                            strSB = strSB.Replace("{Where_Clause}", " WHERE " + fieldAttrib.Field + " = @" + fieldAttrib.Table + "#" + fieldAttrib.Field + " {Where_Field}");

                            // The parameter name matches the one written into the SQL and takes
                            // the member's current value, so key members must be set before Load
                            // is called.
                            oSqlParameters.Add(new SqlParameter("@" + fieldAttrib.Table + "#" + fieldAttrib.Field, field.GetValue(orMappedClass)));
                        }
                        else
                        {
                            // Non-key columns are appended in declaration order. After columns
                            // Name and City, the list reads "Name as Customer#Name, City as
                            // Customer#City, {Fields}".
                            strSB = strSB.Replace("{Fields}", fieldAttrib.Field + " as " + ((String.IsNullOrEmpty(fieldAttrib.Table)) ? classTable : fieldAttrib.Table) + "#" + fieldAttrib.Field + ", {Fields}");
                        }

                        // The text is written back so that the next member mapped to the same
                        // table continues from it.
                        sqlCommandByTableDict[fieldAttrib.Table] = strSB.ToString();
                    }
                    else if (!String.IsNullOrEmpty(classTable))
                    {
                        // Same steps as above, with the class table standing in for the member's
                        // own.
                        if (!sqlCommandByTableDict.ContainsKey(classTable))
                        {
                            sqlCommandByTableDict.Add(classTable, BASIC_SELECT_COMMAND);
                        }

                        StringBuilder strSB = new StringBuilder(sqlCommandByTableDict[classTable]);
                        strSB = strSB.Replace("{Table}", classTable);

                        if (fieldAttrib.IsKey)
                        {
                            strSB = strSB.Replace("{Where_Field}", " AND " + fieldAttrib.Field + " = @" + classTable + "#" + fieldAttrib.Field + " {Where_Field}");
                            strSB = strSB.Replace("{Where_Clause}", " WHERE " + fieldAttrib.Field + " = @" + classTable + "#" + fieldAttrib.Field + " {Where_Field}");

                            oSqlParameters.Add(new SqlParameter("@" + classTable + "#" + fieldAttrib.Field, field.GetValue(orMappedClass)));
                        }
                        else
                        {
                            strSB = strSB.Replace("{Fields}", fieldAttrib.Field + " as " + ((String.IsNullOrEmpty(fieldAttrib.Table)) ? classTable : fieldAttrib.Table) + "#" + fieldAttrib.Field + ", {Fields}");
                        }

                        sqlCommandByTableDict[classTable] = strSB.ToString();
                    }
                }
            }

            // GetProperties returns public properties, static ones included. A mapped property is
            // handled exactly like a mapped field.
            PropertyInfo[] properties = t.GetProperties();
            foreach (PropertyInfo property in properties)
            {
                object[] att = property.GetCustomAttributes(typeof(ORMappingPropertyAttribute), false);
                if (att != null && att.Length > 0)
                {
                    ORMappingPropertyAttribute propAttrib = (ORMappingPropertyAttribute)att[0];
                    member2FieldAndTablePairs.Add(property.Name, ((String.IsNullOrEmpty(propAttrib.Table)) ? classTable : propAttrib.Table) + "#" + propAttrib.Field);

                    if (!String.IsNullOrEmpty(propAttrib.ConnectionString) && !sqlCommandByTableAndCon.ContainsKey(propAttrib.ConnectionString))
                    {
                        sqlCommandByTableAndCon.Add(propAttrib.ConnectionString, new Dictionary<string, string>());
                    }

                    Dictionary<string, string> sqlCommandByTableDict = sqlCommandByTableAndCon[String.IsNullOrEmpty(propAttrib.ConnectionString) ? classCon : propAttrib.ConnectionString];

                    if (!String.IsNullOrEmpty(propAttrib.Table))
                    {
                        if (!sqlCommandByTableDict.ContainsKey(propAttrib.Table))
                        {
                            sqlCommandByTableDict.Add(propAttrib.Table, BASIC_SELECT_COMMAND);
                        } 

                        StringBuilder strSB = new StringBuilder(sqlCommandByTableDict[propAttrib.Table]);
                        strSB = strSB.Replace("{Table}", propAttrib.Table);

                        if (propAttrib.IsKey)
                        {
                            strSB = strSB.Replace("{Where_Field}", " AND " + propAttrib.Field + " = @" + propAttrib.Table + "#" + propAttrib.Field + " {Where_Field}");
                            strSB = strSB.Replace("{Where_Clause}", " WHERE " + propAttrib.Field + " = @" + propAttrib.Table + "#" + propAttrib.Field + " {Where_Field}");

                            // Key properties are read with GetValue, so a key property needs a
                            // getter.
                            oSqlParameters.Add(new SqlParameter("@" + propAttrib.Table + "#" + propAttrib.Field, property.GetValue(orMappedClass, null)));
                        }
                        else
                        {
                            strSB = strSB.Replace("{Fields}", propAttrib.Field + " as " + ((String.IsNullOrEmpty(propAttrib.Table)) ? classTable : propAttrib.Table) + "#" + propAttrib.Field + ", {Fields}");
                        }

                        sqlCommandByTableDict[propAttrib.Table] = strSB.ToString();
                    }
                    else if (!String.IsNullOrEmpty(classTable))
                    {
                        if (!sqlCommandByTableDict.ContainsKey(classTable))
                        {
                            sqlCommandByTableDict.Add(classTable, BASIC_SELECT_COMMAND);
                        }

                        StringBuilder strSB = new StringBuilder(sqlCommandByTableDict[classTable]);
                        strSB.Replace("{Table}", classTable);

                        if (propAttrib.IsKey)
                        {
                            strSB.Replace("{Where_Field}", " AND " + propAttrib.Field + " = @" + classTable + "#" + propAttrib.Field + " {Where_Field}");
                            strSB.Replace("{Where_Clause}", " WHERE " + propAttrib.Field + " = @" + classTable + "#" + propAttrib.Field + " {Where_Field}");

                            oSqlParameters.Add(new SqlParameter("@" + classTable + "#" + propAttrib.Field, property.GetValue(orMappedClass, null)));
                        }
                        else
                        {
                            strSB = strSB.Replace("{Fields}", propAttrib.Field + " as " + ((String.IsNullOrEmpty(propAttrib.Table)) ? classTable : propAttrib.Table) + "#" + propAttrib.Field + ", {Fields}");
                        }

                        sqlCommandByTableDict[((String.IsNullOrEmpty(propAttrib.Table)) ? classTable : propAttrib.Table)] = strSB.ToString();
                    }
                }
            }

            //Read values from DB
            Dictionary<string, object> dbResults = new Dictionary<string, object>();

            // Each connection is opened in turn and disposed before the next one.
            foreach (string conString in sqlCommandByTableAndCon.Keys)
            {
                using (SqlConnection ocon = new SqlConnection(conString))
                {
                    StringBuilder fullCommandTxt = new StringBuilder();

                    foreach (string key in sqlCommandByTableAndCon[conString].Keys)
                    {
                        // A table that no column is read from (no members, or keys only) is left out,
                        // and so is a connection with nothing to read.
                        if (!sqlCommandByTableAndCon[conString][key].StartsWith("SELECT {Fields}"))
                            fullCommandTxt.AppendLine(sqlCommandByTableAndCon[conString][key] + ";");
                    }
                    if (fullCommandTxt.Length == 0)
                        continue;

                    // Removing ", {Fields}" closes each column list. For example, "SELECT Name as
                    // Customer#Name, {Fields} FROM Customer  WHERE Id = @Customer#Id
                    // {Where_Field};" ends as "SELECT Name as Customer#Name FROM Customer  WHERE
                    // Id = @Customer#Id ;".
                    fullCommandTxt.Replace(", {Fields}", "");
                    // A table with no key member loses {Where_Clause} and selects every row, of
                    // which only the first is used below.
                    fullCommandTxt.Replace("{Where_Clause}", "");
                    fullCommandTxt.Replace("{Where_Field}", "");

                    using (SqlCommand ocmd = new SqlCommand(fullCommandTxt.ToString(), ocon))
                    {
                        // Every key parameter collected above is attached to each connection's
                        // command, and released again below, as a parameter belongs to one
                        // command at a time.
                        ocmd.Parameters.AddRange(oSqlParameters.ToArray());

                        // The connection is opened only once the command is built, and is closed
                        // when its using block ends.
                        ocon.Open();

                        using (SqlDataReader odr = ocmd.ExecuteReader())
                        {
                            // The do/while visits every result set in the batch, starting with the
                            // one ExecuteReader is already on.
                            do
                            {
                                if (odr.HasRows)
                                {
                                    // Only the first row is taken. A result set with no rows adds
                                    // nothing, so its members keep their values.
                                    odr.Read();

                                    for (int i = 0; i < odr.FieldCount; i++)
                                    {
                                        string name = odr.GetName(i);
                                        // The first value seen for an alias wins, across all
                                        // result sets and connections.
                                        if (!dbResults.ContainsKey(name))
                                        {
                                            // DBNull is stored as null.
                                            dbResults.Add(name, odr.IsDBNull(i) ? null : odr[i]);
                                        }
                                    }
                                }
                            }
                            while (odr.NextResult());
                        } // odr CLOSE
                        ocmd.Parameters.Clear();
                    }  // ocmd CLOSE
                } // ocon CLOSE
            }

            // Values are assigned as the reader returned them, so the column's .NET type must be
            // assignable to the member's type or SetValue throws.
            foreach (FieldInfo field in fields)
            {
                // Unmapped fields and key fields, whose alias is not selected, are left unchanged.
                if (member2FieldAndTablePairs.ContainsKey(field.Name) && dbResults.ContainsKey(member2FieldAndTablePairs[field.Name]))
                    field.SetValue(orMappedClass, dbResults[member2FieldAndTablePairs[field.Name]]);
            }

            foreach (PropertyInfo property in properties)
            {
                // Read-only and unmapped properties and properties whose alias came back with no
                // value are left unchanged.
                if (property.CanWrite && member2FieldAndTablePairs.ContainsKey(property.Name) && dbResults.ContainsKey(member2FieldAndTablePairs[property.Name]))
                {
                    property.SetValue(orMappedClass, dbResults[member2FieldAndTablePairs[property.Name]], null);
                }
            }
        }
    }
}
