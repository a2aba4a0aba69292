using System;
using System.Windows.Forms;

namespace CalvoZo.BitflagDisplay
{
    public class ucBitflagDisplay : CheckedListBox
    {
        public ucBitflagDisplay()
            : base()
        {
            ItemCheck += new ItemCheckEventHandler(ucBitflagDisplay_ItemCheck);
            // Toggles on a single click, which matches the DefaultValue(true) declared on the
            // shadowed property.
            CheckOnClick = true;
        }

        /// <summary>
        /// Occurs when a flag in the Flags collection changes its state.
        /// </summary>
        /// <remarks>This event will occur regardless of whether the flag is
        /// the one that is changed, or if an underlaying component changes the 
        /// flag. The Flag that is passed to the event may not be the same 
        /// instance as the one in the Flags collection, but it will have
        /// the same values in its Data property.</remarks>
        public event BitFlagCollection.FlagChangedDelegate FlagChanged;

        /// <summary>
        /// Redeclared only so the designer sees true as the default.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        public new bool CheckOnClick
        {
            get
            {
                return base.CheckOnClick;
            }
            set
            {
                base.CheckOnClick = value;
            }
        }

        private BitFlagCollection m_Flags;
        /// <summary>
        /// Gets the collection of flags in the control.
        /// </summary>
        public BitFlagCollection Flags
        {
            get
            {
                return m_Flags;
            }
        }

        /// <summary>
        /// Initialize the control with data
        /// </summary>
        /// <param name="Data">The data to initialize the flags with</param>
        public void Initialize(object[,] Data)
        {
            // Unhook the previous collection so it no longer raises FlagChanged through this
            // control after being replaced.
            if (m_Flags != null)
            {
                m_Flags.FlagChanged -= new BitFlagCollection.FlagChangedDelegate(m_Flags_FlagChanged);
            }
            // The new collection must exist before ShowFlags runs, because ShowFlags enumerates
            // it.
            m_Flags = new BitFlagCollection(Data);
            m_Flags.FlagChanged += new BitFlagCollection.FlagChangedDelegate(m_Flags_FlagChanged);
            ShowFlags();
        }

        /// <summary>
        /// Initialize the control from a database.
        /// </summary>
        /// <param name="ConnectionString">The connection string to the business data.
        /// </param>
        /// <param name="TableName">The name of the table to read from.</param>
        /// <param name="CodeFieldName">The name of the bit flag's code field, what will
        /// be used as its unique identifer.</param>
        /// <param name="DescriptionFieldName">The name of the bit flag's description field.
        /// </param>
        public void Initialize(string ConnectionString, string TableName, string CodeFieldName, string DescriptionFieldName)
        {
            // Same unhook-then-replace order as the array overload.
            if (m_Flags != null)
            {
                m_Flags.FlagChanged -= new BitFlagCollection.FlagChangedDelegate(m_Flags_FlagChanged);
            }
            m_Flags = new BitFlagCollection(ConnectionString, TableName, CodeFieldName, DescriptionFieldName);
            m_Flags.FlagChanged += new BitFlagCollection.FlagChangedDelegate(m_Flags_FlagChanged);
            ShowFlags();
        }

        /// <summary>
        /// Initialize the control from a database using the default field names.
        /// </summary>
        /// <param name="ConnectionString">The connection string to the business data.
        /// </param>
        /// <param name="TableName">The name of the table to read from.</param>
        public void Initialize(string ConnectionString, string TableName)
        {
            // Uses the field names "CODE" and "DESCRIPTION".
            Initialize(ConnectionString, TableName, "CODE", "DESCRIPTION");
        }

        /// <summary>
        /// Initialize the control from a database using the default table and field names.
        /// </summary>
        /// <param name="ConnectionString">The connection string to the business data.
        /// </param>
        public void Initialize(string ConnectionString)
        {
            // Uses the table "WF_CODE" with the default field names.
            Initialize(ConnectionString, "WF_CODE", "CODE", "DESCRIPTION");
        }

        private void ShowFlags()
        {
            // Items are rebuilt in collection order, so a list index equals a flag index;
            // ItemCheck relies on this.
            Items.Clear();
            foreach (BitFlag Flag in m_Flags)
            {
                Items.Add(Flag.Description);
            }
        }

        private void ucBitflagDisplay_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // ItemCheck fires before the checked state changes, so NewValue holds the state to
            // store. An indeterminate check also counts as set.
            if (m_Flags[e.Index].IsSet != (e.NewValue != CheckState.Unchecked))
                m_Flags[e.Index].IsSet = (e.NewValue != CheckState.Unchecked);
        }

        private void m_Flags_FlagChanged(BitFlag ChangedFlag, ulong NewTotal)
        {
            // A flag set through Flags, e.g. by Total, shows in its check box.
            if (GetItemChecked(m_Flags.IndexOf(ChangedFlag)) != ChangedFlag.IsSet)
                SetItemChecked(m_Flags.IndexOf(ChangedFlag), ChangedFlag.IsSet);
            // Nothing is raised when no handler is attached.
            if (FlagChanged != null)
            {
                FlagChanged(ChangedFlag, NewTotal);
            }
        }
    }
}
