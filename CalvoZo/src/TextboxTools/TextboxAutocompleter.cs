using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data.SqlClient;

namespace CalvoZo.TextboxTools
{
    /// <summary>
    /// Provides autocompletion in Textboxes bound by DataSource properties.
    /// </summary>
    public class TextboxAutocompleter
    {
        #region Instance Management

        /// <summary>
        /// Gets the singleton instance of the TextboxAutocompleter class.
        /// </summary>
        public static TextboxAutocompleter Instance
        {
            // Nested's static constructor creates the instance on the first access to Instance.
            get { return Nested.Instance; }
        }
        /// <summary>
        /// Implements a nested class for lazy instantiation of class instances.
        /// </summary>
        private class Nested
        {
            // Defines the singleton class instance member.
            internal static TextboxAutocompleter Instance;

            // Defines the singleton creation code to be called before static fields are referenced.
            static Nested()
            {
                Instance = new TextboxAutocompleter();
            }
        };

        #endregion

        #region Fields
        ExtAutoCompInfoCollection m_Boxes;
        #endregion

        /// <summary>
        /// Initializes an instance of the TextboxAutocompleter class.
        /// </summary>
        private TextboxAutocompleter()
        {
            m_Boxes = new ExtAutoCompInfoCollection();
        }

        /// <summary>
        /// Adds a TextBox to the autocompletion list, used to autopopulate a text box from the backend database. 
        /// Text boxes expected to be populated should have their DataSource and DataMember properties set, using
        /// the format specified. The DataSource property determines the source of the data to populate the list
        /// with, and must be one of the following: Offices, Employees. The DataMember property determines what column to
        /// populate, and must be one of the following: FirstName, LastName, StateName. Note that StateName corresponds
        /// to the Offices table, while the other correspond to the Employees table.
        /// </summary>
        /// <param name="Box">The instance of a textbox to add.</param>
        public void Add(TextBox Box)
        {
            // The Contains check keeps a box from being added twice.
            if (!m_Boxes.Contains(Box))
            {
                m_Boxes.Add(Box);
            }
        }
        
        /// <summary>
        /// Removes a textbox from the autocompletion list.
        /// </summary>
        /// <param name="Box">The instance of a textbox to remove.</param>
        public void Remove(TextBox Box)
        {
            // Removing a box that was never added has no effect.
            if (!m_Boxes.Contains(Box)) { return; }
            m_Boxes.Remove(Box);
        }
   }
}
