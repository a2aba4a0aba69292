/*
 * Holds one flag made of a numeric code, a set state and a text, and raises Changed whenever any
 * of the three is assigned. Value yields the code only while the flag is set, so the Values of
 * several flags can be combined into one mask.
 */
namespace CalvoZo.BitflagDisplay
{
    public class BitFlag
    {
        private ulong m_Code;
        private bool m_IsSet;
        private string m_Description;

        public delegate void ChangedDelegate(BitFlag sender);

        public event ChangedDelegate Changed;

        public BitFlag(ulong Code, bool IsSet, string Description)
        {
            m_Code = Code;
            m_IsSet = IsSet;
            m_Description = Description;
        }

        public ulong Code
        {
            get
            {
                return m_Code;
            }
            set
            {
                m_Code = value;
                RaiseChanged();
            }
        }

        public bool IsSet
        {
            get
            {
                return m_IsSet;
            }
            set
            {
                m_IsSet = value;
                RaiseChanged();
            }
        }

        public ulong Value
        {
            get 
            {
                // Example: Code 8 gives 8 while IsSet is true and 0 while it is false.
                if (m_IsSet)
                    return m_Code;
                return 0;
            }
        }

        public string Description
        {
            get
            {
                return m_Description;
            }
            set
            {
                m_Description = value;
                RaiseChanged();
            }
        }

        private void RaiseChanged()
        {
            // Setters call this even when the new value equals the old one, and the null check
            // skips the call when nobody has subscribed.
            if (Changed != null)
                Changed(this);
        }
    }
}
