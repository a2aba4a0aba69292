/*
 * Wraps one row of CIS_CUSTOMER_MEMBER_ADDITIONS: an extra contact value of one kind (email, fax,
 * internet, mobile or phone) for a customer member, plus a flag marking the member's main entry.
 * The constructor taking an ID and a kind loads the row at once through fillCustomerAddition, and
 * the kind decides which column reads and value writes use. With autoUpdate on, setting
 * AdditionValue writes that column, and setting isMainAddition clears the flag on the member's
 * rows before writing this row's flag. Every command uses the connection name "CIS" and swallows
 * SqlException, so a failed statement changes only the in-memory field.
 */
using System;
using System.Data.SqlClient;
using PlanetTools;

namespace CustomerInformationLib
{
    [Serializable()]
    public class CustomerMemberAdddition
    {
        #region private fields

        private CustomerMemberAdditionType _CustomerMemberAdditionType;
        private string _AdditionValue;
        private int _ID;
        private bool _IsMainAddition;
        private bool _AutoUpdate;
        private int _CustomerMemberID;


        [NonSerialized()]
        Connector CTlz = new Connector();

        #endregion

        /// <summary>
        /// Leaves every field at its default (ID 0, value null, flags false) and reads nothing.
        /// </summary>
        public CustomerMemberAdddition()
        { }

        public CustomerMemberAdddition(int __ID, CustomerMemberAdditionType __Type)
        {
            // The kind must be set before fillCustomerAddition runs, since the SELECT it builds
            // depends on it.
            _ID = __ID;
            _CustomerMemberAdditionType = __Type;
            fillCustomerAddition();
        }

        #region public properties
        public CustomerMemberAdditionType customerMemberAdditionType
        {
            get { return _CustomerMemberAdditionType; }
            set { _CustomerMemberAdditionType = value; }
        }

        public string AdditionValue
        {
            get { return _AdditionValue; }
            set 
            {
                // With autoUpdate on, the value is stored first and then written by updateValue,
                // on every set.
                if (_AutoUpdate)
                {
                    _AdditionValue = value;
                    updateValue();        
                }
                else
                {
                    _AdditionValue = value; 
                }
            }
        }

        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public bool isMainAddition
        {
            get { return _IsMainAddition; }
            set
            {
                // Clearing comes before writing so this row ends up with the new flag. Example:
                // member 7 has rows 10 (main) and 11; setting row 11 to true clears both, then
                // sets row 11 to 1. Setting false also clears every row of the member, leaving
                // none flagged.
                if (_AutoUpdate)
                {
                    _IsMainAddition = value;
                    resetMainStatus();
                    updateMainStatus();
                }
                else
                {
                    _IsMainAddition = value;
                }
            }
        }

        public bool autoUpdate
        {
            get { return _AutoUpdate; }
            set { _AutoUpdate = value; }
        }

        public int CustomerMemberID
        {
            get { return _CustomerMemberID; }
            set { _CustomerMemberID = value; }
        }
        #endregion

        #region private methods
        /// <summary>
        /// Writes _AdditionValue to the column chosen by the kind, matching the row by _ID; a null
        /// value is written as an empty string.
        /// </summary>
        private void updateValue()
        {
            string sql = "";
            switch (_CustomerMemberAdditionType)
            { 
                case CustomerMemberAdditionType.email:
                    sql = "UPDATE CIS_CUSTOMER_MEMBER_ADDITIONS SET EMAIL = @value WHERE ID = " + _ID;
                    break;
                case CustomerMemberAdditionType.fax:
                    sql = "UPDATE CIS_CUSTOMER_MEMBER_ADDITIONS SET FAX = @value WHERE ID = " + _ID;
                    break;
                case CustomerMemberAdditionType.internet:
                    sql = "UPDATE CIS_CUSTOMER_MEMBER_ADDITIONS SET INTERNET = @value WHERE ID = " + _ID;
                    break;
                case CustomerMemberAdditionType.mobile:
                    sql = "UPDATE CIS_CUSTOMER_MEMBER_ADDITIONS SET MOBILE = @value WHERE ID = " + _ID;
                    break;
                case CustomerMemberAdditionType.phone:
                    sql = "UPDATE CIS_CUSTOMER_MEMBER_ADDITIONS SET PHONE = @value WHERE ID = " + _ID;
                    break;
            }
            try
            {
                SqlCommand cmd = new SqlCommand(sql, new SqlConnection(CTlz.ConnStringSQL("CIS")));
                cmd.Parameters.AddWithValue("@value", _AdditionValue ?? "");

                cmd.Connection.Open();
                cmd.ExecuteNonQuery();
                cmd.Connection.Close();
            }
            catch (SqlException)
            { }
        }

        /// <summary>
        /// Every case builds the same statement, so the flag is cleared on all of the member's
        /// addition rows whatever their kind; _CustomerMemberID must be set, since with its default
        /// 0 the statement targets member 0.
        /// </summary>
        private void resetMainStatus()
        {
            string sql = "";
            switch (_CustomerMemberAdditionType)
            {
                case CustomerMemberAdditionType.email:
                    sql = "UPDATE CIS_CUSTOMER_MEMBER_ADDITIONS SET FLAG_MAIN = 0 WHERE CUSTOMER_MEMBER_ID = " + _CustomerMemberID;
                    break;
                case CustomerMemberAdditionType.fax:
                    sql = "UPDATE CIS_CUSTOMER_MEMBER_ADDITIONS SET FLAG_MAIN = 0 WHERE CUSTOMER_MEMBER_ID = " + _CustomerMemberID;
                    break;
                case CustomerMemberAdditionType.internet:
                    sql = "UPDATE CIS_CUSTOMER_MEMBER_ADDITIONS SET FLAG_MAIN = 0 WHERE CUSTOMER_MEMBER_ID = " + _CustomerMemberID;
                    break;
                case CustomerMemberAdditionType.mobile:
                    sql = "UPDATE CIS_CUSTOMER_MEMBER_ADDITIONS SET FLAG_MAIN = 0 WHERE CUSTOMER_MEMBER_ID = " + _CustomerMemberID;
                    break;
                case CustomerMemberAdditionType.phone:
                    sql = "UPDATE CIS_CUSTOMER_MEMBER_ADDITIONS SET FLAG_MAIN = 0 WHERE CUSTOMER_MEMBER_ID = " + _CustomerMemberID;
                    break;
            }
            try
            {
                SqlCommand cmd = new SqlCommand(sql, new SqlConnection(CTlz.ConnStringSQL("CIS")));

                cmd.Connection.Open();
                cmd.ExecuteNonQuery();
                cmd.Connection.Close();
            }
            catch (SqlException)
            { }
        }

        private void updateMainStatus()
        {
            // Convert.ToInt32 turns the flag into 1 or 0, e.g. true for ID 12 gives FLAG_MAIN = 1
            // WHERE ID = 12.
            string sql = "UPDATE CIS_CUSTOMER_MEMBER_ADDITIONS SET FLAG_MAIN = " + Convert.ToInt32(_IsMainAddition).ToString() + " WHERE ID = " + _ID;
            try
            {
                SqlCommand cmd = new SqlCommand(sql, new SqlConnection(CTlz.ConnStringSQL("CIS")));

                cmd.Connection.Open();
                cmd.ExecuteNonQuery();
                cmd.Connection.Close();
            }
            catch (SqlException)
            { }
        }

        /// <summary>
        /// Each kind's column is aliased as value so one reader loop serves all five kinds. Every
        /// matched row overwrites _ID, the value, the member ID and the flag, so the last row wins;
        /// with no row the fields keep their values.
        /// </summary>
        private void fillCustomerAddition()
        {
            string sql = "";
            switch (_CustomerMemberAdditionType)
            { 
                case CustomerMemberAdditionType.email:
                    sql = "SELECT ID, EMAIL as value, FLAG_MAIN, CUSTOMER_MEMBER_ID  FROM CIS_CUSTOMER_MEMBER_ADDITIONS WHERE ID = " + _ID;
                    break;
                case CustomerMemberAdditionType.fax:
                    sql = "SELECT ID, FAX as value, FLAG_MAIN, CUSTOMER_MEMBER_ID FROM CIS_CUSTOMER_MEMBER_ADDITIONS WHERE ID = " + _ID;
                    break;
                case CustomerMemberAdditionType.internet:
                    sql = "SELECT ID, INTERNET as value, FLAG_MAIN, CUSTOMER_MEMBER_ID FROM CIS_CUSTOMER_MEMBER_ADDITIONS WHERE ID = " + _ID;
                    break;
                case CustomerMemberAdditionType.mobile:
                    sql = "SELECT ID, MOBILE as value, FLAG_MAIN, CUSTOMER_MEMBER_ID FROM CIS_CUSTOMER_MEMBER_ADDITIONS WHERE ID = " + _ID;
                    break;
                case CustomerMemberAdditionType.phone:
                    sql = "SELECT ID, PHONE as value, FLAG_MAIN, CUSTOMER_MEMBER_ID FROM CIS_CUSTOMER_MEMBER_ADDITIONS WHERE ID = " + _ID;
                    break;
                default:
                    sql = "";
                    break;
            }
            try
            {
                SqlCommand cmd = new SqlCommand(sql, new SqlConnection(CTlz.ConnStringSQL("CIS")));
                cmd.Connection.Open();
                SqlDataReader dr = cmd.ExecuteReader();
                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        _ID = Convert.ToInt32(dr["ID"]);
                        // A NULL column comes back as DBNull, whose ToString gives an empty
                        // string.
                        _AdditionValue = dr["value"].ToString();
                        _CustomerMemberID = Convert.ToInt32(dr["CUSTOMER_MEMBER_ID"]);
                        // Convert.ToBoolean accepts a bit column's bool or a numeric value, where
                        // nonzero means true.
                        _IsMainAddition = Convert.ToBoolean(dr["FLAG_MAIN"]);
                    }
                }
                cmd.Connection.Close();
            }
            catch (SqlException)
            { }

        }
        #endregion
    }
}
