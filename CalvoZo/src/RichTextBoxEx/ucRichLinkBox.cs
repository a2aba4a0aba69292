using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace CalvoZo.RichTextBoxEx
{
    /// <summary>
    /// A Rich TextBox with link detection
    /// </summary>
    /// <remarks>
    /// Links are detected by Regexp.
    /// Careful of needless recursive calls when a URL and a Non-URL Protocol are in the same Regexp avr expression.
    /// </remarks>
    public class ucRichLinkBox : RichTextBoxEx
    {

        public ucRichLinkBox()
        {
            m_Protocols = new ArrayList();
            // "@Protocol" is a placeholder replaced by each protocol string before matching; the
            // default takes the run of characters up to the next whitespace character.
            m_DetectionString = @"@Protocol[^ \t\n\r\f\v]+";
            m_DetectDefaultProtocols = false;
            m_IgnoreCase = true;
            DetectUrls = false;

            this.TextChanged += new EventHandler(ucRichLinkBox_TextChanged);
        }

        string[] DefaultProtocols = {"http://", "ftp://", "gopher://", "mailto:"};

        ArrayList m_Protocols;
        string m_DetectionString;
        bool m_DetectDefaultProtocols;
        bool m_IgnoreCase;

        /// <summary>
        /// Hides the base property; link marking is done only by DetectLinks.
        /// </summary>
        private bool DetectUrls
        {
            get { return base.DetectUrls; }
            set { base.DetectUrls = value; }    //Stop all default detections
        }
        [ReadOnly(true)]
        public ArrayList Protocols
        {
            get { return m_Protocols; }
            set { m_Protocols = value; }    //If not readonly, the props window does not support changes to the
                                            //collection element(s), just the reference(pointer?), oO
        }
        [DefaultValue(@"@Protocol[^ \t\n\r\f\v]+")]
        public string DetectionString
        {
            get { return m_DetectionString; }
            set
            {
                // A pattern without the placeholder gets it put at the front so each protocol
                // still takes part. Null is stored as given, and DetectLinks would then throw on
                // Replace.
                if (value == null || value.IndexOf("@Protocol") > -1)
                    m_DetectionString = value;
                else
                    m_DetectionString = "@Protocol" + value;
            }
        }
        [DefaultValue(false)]
        public bool DetectDefaultProtocols
        {
            get { return m_DetectDefaultProtocols; }
            set { ApplyDetectDefaultProtocols(value); }
        }
        [DefaultValue(true)]
        public bool IgnoreProtocolCase
        {
            get { return m_IgnoreCase; }
            set { m_IgnoreCase = value; }
        }

        /// <summary>
        /// Clears all link marking, then re-marks every match for each protocol, restoring the
        /// caret at the end. It runs on each text change and scans the whole text.
        /// </summary>
        private void DetectLinks()
        {
            this.SuspendLayout();

            int PreviousSelectionStart = this.SelectionStart;

            this.SelectionStart = 0;
            this.SelectionLength = this.Text.Length;
            //Clear default detections by controlinternal detections
            SetSelectionLink(false);

            foreach (string Protocol in m_Protocols)
            {
                // Protocol text goes into the pattern as is, so regex characters such as "." in it
                // act as pattern syntax.
                Regex LinkExp = new Regex(m_DetectionString.Replace("@Protocol", Protocol),
                                            RegexOptions.Multiline |
                                                (m_IgnoreCase ?  RegexOptions.IgnoreCase : RegexOptions.None));
                MatchCollection Matches = LinkExp.Matches(this.Text);

                foreach (Match Link in Matches)
                {
                    this.SelectionStart = Link.Index;
                    this.SelectionLength = Link.Length;

                    // Skips text already marked, so overlapping matches from two protocols are not
                    // set twice.
                    if (GetSelectionLink() < 1)
                        SetSelectionLink(true);
                }
            }

            this.SelectionStart = PreviousSelectionStart;
            this.SelectionLength = 0;

            this.ResumeLayout(false);
        }

        /// <summary>
        /// Adds or removes only the built-in protocols; user entries stay and duplicates are not
        /// added.
        /// </summary>
        private void ApplyDetectDefaultProtocols(bool Value)
        {
            m_DetectDefaultProtocols = Value;

            if (Value)
            {
                foreach (string Protocol in DefaultProtocols)
                    if (!m_Protocols.Contains(Protocol))
                        m_Protocols.Add(Protocol);
            }
            else
            {
                foreach (string Protocol in DefaultProtocols)
                    if (m_Protocols.Contains(Protocol))
                        m_Protocols.Remove(Protocol);
            }
        }

        #region Control Events

        void ucRichLinkBox_TextChanged(object sender, EventArgs e)
        { DetectLinks(); }

        #endregion
    }
}
